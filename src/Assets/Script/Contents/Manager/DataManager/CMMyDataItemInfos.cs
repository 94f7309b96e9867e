/*
 * Keeps one node per shop item code, with its count and a flag that marks it for the next run.
 * Each count change goes through ResetPlayerItemCount, which creates missing nodes and clears the
 * flag once the count falls to zero or below. Server answers and stored profiles replace the whole
 * list, and the flag is not written to NcPlayerPrefs.
 */
using System.Collections.Generic;
using gEnum;

// the shop items the player owns, and which of them the next run takes along
public class CMMyDataItemInfos
{
	protected List<CMDataItemNode> m_PlayerItemList = new List<CMDataItemNode>();

	public CMMyDataItemInfos()
	{
	}

	public CMDataItemNode GetPlayerItemInfo(SHOPITEM_CODE itemCode)
	{
		return m_PlayerItemList.Find(node => node.m_Code == itemCode);
	}

	public int GetPlayerItemCount(SHOPITEM_CODE itemCode)
	{
		CMDataItemNode node = GetPlayerItemInfo(itemCode);
		return node == null ? 0 : node.m_nCount;
	}

	public void ResetPlayerItemCount(SHOPITEM_CODE itemCode, int nCount)
	{
		CMDataItemNode node = GetPlayerItemInfo(itemCode);
		// An unknown code is added as a new node with the given count.
		if (node == null)
		{
			node = new CMDataItemNode();
			node.m_Code = itemCode;
			m_PlayerItemList.Add(node);
		}
		node.m_nCount = nCount;
		if (nCount <= 0) node.m_bChecked = false;
	}

	public void UsePlayerItem(SHOPITEM_CODE itemCode)
	{
		CMDataItemNode node = GetPlayerItemInfo(itemCode);
		// Missing or empty items are left alone. Using the last one takes the count to 0, which
		// also unchecks it.
		if (node != null && node.m_nCount > 0) ResetPlayerItemCount(itemCode, node.m_nCount - 1);
	}

	public bool IsPlayerItemChecked(SHOPITEM_CODE itemCode)
	{
		CMDataItemNode node = GetPlayerItemInfo(itemCode);
		return node != null && node.m_bChecked && node.m_nCount > 0;
	}

	public void SetPlayerItemChecked(SHOPITEM_CODE itemCode, bool bCheck)
	{
		CMDataItemNode node = GetPlayerItemInfo(itemCode);
		// Unknown codes are ignored, and an item with a count of 0 or less cannot be checked.
		if (node != null) node.m_bChecked = bCheck && node.m_nCount > 0;
	}

	public void ClearPlayerItemChecked()
	{
		foreach (CMDataItemNode node in m_PlayerItemList) node.m_bChecked = false;
	}

	public void OnResUserInfo(ITEM_Info[] itemList)
	{
		// A null array keeps the current list. Duplicate codes end up as one node holding the last
		// count.
		if (itemList == null) return;
		m_PlayerItemList.Clear();
		foreach (ITEM_Info info in itemList) ResetPlayerItemCount((SHOPITEM_CODE)info.ITEM_CODE, info.ITEM_COUNT);
	}

	public void OnResRedeem(ITEM_Info[] itemList)
	{
		OnResUserInfo(itemList);
	}

	public void OnLoadProfile()
	{
		m_PlayerItemList.Clear();
		for (int i = 0; ; i++)
		{
			int nCode = NcPlayerPrefs.GetInt("m_MyPlayerItemList_Code_" + i, 0);
			// Code 0 ends the list, and OnSaveProfile writes it after the last entry.
			if (nCode == 0) break;
			ResetPlayerItemCount((SHOPITEM_CODE)nCode, NcPlayerPrefs.GetInt("m_MyPlayerItemList_nCount_" + i, 0));
		}
	}

	public void OnSaveProfile()
	{
		for (int i = 0; i < m_PlayerItemList.Count; i++)
		{
			NcPlayerPrefs.SetInt("m_MyPlayerItemList_Code_" + i, (int)m_PlayerItemList[i].m_Code);
			NcPlayerPrefs.SetInt("m_MyPlayerItemList_nCount_" + i, m_PlayerItemList[i].m_nCount);
		}
		NcPlayerPrefs.SetInt("m_MyPlayerItemList_Code_" + m_PlayerItemList.Count, 0);
	}
}
