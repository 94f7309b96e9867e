/*
 * Sells energy ("wing") bundles for diamonds. Start fills each shop node from fixed cost and value
 * tables indexed 0 to 4. Clicking a node checks the diamond balance, builds a confirmation text
 * that warns when energy would exceed 104, and asks OK or Cancel. On OK the server buy request is
 * sent, and a successful reply saves diamonds, energy and the timestamp into the profile.
 */
using System;
using SimpleJson;
using UnityEngine;

public class CMUiPanelDialogShopWing : CMUiPanelBehaviour 
{
	/// <summary>
	/// Index of the clicked node, kept so the OK or Cancel callback knows what to buy.
	/// </summary>
	protected int	m_nSelectIndex;
	public CMUiTopShopNode[]	m_ShopNodes;

	void Awake()
	{
	}

	// Use this for initialization
	void Start () 
	{
		for(int i = 0; i<m_ShopNodes.Length; i++)
		{
            // Every node gets a null description and the cost and value from the tables below for
            // its index.
            m_ShopNodes[i].SetNode(GetItemDesc(0, i), this.GetItemValue(i), this.GetItemCost(i), 0);
		}
	}
	
	// Update is called once per frame
	void Update () 
	{
	    
	}


	public override void ShowPopupPage(int nGroupIndex, int nArgIndex)
	{
		base.ShowPopupPage(nGroupIndex, nArgIndex);
	}

	


	protected void OnClickItem(GameObject clickItem)
	{
		m_nSelectIndex = NgConvert.ToInt(clickItem.name);

		 // Nothing happens unless the inherited CheckDiamond accepts the item's cost.
		 if(CheckDiamond(GetItemCost(m_nSelectIndex)))
		{
			int nOldValue = CMApp.playerData.m_MyUserInfos.m_nEnergyCount;
			int nNewValue = GetItemValue(m_nSelectIndex);
			int nMaxValue = 104;


			string str_content = CMLocalManager.inst.GetLocalText(CMLocalManager.TEXT_ID.MSG_BUY_WING_QUERY, GetItemCost(m_nSelectIndex).ToString(), GetItemValue(m_nSelectIndex).ToString());
			
			// Example: 100 energy plus item 1's 9 gives 109 > 104, so the text adds that 4 can be
			// kept; with 110 energy the difference is -6 and is clamped to 0.
			if((nOldValue+nNewValue) > nMaxValue)
			{
				int nSubValue = nMaxValue-nOldValue;
				if(nSubValue<0)nSubValue = 0;
				str_content +=CMLocalManager.inst.GetLocalText(CMLocalManager.TEXT_ID.MSG_BUY_WING_QUERY_MAX, nSubValue.ToString());
			}

			CMUiMainManager.inst.ShowMsgOkCancel(str_content, this, "OnNotifyBuyOkCancel");
		}
	}
	private void	OnNotifyBuyOkCancel(bool bClickOk)
	{
		if(bClickOk == true)
		{
            // The server takes a 1-based item number, so index 0 is sent as 1.
            NetworkManager.inst.req_buy_energy(CMApp.playerData.m_UserID, m_nSelectIndex + 1, (result) =>
            {
                if(result != null)
                {
                    RespBuyEnegy resp_result = RespBuyEnegy.Deserialize(result);
                    // Profile values change only when the reply succeeds and carries data;
                    // otherwise nothing is updated or shown.
                    if( resp_result.IsSuccess() == true && resp_result.data != null )
					{
						CMApp.playerData.m_MyUserInfos.profileSaveDiamond(resp_result.data.COUNT_DIA, true);
						CMApp.playerData.m_MyUserInfos.profileSaveEnergy(resp_result.data.COUNT_ENERGY, true);
						CMApp.playerData.m_MyUserInfos.m_LastTimeStamp = resp_result.data.LAST_TIME;
						
						CMApp.inst.SaveProfile();
                        CMUiMainManager.inst.ShowMsgBoxConfirm(CMLocalManager.inst.GetLocalText(CMLocalManager.TEXT_ID.MSG_BUY_OK));
                    }
                }
            });
		}
		Debug.Log("구매 " + m_nSelectIndex + bClickOk);
	}

	void OnResShopBuyWing(JsonObject packetResponse)
	{
	}



	/// <summary>
	/// Diamond cost per index; any index outside 0 to 4 costs 0.
	/// </summary>
	protected int GetItemCost(int nItemIndex)
	{
		switch(nItemIndex)
		{
		case 0: 	return 30;
		case 1: 	return 50;
		case 2: 	return 100;
		case 3: 	return 200;
		case 4: 	return 300;
		}

		return 0;
	}

	/// <summary>
	/// Energy granted per index; any index outside 0 to 4 grants 0.
	/// </summary>
	protected int GetItemValue(int nItemIndex)
	{
		switch(nItemIndex)
		{
		case 0: 	return 5;
		case 1: 	return 9;
		case 2: 	return 20;
		case 3: 	return 45;
		case 4: 	return 75;
		}

		return 0;
	}

    protected String GetItemDesc(int nGroupIndex, int nItemIndex)
	{
		switch(nItemIndex)
		{
		case 0: 	return null;
		case 1: 	return null;
		case 2: 	return null;
		case 3: 	return null;
		case 4: 	return null;
		}

		return null;
	}
}
