/*
 * Runs the diamond shop dialog, which sells diamonds for real money through AndroidPayManager.
 * Start fills the nodes from the config's shop entries, and a click shows a confirm box. On Ok,
 * DoBuyDiamond maps the index to a pay point and starts the platform payment. When the payment
 * succeeds, it reports the order with req_pay_com and stores the diamond count the server returns.
 */
using UnityEngine;
using SimpleJson;

public class CMUiPanelDialogShopDia : CMUiPanelBehaviour
{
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
			SHOP_Dia_Info gameData = CMApp.playerData.m_ConfigInfo.GetShopDiaNode(nI);
			// The description is the PRESENTER value as text, or null for node 0 and for entries
			// whose PRESENTER is 0.
			m_ShopNodes[nI].SetNode(nI == 0 || gameData.PRESENTER == 0 ? null : gameData.PRESENTER.ToString(), gameData.COUNT, gameData.COST, 1);
		}

		// On limited-payment channels node 4 is hidden and node i moves right by 30 + 60·i, for
		// example 30 for node 0 and 210 for node 3.
		if(GameChannelControl.PAYMENT_LIMIT_20RMB())
		{
			m_ShopNodes[4].gameObject.SetActive(false);

			for(int i = 0, x = 30; i < m_ShopNodes.Length; ++i, x += 60)
			{
				m_ShopNodes[i].transform.localPosition += new Vector3(x, 0, 0);
			}
		}

		for(int nI = 0; nI < m_ShopNodes.Length; nI++)
		{
			m_ShopNodes[nI].SetBigCostLabel(false);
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
		m_nSelectIndex = NgConvert.ToInt(clickItem.name, 0);
		SHOP_Dia_Info gameData = CMApp.playerData.m_ConfigInfo.GetShopDiaNode(m_nSelectIndex);
		CMUiMainManager.inst.ShowMsgOkCancel(CMLocalManager.inst.GetLocalText(CMLocalManager.TEXT_ID.MSG_BUY_DIA_QUERY, gameData.COST.ToString(), gameData.COUNT.ToString()), this, "OnNotifyBuyOkCancel");
	}

	private void OnNotifyBuyOkCancel(bool bClickOk)
	{
		if(bClickOk)
		{
			DoBuyDiamond();
		}
		Debug.Log("구매 " + m_nSelectIndex + bClickOk);
	}

	private void DoBuyDiamond()
	{
		// Copied to a local so the callbacks use the index chosen now, even if m_nSelectIndex
		// changes before the payment finishes.
		int nSelectIndex = m_nSelectIndex;
		CMGameConstant.PayPoint point = PayPointIdByIndex(nSelectIndex);
		if(point == null)
		{
			return;
		}

		// Only a platform success leads to the server report; a failed platform payment shows
		// nothing. The server gets index + 1, the pay point money, the order id or an empty
		// string, and the original cost with its cost mode.
		System.Action<CMPayResponse> handler = (resp) => {
			if(resp.IsSuccess()) {
				int cost = CMPlatformHelper.GetCostOrg();
				NetworkManager.inst.req_pay_com(CMApp.playerData.m_UserID
				        				, 1
				        				, nSelectIndex + 1
				        				, point.Money
				        				, resp.OrderId ?? string.Empty
				        				, cost
				        				, CMPlatformHelper.CostModeByOrg(cost)
				        				, 0
				        				, (r) => {
					// Any null, failed or empty server answer ends in PAY_FAIL; only a success
					// saves the new diamond total.
					if(r != null)
					{
						RespPaycom packetResult = RespPaycom.Deserialize(r);
						if(packetResult.IsSuccess() && packetResult.data != null)
						{
							CMApp.playerData.m_MyUserInfos.profileSaveDiamond(packetResult.data.COUNT_DIA, true);
							CMUiMainManager.inst.ShowMsgBoxConfirm(CMLocalManager.inst.GetLocalText(CMLocalManager.TEXT_ID.MSG_CHARGE_OK));
							return;
						}
					}
					CMUiMainManager.inst.ShowMsgBoxConfirm(CMLocalManager.inst.GetLocalText(CMLocalManager.TEXT_ID.PAY_FAIL));
				});
			}
		};
		AndroidPayManager.DoPay(point.PointId, handler);
	}

	/// <summary>
	/// Maps nodes 0 to 4 to their pay point, built with the original cost; any other index logs an
	/// error and returns null, which stops DoBuyDiamond.
	/// </summary>
	private CMGameConstant.PayPoint PayPointIdByIndex(int selectIndex)
	{
		if(selectIndex == 0) { return CMGameConstant.PayPoint.Dia50(CMPlatformHelper.GetCostOrg()); }
		if(selectIndex == 1) { return CMGameConstant.PayPoint.Dia110(CMPlatformHelper.GetCostOrg()); }
		if(selectIndex == 2) { return CMGameConstant.PayPoint.Dia180(CMPlatformHelper.GetCostOrg()); }
		if(selectIndex == 3) { return CMGameConstant.PayPoint.Dia260(CMPlatformHelper.GetCostOrg()); }
		if(selectIndex == 4) { return CMGameConstant.PayPoint.Dia450(CMPlatformHelper.GetCostOrg()); }
		Debug.LogError("error selectIndex: " + selectIndex);
		return null;
	}

	/// <summary>
	/// Treats a null response as success without changing diamonds; otherwise saves the server's
	/// diamond total and timestamp only on success.
	/// </summary>
	private void OnResShopBuyDia(JsonObject packetResponse)
	{		
		if(packetResponse == null)
		{
			CMUiMainManager.inst.ShowMsgBoxConfirm(CMLocalManager.inst.GetLocalText(CMLocalManager.TEXT_ID.MSG_CHARGE_OK));
		}
		else
		{
			RespBuyDia packetResult = RespBuyDia.Deserialize(packetResponse);
			if(packetResult.IsSuccess() && packetResult.data != null)
			{
				CMApp.playerData.m_MyUserInfos.profileSaveDiamond(packetResult.data.COUNT_DIA, true);
				CMApp.playerData.m_MyUserInfos.m_LastTimeStamp = packetResult.data.LAST_TIME;
				CMApp.inst.SaveProfile();

				CMUiMainManager.inst.ShowMsgBoxConfirm(CMLocalManager.inst.GetLocalText(CMLocalManager.TEXT_ID.MSG_CHARGE_OK));
			}
		}
	}
}
