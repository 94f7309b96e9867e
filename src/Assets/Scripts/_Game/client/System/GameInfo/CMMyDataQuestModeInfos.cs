/*
 * Tracks a player's quest progress for the single quest mode: a growing list of per-quest records,
 * the score of the current run, and saving, loading and resetting that list in NcPlayerPrefs under
 * index-numbered keys. Lookups create a record when none matches, so reading progress can add
 * entries that the next save writes. At the end of a run, the score becomes a star count stored in
 * the current quest's record. If that record's best stars are full, a reward request goes to the
 * server, and then the quest result screen opens. Load walks saved indices from 0 and stops at the
 * first missing group number, so saved entries must stay contiguous.
 */
using UnityEngine;
using System.Collections.Generic;

//==============================================================================================================
public class CMMyDataQuestModeInfos : CMMyDataModeInfos {
    //============================================================
    // Member Variable.

    protected List <CMMyDataQuestNode>   m_MyPlayerQuestList = new List<CMMyDataQuestNode>();

    /// <summary>
    /// Float accumulator, truncated to int for the UI, the star calculation and the stored score.
    /// </summary>
    protected float 			m_fCurrentScore;
    protected int				m_nCurrentDia;

    //============================================================
    // Initialize & Release.

    public CMMyDataQuestModeInfos () {
        // Fixes the mode that the inherited guards compare against the app's current mode.
        m_GameMode = gEnum.GAME_MODE.SINGLE_QUEST;
    }
    public float gameIncScore ( float fIncScore ) {
		if ( m_GameMode != CMApp.inst.GetCurrentGameMode() ) {
			Debug.LogWarning ( string.Format ( "{0} {1}", "맞는 게임모드용 접근이 아니다.", m_GameMode ) );
		}

        // Fractions add up before truncation: increments of 2.6 and 2.6 give 5.2, and the UI shows
        // 5.
        m_fCurrentScore += fIncScore;
        CMUiGameManager.inst.SetQuestScore ( (int)m_fCurrentScore );

        return m_fCurrentScore;
    }

    //============================================================
    // OnFunc.

    public CMMyDataQuestNode GetPlayerQuestInfo ( int nGroupNum, int nQuestNum ) {
        // Linear scan in list order; the first matching record wins.
        foreach ( CMMyDataQuestNode QuestNode in m_MyPlayerQuestList ) {
            if ( QuestNode.m_nGroupNum == nGroupNum && QuestNode.m_nQuestNum == nQuestNum ) {
                return QuestNode;
            }
        }
        // A miss creates and stores a fresh record, so this never returns null, and calling it can
        // grow the list.
        return AddPlayerQuestInfo ( nGroupNum, nQuestNum );
    }

    //============================================================
    // OnFunc.

    public CMMyDataQuestNode AddPlayerQuestInfo ( int nGroupNum, int nQuestNum ) {
        // No check for an existing record with the same numbers.
        CMMyDataQuestNode PlayerQuest = new CMMyDataQuestNode ();
        PlayerQuest.SetQuestInfo ( nGroupNum, nQuestNum );
        m_MyPlayerQuestList.Add ( PlayerQuest );
        return PlayerQuest;
    }
    public List<CMMyDataQuestNode> GetPlayerQuestList () {
        // Returns the live list, not a copy, so changes made by callers are what the next save
        // writes.
        return m_MyPlayerQuestList;
    }

    //============================================================
    // OnFunc.

    public CMMyDataQuestNode GetCurrentPlayerQuestInfo () {
        // The current quest is keyed by the app's start-map group and stage numbers.
        return GetPlayerQuestInfo ( CMApp.inst.m_nStartMapGroupNum, CMApp.inst.m_nStartMapStageNum );
    }
    //============================================================
    // OnFunc.

    public int GetCurrentPlayerQuestStarCount ( out int nFiveStarCount ) {
        // Only quest group 1 is counted.
        int nQuestGroup = 1;
        int nQuestCount = 0;
        int nQuestStarCount = 0;
        nFiveStarCount = 0;

        CMDataQuestList QuestList = CMDataQuestManager.inst.GetQuestDataList ( nQuestGroup );
        for ( int i=0;i<QuestList.GetDataList ().Count;++i ) {
            CMDataQuestInfo QuestInfo = QuestList.GetDataList ()[i];
            // Disabled quests are neither counted nor summed.
            if ( QuestInfo.m_bEnable ) {
                ++nQuestCount;
                // Sums best stars, not last-run stars. A quest with no record gets an empty one
                // here with zero stars.
                nQuestStarCount += GetPlayerQuestInfo ( nQuestGroup, QuestInfo.m_nQuestNum ).m_nStarHighCount;
                if ( GetPlayerQuestInfo ( nQuestGroup, QuestInfo.m_nQuestNum ).m_nStarHighCount == 5 ) {
                    ++nFiveStarCount;
                }
            }
        }

        return nQuestStarCount;
    }
    public float GetCurrentPlayerQuestBonusRate () {
        return 0f;
    }
    public float GetCurrentPlayerQuestBonusOneRate () {
        int nFiveStarCount;
        int nStarCount = GetCurrentPlayerQuestStarCount ( out nFiveStarCount );

        // Example: 12 stars over 4 quests gives 12/20 = 0.6. The quest count comes from the data
        // manager, not from the enabled quests summed above. When that count is zero, the float
        // division gives NaN or infinity instead of throwing.
        return nStarCount / (float)(5*CMDataQuestManager.inst.GetCurrentQuestCount());
    }

    //============================================================
    // OnFunc.

    public override void OnInitGameMode () {
        base.OnInitGameMode ();

    }
    public override void OnReadyGameMode () {
        base.OnReadyGameMode ();

        // The run score is cleared after the base counters, ready for the next run.
        m_fCurrentScore = 0;
    }
    public override void OnEndGameMode ( bool bPlayerDied, float fEndHpRatio ) {
        base.OnEndGameMode ( bPlayerDied, fEndHpRatio );

        // Fetches or creates the record for the app's current start-map numbers.
        CMMyDataQuestNode QuestNode = GetCurrentPlayerQuestInfo ();
        CMDataQuestInfo GameQuestInfo = QuestNode.GetGameDataQuestInfo ();

        // Stars come from the truncated score, so a score of 1234.9 is judged as 1234.
        int nCurrentStarCount = CMDataQuestManager.inst.GetCurrentQuestStarCount ( GameQuestInfo, ( int ) m_fCurrentScore );

        QuestNode.SetLastQuestInfo ( (int)m_fCurrentScore, nCurrentStarCount );

        // The test uses best stars, so once a quest has reached five stars the request is sent at
        // the end of every later run too.
        if ( QuestNode.GetStarHighRate() >= 1f ) {
            NetworkManager.inst.req_reward_task ( CMApp.playerData.m_UserID, QuestNode.m_nQuestNum, ( result ) => {
                // A null result skips everything. A response that fails IsSuccess or carries no
                // data changes nothing.
                if ( result != null ) {
                    RespRewardTask Resp = RespRewardTask.Deserialize ( result );
                    if ( Resp.IsSuccess () &&Resp.data != null ) {
                        // Coin, diamond, energy, key, item count and timestamp are all applied
                        // from the response fields in one step.
                        CMApp.playerData.m_MyUserInfos.profileSaveCoin ( Resp.data.COUNT_COIN, false );
                        CMApp.playerData.m_MyUserInfos.profileSaveDiamond ( Resp.data.COUNT_DIA, false );
                        CMApp.playerData.m_MyUserInfos.profileSaveEnergy ( Resp.data.COUNT_ENERGY, false );
                        CMApp.playerData.m_MyUserInfos.profileSaveKey ( Resp.data.COUNT_KEY );
                        CMApp.playerData.m_MyPlayerItemInfos.ResetPlayerItemCount ( (gEnum.SHOPITEM_CODE)Resp.data.ITEM_CODE, Resp.data.ITEM_COUNT );
                        CMApp.playerData.m_MyUserInfos.m_LastTimeStamp = Resp.data.LAST_TIME;
                    }
                }
            });
        }

        // Called right after the request is issued, not from inside the callback, so the screen
        // does not wait on the reward.
        CMUiGameManager.inst.m_ResultManager.ShowResultQuest ( QuestNode );
    }

    public bool OnLoadProfile () {
        // Clearing first means a load replaces the records made this session instead of merging
        // with them.
        m_MyPlayerQuestList.Clear();

        int nStageCount = 0;
        while ( true ) {
            int nGroupNum = NcPlayerPrefs.GetInt ( "m_MyPlayerQuestList_nGroupNum_" + nStageCount, 0 );
            int nQuestNum = NcPlayerPrefs.GetInt ( "m_MyPlayerQuestList_nQuestNum_" + nStageCount, 0 );
            // A missing key reads as 0 and ends the loop. The first gap in the indices, or a
            // record stored with group 0, stops the load, and later entries are not read.
            if ( nGroupNum == 0 ) {
                break;
            }
            CMMyDataQuestNode PlayerQuest = new CMMyDataQuestNode ();
            // Each field falls back to the fresh node's default when its key is absent.
            PlayerQuest.m_QuestState = (CMMyDataQuestNode.QUEST_STATE)NcPlayerPrefs.GetInt ( "m_MyPlayerQuestList_nQuestState_"+nStageCount, (int)PlayerQuest.m_QuestState );
            PlayerQuest.SetQuestInfo ( nGroupNum, nQuestNum );

            PlayerQuest.m_bRenewalHighScore = NcPlayerPrefs.GetBool     ( "m_MyPlayerQuestList_bRenewalHighScore_"+nStageCount, PlayerQuest.m_bRenewalHighScore );

            PlayerQuest.m_nStarHighCount    = NcPlayerPrefs.GetInt      ( "m_MyPlayerQuestList_nStarHighCount_"+nStageCount, PlayerQuest.m_nStarHighCount );
            PlayerQuest.m_nStarPrevCount    = NcPlayerPrefs.GetInt      ( "m_MyPlayerQuestList_nStarPrevCount_"+nStageCount, PlayerQuest.m_nStarPrevCount );
            PlayerQuest.m_nStarLastCount    = NcPlayerPrefs.GetInt      ( "m_MyPlayerQuestList_nStarLastCount_"+nStageCount, PlayerQuest.m_nStarLastCount );

            PlayerQuest.m_nTargetHighScore  = NcPlayerPrefs.GetInt      ( "m_MyPlayerQuestList_nTargetHighScore_"+nStageCount, PlayerQuest.m_nTargetHighScore );
            PlayerQuest.m_nTargetPrevScore  = NcPlayerPrefs.GetInt      ( "m_MyPlayerQuestList_nTargetPrevScore_"+nStageCount, PlayerQuest.m_nTargetPrevScore );
            PlayerQuest.m_nTargetLastScore  = NcPlayerPrefs.GetInt      ( "m_MyPlayerQuestList_nTargetLastScore_"+nStageCount, PlayerQuest.m_nTargetLastScore );

            m_MyPlayerQuestList.Add ( PlayerQuest );

            ++nStageCount;
        }
        return true;
    }
    public void OnCleanProfile () {
        // Walks the same saved indices as the load and writes a fresh node's defaults (OPEN,
        // false, zeros) over each entry's state, flag, stars and scores. Each entry keeps its
        // group and quest numbers, and the list is rebuilt from those blank records.
        m_MyPlayerQuestList.Clear();

        int nStageCount = 0;
        while ( true ) {
            int nGroupNum = NcPlayerPrefs.GetInt ( "m_MyPlayerQuestList_nGroupNum_" + nStageCount, 0 );
            int nQuestNum = NcPlayerPrefs.GetInt ( "m_MyPlayerQuestList_nQuestNum_" + nStageCount, 0 );
            if ( nGroupNum == 0 ) {
                break;
            }
            CMMyDataQuestNode PlayerQuest = new CMMyDataQuestNode ();
            PlayerQuest.SetQuestInfo ( nGroupNum, nQuestNum );

            NcPlayerPrefs.SetInt    ( "m_MyPlayerQuestList_nQuestState_"+nStageCount, (int)PlayerQuest.m_QuestState );

            NcPlayerPrefs.SetBool   ( "m_MyPlayerQuestList_bRenewalHighScore_"+nStageCount, PlayerQuest.m_bRenewalHighScore );

            NcPlayerPrefs.SetInt    ( "m_MyPlayerQuestList_nStarHighCount_"+nStageCount, PlayerQuest.m_nStarHighCount );
            NcPlayerPrefs.SetInt    ( "m_MyPlayerQuestList_nStarPrevCount_"+nStageCount, PlayerQuest.m_nStarPrevCount );
            NcPlayerPrefs.SetInt    ( "m_MyPlayerQuestList_nStarLastCount_"+nStageCount, PlayerQuest.m_nStarLastCount );

            NcPlayerPrefs.SetInt    ( "m_MyPlayerQuestList_nTargetHighScore_"+nStageCount, PlayerQuest.m_nTargetHighScore );
            NcPlayerPrefs.SetInt    ( "m_MyPlayerQuestList_nTargetPrevScore_"+nStageCount, PlayerQuest.m_nTargetPrevScore );
            NcPlayerPrefs.SetInt    ( "m_MyPlayerQuestList_nTargetLastScore_"+nStageCount, PlayerQuest.m_nTargetLastScore );

            m_MyPlayerQuestList.Add ( PlayerQuest );

            ++nStageCount;
        }
    }

    public void OnSaveProfile () {
        // The index i is the key suffix that the load reads back. Keys at indices at or past the
        // list count, left by earlier saves, are not touched.
        for ( int i=0;i<m_MyPlayerQuestList.Count;++i ) {
            CMMyDataQuestNode PlayerQuest = m_MyPlayerQuestList[i];

            NcPlayerPrefs.SetInt    ( "m_MyPlayerQuestList_nGroupNum_"+i, PlayerQuest.m_nGroupNum );
            NcPlayerPrefs.SetInt    ( "m_MyPlayerQuestList_nQuestNum_"+i, PlayerQuest.m_nQuestNum );

            NcPlayerPrefs.SetInt    ( "m_MyPlayerQuestList_nQuestState_"+i, (int)PlayerQuest.m_QuestState );

            NcPlayerPrefs.SetBool   ( "m_MyPlayerQuestList_bRenewalHighScore_"+i, PlayerQuest.m_bRenewalHighScore );

            NcPlayerPrefs.SetInt    ( "m_MyPlayerQuestList_nStarHighCount_"+i, PlayerQuest.m_nStarHighCount );
            NcPlayerPrefs.SetInt    ( "m_MyPlayerQuestList_nStarPrevCount_"+i, PlayerQuest.m_nStarPrevCount );
            NcPlayerPrefs.SetInt    ( "m_MyPlayerQuestList_nStarLastCount_"+i, PlayerQuest.m_nStarLastCount );

            NcPlayerPrefs.SetInt    ( "m_MyPlayerQuestList_nTargetHighScore_"+i, PlayerQuest.m_nTargetHighScore );
            NcPlayerPrefs.SetInt    ( "m_MyPlayerQuestList_nTargetPrevScore_"+i, PlayerQuest.m_nTargetPrevScore );
            NcPlayerPrefs.SetInt    ( "m_MyPlayerQuestList_nTargetLastScore_"+i, PlayerQuest.m_nTargetLastScore );
        }
    }

    /// <summary>
    /// 해야 할 퀘스트 개수
    /// </summary>
    public int GetUndoCount() {
        // Checks the three daily task quest numbers in group 1. Each one whose best stars are
        // below five adds one, so the result is 0 to 3. A task with no record gets one created by
        // the lookup.
        int iRet = 0;

        if (GetPlayerQuestInfo (1, CMApp.playerData.m_MyDailyInfo.TASK_DAILY_1).GetStarHighRate () < 1f) {
            ++iRet;
        }

        if (GetPlayerQuestInfo (1, CMApp.playerData.m_MyDailyInfo.TASK_DAILY_2).GetStarHighRate () < 1f) {
            ++iRet;
        }

        if (GetPlayerQuestInfo (1, CMApp.playerData.m_MyDailyInfo.TASK_DAILY_3).GetStarHighRate () < 1f) {
            ++iRet;
        }

        return iRet;
    }
}
