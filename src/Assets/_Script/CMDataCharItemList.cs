using System.Collections.Generic;
using UnityEngine;
using gEnum;

// an item a run shows in the HUD's item slots
[System.Serializable]
public class CMDataCharItemInfo : CMDataInfo
{
}

// an item a monster drops in a run (power up ...), m_nIndex its frame and slot
[System.Serializable]
public class CMDataCharDropItemInfo : CMDataCharItemInfo
{
	public DROPITEM_CODE m_Code;
	public int m_nDropRate = 1;
	public float m_fValue;
	public float m_fTime;

	public static int IndexFromItemCode(DROPITEM_CODE itemCode)
	{
		return (int)itemCode - 1;
	}
}

public class CMDataCharDropItemList : CMDataBaseList
{
	public List<CMDataCharDropItemInfo> m_DataInfoList = new List<CMDataCharDropItemInfo>();

	public CMDataCharDropItemInfo GetCharItemInfo(DROPITEM_CODE itemCode)
	{
		return m_DataInfoList.Find(info => info.m_Code == itemCode);
	}

	// by the drop rates
	public CMDataCharDropItemInfo GetRandomCharItemInfo()
	{
		int nTotal = 0;
		foreach (CMDataCharDropItemInfo info in m_DataInfoList) nTotal += info.m_nDropRate;
		int nPick = Random.Range(0, nTotal);
		foreach (CMDataCharDropItemInfo info in m_DataInfoList)
		{
			nPick -= info.m_nDropRate;
			if (nPick < 0) return info;
		}
		return m_DataInfoList[m_DataInfoList.Count - 1];
	}
}

// an item of the shop, taken into a run (warp, teleport, touch flying, hp up, mp up)
[System.Serializable]
public class CMDataCharShopItemInfo : CMDataCharItemInfo
{
	public SHOPITEM_CODE m_Code;
	public string m_ReadyIconName;
	public int m_nCost;
	public float m_fValue;
	public string m_Message;

	public int GetItemCost()
	{
		return m_nCost;
	}

	public string GetTitleCodeShopItem()
	{
		return CMGameConstant.ItemCode.ItemNameByCode((int)m_Code);
	}

	public string GetMsgCodeShopItem()
	{
		return m_Message;
	}
}

public class CMDataCharShopItemList : CMDataBaseList
{
	public List<CMDataCharShopItemInfo> m_DataInfoList = new List<CMDataCharShopItemInfo>();

	public CMDataCharShopItemInfo GetCharItemInfo(SHOPITEM_CODE itemCode)
	{
		return m_DataInfoList.Find(info => info.m_Code == itemCode);
	}
}

public class CMDataEnermyMonsterList : CMDataBaseList
{
}

public class CMDataEnermyBossList : CMDataBaseList
{
}
