/*
 * Shows one class tier in the wings class tree. SetClassNode decides whether the tier is revealed
 * and whether it is the class of the owned wings. It then sets the title, the selection marker,
 * the class icon, the wings icon name and the info text to match. CMUiWingsClassView calls it for
 * every tier node with the same arguments.
 */
using UnityEngine;

public class CMUiWingsClassNode : MonoBehaviour {

    /// <summary>
    /// The tier this node represents. The comparisons below rely on the enum's numeric order.
    /// </summary>
    public gEnum.WINGS_CLASS m_WingClass;

    public UISprite m_SpriteSelect;
    public UISprite m_SpriteWingsIcon;
    public UISprite m_SpriteClassIcon;
	
	public CMLocalizationText m_LocalTextTitleSel;
	public CMLocalizationText m_LocalTextTitleNor;
	public CMLocalizationText m_LocalTextInfo;

    protected gEnum.WINGS_TYPE m_wingsType;
    protected gEnum.CHAR_CODE m_wingsCode;
    protected int m_nWingsIndex;

	protected CMDataWingsNode m_buyCharInfo;


    public void SetClassNode(gEnum.WINGS_TYPE wingsType, gEnum.CHAR_CODE wingsCode, int nWingsIndex, CMDataWingsNode buyCharInfo)
    {
        // A tier is revealed when it is C and nothing is owned, or when it is at most one step
        // above the owned class, e.g. owning B reveals C, B and A.
        bool bClassShow = (m_WingClass == gEnum.WINGS_CLASS.C && buyCharInfo == null) ||
					(buyCharInfo != null && (int)m_WingClass - 1 <= (int)buyCharInfo.m_WingsClass);

		bool bSelectClass = buyCharInfo != null && m_WingClass == buyCharInfo.m_WingsClass;

		// S stays hidden unless it is the owned class of attack wings; for buff wings S is never
		// revealed.
		bClassShow = bClassShow && !((wingsType == gEnum.WINGS_TYPE.BUFF || !bSelectClass) &&
									(m_WingClass == gEnum.WINGS_CLASS.S));

		m_wingsType = wingsType;
        m_wingsCode = wingsCode;
        m_nWingsIndex = nWingsIndex;

		// 클래스 텍스트 셋팅
		if (m_LocalTextTitleSel != null) {
			m_LocalTextTitleSel.gameObject.SetActive(bSelectClass);
		}
		if (m_LocalTextTitleNor != null) {
			m_LocalTextTitleNor.gameObject.SetActive(!bSelectClass);
		}

		m_SpriteSelect.gameObject.SetActive(bSelectClass);


		// 클래스 아이콘 셋팅
		m_SpriteClassIcon.spriteName = ("popup_wings_tree_icon_" + this.m_WingClass.ToString()).ToLower();
		m_SpriteClassIcon.gameObject.SetActive(true);

		// 날개 아이콘 셋팅
		m_SpriteWingsIcon.spriteName = string.Format("popup_wings_tree_{0}_{1}_{2}{3}_{4}",
														wingsType.ToString(),
														CMGameData.GetWingsCodeName(wingsCode),
														this.m_WingClass.ToString(),
                                                        (bSelectClass && m_WingClass == gEnum.WINGS_CLASS.S) ? "_" + CMGameData.GetSClassBuffCodeName(wingsCode) : string.Empty,
														(bClassShow) ? "show" : "hide").ToLower();

		int nOffset = wingsType == gEnum.WINGS_TYPE.ATTACK ? 0 : 4;
        if (bClassShow)
        {
            // 자신이 가지고 있는 클래스에서 S면 그건 계산된 내역값
            if (m_WingClass == gEnum.WINGS_CLASS.S)
            {
                m_LocalTextInfo.SetTextLine(buyCharInfo.GetMergeBuffIndex() + 1);
            }
            else
            {
                m_LocalTextInfo.SetTextLine(nOffset + nWingsIndex);
            }
        }
        else
        {
            if (m_WingClass == gEnum.WINGS_CLASS.S)
            {
                // S후보 C의 정보
                m_LocalTextInfo.SetTextLine(0);
            }
            else
            {
                m_LocalTextInfo.SetTextLine(nOffset + nWingsIndex);
            }
        }
	}

	void OnClickSelect(GameObject clickButton)
	{
        CMUiMainManager.inst.PlayClickSound();
	}

    void OnClickBuy(GameObject clickButton)
    {
        CMUiMainManager.inst.PlayClickSound();
    }	
}
