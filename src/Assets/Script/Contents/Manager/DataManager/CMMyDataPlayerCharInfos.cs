/*
 * Keeps the owned characters as CMDataPlayerCharNode objects. Each add goes through AddPlayerChar,
 * which sets attack and skill levels with the attribute infos of CMApp.playerData, so that object
 * must exist first. The list is replaced whole by server or redeem answers, by a touch flying
 * helper's single character, or by NcPlayerPrefs numbered keys ending with code 0.
 */
using System.Collections.Generic;
using gEnum;

// the characters the player owns
public class CMMyDataPlayerCharInfos
{
	protected List<CMDataPlayerCharNode> m_PlayerCharList = new List<CMDataPlayerCharNode>();

	public CMMyDataPlayerCharInfos()
	{
	}

	public List<CMDataPlayerCharNode> GetPlayerCharList()
	{
		// The live list is returned, so changes made by callers change this data.
		return m_PlayerCharList;
	}

	public CMDataPlayerCharNode GetPlayerCharInfo(CHAR_CODE charCode)
	{
		// Returns the first node with the code, or null. Adds do not check for duplicates.
		return m_PlayerCharList.Find(node => node.m_Code == charCode);
	}

	protected CMDataPlayerCharNode AddPlayerChar(CHAR_CODE charCode, int nAttackLevel, int nSkillLevel, int nHpLevel, int nMpLevel)
	{
		CMDataPlayerCharNode node = new CMDataPlayerCharNode();
		node.SetCharInfo(charCode, nAttackLevel, nSkillLevel, CMApp.playerData.m_MyPlayerAttrInfos);
		node.m_nLevelHp = nHpLevel;
		node.m_nLevelMp = nMpLevel;
		m_PlayerCharList.Add(node);
		return node;
	}

	public void OnResUserInfo(CHAR_Info[] charList)
	{
		// A null array keeps the current list.
		if (charList == null) return;
		m_PlayerCharList.Clear();
		foreach (CHAR_Info info in charList)
			AddPlayerChar((CHAR_CODE)info.CHAR_CODE, info.LEVEL_ATTACK, info.LEVEL_SKILL, info.LEVEL_HP, info.LEVEL_MP);
	}

	// the redeem answer brings the whole list again
	public void OnResRedeem(CHAR_Info[] charList)
	{
		OnResUserInfo(charList);
	}

	// a touch flying helper flies with its own character
	public void OnTempChangeTo(CMUi4TouchFlying.TouchFlyingPlayer player)
	{
		// Afterwards the list holds only the helper's character, and the earlier nodes are not
		// kept here.
		m_PlayerCharList.Clear();
		AddPlayerChar((CHAR_CODE)player.CharCode, player.PlayerAttrLevel, player.PlayerSkillLevel, player.PlayerHpLevel, player.PlayerMpLevel);
	}

	public void OnLoadProfile()
	{
		m_PlayerCharList.Clear();
		for (int i = 0; ; i++)
		{
			int nCode = NcPlayerPrefs.GetInt("m_MyPlayerCharList_Code_" + i, 0);
			if (nCode == 0) break;
			// Missing level keys give level 1.
			AddPlayerChar((CHAR_CODE)nCode,
				NcPlayerPrefs.GetInt("m_MyPlayerCharList_nLevelAttack_" + i, 1),
				NcPlayerPrefs.GetInt("m_MyPlayerCharList_nLevelSkill_" + i, 1),
				NcPlayerPrefs.GetInt("m_MyPlayerCharList_nLevelHp_" + i, 1),
				NcPlayerPrefs.GetInt("m_MyPlayerCharList_nLevelMp_" + i, 1));
		}
	}

	public void OnSaveProfile()
	{
		for (int i = 0; i < m_PlayerCharList.Count; i++)
		{
			CMDataPlayerCharNode node = m_PlayerCharList[i];
			NcPlayerPrefs.SetInt("m_MyPlayerCharList_Code_" + i, (int)node.m_Code);
			NcPlayerPrefs.SetInt("m_MyPlayerCharList_nLevelAttack_" + i, node.m_nLevelAttack);
			NcPlayerPrefs.SetInt("m_MyPlayerCharList_nLevelSkill_" + i, node.m_nLevelSkill);
			NcPlayerPrefs.SetInt("m_MyPlayerCharList_nLevelHp_" + i, node.m_nLevelHp);
			NcPlayerPrefs.SetInt("m_MyPlayerCharList_nLevelMp_" + i, node.m_nLevelMp);
		}
		NcPlayerPrefs.SetInt("m_MyPlayerCharList_Code_" + m_PlayerCharList.Count, 0);
	}
}
