/*
 * Holds one player's record for a single stage, keyed by group and stage number: its lock state,
 * the last, previous and best star counts and scores, and a flag for a new best score.
 * SetLastStageInfo is the update after a run. The rate getters map star counts onto a 0..1
 * five-star scale.
 */
using UnityEngine;

//==============================================================================================================
public class CMMyDataStageNode {
    //============================================================
    // Member Variable.

    public int      m_nGroupNum;
    public int      m_nStageNum;

    public enum STAGE_STATE  {
        LOCK            =0,
        OPEN            =1,
        COMPLETE        =2,
    };
    /// <summary>
    /// Defaults to LOCK, the enum's zero value; SetStageInfo opens only the first stage by itself.
    /// </summary>
    public STAGE_STATE m_StageState;

    public bool     m_bRenewalHighScore;

    public int      m_nStarHighCount;
    public int      m_nStarPrevCount;
    public int      m_nStarLastCount;

    public int      m_nTargetHighScore;
    public int      m_nTargetPrevScore;
    public int      m_nTargetLastScore;

    //============================================================
    // Initialize & Release.

    public CMMyDataStageNode () {
    }
    public void SetStageInfo ( int nGroupNum, int nStageNum ) {
        m_nGroupNum = nGroupNum;
        m_nStageNum = nStageNum;

        // Group 1 stage 1 is always set OPEN here, overriding any state assigned before this call.
        if ( nGroupNum == 1 && nStageNum ==1 ) {
            m_StageState = STAGE_STATE.OPEN;
        }
    }

    //============================================================
    // Func.

    public CMDataStageInfo GetGameDataStageInfo () {
        return CMDataStageManager.inst.GetStageDataInfo ( m_nGroupNum, m_nStageNum );
    }

    public float GetStarHighRate () {
        // Divides by five and clamps, so 4 stars gives 0.8, and 5 or more gives 1.
        return Mathf.Clamp01 (m_nStarHighCount / (float)5);
    }
    public float GetStarPrevRate () {
        return Mathf.Clamp01 (m_nStarPrevCount / (float)5);
    }
    public float GetStarLastRate () {
        return Mathf.Clamp01 (m_nStarLastCount / (float)5);
    }
    public void SetLastStageInfo ( int nTargetScore, int nStarCount ) {
        // The last result moves into the previous slot before the new one is written, keeping a
        // two-run history.
        m_nStarPrevCount = m_nStarLastCount;
        m_nTargetPrevScore = m_nTargetLastScore;

        m_nStarLastCount = nStarCount;
        m_nTargetLastScore = nTargetScore;

        if ( m_nStarHighCount < m_nStarLastCount ) {
            m_nStarHighCount = m_nStarLastCount;
        }
        // Only a strictly higher score sets the flag; a tie with the best clears it.
        if ( m_nTargetHighScore < m_nTargetLastScore ) {
            m_nTargetHighScore = m_nTargetLastScore;
            m_bRenewalHighScore = true;
        }
        else {
            m_bRenewalHighScore = false;
        }
    }
}
