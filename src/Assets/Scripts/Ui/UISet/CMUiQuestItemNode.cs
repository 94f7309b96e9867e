/*
 * Renders one quest slot. Given a quest definition, it looks up the player's progress for that
 * quest and sets the label, lock, completion, star slider, selection, title and icon widgets to
 * match. With no quest, it hides all of them and shows a plain background. The page component
 * calls SetItemNode for each slot and then assigns the button index. IsEmpty is what the page
 * checks before it accepts a click.
 */
using UnityEngine;

public class CMUiQuestItemNode : MonoBehaviour {

	/// <summary>
	/// Player progress for the shown quest; set back to null when SetItemNode receives no quest.
	/// </summary>
	public CMMyDataQuestNode		m_MyPlayerQuestInfo = null;

	public int						m_nButtonIndex;

	public UILabel					m_LabelItem;
	public UISlider					m_SliderStar;
	public UISprite					m_SpriteQuest;
	public CMLocalizationText		m_LocalTextTitle;
	public UISprite					m_SpriteIcon;

	public UISprite					m_SpriteBack;
	public UISprite					m_SpriteComplete;
	public UISprite					m_SpriteLock;
	public UISprite					m_SpriteSelected;


	/// <summary>
	/// True when there is no quest or when the back sprite is on. SetItemNode turns that sprite on
	/// once the best star rate reaches 1.0, so completed quests also count as empty and the page
	/// ignores their clicks.
	/// </summary>
	public bool IsEmpty() { 
		return m_MyPlayerQuestInfo == null || m_SpriteBack.gameObject.activeSelf; 
	}

	// Use this for initialization
	void Start () {
	
	}

	public void SetItemNode(CMUiQuestItemPage page, int nQuestGroupIndex, CMDataQuestInfo info, bool bSelected) {

		if (info == null) {
			m_MyPlayerQuestInfo = null;
			m_LabelItem.gameObject.SetActive(false);
			m_SpriteBack.gameObject.SetActive(false);
			m_SpriteComplete.gameObject.SetActive(false);
			m_SpriteLock.gameObject.SetActive(false);
			m_SliderStar.gameObject.SetActive(false);
			m_SpriteSelected.gameObject.SetActive(false);
			m_LocalTextTitle.gameObject.SetActive(false);
			m_SpriteIcon.gameObject.SetActive(false);
			m_SpriteQuest.spriteName = "home_quest_node_bg01";
			m_SpriteQuest.MakePixelPerfect();

			return;
		}

		// Progress is looked up by group index together with the definition's quest number, so the
		// same definition maps to separate progress in each group.
		m_MyPlayerQuestInfo = CMApp.playerData.m_MyPlayerQuestInfos.GetPlayerQuestInfo(nQuestGroupIndex, info.m_nQuestNum);

		m_LabelItem.gameObject.SetActive(true);
		// A best star rate of 1.0 or more marks the quest as fully completed, which turns on both
		// the back and the complete overlays.
		m_SpriteBack.gameObject.SetActive(1.0f <= m_MyPlayerQuestInfo.GetStarHighRate());
		m_SpriteComplete.gameObject.SetActive(1.0f <= m_MyPlayerQuestInfo.GetStarHighRate());
		m_SpriteLock.gameObject.SetActive(m_MyPlayerQuestInfo.m_QuestState == CMMyDataQuestNode.QUEST_STATE.LOCK);
		m_SliderStar.gameObject.SetActive(m_MyPlayerQuestInfo.m_QuestState == CMMyDataQuestNode.QUEST_STATE.OPEN);
		m_SpriteSelected.gameObject.SetActive(bSelected);
		m_LocalTextTitle.gameObject.SetActive(true);
		m_SpriteIcon.gameObject.SetActive(true);

		m_SliderStar.value = m_MyPlayerQuestInfo.GetStarHighRate();
		m_LabelItem.text = m_MyPlayerQuestInfo.GetGameDataQuestInfo().GetLabelQuestItemCount();
		// The name combines the mode number and the background index: mode 2 with index 0 gives
		// home_quest_node_bg02, and mode 2 with index 3 gives home_quest_node_bg02_3.
		m_SpriteQuest.spriteName = "home_quest_node_bg0" + (int)info.m_QuestMode + (info.m_nQuestBackgroundIndex == 0 ? string.Empty : "_" + info.m_nQuestBackgroundIndex);
		// MakePixelPerfect resizes the widget to the new image's native size after each sprite
		// change.
		m_SpriteQuest.MakePixelPerfect();
		m_LocalTextTitle.SetTextLine((int)info.m_QuestMode);
		m_SpriteIcon.spriteName = info.m_QuestIconName;
		m_SpriteIcon.MakePixelPerfect();
	}

}
