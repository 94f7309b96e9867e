/*
 * Drives one item button shared by the item shop and the game start popup. SetSellItem binds it to
 * the shop. SetCheckItem binds it to the start popup, where clicking also toggles the item's
 * checked flag in player data. In that popup the button dims when the count is zero and tints
 * lighter when checked. Clicks forward the button index to whichever parent was bound.
 */
using UnityEngine;

public class CMUiShopItemNode : MonoBehaviour {

	protected int m_nGroupIndex;
	protected int m_nButtonIndex;
	
	protected CMUiPanelMainItemShop 		m_ParentShopCom;
	protected CMUiPanelPopupGameStart		m_ParentUseCom;
	
	public UILabel m_LevelLabel;
    public UISprite m_spriteCheck;
	
	protected gEnum.SHOPITEM_CODE 			m_itemCode;
	protected bool							m_bUsePopup;
    protected UIButton m_Button;

	void Awake()
	{
		// Cached in Awake so that SetCheckItem and SetTintColor can use the button before Start
		// runs.
		m_Button = gameObject.GetComponent<UIButton>();
	}

	public void SetSellItem(CMUiPanelMainItemShop parentCom, int nGroupIndex, int nButtonIndex, gEnum.SHOPITEM_CODE itemCode, int nCurrentCount)
	{
		m_ParentShopCom = parentCom;
		m_nGroupIndex = nGroupIndex;
		m_nButtonIndex = nButtonIndex;
		
		m_itemCode = itemCode;
		
		m_LevelLabel.text = nCurrentCount.ToString();
		
		m_bUsePopup = false;
	}
	
	public void SetCheckItem(CMUiPanelPopupGameStart parentCom, int nGroupIndex, int nButtonIndex, gEnum.SHOPITEM_CODE itemCode, int nCurrentCount)
	{
		m_ParentUseCom = parentCom;
		m_nGroupIndex = nGroupIndex;
		m_nButtonIndex = nButtonIndex;
		
		m_itemCode = itemCode;
		
		m_LevelLabel.text = nCurrentCount.ToString();
		
		m_bUsePopup = true;

        // Only an active node resets its check and button state; an inactive node keeps the
        // checked flag already stored in player data.
        if (gameObject.activeSelf)
        {
			// Each bind clears this item's checked flag in player data, so the popup starts with
			// the item unchecked.
			SetCheck(false);

            // 개수가 0이면 버튼 막아놓기, 색상 어둡게 칠한다.
            if (nCurrentCount <= 0)
            {
                m_Button.isEnabled = false;
                // The order matters: SetCheck above applied tint 1.0, and this call overrides it
                // with 0.3 for items with none left.
                SetTintColor(0.3f);
            }
            else
            {
                m_Button.isEnabled = true;
            }

        }
	}

    /// <summary>
    /// Sets every child sprite's colour to a grey level, where 1.0 means untinted, skipping the
    /// check mark.
    /// </summary>
    protected void SetTintColor(float fRate)
    {
        UISprite[] arrySprites = m_Button.GetComponentsInChildren<UISprite>(true);
        foreach (UISprite sprite in arrySprites)
        {
            // 체크 스프라이트와 개수는 제외한다.
            if (sprite == m_spriteCheck) { continue; }
            if (sprite == m_LevelLabel) { continue; }
            
            sprite.color = new Color(fRate, fRate, fRate);
        }
    }
	
	protected void SetCheck(bool bCheck)
	{
		// Player data holds the checked state; the check sprite and the tint only mirror it.
		CMApp.playerData.m_MyPlayerItemInfos.SetPlayerItemChecked(m_itemCode, bCheck);
		m_spriteCheck.gameObject.SetActive(bCheck);
		
        if (bCheck)
        {
            SetTintColor(0.7f);
        }
        else
        {
            SetTintColor(1.0f);
        }

	}
		
	public void OnClickSellItemNode(GameObject clickButton) {
		CMUiMainManager.inst.PlayClickSound();
	
		// A node bound with both SetSellItem and SetCheckItem keeps both parents, so both branches
		// run.
		if (m_ParentShopCom != null)
		{
			m_ParentShopCom.ChangeSelected(1, m_nButtonIndex);
		}
		
		if (m_ParentUseCom != null)
		{
			// Toggles from the flag stored in player data, not from the visible sprite.
			SetCheck(!CMApp.playerData.m_MyPlayerItemInfos.IsPlayerItemChecked(m_itemCode));
			m_ParentUseCom.ChangeSelected(1, m_nButtonIndex);
		}
	}	
	
}
