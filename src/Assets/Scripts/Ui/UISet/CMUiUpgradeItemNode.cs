/*
 * Shows one entry on the upgrade panel, either a character attribute or the equipped wings.
 * SetItem binds the parent and the button index. UpdateLevelNode or UpdateWingsNode then fills the
 * widgets and decides whether the button is active. OnClickUpgradeNode forwards clicks only after
 * one of those calls has activated the node.
 */
using UnityEngine;

public class CMUiUpgradeItemNode : MonoBehaviour {

	protected int 						m_nGroupIndex;
	protected int 						m_nButtonIndex;

	protected CMUiPanelMainUpgrade 		m_ParentCom;

	public CMLocalizationText			m_LocalTextName;
	public UILabel						m_ValueLabel;
	public UISlider						m_LevelSlider;
	public UISprite						m_SpriteEmptyBack;
	public UISprite						m_IconSprite;
	public CMUiWingsPartsNGui			m_WingsSprites;


	/// <summary>
	/// Stays false until an update call activates the node; UpdateWingsNode sets it false again
	/// when no wings are equipped.
	/// </summary>
	protected bool			m_bActiveButton = false;

	// Use this for initialization
	void Start () {
	
	}
	
	public void SetItem(CMUiPanelMainUpgrade parentCom, int nGroupIndex, int nButtonIndex)
	{
		m_ParentCom = parentCom;

		m_nGroupIndex = nGroupIndex;
		m_nButtonIndex = nButtonIndex;
	}
	
	public void UpdateLevelNode(int nNodeIndex, gEnum.CHARATTR_CODE attrCode, int nCharMaxLevel)
	{
		// Returning here leaves both m_bActiveButton and the widgets as they were.
		if (attrCode == gEnum.CHARATTR_CODE.LEVEL_WAND)
		{
			// 완드는 없어졌으니 패스
			return;
		}

		m_bActiveButton = true;
        CMDataPlayerCharNode charNode = CMApp.playerData.m_MyUserInfos.GetCurrentCharInfo();
        float fAddLevel;    // 장착한 누적 레벨
		// Returns the base level, and outputs the level accumulated from attached items through
		// fAddLevel.
		int     nCharLevel = charNode.GetCharLevelWithAttachAttr(attrCode, out fAddLevel);

		// 스킬만 특별히 낮은넘 기준점 꺼낸다
		if (attrCode == gEnum.CHARATTR_CODE.LEVEL_SKILL)
		{
			// For skill, the shown value comes from GetSkillValue(true) instead of the attached
			// level.
			fAddLevel = charNode.GetSkillValue(true);
		}

		m_LocalTextName.SetTextLine(nNodeIndex, nCharLevel.ToString());
		// The value is truncated toward zero, e.g. 12.8 shows as 12.
		m_ValueLabel.text = ((int)fAddLevel).ToString();

        CMCharAttrInfo attrInfo = charNode.GetGameDataCharAttrInfo(attrCode);
		if (m_LevelSlider) { 
			// Fill is the level divided by the attribute's max level, e.g. level 15 of 30 gives
			// 0.5. The background fill uses the larger of nCharMaxLevel and the current level, so
			// it never falls below the foreground.
			m_LevelSlider.value = (float)nCharLevel / (float)attrInfo.GetMaxLevel();
			((UISprite)m_LevelSlider.backgroundWidget).fillAmount = (float)Mathf.Max(nCharMaxLevel, nCharLevel) / (float)attrInfo.GetMaxLevel();
		}

		if (m_IconSprite) {
			m_IconSprite.spriteName = charNode.GetGameDataPlayerCharInfo().GetReadyIconName(attrCode);
			m_IconSprite.MakePixelPerfect();
		}

	}

	public void UpdateWingsNode(gEnum.CHARATTR_CODE attrCode, CMDataWingsNode currentWingsInfo)
	{
		if (currentWingsInfo != null)
		{
			m_bActiveButton = true;
			m_SpriteEmptyBack.gameObject.SetActive(false);

			m_LocalTextName.SetTextLine(currentWingsInfo.m_WingsType == gEnum.WINGS_TYPE.ATTACK ? 0 : 1, currentWingsInfo.m_nLevel.ToString());

			if (currentWingsInfo.m_WingsType == gEnum.WINGS_TYPE.ATTACK)
			{
				m_ValueLabel.text = ((int)currentWingsInfo.GetAttackWingsDamage(true)).ToString();
			}
			else
			{
				m_ValueLabel.text = ((int)currentWingsInfo.GetBuffWingsCoolTime(true)).ToString();
			}

			CMCharAttrInfo attrInfo = CMGameData.inst.m_CharAttrList.GetCharAttrInfo(attrCode);
			// Fill is the wings level divided by the max level of the attribute code passed in.
			m_LevelSlider.value = (float)currentWingsInfo.m_nLevel / (float)attrInfo.GetMaxLevel();

			m_WingsSprites.gameObject.SetActive(true);
			m_WingsSprites.SetParts(currentWingsInfo.m_WingsType, currentWingsInfo.m_Code, currentWingsInfo.m_WingsClass);
		}
		else
		{
			// With no wings the node is inactive, so clicks are ignored, and the empty back is
			// shown with cleared labels.
			m_bActiveButton = false;
			m_SpriteEmptyBack.gameObject.SetActive(true);

			m_LocalTextName.ClearText();
			m_ValueLabel.text = string.Empty;
			m_LevelSlider.value = 0;

			m_WingsSprites.gameObject.SetActive(false);

		}
		
	}
	public void OnClickUpgradeNode(GameObject clickButton) { 

		if (!m_bActiveButton) return;

		CMUiMainManager.inst.PlayClickSound();
		// Always reports group 0 with this node's index, whatever group index SetItem stored.
		m_ParentCom.ChangeSelected(0, m_nButtonIndex);
	}	
}
