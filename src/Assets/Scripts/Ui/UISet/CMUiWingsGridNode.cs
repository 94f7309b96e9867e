/*
 * Shows one wings card in the wings selection dialog. SetWingsGridNode stores the code, index and
 * owned wings. It shows a question mark and egg placeholder for the NONE code, and otherwise fills
 * the parts sprite and descriptions through UpdateLabel. Either way it passes the data on to the
 * button node. UpdateLabel shows class descriptions up to the owned class, an icon for the next
 * class, and the level and value, falling back to level 1 base data when the wings are not owned.
 * Clicks report the card index to the parent dialog.
 */
using UnityEngine;

public class CMUiWingsGridNode : MonoBehaviour {

    /// <summary>
    /// Recomputed from the wings code on every setup, so any inspector value is overwritten.
    /// </summary>
    public bool m_bGachaWindow;
    public gEnum.WINGS_TYPE m_wingsType;
    public gEnum.CHAR_CODE m_wingsCode;
    public int m_nWingsIndex;

	protected CMDataWingsNode m_buyCharInfo;
    /// <summary>
    /// This card's position in the dialog, sent back to the parent on click.
    /// </summary>
    protected int m_nSelectIndex;
    public CMUiButtonNode m_ButtonNode;

    protected CMUiPanelDialogSelectWings m_parentWingsShopCom;

    public GameObject m_Descriptions;
    public UISprite m_IconQMark;
    public UISprite m_IconEgg;
    public CMUiWingsPartsNGui m_WingsPartsManager;
    
    public CMLocalizationText m_DescWings_level;
    public CMLocalizationText m_DescWings_Skill;
    public CMLocalizationText m_DescWings_Value;
    public UILabel m_DescWings_Value2;
    public CMLocalizationText m_DescWings_ClassC;
    public CMLocalizationText m_DescWings_ClassB;
    public CMLocalizationText m_DescWings_ClassA;
    public CMLocalizationText m_DescWings_ClassS;
    public UISprite m_IconWings_Value;
    public UISprite m_IconWings_ClassC;
    public UISprite m_IconWings_ClassB;
    public UISprite m_IconWings_ClassA;
    public UISprite m_IconWings_ClassS;
    public UISprite m_IconWings_ClassCost;

    public UISprite m_SpriteNodeSelected;

	public GameObject m_IconAttack;
	public GameObject m_IconBuff;

    public void SetWingsGridNode(CMUiPanelDialogSelectWings parentWingsShopCom, gEnum.CHAR_CODE wingsCode, CMDataPlayerWingsInfo wingsInfo, int nNodeIndex, CMDataWingsNode buyWingsInfo, bool bSelectPopup, bool bSelected)
    {
        m_parentWingsShopCom = parentWingsShopCom;

        m_wingsCode = wingsCode;
        m_nSelectIndex = nNodeIndex;
        m_buyCharInfo = buyWingsInfo;
        
        // 가챠 윈도우는 비우기도 한다.
        m_bGachaWindow = wingsCode == gEnum.CHAR_CODE.NONE;

        // The placeholder icons and the full view are mutually exclusive.
        m_IconQMark.gameObject.SetActive(m_bGachaWindow);
        m_IconEgg.gameObject.SetActive(m_bGachaWindow);
        m_WingsPartsManager.gameObject.SetActive(!m_bGachaWindow);
        m_Descriptions.gameObject.SetActive(!m_bGachaWindow);

        // Every setup clears the highlight sprite; bSelected is passed only to the button node.
        SetNodeSelected(false);

		// The type icons read wingsInfo even for a placeholder card, so wingsInfo must be supplied
		// in both cases.
		m_IconAttack.SetActive(wingsInfo.m_WingsType == gEnum.WINGS_TYPE.ATTACK);
		m_IconBuff.SetActive(wingsInfo.m_WingsType == gEnum.WINGS_TYPE.BUFF);

        // 가챠 윈도우는 날개 설정을 하지 않는다.
        if (!m_bGachaWindow)
        {
            // 아래는 날개가 있다는 것을 가정한다.

            m_wingsType = wingsInfo.m_WingsType;
            m_nWingsIndex = wingsInfo.m_nIndex;

            // Unowned wings are drawn as class C.
            m_WingsPartsManager.SetParts(m_wingsType, m_wingsCode, buyWingsInfo != null ? buyWingsInfo.m_WingsClass : gEnum.WINGS_CLASS.C);
            UpdateLabel();
        }

        // Runs for both placeholder and full cards.
        m_ButtonNode.SetWingsButton(parentWingsShopCom, m_nSelectIndex, bSelectPopup, bSelected, wingsInfo, buyWingsInfo);

    }


    public void SetNodeSelected(bool bSelected)
    { 
        m_SpriteNodeSelected.gameObject.SetActive(bSelected);
    }

    private void UpdateLabel()
    { 
        int nOffset = m_wingsType == gEnum.WINGS_TYPE.ATTACK ? 0 : 4;

        m_DescWings_Skill.SetTextLine(nOffset + m_nWingsIndex);

        m_IconWings_Value.spriteName = "popup_wings_tree_icon_" + (m_wingsType == gEnum.WINGS_TYPE.ATTACK ? "attack" : "time");

        m_DescWings_ClassC.SetTextLine(nOffset + m_nWingsIndex);
        
        // Class rows add up with the owned class, e.g. owning A shows the C, B and A rows, and
        // unowned wings show only the C row.
        bool bShow = m_buyCharInfo != null && m_buyCharInfo.m_WingsClass >= gEnum.WINGS_CLASS.B;
        m_DescWings_ClassB.gameObject.SetActive(bShow);
        m_IconWings_ClassB.gameObject.SetActive(bShow);
        if (bShow)
        {
            m_DescWings_ClassB.SetTextLine(nOffset + m_nWingsIndex);
        }

        bShow = m_buyCharInfo != null && m_buyCharInfo.m_WingsClass >= gEnum.WINGS_CLASS.A;
        m_DescWings_ClassA.gameObject.SetActive(bShow);
        m_IconWings_ClassA.gameObject.SetActive(bShow);
        if (bShow)
        {
            m_DescWings_ClassA.SetTextLine(nOffset + m_nWingsIndex);
        }

        bShow = m_buyCharInfo != null && m_buyCharInfo.m_WingsClass >= gEnum.WINGS_CLASS.S;
        m_DescWings_ClassS.gameObject.SetActive(bShow);
        m_IconWings_ClassS.gameObject.SetActive(bShow);
        if (bShow)
        {
            // S uses the merged buff index directly, with no type offset.
            m_DescWings_ClassS.SetTextLine(m_buyCharInfo.GetMergeBuffIndex());
        }

        // The next-class icon shows while the owned class is below A, or below S for attack wings.
        // For example, owned B shows the a icon, and buff wings at A show none.
        bShow = m_buyCharInfo != null && (m_buyCharInfo.m_WingsClass < gEnum.WINGS_CLASS.A || (m_buyCharInfo.m_WingsClass < gEnum.WINGS_CLASS.S && m_buyCharInfo.m_WingsType == gEnum.WINGS_TYPE.ATTACK));
		m_IconWings_ClassCost.gameObject.SetActive(bShow);
        
		if (bShow) { 
			// Adding 1 to the enum gives the class one step up, whose lowercased name completes
			// the sprite name.
			m_IconWings_ClassCost.spriteName = "popup_wings_tree_icon_" + (m_buyCharInfo.m_WingsClass + 1).ToString().ToLower();
		}

        if (m_wingsType == gEnum.WINGS_TYPE.ATTACK)
        {
            CMDataPlayerWingsInfo commonWings;
            if (m_buyCharInfo == null)
            {
                // Not owned: the base data supplies the level 1 values.
                commonWings = CMGameData.inst.m_PlayerWingsList.GetDataInfo(m_wingsCode);
                m_DescWings_level.SetTextLine(nOffset + m_nWingsIndex, "1");
                m_DescWings_Value.SetTextLine(m_wingsType == gEnum.WINGS_TYPE.ATTACK ? 0 : 1, ((int)commonWings.GetAttackWingsDamage(1)).ToString());
            }
            else
            {
                // Owned: the level including attached items is wrapped in an orange colour tag,
                // e.g. [ff7700]5[-], and the value goes to the separate label instead of a text
                // argument.
                m_DescWings_level.SetTextLine(nOffset + m_nWingsIndex, "[ff7700]" + m_buyCharInfo.GetWingsLevelWithAttachAttr() + "[-]");
                m_DescWings_Value.SetTextLine(m_wingsType == gEnum.WINGS_TYPE.ATTACK ? 0 : 1);
                m_DescWings_Value2.text = ((int)m_buyCharInfo.GetAttackWingsDamage(true)).ToString();
            }
        }

        if (m_wingsType == gEnum.WINGS_TYPE.BUFF)
        {
            CMDataPlayerWingsInfo commonWings;
            if (m_buyCharInfo == null)
            {
                commonWings = CMGameData.inst.m_PlayerWingsList.GetDataInfo(m_wingsCode);
                m_DescWings_level.SetTextLine(nOffset + m_nWingsIndex, "1");
                m_DescWings_Value.SetTextLine(m_wingsType == gEnum.WINGS_TYPE.ATTACK ? 0 : 1, ((int)commonWings.GetBuffWingsCoolTime(1)).ToString());
            }
            else
            {
                m_DescWings_level.SetTextLine(nOffset + m_nWingsIndex, "[ff7700]" + m_buyCharInfo.GetWingsLevelWithAttachAttr() + "[-]");
                m_DescWings_Value.SetTextLine(m_wingsType == gEnum.WINGS_TYPE.ATTACK ? 0 : 1);
                m_DescWings_Value2.text = ((int)m_buyCharInfo.GetBuffWingsCoolTime(true)).ToString();
            }
        }
    }

    void OnClickSelect(GameObject clickButton)
    {
        // Reports group 0 and this card's index; no click sound is played here.
        m_parentWingsShopCom.ChangeSelected(0, m_nSelectIndex);
    }	


}
