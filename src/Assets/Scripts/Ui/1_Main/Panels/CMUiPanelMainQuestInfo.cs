/*
 * Fills the main screen's quest panel from the player's current quest: its icon, its target text,
 * an item count, a star progress slider and the bonus percentage. ShowPopupPage calls UpdateNodes,
 * which refreshes the player's attributes and then reads every value from the current quest node.
 */
using UnityEngine;

public class CMUiPanelMainQuestInfo : CMUiPanelBehaviour
{
	public UISprite m_SpriteQuestIcon;

	public CMLocalizationText m_LabelQuestInfo;

	public UILabel m_LabelQuestItem;

	public UISlider m_SliderQuestStar;

	public CMLocalizationText m_LabelQuestBonus;

	protected int m_nGroupIndex;

	protected int m_nSelectIndex;

	/// <summary>
	/// Counts equipped wings in the order buff, then attack slots 0 to 2, and returns the one at
	/// the given position; for example, with no buff wings and only attack slots 0 and 2 filled,
	/// position 1 returns slot 2.
	/// </summary>
	private CMDataWingsNode GetUpgradeWingsSlotInfo(int nUpgradeSlotIndex)
	{
		int nSlotIndex = -1;
		CMDataWingsNode wingsInfo = CMApp.playerData.m_MyUserInfos.GetCurrentBuffWingsInfo();
		if (wingsInfo != null)
		{
			nSlotIndex++;
		}
		if (nSlotIndex == nUpgradeSlotIndex)
		{
			return wingsInfo;
		}
		for (int i = 0; i < 3; i++)
		{
			wingsInfo = CMApp.playerData.m_MyUserInfos.GetCurrentAttackWingsInfo(i);
			if (wingsInfo != null)
			{
				nSlotIndex++;
			}
			if (nSlotIndex == nUpgradeSlotIndex)
			{
				return wingsInfo;
			}
		}
		return null;
	}

	private CMDataCharShopItemInfo GetShopItemInfo(int nIndex)
	{
		// Shop codes start one above the index, so index 0 maps to code 1.
		return CMGameData.inst.m_CharItemShopList.GetCharItemInfo((gEnum.SHOPITEM_CODE)(nIndex + 1));
	}

	private void Awake()
	{
	}

	private void Start()
	{
	}

	private void Update()
	{
	}

	public override void ShowPopupPage(int nGroupIndex, int nArgIndex)
	{
		base.ShowPopupPage(nGroupIndex, nArgIndex);
		UpdateNodes();
	}

	public void UpdateNodes()
	{
		// Refreshes the current attributes before the quest values are read.
		CMApp.playerData.UpdateCurrentAttrInfo();
		CMMyDataQuestNode currentPlayerQuestInfo = CMApp.playerData.m_MyPlayerQuestInfos.GetCurrentPlayerQuestInfo();
		m_SpriteQuestIcon.spriteName = currentPlayerQuestInfo.GetGameDataQuestInfo().m_QuestIconName;
		m_SpriteQuestIcon.MakePixelPerfect();
		// Scales by 1.2 after MakePixelPerfect has set the sprite's natural size.
		m_SpriteQuestIcon.transform.localScale = m_SpriteQuestIcon.transform.localScale * 1.2f;
		m_LabelQuestInfo.SetTextLine((int)currentPlayerQuestInfo.GetGameDataQuestInfo().m_QuestMode, currentPlayerQuestInfo.GetGameDataQuestInfo().m_nQuestTargetScore.ToString());
		m_LabelQuestItem.text = currentPlayerQuestInfo.GetGameDataQuestInfo().GetLabelQuestItemCount();
		m_SliderQuestStar.value = currentPlayerQuestInfo.GetStarHighRate();
		// The rate is turned into a percent and then truncated, so 0.155 shows as 15.
		float fBonusPercent = currentPlayerQuestInfo.GetQuestBonusRate() * 100f;
		m_LabelQuestBonus.UpdateText(((int)fBonusPercent).ToString());
	}
}
