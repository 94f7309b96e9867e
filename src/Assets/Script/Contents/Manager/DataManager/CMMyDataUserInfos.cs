/*
 * Keeps the player's name, head, currencies, energy timer, wing slot locks and current character,
 * wand and wings, filled from a ReqMyInfo answer or NcPlayerPrefs. The getters look up matching
 * nodes in the other lists of CMApp.playerData, so those lists must be filled for the results to
 * be non-null. The profileSave methods write one value at once and may refresh the main UI.
 * OnSaveProfile and OnLoadProfile move the stored fields under the same keys.
 */
using System;
using UnityEngine;
using gEnum;

// the player's purse and loadout, as the server last told them
public class CMMyDataUserInfos
{
	public string m_UserName = string.Empty;
	public int m_nUserHead;
	public int m_nUserClass;
	public int m_nUserRank;
	public int m_nCoin;
	public int m_nDiamond;
	public int m_nKey;
	public int m_nEnergyCount;
	/// <summary>
	/// Saved as milliseconds since 1970 of the local clock reading, which drops sub-millisecond
	/// parts.
	/// </summary>
	public DateTime m_EnergyStartTime = DateTime.Now;
	public long m_LastTimeStamp;
	public int m_AttackWing2Lock = 1;
	public int m_AttackWing3Lock = 1;

	public CHAR_CODE m_CurrentCharCode = CHAR_CODE.SKP_BLUE;
	public WAND_CODE m_CurrentWandCode = WAND_CODE.AIR_STICK;
	/// <summary>
	/// Three attack wing slots, each starting at code value 0. GetCurrentAttackWingsInfo takes
	/// index 0 to 2.
	/// </summary>
	public CHAR_CODE[] m_CurrentAttackWingsSlots = new CHAR_CODE[3];
	public CHAR_CODE m_CurrentBuffWingsSlot = CHAR_CODE.NONE;

	public CMMyDataUserInfos()
	{
	}

	public CMDataPlayerCharNode GetCurrentCharInfo()
	{
		return CMApp.playerData.m_MyPlayerCharInfos.GetPlayerCharInfo(m_CurrentCharCode);
	}

	public CMDataWandNode GetCurrentWandInfo()
	{
		return CMApp.playerData.m_MyPlayerWandInfos.GetPlayerWandInfo(m_CurrentWandCode);
	}

	public CMDataWingsNode GetCurrentAttackWingsInfo(int nSlotIndex)
	{
		// An index outside 0..2 throws IndexOutOfRangeException.
		return CMApp.playerData.m_MyPlayerWingsInfos.GetMyPlayerWingsInfo(m_CurrentAttackWingsSlots[nSlotIndex]);
	}

	public CMDataWingsNode GetCurrentBuffWingsInfo()
	{
		return CMApp.playerData.m_MyPlayerWingsInfos.GetMyPlayerWingsInfo(m_CurrentBuffWingsSlot);
	}

	public bool IsCurrentAttackWingsSlot(CHAR_CODE wingsCode)
	{
		// True if the code sits in any of the three slots.
		return Array.IndexOf(m_CurrentAttackWingsSlots, wingsCode) >= 0;
	}

	public bool UseCurrentBuffWings(CHAR_CODE wingsCode)
	{
		return m_CurrentBuffWingsSlot == wingsCode;
	}

	//------------------------------------------------------------------ profile
	public void profileSaveCoin(int nCoin, bool bUpdateMain = false)
	{
		m_nCoin = nCoin;
		// Writes the key right away, under the same key OnSaveProfile uses, so the value outlives
		// a restart without a full save.
		NcPlayerPrefs.SetInt("m_MyUserInfos_nCoin", m_nCoin);
		UpdateMain(bUpdateMain);
	}

	public void profileSaveDiamond(int nDiamond, bool bUpdateMain = false)
	{
		m_nDiamond = nDiamond;
		NcPlayerPrefs.SetInt("m_MyUserInfos_nDiamond", m_nDiamond);
		UpdateMain(bUpdateMain);
	}

	public void profileSaveKey(int nKey)
	{
		m_nKey = nKey;
		NcPlayerPrefs.SetInt("m_MyUserInfos_nKey", m_nKey);
		// Keys always refresh the main UI.
		UpdateMain(true);
	}

	public void profileSaveEnergy(int nEnergyCount, bool bUpdateMain)
	{
		m_nEnergyCount = nEnergyCount;
		NcPlayerPrefs.SetInt("m_MyUserInfos_nEnergyCount", m_nEnergyCount);
		UpdateMain(bUpdateMain);
	}

	protected void UpdateMain(bool bUpdateMain)
	{
		// Nothing happens when no main UI instance exists.
		if (bUpdateMain && null != CMUiMainManager.inst)
			CMUiMainManager.inst.UpdateMainInfo();
	}

	public void OnResRedeemSingle(int coins, int dias, int keys, int energys)
	{
		OnResRedeemNet(coins, dias, keys, energys);
	}

	public void OnResRedeemNet(int coins, int dias, int keys, int energys)
	{
		// Adds the amounts only in memory: nothing is written to NcPlayerPrefs and the UI is not
		// refreshed. Negative amounts lower the counts.
		m_nCoin += coins;
		m_nDiamond += dias;
		m_nKey += keys;
		m_nEnergyCount += energys;
	}

	public void OnResUserInfo(ReqMyInfo userData)
	{
		ReqMyInfo._inline_data data = userData.data;
		// A null nickname becomes empty. m_nUserClass and m_nUserRank are not set here.
		m_UserName = data.USER_NICKER ?? string.Empty;
		m_nUserHead = data.USER_HEAD_ID;
		m_nCoin = data.COUNT_COIN;
		m_nDiamond = data.COUNT_DIA;
		m_nKey = data.COUNT_KEY;
		// With ENERGY_RUN_TIME 300, the energy start time set next becomes 600 seconds before now.
		m_nEnergyCount = data.COUNT_ENERGY;
		// the server counts down to the next point of energy
		m_EnergyStartTime = DateTime.Now.AddSeconds(data.ENERGY_RUN_TIME - 900);
		m_LastTimeStamp = data.LAST_TIME;
		m_AttackWing2Lock = data.ATTACK_WING2_LOCK;
		m_AttackWing3Lock = data.ATTACK_WING3_LOCK;
		m_CurrentCharCode = (CHAR_CODE)data.CUR_CHAR_CODE;
		m_CurrentWandCode = (WAND_CODE)data.CUR_WAND_CODE;
		m_CurrentAttackWingsSlots[0] = (CHAR_CODE)data.CUR_ATT_WINGS_CODE_1;
		m_CurrentAttackWingsSlots[1] = (CHAR_CODE)data.CUR_ATT_WINGS_CODE_2;
		m_CurrentAttackWingsSlots[2] = (CHAR_CODE)data.CUR_ATT_WINGS_CODE_3;
		m_CurrentBuffWingsSlot = (CHAR_CODE)data.CUR_BUFF_WINGS_CODE;
	}

	public void OnLoadProfile()
	{
		m_UserName = NcPlayerPrefs.GetString("m_MyUserInfos_UserName", m_UserName);
		m_nUserHead = NcPlayerPrefs.GetInt("m_MyUserInfos_nUserHead", m_nUserHead);
		m_nCoin = NcPlayerPrefs.GetInt("m_MyUserInfos_nCoin", m_nCoin);
		m_nDiamond = NcPlayerPrefs.GetInt("m_MyUserInfos_nDiamond", m_nDiamond);
		m_nKey = NcPlayerPrefs.GetInt("m_MyUserInfos_nKey", m_nKey);
		m_nEnergyCount = NcPlayerPrefs.GetInt("m_MyUserInfos_nEnergyCount", m_nEnergyCount);
		// When the key is missing, the current value passes through a millisecond round trip.
		m_EnergyStartTime = BRIVABEX.CMUtils.CreateByMillisecondsSinceEpoch(NcPlayerPrefs.GetLong("m_MyUserInfos_EnergyStartTime", BRIVABEX.CMUtils.TotalMillisecondsSinceEpoch(m_EnergyStartTime)));
		m_LastTimeStamp = NcPlayerPrefs.GetLong("m_MyUserInfos_LastTimeStamp", m_LastTimeStamp);
		m_AttackWing2Lock = NcPlayerPrefs.GetInt("m_MyUserInfos_AttackWing2Lock", m_AttackWing2Lock);
		m_AttackWing3Lock = NcPlayerPrefs.GetInt("m_MyUserInfos_AttackWing3Lock", m_AttackWing3Lock);
		m_CurrentCharCode = (CHAR_CODE)NcPlayerPrefs.GetInt("m_MyUserInfos_CurrentCharCode", (int)m_CurrentCharCode);
		m_CurrentWandCode = (WAND_CODE)NcPlayerPrefs.GetInt("m_MyUserInfos_CurrentWandCode", (int)m_CurrentWandCode);
		for (int i = 0; i < m_CurrentAttackWingsSlots.Length; i++)
			m_CurrentAttackWingsSlots[i] = (CHAR_CODE)NcPlayerPrefs.GetInt("m_MyUserInfos_CurrentAttackWingsSlots_" + i, (int)m_CurrentAttackWingsSlots[i]);
		m_CurrentBuffWingsSlot = (CHAR_CODE)NcPlayerPrefs.GetInt("m_MyUserInfos_CurrentBuffWingsSlot", (int)m_CurrentBuffWingsSlot);
	}

	public void OnSaveProfile()
	{
		// m_nUserClass and m_nUserRank are neither saved nor loaded.
		NcPlayerPrefs.SetString("m_MyUserInfos_UserName", m_UserName);
		NcPlayerPrefs.SetInt("m_MyUserInfos_nUserHead", m_nUserHead);
		NcPlayerPrefs.SetInt("m_MyUserInfos_nCoin", m_nCoin);
		NcPlayerPrefs.SetInt("m_MyUserInfos_nDiamond", m_nDiamond);
		NcPlayerPrefs.SetInt("m_MyUserInfos_nKey", m_nKey);
		NcPlayerPrefs.SetInt("m_MyUserInfos_nEnergyCount", m_nEnergyCount);
		NcPlayerPrefs.SetLong("m_MyUserInfos_EnergyStartTime", BRIVABEX.CMUtils.TotalMillisecondsSinceEpoch(m_EnergyStartTime));
		NcPlayerPrefs.SetLong("m_MyUserInfos_LastTimeStamp", m_LastTimeStamp);
		NcPlayerPrefs.SetInt("m_MyUserInfos_AttackWing2Lock", m_AttackWing2Lock);
		NcPlayerPrefs.SetInt("m_MyUserInfos_AttackWing3Lock", m_AttackWing3Lock);
		NcPlayerPrefs.SetInt("m_MyUserInfos_CurrentCharCode", (int)m_CurrentCharCode);
		NcPlayerPrefs.SetInt("m_MyUserInfos_CurrentWandCode", (int)m_CurrentWandCode);
		for (int i = 0; i < m_CurrentAttackWingsSlots.Length; i++)
			NcPlayerPrefs.SetInt("m_MyUserInfos_CurrentAttackWingsSlots_" + i, (int)m_CurrentAttackWingsSlots[i]);
		NcPlayerPrefs.SetInt("m_MyUserInfos_CurrentBuffWingsSlot", (int)m_CurrentBuffWingsSlot);
	}
}
