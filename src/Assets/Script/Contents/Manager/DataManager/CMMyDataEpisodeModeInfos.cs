/*
 * Tracks single-player episode mode state: a displayed score, a separate ranking score, a revive
 * count, and a list of episode nodes keyed by season and episode number. Lookups by season and
 * episode create a missing node, so reading the current episode can grow the list. At the end of a
 * run, OnEndGameMode records the result in the current node and opens the next episode on a clear.
 * It then shows the result screen and sends the run to the server, whose reply replaces the
 * episode list and the coin, key and mission data before the profile is saved. OnSaveProfile and
 * OnLoadProfile persist the list under indexed keys, with an episode number of 0 marking the end.
 */
using UnityEngine;
using System.Collections.Generic;


public class CMMyDataEpisodeModeInfos : CMMyDataModeInfos  
{
    protected float m_fCurrentScore;
    protected float m_fCurrentRealScore ; // 최종적으로 랭킹을 위해 계산되는 실제 점수 
    /// <summary>
    /// Cleared by OnInitGameMode, raised by IncReviveCount and compared with
    /// CMGameLevel.m_nEpisodeReviveMaxCount in IsPosibleRevive.
    /// </summary>
    public int m_nCurrentRevive = 0;
    // 플레이어 에피소드 정보
    protected List<CMMyDataEpisodeNode> m_MyPlayerEpisodeList = new List<CMMyDataEpisodeNode>();   
    public int m_nLastEpisodeNum = 1; // 마지막 플레이 항목
    public int m_nLastStageNum = 1; // 마지막 플레이 스테이지

	public CMMyDataEpisodeModeInfos () {
        m_GameMode = gEnum.GAME_MODE.SINGLE_RANK;
	}

	/// <summary>
	/// Both totals grow, but only the displayed score is pushed to the UI. A mode mismatch only
	/// logs a warning; the scores are still added.
	/// </summary>
	public float gameIncScore( float fIncScore, float fRealScore ) {
		if( m_GameMode != CMApp.inst.GetCurrentGameMode())
			Debug.LogWarning(string.Format("{0} {1}", "맞는 게임모드용 접근이 아니다.", m_GameMode) );
		m_fCurrentScore +=  fIncScore ;
        m_fCurrentRealScore += fRealScore;
		CMUiGameManager.inst.SetScore( m_fCurrentScore );
		return m_fCurrentScore ;
	}
	public int GetCurrentScore() {
		// The cast truncates toward zero, so a float score of 12.9 reads as 12.
		return ( int ) m_fCurrentScore ;
	}


    /// <summary>
    /// Linear search that must match both season and episode. On a miss it appends a new node
    /// through AddPlayerEpisodeInfo, so it never returns null, and unknown numbers grow the list
    /// that OnSaveProfile later writes.
    /// </summary>
    public CMMyDataEpisodeNode GetPlayerEpisodeInfo(int nSeasonNum, int nEpisodeNum)
    {
        for (int i = 0; i < m_MyPlayerEpisodeList.Count; i++)
        {
            if (m_MyPlayerEpisodeList[i].m_nSeasonNum == nSeasonNum && m_MyPlayerEpisodeList[i].m_nEpisodeNum == nEpisodeNum)
                return m_MyPlayerEpisodeList[i];
        }
        return AddPlayerEpisodeInfo(nSeasonNum, nEpisodeNum);
    }

    // 1번 시즌의 에피소드 최대기록 점수 불러오기
    public int GetPlayerEpisodeHighScore(int nEpisodeNum)
    {
        for (int i = 0; i < m_MyPlayerEpisodeList.Count; i++)
        {
            if (m_MyPlayerEpisodeList[i].m_nSeasonNum == 1 && m_MyPlayerEpisodeList[i].m_nEpisodeNum == nEpisodeNum)
                return m_MyPlayerEpisodeList[i].m_nTargetHighScore;
        }
        // Unlike GetPlayerEpisodeInfo, a missing node is not created here; 0 is returned instead.
        return 0;
    }


    // 1번 시즌의 해당일차의 마일스톤 숫자 불러오기
    public int GetPlayerEpisodeMileStone(int nEpisodeNum)
    {
        for (int i = 0; i < m_MyPlayerEpisodeList.Count; i++)
        {
            if (m_MyPlayerEpisodeList[i].m_nSeasonNum == 1 && m_MyPlayerEpisodeList[i].m_nEpisodeNum == nEpisodeNum)
                return m_MyPlayerEpisodeList[i].m_nEpisodeMileStone;
        }
        // Same lookup as GetPlayerEpisodeHighScore, with 0 when no season 1 node matches.
        return 0;
    }

    

    /// <summary>
    /// Appends without checking for an existing node with the same numbers. GetPlayerEpisodeInfo
    /// calls it only after its own search fails; a duplicate added by another caller would be
    /// shadowed by the first match.
    /// </summary>
    public CMMyDataEpisodeNode AddPlayerEpisodeInfo(int nSeasonNum, int nEpisodeNum)
    {

        CMMyDataEpisodeNode newNode = new CMMyDataEpisodeNode();
        newNode.SetEpisodeInfo(nSeasonNum, nEpisodeNum);
        m_MyPlayerEpisodeList.Add(newNode);
        return newNode;
    }

    public List<CMMyDataEpisodeNode> GetPlayerEpisodeList()
    {
        // Returns the live list, so changes made by a caller become part of what OnSaveProfile
        // writes.
        return m_MyPlayerEpisodeList;
    }

    public CMMyDataEpisodeNode GetCurrentPlayerEpisodeInfo()
    {
        // The current episode is always looked up in season 1, under the map group number the run
        // started with, and is created if absent.
        return GetPlayerEpisodeInfo(1, CMApp.inst.m_nStartMapGroupNum);
    }

    public int GetCurrentPlayerEpisodeNum()
    {
        return CMApp.inst.m_nStartMapGroupNum;
    }

    void SetNextPlayerEpisodeOpen()
    {
        // With an episode count of 10, finishing episode 3 sets node (1, 4) to OPEN, creating it
        // if needed. Finishing episode 10 opens nothing.
        if (CMApp.inst.m_nStartMapGroupNum < CMDataEpisodeManager.inst.GetCurrentEpisodeCount())
            GetPlayerEpisodeInfo(1, CMApp.inst.m_nStartMapGroupNum + 1).m_EpisodeState= CMMyDataEpisodeNode.EPISODE_STATE.OPEN;
    }

    public bool IsPosibleRevive()
    {
        // With a maximum of 3, revives are allowed while the count is 0, 1 or 2.
        return (m_nCurrentRevive < CMGameLevel.m_nEpisodeReviveMaxCount);
    }

    public void IncReviveCount()
    {
        m_nCurrentRevive++;
    }

    public void UpdateRankAll()
    {
        foreach (CMMyDataEpisodeNode node in m_MyPlayerEpisodeList)
        {
            node.UpdateRankList();
        }
    }


#region 코인 / 게임 진행 맵 플레이 제어

    /// <summary>
    ///  게임 블로이 유효 제어 
    /// </summary>
    public override void OnInitGameMode()
    {
        base.OnInitGameMode();
        // The revive count is reset here, while the scores are reset in OnReadyGameMode.
        m_nCurrentRevive = 0;
    }

    public override void OnReadyGameMode()
    {
        base.OnReadyGameMode();

        m_fCurrentScore = 0;
        m_fCurrentRealScore = 0;
        // Remembers where this run started; the values are later persisted through OnSaveProfile.
        m_nLastEpisodeNum = CMApp.inst.m_nStartMapGroupNum;
        m_nLastStageNum = CMApp.inst.m_nStartMapStageNum;
    }


    /// <summary>
    ///  게임 모드 종료 
    /// </summary>
    /// <param name="bPlayerDied"></param>
    /// <param name="fEndHpRatio"></param>
    public override void OnEndGameMode(bool bPlayerDied, float fEndHpRatio)
    {
        base.OnEndGameMode(bPlayerDied, fEndHpRatio);


        // 자신의 기록 점수에 맞는 보상 기록을 위해서
        CMMyDataEpisodeNode myEpisodeNode = GetCurrentPlayerEpisodeInfo();
        // Captured before SetLastEpisodeInfo records this run, then passed to ShowResultRank as
        // its last argument.
        float fRenewMyScore = myEpisodeNode.GetHighRankScore();

        // 클리어 여부
        CMDataEpisodeInfo dataAtt = myEpisodeNode.GetGameDataEpisodeInfo();

        // The running score is truncated to an int before it is stored in the node.
        myEpisodeNode.SetLastEpisodeInfo( (int)m_fCurrentScore, CMApp.playerData.m_nCurrentStageNum,  CMStageManager.inst.GetCurrentWaveRate() );

        // 클리어해야 다음 스테이지 오픈 조건이 된다. 
        if (!bPlayerDied)
            SetNextPlayerEpisodeOpen();      

        // The UI gets the final money and score before the result panel opens.
        CMUiGameManager.inst.SetMoney(m_nCurrentMoney);
        CMUiGameManager.inst.SetScore(m_fCurrentScore);
        CMUiGameManager.inst.m_ResultManager.ShowResultRank( m_fCurrentScore, m_nCurrentMoney, m_nCurrentKey, m_nCurrentMaxCombo, m_fCurrentRealScore, fRenewMyScore );


        float fMoveDist = CMGameSystem.inst.GetGameElapsedDistance();
        int nKilledMonCount = CMMapSystem.inst.GetKilledMonCount();
        int nKilledBossCount = CMMapSystem.inst.GetKilledBossCount();
        int stagenum = CMApp.playerData.m_nCurrentStageNum;

        Debug.Log(string.Format("MoveDist[{0}] KilledMon[{1}] KilledBoss[{2}] StageNum[{3}] score[{4}] coin[{5}] key[{6}] ",fMoveDist,nKilledMonCount,nKilledBossCount, stagenum ,m_fCurrentScore,m_nCurrentMoney,m_nCurrentKey));
		// A run counts as passed only when the player did not die. The dia argument is always 0,
		// and the distance is truncated to an int.
		ReqGameEnd( !bPlayerDied, (int)m_fCurrentScore, m_nCurrentMoney, 0, m_nCurrentKey, stagenum, nKilledMonCount, nKilledBossCount, (int)fMoveDist );
    }


    /// <summary>
    /// Mission IDs are read when the request is sent and captured by the callback, so the returned
    /// sums are applied to the same missions. If the result is null, unsuccessful or carries no
    /// data, the callback changes nothing locally.
    /// </summary>
    protected void ReqGameEnd(bool success, int score, int coin, int dia, int key, int stagenum,
                                        int killmon , int killboss, int distance)
    {
        int pass = success ? 1 : 0;

        int missionMonster = CMApp.playerData.m_MyPlayerMissionInfos.GetMssionID(CMConfigInfo.TASK_TYPE.MONSTER);
        int missionBoss = CMApp.playerData.m_MyPlayerMissionInfos.GetMssionID(CMConfigInfo.TASK_TYPE.BOSS);
        int missionDistance = CMApp.playerData.m_MyPlayerMissionInfos.GetMssionID(CMConfigInfo.TASK_TYPE.DISTANCE);


        NetworkManager.inst.req_play_end(
            CMApp.playerData.m_UserID, coin, key,
            CMApp.inst.m_nStartMapGroupNum, CMApp.playerData.m_nStartPlayKey,
            score, stagenum, distance,
            pass, killmon, killboss,
            missionMonster, missionBoss, missionDistance,
            (result) =>
            {
                if (result != null)
                {
                    RespPlayEnd res = RespPlayEnd.Deserialize(result);
                    if (res.IsSuccess())
                    {
                        if (res.data != null)
                        {

				            CMApp.playerData.m_MyUserInfos.profileSaveCoin(res.data.COIN_COUNT, true) ;
				            CMApp.playerData.m_MyUserInfos.profileSaveKey(res.data.COUNT_KEY);

                            // The server's episode list fully replaces the local one; see
                            // OnResUserInfo.
                            OnResUserInfo(res.data.MY_EPISODE_LIST);

					        CMApp.playerData.m_MyUserInfos.m_LastTimeStamp = res.data.LAST_TIME ;

                            CMApp.playerData.m_MyPlayerMissionInfos.SetMissionSum(missionMonster,   res.data.MISSION_MONSTER_SUM);
                            CMApp.playerData.m_MyPlayerMissionInfos.SetMissionSum(missionBoss,      res.data.MISSION_BOSS_SUM);
                            CMApp.playerData.m_MyPlayerMissionInfos.SetMissionSum(missionDistance,  res.data.MISSION_DISTANCE_SUM);

					        // Saved only after every field from the reply has been applied.
					        CMApp.inst.SaveProfile();
                        }
                    }
                }
            }
        );
    }

    void OnResGameEnd(SimpleJson.JsonObject response) { }

#endregion


#region 플레이어 정보 서버 관리

    /// <summary>
    /// Reads nodes at index 0, 1, 2 and so on until a stored episode number is 0 or missing. Absent
    /// keys fall back to each new node's defaults, and the method always returns true.
    /// </summary>
    public bool OnLoadProfile()
	{
        // 마지막 기록 플레이 에피소드 번호
        m_nLastEpisodeNum = NcPlayerPrefs.GetInt("m_MyPlayerEpisodeList_nLastEpisodeNum", m_nLastEpisodeNum);

        m_MyPlayerEpisodeList.Clear();
        int nodenum = 0;
        int nReadEpisodeSeriseCount = 0;

        while (true)
        {
            int nEpisodeMapNum = NcPlayerPrefs.GetInt("m_MyPlayerEpisodeList_nEpisodeNum_" + nodenum, 0);
            // OnSaveProfile writes 0 just after the last node, so entries left from an older,
            // longer list are never read.
            if (nEpisodeMapNum == 0)
                break;

            CMMyDataEpisodeNode newNode = new CMMyDataEpisodeNode();


            newNode.m_EpisodeState = (CMMyDataEpisodeNode.EPISODE_STATE)NcPlayerPrefs.GetInt("m_MyPlayerEpisodeList_nEpisodeState_" + nodenum, (int)newNode.m_EpisodeState);
            // The key named for a group number holds the season number.
            newNode.m_nSeasonNum = NcPlayerPrefs.GetInt("m_MyPlayerEpisodeList_nGroupNum_" + nodenum, 0);
            newNode.m_nEpisodeNum = nEpisodeMapNum;
            newNode.m_nEpisodeMileStone = NcPlayerPrefs.GetInt("m_MyPlayerEpisodeList_nEpisodeMileStone_" + nodenum, 0);
            newNode.m_bRenewalHighScore = NcPlayerPrefs.GetBool("m_MyPlayerEpisodeList_bRenewalHighScore_" + nodenum, newNode.m_bRenewalHighScore);
            newNode.m_nTargetHighScore = NcPlayerPrefs.GetInt("m_MyPlayerEpisodeList_nTargetHighScore_" + nodenum, newNode.m_nTargetHighScore);
            newNode.m_nTargetPrevScore = NcPlayerPrefs.GetInt("m_MyPlayerEpisodeList_nTargetPrevScore_" + nodenum, newNode.m_nTargetPrevScore);
            newNode.m_nTargetLastScore = NcPlayerPrefs.GetInt("m_MyPlayerEpisodeList_nTargetLastScore_" + nodenum, newNode.m_nTargetLastScore);

            nReadEpisodeSeriseCount++;
            m_MyPlayerEpisodeList.Add(newNode);
            nodenum++;
        }

        return true;
    }

    /// <summary>
    /// A null packet returns false and leaves the list untouched. Otherwise the list is rebuilt
    /// with every node OPEN in season 1 and the previous and last scores set to 0. Reading stops at
    /// the first EPISODE_ID of 0, dropping any later entries.
    /// </summary>
    public bool OnResUserInfo(EPISODE_Info[] packet)
    {
        if (packet != null)
        {
            // This counts every packet entry, including those after a 0 ID. For example, 5 entries
            // with a 0 ID at index 3 give 5 here but only 3 nodes.
            m_nLastEpisodeNum = packet.Length; 
            m_MyPlayerEpisodeList.Clear();
            for (int i = 0; i < packet.Length; ++i)
            {
                int episodeId = packet[i].EPISODE_ID;
                if (episodeId == 0)
                    break;

                CMMyDataEpisodeNode episodenode = new CMMyDataEpisodeNode();
                episodenode.m_EpisodeState  = CMMyDataEpisodeNode.EPISODE_STATE.OPEN ;
                episodenode.m_EpisodeRunLen = packet[i].EPISODE_RUN_LEN ;
                episodenode.m_nEpisodeMileStone = packet[i].EPISODE_MILESTONE ;
                episodenode.SetEpisodeInfo(1, episodeId);

                episodenode.m_nTargetHighScore = packet[i].EPISODE_SCORE ;

                episodenode.m_nTargetPrevScore = 0;      // 어젯 기록 
                episodenode.m_nTargetLastScore = 0;       // 마지막 기록 

                m_MyPlayerEpisodeList.Add( episodenode );        
            }
            return true;
        }
        return false;
    }


	public void OnSaveProfile()
	{
        NcPlayerPrefs.SetInt("m_MyPlayerEpisodeList_nLastEpisodeNum", m_nLastEpisodeNum);

        for (int i = 0; i < m_MyPlayerEpisodeList.Count; i++)
        {
            CMMyDataEpisodeNode currnode = m_MyPlayerEpisodeList[i];
            NcPlayerPrefs.SetInt("m_MyPlayerEpisodeList_nGroupNum_" + i, currnode.m_nSeasonNum);
            NcPlayerPrefs.SetInt("m_MyPlayerEpisodeList_nEpisodeNum_" + i, currnode.m_nEpisodeNum);
            NcPlayerPrefs.SetInt("m_MyPlayerEpisodeList_nEpisodeMileStone_" + i, currnode.m_nEpisodeMileStone);
            NcPlayerPrefs.SetInt("m_MyPlayerEpisodeList_nEpisodeState_" + i, (int)currnode.m_EpisodeState);
            NcPlayerPrefs.SetBool("m_MyPlayerEpisodeList_bRenewalHighScore_" + i, currnode.m_bRenewalHighScore);
            NcPlayerPrefs.SetInt("m_MyPlayerEpisodeList_nTargetHighScore_" + i, currnode.m_nTargetHighScore);
            NcPlayerPrefs.SetInt("m_MyPlayerEpisodeList_nTargetPrevScore_" + i, currnode.m_nTargetPrevScore);
            NcPlayerPrefs.SetInt("m_MyPlayerEpisodeList_nTargetLastScore_" + i, currnode.m_nTargetLastScore);
        }
        // Because the terminator sits at the current count, a list shorter than the previous one
        // hides the older keys beyond it.
        NcPlayerPrefs.SetInt("m_MyPlayerEpisodeList_nEpisodeNum_" + m_MyPlayerEpisodeList.Count, 0);	// the end of the list, for OnLoadProfile
	}

#endregion

}
