/*
 * Keeps the list of wing nodes the player holds and rebuilds it from three sources: the server's
 * user info or redeem response, a temporary swap to a touch-flying player's equipped wings, and
 * the saved profile. Each path clears the list and then adds through AddPlayerWings, which skips
 * CHAR_CODE.NONE and builds each node against the player's attribute infos. OnSaveProfile writes
 * the list to NcPlayerPrefs under indexed keys, and OnLoadProfile reads them back in the same
 * order.
 */
using System.Collections.Generic;
using gEnum;

// the wings the player owns
public class CMMyDataWingsInfos
{
	protected List<CMDataWingsNode> m_PlayerWingsList = new List<CMDataWingsNode>();

	public CMMyDataWingsInfos()
	{
	}

	public List<CMDataWingsNode> GetMyPlayerWingsList()
	{
		return m_PlayerWingsList;
	}

	public CMDataWingsNode GetMyPlayerWingsInfo(CHAR_CODE wingsCode)
	{
		// Returns the first node with that code, or null when none matches, which ExistSClassWings
		// relies on.
		return m_PlayerWingsList.Find(node => node.m_Code == wingsCode);
	}

	// the S class wings that mixing these two would give, when the player owns it already
	public bool ExistSClassWings(CMDataWingsNode attackWings, CMDataWingsNode buffWings)
	{
		return GetMyPlayerWingsInfo(UpgradeSClassWings(attackWings, buffWings)) != null;
	}

	public CHAR_CODE UpgradeSClassWings(CMDataWingsNode attackWings, CMDataWingsNode buffWings)
	{
		// Either node missing gives NONE, and since AddPlayerWings never adds a node with code
		// NONE, ExistSClassWings then returns false.
		if (attackWings == null || buffWings == null) return CHAR_CODE.NONE;
		return CMGameData.ConvertToSkws(attackWings.m_Code, buffWings.m_Code);
	}

	protected void AddPlayerWings(WINGS_TYPE wingsType, CHAR_CODE wingsCode, WINGS_CLASS wingsClass, int nLevel)
	{
		if (wingsCode == CHAR_CODE.NONE) return;
		CMDataWingsNode node = new CMDataWingsNode();
		node.SetWingsInfo(wingsType, wingsCode, wingsClass, nLevel, CMApp.playerData.m_MyPlayerAttrInfos);
		m_PlayerWingsList.Add(node);
	}

	public void OnResUserInfo(WINGS_Info[] wingsList)
	{
		// A null array leaves the current list as it is, while an empty one clears it.
		if (wingsList == null) return;
		m_PlayerWingsList.Clear();
		foreach (WINGS_Info info in wingsList)
			AddPlayerWings((WINGS_TYPE)info.WING_TYPE, (CHAR_CODE)info.WING_CODE, (WINGS_CLASS)info.WING_CLASS, info.WING_LEVEL);
	}

	public void OnResRedeem(WINGS_Info[] wingsList)
	{
		OnResUserInfo(wingsList);
	}

	public void OnTempChangeTo(CMUi4TouchFlying.TouchFlyingPlayer player)
	{
		m_PlayerWingsList.Clear();
		// A slot whose code is NONE adds nothing, so the list can end up with fewer than four
		// wings.
		AddPlayerWings(WINGS_TYPE.ATTACK, (CHAR_CODE)player.AttrWing1Code, (WINGS_CLASS)player.AttrWing1Class, player.AttrWing1Level);
		AddPlayerWings(WINGS_TYPE.ATTACK, (CHAR_CODE)player.AttrWing2Code, (WINGS_CLASS)player.AttrWing2Class, player.AttrWing2Level);
		AddPlayerWings(WINGS_TYPE.ATTACK, (CHAR_CODE)player.AttrWing3Code, (WINGS_CLASS)player.AttrWing3Class, player.AttrWing3Level);
		AddPlayerWings(WINGS_TYPE.BUFF, (CHAR_CODE)player.BuffWingCode, (WINGS_CLASS)player.BuffWingClass, player.BuffWingLevel);
	}

	public void OnLoadProfile()
	{
		m_PlayerWingsList.Clear();
		for (int i = 0; ; i++)
		{
			int nCode = NcPlayerPrefs.GetInt("m_MyPlayerWingsList_Code_" + i, 0);
			// Reads from index 0 until the first code that is 0 or missing, which is how
			// OnSaveProfile marks the end.
			if (nCode == 0) break;
			AddPlayerWings((WINGS_TYPE)NcPlayerPrefs.GetInt("m_MyPlayerWingsList_WingsType_" + i, 0), (CHAR_CODE)nCode,
				(WINGS_CLASS)NcPlayerPrefs.GetInt("m_MyPlayerWingsList_WingsClass_" + i, 1), NcPlayerPrefs.GetInt("m_MyPlayerWingsList_nLevel_" + i, 1));
		}
	}

	public void OnSaveProfile()
	{
		for (int i = 0; i < m_PlayerWingsList.Count; i++)
		{
			CMDataWingsNode node = m_PlayerWingsList[i];
			NcPlayerPrefs.SetInt("m_MyPlayerWingsList_Code_" + i, (int)node.m_Code);
			NcPlayerPrefs.SetInt("m_MyPlayerWingsList_WingsType_" + i, (int)node.m_WingsType);
			NcPlayerPrefs.SetInt("m_MyPlayerWingsList_WingsClass_" + i, (int)node.m_WingsClass);
			NcPlayerPrefs.SetInt("m_MyPlayerWingsList_nLevel_" + i, node.m_nLevel);
		}
		// Writes a 0 code just past the last entry so that older entries left at higher indexes
		// are not read back. For example, saving three wings after five stops the next load at
		// index 3.
		NcPlayerPrefs.SetInt("m_MyPlayerWingsList_Code_" + m_PlayerWingsList.Count, 0);
	}
}
