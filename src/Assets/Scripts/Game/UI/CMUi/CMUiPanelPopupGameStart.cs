/*
 * Before a game starts, this popup lists the shop items with the player's owned count for each,
 * then highlights and describes the item that is picked. ShowGameStart fills the buttons and hides
 * the selection box. ChangeSelected is handed the index of a button and moves the box onto that
 * button. Starting the game closes the popup first and then asks the main room to start the game.
 */
using UnityEngine;

public class CMUiPanelPopupGameStart : CMUiPanelBehaviour
{
	public CMUiShopItemNode[] m_ButtonShopItems;
	public GameObject m_SelectedBoxItem;

	public UILabel m_LabelItemDesc;

	protected CMUi1MainRoomRank m_parent;
	protected int m_nGroupIndex;
	protected int m_nSelectIndex;

	/// <summary>
	/// Button indexes start at 0 and shop item codes start at 1, so index 0 looks up code 1.
	/// GetShopItemNode maps the other way, so code 3 gives m_ButtonShopItems[2].
	/// </summary>
	private CMDataCharShopItemInfo GetShopItemInfo(int nIndex)
	{
		CMDataCharShopItemInfo data = CMGameData.inst.m_CharItemShopList.GetCharItemInfo((gEnum.SHOPITEM_CODE)(nIndex+1));
		return data;
	}

	public CMUiShopItemNode GetShopItemNode(gEnum.SHOPITEM_CODE itemCode)
	{
		return m_ButtonShopItems[(int)itemCode-1];
	}

	// Use this for initialization
	void Awake ()
	{
	}

	public void ShowGameStart(CMUi1MainRoomRank parent)
	{
		m_parent = parent;
		ShowPopupPage();

		// Checked items are cleared before the buttons are rebuilt, so no choice from an earlier
		// opening carries over.
		CMApp.playerData.m_MyPlayerItemInfos.ClearPlayerItemChecked();


		for (int i = 0; i < m_ButtonShopItems.Length; i++)
		{
			// Each button gets group 1, its own index, the code of its matching shop item and the
			// number of that item the player owns.
			m_ButtonShopItems[i].SetCheckItem(this, 
				1, 
				i, 
				GetShopItemInfo(i).m_Code,
				CMApp.playerData.m_MyPlayerItemInfos.GetPlayerItemCount(GetShopItemInfo(i).m_Code));
		}
		// The selection box stays hidden until ChangeSelected places it.
		m_SelectedBoxItem.gameObject.SetActive(false);
	}

	public void ClosePopup()
	{
		CMUiMainManager.inst.PlayClickSound();
		this.gameObject.SetActive(false);
		NcApplicationQuit.inst.SetEventPopupCom(null);
	}

	public void ChangeSelected(int nGroupIndex, int nSelectIndex)
	{
		m_nGroupIndex = nGroupIndex;
		m_nSelectIndex = nSelectIndex;

		m_SelectedBoxItem.gameObject.SetActive(true);

		Vector3 vPos = m_ButtonShopItems[nSelectIndex].transform.localPosition;
		// The box sits 1 unit left of the selected button, at the same y and z.
		m_SelectedBoxItem.transform.localPosition = new Vector3(vPos.x-1.0f, vPos.y, vPos.z);

		CMDataCharShopItemInfo itemShop = GetShopItemInfo(m_nSelectIndex);
		CMDataItemNode itemNode = CMApp.playerData.m_MyPlayerItemInfos.GetPlayerItemInfo(itemShop.m_Code);

		m_LabelItemDesc.text = itemShop.GetTitleCodeShopItem() + " : " + itemShop.GetMsgCodeShopItem();
		
	}

	public void OnClickStartGame()
	{
		CMUiMainManager.inst.PlayClickSound();
		ClosePopup();

		CMUi1MainRoom.ReqGameStart(false);
	}

	void OnClickClose()
	{
		ClosePopup();
	}

	protected override void OnAndroidBack() 
	{ 
		// Before the main tutorial is over, the back button does nothing.
		if (CMApp.playerData.CheckMainTutorialOver() == true)
			OnClickClose(); 
	}
}
