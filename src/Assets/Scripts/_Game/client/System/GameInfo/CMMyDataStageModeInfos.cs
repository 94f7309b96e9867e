/*
 * Tracks a player's stage progress for the single stage mode: per-stage records, the current run's
 * score, the group and stage of the last run started, and saving and loading these in
 * NcPlayerPrefs under index-numbered keys. At the end of a run, the truncated score and the death
 * flag become a star count stored in the current stage's record. Any star opens the next stage.
 * The stage result screen then gets the run's score, money, keys, best combo and the record.
 * Lookups create missing records, so reads can grow the list that the next save writes.
 */
using UnityEngine;
using System.Collections.Generic;

//==============================================================================================================
public class CMMyDataStageModeInfos : CMMyDataModeInfos {
    //============================================================
    // Member Variable.

    protected List <CMMyDataStageNode>   m_MyPlayerStageList = new List<CMMyDataStageNode>();

    protected float 			m_fCurrentScore;

    //============================================================
    // For Stage Retry.

    public int                  m_nLastGroupNum = 1;
    public int                  m_nLastStageNum = 1;

    //============================================================
    // Initialize & Release.

    public CMMyDataStageModeInfos () {
        m_GameMode = gEnum.GAME_MODE.SINGLE_STAGE;
    }
    public float gameIncScore ( float fIncScore ) {
		if ( m_GameMode != CMApp.inst.GetCurrentGameMode() ) {
			Debug.LogWarning ( string.Format ( "{0} {1}", "맞는 게임모드용 접근이 아니다.", m_GameMode ) );
		}

        m_fCurrentScore += fIncScore;
        // Truncated for display only; the float keeps the fractions.
        CMUiGameManager.inst.SetScore ( (int)m_fCurrentScore );

        return m_fCurrentScore;
    }

    //============================================================
    // Func.

    public CMMyDataStageNode GetPlayerStageInfo ( int nGroupNum, int nStageNum ) {
        foreach ( CMMyDataStageNode StageNode in m_MyPlayerStageList ) {
            if ( StageNode.m_nGroupNum == nGroupNum && StageNode.m_nStageNum == nStageNum ) {
                return StageNode;
            }
        }
        // A miss creates and stores a record. A new record for group 1 stage 1 starts OPEN, and
        // any other new record starts LOCK.
        return AddPlayerStageInfo ( nGroupNum, nStageNum );
    }

    //============================================================
    // Func.

    public CMMyDataStageNode AddPlayerStageInfo ( int nGroupNum, int nStageNum ) {
        CMMyDataStageNode PlayerStage = new CMMyDataStageNode ();
        PlayerStage.SetStageInfo ( nGroupNum, nStageNum );
        m_MyPlayerStageList.Add ( PlayerStage );
        return PlayerStage;
    }
    public List<CMMyDataStageNode> GetPlayerStageList () {
        // Returns the live list, not a copy.
        return m_MyPlayerStageList;
    }

    //============================================================
    // Func.

    public CMMyDataStageNode GetCurrentPlayerStageInfo () {
        return GetPlayerStageInfo ( CMApp.inst.m_nStartMapGroupNum, CMApp.inst.m_nStartMapStageNum );
    }

    //============================================================
    // Func.

    private void SetNextPlayerStageOpen () {
        // Only the stage number is compared with the data manager's stage count, and the stage
        // opened is in the same group. For example, clearing stage 3 of 10 opens stage 4, creating
        // its record if needed, while stage 10 of 10 opens nothing.
        if ( CMApp.inst.m_nStartMapStageNum < CMDataStageManager.inst.GetCurrentStageCount() ) {
            // Assigns OPEN whatever the next record's current state is.
            GetPlayerStageInfo ( CMApp.inst.m_nStartMapGroupNum, CMApp.inst.m_nStartMapStageNum + 1 ).m_StageState = CMMyDataStageNode.STAGE_STATE.OPEN;
        }
    }

    //============================================================
    // OnFunc.

    public override void OnInitGameMode () {
        base.OnInitGameMode ();

    }
    public override void OnReadyGameMode () {
        base.OnReadyGameMode ();

        // Recorded when a run is readied, so the retry target is the stage just started, even if
        // that run never ends.
        m_nLastGroupNum = CMApp.inst.m_nStartMapGroupNum;
        m_nLastStageNum = CMApp.inst.m_nStartMapStageNum;

        m_fCurrentScore = 0;
    }
    public override void OnEndGameMode ( bool bPlayerDied, float fEndHpRatio ) {
        base.OnEndGameMode ( bPlayerDied, fEndHpRatio );


        CMMyDataStageNode PlayerStage = GetCurrentPlayerStageInfo ();
        CMDataStageInfo GameStageInfo = PlayerStage.GetGameDataStageInfo ();

        // Unlike the quest mode, whether the player died feeds into the star count.
        int nCurrentStarCount = CMDataStageManager.inst.GetCurrentStageStarCount ( GameStageInfo, ( int ) m_fCurrentScore, bPlayerDied );

        PlayerStage.SetLastStageInfo ( (int)m_fCurrentScore, nCurrentStarCount );

        // A zero-star run leaves the next stage's state as it was.
        if ( nCurrentStarCount > 0 ) {
            SetNextPlayerStageOpen ();
        }
       
        // A full best-star record is checked against the stage's item code; codes other than
        // MONEY, DIA and KEY log an error.
        if ( PlayerStage.GetStarHighRate() >= 1f ) {
            switch ( GameStageInfo.m_StageItemCode ) {
                case gEnum.MAPITEM_CODE.MONEY: {
                } break;
                case gEnum.MAPITEM_CODE.DIA: {
                } break;
                case gEnum.MAPITEM_CODE.KEY: {
                } break;
                default: {
                    Debug.LogError ( "아이켐 코드 오류 " + GameStageInfo.m_StageItemCode );
                } break;
            }
        }

        // Money, keys and combo are the base-class counters, which were reset in OnReadyGameMode.
        CMUiGameManager.inst.m_ResultManager.ShowResultStage ( m_fCurrentScore, m_nCurrentMoney, m_nCurrentKey, m_nCurrentMaxCombo, PlayerStage );
    }

    public bool OnLoadProfile () {
        m_MyPlayerStageList.Clear();
        
        // The current values serve as defaults, so with no saved keys the retry target stays as it
        // is.
        m_nLastGroupNum = NcPlayerPrefs.GetInt ( "m_MyPlayerStageList_nLastGroupNum", m_nLastGroupNum );
        m_nLastStageNum = NcPlayerPrefs.GetInt ( "m_MyPlayerStageList_nLastStageNum", m_nLastStageNum );

        int nStageCount = 0;
        int nMyPlayerStageListCount = 0;
        while ( true ) {
            // The same contiguous-index rule as the quest list applies: the first missing group
            // number ends the load.
            int nGroupNum = NcPlayerPrefs.GetInt ( "m_MyPlayerStageList_nGroupNum_" + nMyPlayerStageListCount, 0 );
            int nStageNum = NcPlayerPrefs.GetInt ( "m_MyPlayerStageList_nStageNum_" + nMyPlayerStageListCount, 0 );
            if ( nGroupNum == 0 ) {
                break;
            }
            CMMyDataStageNode PlayerStage = new CMMyDataStageNode ();
            PlayerStage.m_StageState = (CMMyDataStageNode.STAGE_STATE)NcPlayerPrefs.GetInt ( "m_MyPlayerStageList_nStageState_"+nMyPlayerStageListCount, (int)PlayerStage.m_StageState );
            // SetStageInfo runs after the saved state is read, so the group 1 stage 1 record loads
            // as OPEN whatever state was saved.
            PlayerStage.SetStageInfo ( nGroupNum, nStageNum );

            PlayerStage.m_bRenewalHighScore = NcPlayerPrefs.GetBool ( "m_MyPlayerStageList_bRenewalHighScore_"+nMyPlayerStageListCount, PlayerStage.m_bRenewalHighScore );

            PlayerStage.m_nStarHighCount    = NcPlayerPrefs.GetInt ( "m_MyPlayerStageList_nStarHighCount_"+nMyPlayerStageListCount, PlayerStage.m_nStarHighCount );
            PlayerStage.m_nStarPrevCount    = NcPlayerPrefs.GetInt ( "m_MyPlayerStageList_nStarPrevCount_"+nMyPlayerStageListCount, PlayerStage.m_nStarPrevCount );
            PlayerStage.m_nStarLastCount    = NcPlayerPrefs.GetInt ( "m_MyPlayerStageList_nStarLastCount_"+nMyPlayerStageListCount, PlayerStage.m_nStarLastCount );

            PlayerStage.m_nTargetHighScore  = NcPlayerPrefs.GetInt ( "m_MyPlayerStageList_nTargetHighScore_"+nMyPlayerStageListCount, PlayerStage.m_nTargetHighScore );
            PlayerStage.m_nTargetPrevScore  = NcPlayerPrefs.GetInt ( "m_MyPlayerStageList_nTargetPrevScore_"+nMyPlayerStageListCount, PlayerStage.m_nTargetPrevScore );
            PlayerStage.m_nTargetLastScore  = NcPlayerPrefs.GetInt ( "m_MyPlayerStageList_nTargetLastScore_"+nMyPlayerStageListCount, PlayerStage.m_nTargetLastScore );

            ++nStageCount;
            m_MyPlayerStageList.Add ( PlayerStage );

            ++nMyPlayerStageListCount;
        }
        return true;
    }
    public bool OnResUserInfo () {
        return false;
    }

    public void OnSaveProfile () {
        NcPlayerPrefs.SetInt ( "m_MyPlayerStageList_nLastGroupNum", m_nLastGroupNum );
        NcPlayerPrefs.SetInt ( "m_MyPlayerStageList_nLastStageNum", m_nLastStageNum );

        // The index i is the key suffix that the load reads back. Saved keys at indices at or past
        // the list count are left unchanged.
        for ( int i=0;i<m_MyPlayerStageList.Count;++i ) {
            CMMyDataStageNode PlayerStage = m_MyPlayerStageList[i];

            NcPlayerPrefs.SetInt ( "m_MyPlayerStageList_nGroupNum_"+i, PlayerStage.m_nGroupNum );
            NcPlayerPrefs.SetInt ( "m_MyPlayerStageList_nStageNum_"+i, PlayerStage.m_nStageNum );
            NcPlayerPrefs.SetInt ( "m_MyPlayerStageList_nStageState_"+i, (int)PlayerStage.m_StageState );

            NcPlayerPrefs.SetBool ( "m_MyPlayerStageList_bRenewalHighScore_"+i, PlayerStage.m_bRenewalHighScore );

            NcPlayerPrefs.SetInt ( "m_MyPlayerStageList_nStarHighCount_"+i, PlayerStage.m_nStarHighCount );
            NcPlayerPrefs.SetInt ( "m_MyPlayerStageList_nStarPrevCount_"+i, PlayerStage.m_nStarPrevCount );
            NcPlayerPrefs.SetInt ( "m_MyPlayerStageList_nStarLastCount_"+i, PlayerStage.m_nStarLastCount );

            NcPlayerPrefs.SetInt ( "m_MyPlayerStageList_nTargetHighScore_"+i, PlayerStage.m_nTargetHighScore );
            NcPlayerPrefs.SetInt ( "m_MyPlayerStageList_nTargetPrevScore_"+i, PlayerStage.m_nTargetPrevScore );
            NcPlayerPrefs.SetInt ( "m_MyPlayerStageList_nTargetLastScore_"+i, PlayerStage.m_nTargetLastScore );
        }
    }
}
