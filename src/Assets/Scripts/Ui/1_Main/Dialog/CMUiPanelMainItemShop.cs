/*
 * Coin shop panel for character items. Button index i maps to the item code i+1 in the game data's
 * char item shop list. UpdateNodes fills every button with its item and the player's owned count;
 * ChangeSelected moves a highlight box and shows the item's NPC text. Buying skips the confirm
 * dialog: OnClickShopItem checks coins and sends the request directly, and a successful reply
 * updates coins, item count and mission progress, saves the profile and rebuilds the panel.
 */
using SimpleJson;
using UnityEngine;

public class CMUiPanelMainItemShop : CMUiPanelBehaviour 
{
	public CMUiShopItemNode[]	m_ButtonShopItems;
	
	public GameObject m_SelectedBoxItem;
	
	protected int			m_nGroupIndex;
	protected int			m_nSelectIndex;


	private CMDataCharShopItemInfo	GetShopItemInfo(int nIndex)
	{
		// Index 0 maps to SHOPITEM_CODE 1, index 1 to code 2, and so on.
		return CMGameData.inst.m_CharItemShopList.GetCharItemInfo((gEnum.SHOPITEM_CODE)(nIndex+1));
	}

	private void Awake()
	{
	}
	
	public override void ShowPopupPage(int nGroupIndex, int nArgIndex)
	{
		base.ShowPopupPage (nGroupIndex, nArgIndex);

		UpdateNodes();
	}


	public void UpdateNodes()
	{
		// Player attributes are refreshed before counts are read for the buttons.
		CMApp.playerData.UpdateCurrentAttrInfo();

		for( int i = 0; i < m_ButtonShopItems.Length; i++)
		{
			m_ButtonShopItems[i].SetSellItem(this, 1, i, GetShopItemInfo(i).m_Code, 
			                                 CMApp.playerData.m_MyPlayerItemInfos.GetPlayerItemCount(GetShopItemInfo(i).m_Code));

		}
		
		// The selection highlight is hidden on every refresh, so after a rebuild nothing looks
		// selected.
		m_SelectedBoxItem.gameObject.SetActive(false);

		// In single-quest mode the NPC shows the task-selection help; in other modes it shows the
		// store greeting.
		CMUiMainManager.inst.m_MainNpcMsg.ShowNpcMessage(
			CMLocalManager.inst.GetLocalText(CMApp.inst.GetCurrentGameMode() == gEnum.GAME_MODE.SINGLE_QUEST ? CMLocalManager.TEXT_ID.NPC_HELP_SELECT_TASK : CMLocalManager.TEXT_ID.NPC_STORE_OPENING)
		);
	}
	
	public void	ChangeSelected(int nGroupIndex, int nSelectIndex)
	{
		m_nGroupIndex = nGroupIndex;
		m_nSelectIndex = nSelectIndex;
		
		m_SelectedBoxItem.gameObject.SetActive(true);
		Vector3 pos = m_ButtonShopItems[nSelectIndex].transform.localPosition;
		// The highlight sits 1 unit left and 16 units above the selected button.
		m_SelectedBoxItem.transform.localPosition = new Vector3(pos.x - 1, pos.y +16.0f, pos.z);

		CMDataCharShopItemInfo shopItemInfo = GetShopItemInfo(m_nSelectIndex);
		CMDataItemNode playerItemInfo = CMApp.playerData.m_MyPlayerItemInfos.GetPlayerItemInfo(shopItemInfo.m_Code);

		// Items at their maximum buy count get the full-level message; items the player doesn't
		// own yet get the normal item description.
		if (playerItemInfo != null && playerItemInfo.IsMaxBuyCount() == true)
		{
			CMUiMainManager.inst.m_MainNpcMsg.ShowNpcMessage(
				CMLocalManager.inst.GetLocalText(CMLocalManager.TEXT_ID.NPC_FULLLEVEL)
			);
		}
		else
		{
			CMUiMainManager.inst.m_MainNpcMsg.ShowNpcMessageShopItem(
				shopItemInfo.GetTitleCodeShopItem(),
				shopItemInfo.GetMsgCodeShopItem(),
				shopItemInfo.m_ReadyIconName,
				shopItemInfo.GetItemCost()
			);
		}

	}

	
	public void OnClickShopItem()
	{
		CMDataCharShopItemInfo shopItemInfo = GetShopItemInfo(m_nSelectIndex);
		if(CheckCoin(shopItemInfo.GetItemCost()))
		{
			// Called with true directly, so no OK or Cancel dialog is shown for coin items.
			OnNotifyBuyOkCancel(true);
		}

		CMUiMainManager.inst.PlayClickSound();
	}

	private void	OnNotifyBuyOkCancel(bool bClickOk)
	{
		if(bClickOk == true)
		{
			// The coin-task mission id is sent with the purchase and later receives the server's
			// MISSION_SUM.
			int questIndex = CMApp.playerData.m_MyPlayerMissionInfos.GetMssionID(CMConfigInfo.TASK_TYPE.COIN);
            NetworkManager.inst.req_buy_item(CMApp.playerData.m_UserID, (int)GetShopItemInfo(m_nSelectIndex).m_Code, questIndex, (result) =>
            {
                if(result != null)
                {
                    RespBuyItem resp_result = RespBuyItem.Deserialize(result);
                    if(resp_result.IsSuccess() == true)
                    {
						if(resp_result.data != null)
						{
							CMApp.playerData.m_MyUserInfos.profileSaveCoin(resp_result.data.COUNT_COIN, true);
							CMApp.playerData.m_MyPlayerItemInfos.ResetPlayerItemCount(
								(gEnum.SHOPITEM_CODE)resp_result.data.ITEM_CODE,
								resp_result.data.ITEM_COUNT
							);
							CMUiMainManager.inst.m_MainNpcMsg.ShowNpcMessage(
								CMLocalManager.inst.GetLocalText(CMLocalManager.TEXT_ID.NPC_BUY_OK)
							);

							CMApp.playerData.m_MyUserInfos.m_LastTimeStamp = resp_result.data.LAST_TIME;
							CMApp.playerData.m_MyPlayerMissionInfos.SetMissionSum(questIndex, resp_result.data.MISSION_SUM);
							
							CMApp.inst.SaveProfile();
							// Rebuilds the panel through UpdateNodes, showing new counts and
							// hiding the selection box.
							ShowPopupPage(0, 0);
						}
                    }
                }
            });
		}
	}
}
