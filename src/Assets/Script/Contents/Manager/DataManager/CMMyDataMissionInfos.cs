/*
 * Keeps the player's missions, where a mission's class is its ID with the last two digits dropped,
 * and SetMssionInfo keeps one mission per class. After each change SetMissionOkNum recounts the
 * finished but open missions and hands the count, with an update flag, to CMApp.playerData. Lists
 * come from server answers or from NcPlayerPrefs numbered keys ending with ID 0.
 */
using System.Collections.Generic;

// the running missions and achievements (one per class of ConfigTaskLimit)
public class CMMyDataMissionInfos
{
	protected List<MISSION_Info> m_MissionList = new List<MISSION_Info>();
	public int m_nMissionOkNum = 0;

	public CMMyDataMissionInfos()
	{
	}

	public List<MISSION_Info> GetMissionList()
	{
		return m_MissionList;
	}

	// the open mission of the class that counts this kind of progress; 0 when none
	public int GetMssionID(CMConfigInfo.TASK_TYPE taskType)
	{
		// 3305 / 100 * 100 gives 3300, which matches TASK_TYPE.MONSTER. Closed missions are
		// skipped and the first match wins.
		MISSION_Info info = m_MissionList.Find(m => m.TASK_MISSION_ID / 100 * 100 == (int)taskType && m.MISSION_CLOSE == 0);
		return info == null ? 0 : info.TASK_MISSION_ID;
	}

	public void SetMissionSum(int nMissionId, int nMissionSum)
	{
		MISSION_Info info = m_MissionList.Find(m => m.TASK_MISSION_ID == nMissionId);
		// An unknown ID changes nothing, but the count is still refreshed.
		if (info != null) info.MISSION_SUM = nMissionSum;
		SetMissionOkNum();
	}

	// the mission that a reward moved on replaces the one of its class
	public void SetMssionInfo(MISSION_Info newInfo)
	{
		// 3305 and 3306 share class 33, so the new mission replaces the old one in place. A new
		// class is appended.
		int nIndex = m_MissionList.FindIndex(m => m.TASK_MISSION_ID / 100 == newInfo.TASK_MISSION_ID / 100);
		if (nIndex < 0) m_MissionList.Add(newInfo);
		else m_MissionList[nIndex] = newInfo;
		SetMissionOkNum();
	}

	// how many missions wait for their reward, shown in the lobby
	public void SetMissionOkNum()
	{
		// An open mission with sum 5 and cond 5 counts. One with MISSION_COND 0 never counts.
		m_nMissionOkNum = m_MissionList.FindAll(m => m.MISSION_CLOSE == 0 && m.MISSION_COND > 0 && m.MISSION_SUM >= m.MISSION_COND).Count;
		CMApp.playerData.m_nUpdateMissionOKNum = m_nMissionOkNum;
		CMApp.playerData.m_bUpdateLobbyMissionOKNum = true;
	}

	public void OnResUserInfo(MISSION_Info[] missionList)
	{
		if (missionList == null) return;
		m_MissionList = new List<MISSION_Info>(missionList);
		SetMissionOkNum();
	}

	public void OnLoadProfile()
	{
		// Loading does not call SetMissionOkNum, so m_nMissionOkNum and the lobby flag keep their
		// values until the next change.
		m_MissionList.Clear();
		for (int i = 0; ; i++)
		{
			int nId = NcPlayerPrefs.GetInt("m_MyPlayerMissionList_Id_" + i, 0);
			if (nId == 0) break;
			MISSION_Info info = new MISSION_Info();
			info.TASK_MISSION_ID = nId;
			info.MISSION_SUM = NcPlayerPrefs.GetInt("m_MyPlayerMissionList_Sum_" + i, 0);
			info.MISSION_COND = NcPlayerPrefs.GetInt("m_MyPlayerMissionList_Cond_" + i, 0);
			info.MISSION_CLOSE = NcPlayerPrefs.GetInt("m_MyPlayerMissionList_Close_" + i, 0);
			m_MissionList.Add(info);
		}
	}

	public void OnSaveProfile()
	{
		for (int i = 0; i < m_MissionList.Count; i++)
		{
			NcPlayerPrefs.SetInt("m_MyPlayerMissionList_Id_" + i, m_MissionList[i].TASK_MISSION_ID);
			NcPlayerPrefs.SetInt("m_MyPlayerMissionList_Sum_" + i, m_MissionList[i].MISSION_SUM);
			NcPlayerPrefs.SetInt("m_MyPlayerMissionList_Cond_" + i, m_MissionList[i].MISSION_COND);
			NcPlayerPrefs.SetInt("m_MyPlayerMissionList_Close_" + i, m_MissionList[i].MISSION_CLOSE);
		}
		NcPlayerPrefs.SetInt("m_MyPlayerMissionList_Id_" + m_MissionList.Count, 0);
	}
}
