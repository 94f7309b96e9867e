/*
 * Runs the coin shop dialog. Start fills each node from fixed cost and coin tables, and a click
 * confirms spending diamonds. The response from req_buy_coin then updates the profile. The
 * selected index is kept in m_nSelectIndex between the click and the response, and is sent to the
 * server as index + 1.
 */
using UnityEngine;
using SimpleJson;

public class CMUiPanelDialogShopCoin : CMUiPanelBehaviour
{
	/// <summary>
	/// Index of the clicked node, read again in OnNotifyBuyOkCancel and OnResShopBuyCoin.
	/// </summary>
	public int m_nSelectIndex;

	public CMUiTopShopNode[] m_ShopNodes;

	void Awake()
	{
	}
	
	// Use this for initialization
	void Start()
	{
		for(int nI = 0; nI < m_ShopNodes.Length; nI++)
		{
			m_ShopNodes[nI].SetNode(GetItemDesc(0, nI), GetItemValue(nI), GetItemCost(nI), 0);
		}
	}
	
	// Update is called once per frame
	void Update()
	{
	
	}
	
	public override void ShowPopupPage(int nGroupIndex, int nArgIndex)
	{
		base.ShowPopupPage(nGroupIndex, nArgIndex);
	}
	
	protected void OnClickItem(GameObject clickItem)
	{
		// Node names hold their index; names that fail to parse map to 0.
		m_nSelectIndex = NgConvert.ToInt(clickItem.name, 0);

		if(! CheckDiamond(GetItemCost(m_nSelectIndex))) { return; }

		CMUiMainManager.inst.ShowMsgOkCancel(CMLocalManager.inst.GetLocalText(CMLocalManager.TEXT_ID.MSG_BUY_COIN_QUERY, GetItemCost(m_nSelectIndex).ToString(), GetItemValue(m_nSelectIndex).ToString()), this, "OnNotifyBuyOkCancel");
	}

	private void OnNotifyBuyOkCancel(bool bClickOk)
	{
		if(bClickOk)
		{
			NetworkManager.inst.req_buy_coin(CMApp.playerData.m_UserID, m_nSelectIndex + 1, OnResShopBuyCoin);
		}
		Debug.Log("구매 " + m_nSelectIndex + bClickOk);
	}
	
	private void OnResShopBuyCoin(JsonObject packetResponse)
	{		
		// A null response applies the purchase locally: for index 2, 110 diamonds are subtracted
		// and 132000 coins added. A response that fails or carries no data changes nothing and
		// shows no message.
		if(packetResponse == null)
		{
			CMApp.playerData.m_MyUserInfos.profileSaveDiamond(CMApp.playerData.m_MyUserInfos.m_nDiamond - GetItemCost(m_nSelectIndex), true);
			CMApp.playerData.m_MyUserInfos.profileSaveCoin(CMApp.playerData.m_MyUserInfos.m_nCoin + GetItemValue(m_nSelectIndex), true);

			CMApp.inst.SaveProfile();
			
			CMUiMainManager.inst.ShowMsgBoxConfirm(CMLocalManager.inst.GetLocalText(CMLocalManager.TEXT_ID.MSG_BUY_OK));
		}
		else
		{
			RespBuyCoin packetResult = RespBuyCoin.Deserialize(packetResponse);
			if(packetResult.IsSuccess() && packetResult.data != null)
			{
				CMApp.playerData.m_MyUserInfos.profileSaveDiamond(packetResult.data.COUNT_DIA, true);
				CMApp.playerData.m_MyUserInfos.profileSaveCoin(packetResult.data.COUNT_COIN, true);
				CMApp.playerData.m_MyUserInfos.m_LastTimeStamp = packetResult.data.LAST_TIME;
				CMApp.inst.SaveProfile();

				CMUiMainManager.inst.ShowMsgBoxConfirm(CMLocalManager.inst.GetLocalText(CMLocalManager.TEXT_ID.MSG_BUY_OK));
			}
		}
	}

	/// <summary>
	/// Prices in diamonds for nodes 0 to 4; any other index costs 0.
	/// </summary>
	protected int GetItemCost(int nItemIndex)
	{
		switch(nItemIndex)
		{
			case 0:
				return 10; 
			case 1:
				return 50; 
			case 2:
				return 110; 
			case 3:
				return 240; 
			case 4:
				return 480; 
		}
		return 0;
	}

	/// <summary>
	/// Coins granted per node; for example, 10 diamonds give 10000 and 480 give 720000. Any other
	/// index gives 0.
	/// </summary>
	protected int GetItemValue(int nItemIndex)
	{
		switch(nItemIndex)
		{
			case 0:
				return 10000; 
			case 1:
				return 55000; 
			case 2:
				return 132000; 
			case 3:
				return 312000; 
			case 4:
				return 720000; 
		}
		return 0;
	}
	
	/// <summary>
	/// Returns null for every index, so the nodes get no description.
	/// </summary>
	protected string GetItemDesc(int nGroupIndex, int nItemIndex)
	{
		switch(nItemIndex)
		{
			case 0:
				return null; 
			case 1:
				return null; 
			case 2:
				return null; 
			case 3:
				return null; 
			case 4:
				return null; 
		}
		return null;
	}
}
