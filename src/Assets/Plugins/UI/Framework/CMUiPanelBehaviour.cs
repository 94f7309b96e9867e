using UnityEngine;

// a panel of the UI that pops up and closes, closing with the device's back key too
public class CMUiPanelBehaviour : MonoBehaviour
{
	public bool m_bAndoridBackLockState = false;

	public virtual void ShowPopupPage()
	{
		gameObject.SetActive(true);
		NcApplicationQuit.inst.SetEventPopupCom(this);
	}

	public virtual void ShowPopupPage(int nGroupIndex, int nArgIndex)
	{
		ShowPopupPage();
	}

	public void ClosePopupPage()
	{
		gameObject.SetActive(false);
		NcApplicationQuit.inst.RemoveComponet(this);
	}

	public virtual void SimpleClosePopup()
	{
		ClosePopupPage();
	}

	// the back key closes the panel unless it is locked
	protected virtual void OnAndroidBack()
	{
		if (!m_bAndoridBackLockState) SimpleClosePopup();
	}

	// short of coins: the coin shop is offered
	protected bool CheckCoin(int nCost)
	{
		if (nCost <= CMApp.playerData.m_MyUserInfos.m_nCoin) return true;
		CMUiMainManager.inst.ShowDialogShopCoin();
		return false;
	}

	// short of diamonds: the diamond shop is offered, with how many are needed
	protected bool CheckDiamond(int nCost)
	{
		if (nCost <= CMApp.playerData.m_MyUserInfos.m_nDiamond) return true;
		CMUiMainManager.inst.SimpleShowDiaShop();
		CMUiMainManager.inst.ShowMsgBoxConfirm(CMLocalManager.inst.GetLocalText(CMLocalManager.TEXT_ID.MSG_NEEDDIA_BUYDIA_QUERY, nCost.ToString("n0")));
		return false;
	}
}
