/*
 * Keeps the owned wands as CMDataWandNode objects, each set up through AddPlayerWand with the
 * attribute infos of CMApp.playerData. The list is replaced whole by server or redeem answers, by
 * a touch flying helper's single wand, or by NcPlayerPrefs numbered keys ending with code 0.
 */
using System.Collections.Generic;
using gEnum;

// the wands the player owns
public class CMMyDataWandInfos
{
	protected List<CMDataWandNode> m_PlayerWandList = new List<CMDataWandNode>();

	public CMMyDataWandInfos()
	{
	}

	public List<CMDataWandNode> GetPlayerWandList()
	{
		return m_PlayerWandList;
	}

	public CMDataWandNode GetPlayerWandInfo(WAND_CODE wandCode)
	{
		// Returns the first node with the code, or null.
		return m_PlayerWandList.Find(node => node.m_Code == wandCode);
	}

	protected void AddPlayerWand(WAND_CODE wandCode, int nLevel)
	{
		CMDataWandNode node = new CMDataWandNode();
		node.SetWandInfo(wandCode, nLevel, CMApp.playerData.m_MyPlayerAttrInfos);
		m_PlayerWandList.Add(node);
	}

	public void OnResUserInfo(WAND_Info[] wandList)
	{
		if (wandList == null) return;
		m_PlayerWandList.Clear();
		foreach (WAND_Info info in wandList)
			AddPlayerWand((WAND_CODE)info.WAND_CODE, info.WAND_LEVEL);
	}

	public void OnResRedeem(WAND_Info[] wandList)
	{
		OnResUserInfo(wandList);
	}

	public void OnTempChangeTo(CMUi4TouchFlying.TouchFlyingPlayer player)
	{
		m_PlayerWandList.Clear();
		// The helper's wand always starts at level 1, whatever level the player's own wand has.
		AddPlayerWand((WAND_CODE)player.WandCode, 1);
	}

	public void OnLoadProfile()
	{
		m_PlayerWandList.Clear();
		for (int i = 0; ; i++)
		{
			int nCode = NcPlayerPrefs.GetInt("m_MyPlayerWandList_Code_" + i, 0);
			if (nCode == 0) break;
			// A missing level key gives level 1.
			AddPlayerWand((WAND_CODE)nCode, NcPlayerPrefs.GetInt("m_MyPlayerWandList_nLevel_" + i, 1));
		}
	}

	public void OnSaveProfile()
	{
		for (int i = 0; i < m_PlayerWandList.Count; i++)
		{
			NcPlayerPrefs.SetInt("m_MyPlayerWandList_Code_" + i, (int)m_PlayerWandList[i].m_Code);
			NcPlayerPrefs.SetInt("m_MyPlayerWandList_nLevel_" + i, m_PlayerWandList[i].m_nLevel);
		}
		NcPlayerPrefs.SetInt("m_MyPlayerWandList_Code_" + m_PlayerWandList.Count, 0);
	}
}
