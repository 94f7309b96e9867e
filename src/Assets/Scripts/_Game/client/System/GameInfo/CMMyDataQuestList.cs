/*
 * Holds one player's record for a single quest, keyed by group and quest number: its lock state,
 * the last, previous and best star counts and scores, and whether the latest run beat the best
 * score. SetLastQuestInfo is the update path after a run. The rate getters turn star counts into
 * fractions of a five-star scale. The label getters format scores by the quest's mode, which they
 * look up again from the quest data manager for each branch they test.
 */
using UnityEngine;

//==============================================================================================================
public class CMMyDataQuestNode {
    //============================================================
    // Member Variable.

    //----------------------------------------
    public enum QUEST_STATE {
        LOCK            =0,
        OPEN            =1,
        COMPLETE        =2,
    }
    /// <summary>
    /// New quest records start OPEN, while a stage record's state defaults to LOCK.
    /// </summary>
    public QUEST_STATE m_QuestState = QUEST_STATE.OPEN;

    public int      m_nGroupNum = 0;
    public int      m_nQuestNum = 0;

    //----------------------------------------
    public bool     m_bRenewalHighScore = false;

    public int      m_nStarHighCount = 0;
    public int      m_nStarPrevCount = 0;
    public int      m_nStarLastCount = 0;

    public int      m_nTargetHighScore = 0;
    public int      m_nTargetPrevScore = 0;
    public int      m_nTargetLastScore = 0;

    //============================================================
    // Initialize & Release.

    public CMMyDataQuestNode () {
    }
    public void SetQuestInfo ( int nGroupNum, int nQuestNum ) {
        m_nGroupNum = nGroupNum;
        m_nQuestNum = nQuestNum;
    }

    //============================================================
    // Func.

    public CMDataQuestInfo GetGameDataQuestInfo () {
        return CMDataQuestManager.inst.GetQuestDataInfo ( m_nGroupNum, m_nQuestNum );
    }

    public float GetStarHighRate () {
        // Divides by five stars and clamps to 0..1. For example, 3 stars gives 0.6, and any count
        // of 5 or more gives 1, which callers treat as a full clear.
        return Mathf.Clamp01 (m_nStarHighCount / (float)5);
    }
    public float GetStarPrevRate () {
        return Mathf.Clamp01 (m_nStarPrevCount / (float)5);
    }
    public float GetStarLastRate () {
        return Mathf.Clamp01 (m_nStarLastCount / (float)5);
    }

    public void SetLastQuestInfo ( int nTargetScore, int nStarCount ) {
        // Moves the current last result into the previous slot before overwriting it, so one call
        // per run keeps a two-run history.
        m_nStarPrevCount = m_nStarLastCount;
        m_nTargetPrevScore = m_nTargetLastScore;

        m_nStarLastCount = nStarCount;
        m_nTargetLastScore = nTargetScore;

        // Best stars and best score rise independently, so a run can raise one without the other.
        if ( m_nStarHighCount < m_nStarLastCount ) {
            m_nStarHighCount = m_nStarLastCount;
        }
        // Ties are not a new best: with a best of 1000, a new score of 1000 leaves the best
        // unchanged and clears the flag.
        if ( m_nTargetHighScore < m_nTargetLastScore ) {
            m_nTargetHighScore = m_nTargetLastScore;
            m_bRenewalHighScore = true;
        }
        else {
            m_bRenewalHighScore = false;
        }
    }

    public float GetQuestBonusRate () {
        // Five stars earn the per-star bonus five times plus the extra five-star bonus; four stars
        // earn only four per-star bonuses and nothing extra.
        return m_nStarHighCount * CMGameLevel.m_fQuestModeBonusPerStar + ( m_nStarHighCount == 5 ? CMGameLevel.m_fQuestModeBonusPerFiveStar : 0f );
    }

    //============================================================
    // Func.

    public string GetLabelQuestTargetLastScore () {
        // The steer mode formats with group separators ("n0"); the other known modes print the
        // plain integer.
        if ( GetGameDataQuestInfo().m_QuestMode == gEnum.QUEST_MODE.QUEST_STAR ) {
            return m_nTargetLastScore.ToString ();
        }
        else if ( GetGameDataQuestInfo().m_QuestMode == gEnum.QUEST_MODE.QUEST_STEER ) {
            return m_nTargetLastScore.ToString ( "n0" );
        }
        else if ( GetGameDataQuestInfo().m_QuestMode == gEnum.QUEST_MODE.QUEST_CRASH ) {
            return m_nTargetLastScore.ToString ();
        }
        else if ( GetGameDataQuestInfo().m_QuestMode == gEnum.QUEST_MODE.QUEST_MONSTER ) {
            return m_nTargetLastScore.ToString ();
        }
        else if ( GetGameDataQuestInfo().m_QuestMode == gEnum.QUEST_MODE.QUEST_BOSS ) {
            return m_nTargetLastScore.ToString ();
        }
        else {
            // An unknown mode logs an error and falls through to an empty label.
            Debug.LogError ( "코드 오류 " + GetGameDataQuestInfo().m_QuestMode );
        }
        return string.Empty;
    }
    public string GetLabelQuestTargetHighScore () {
        // Same mode rules as the last-score label, applied to the best score.
        if ( GetGameDataQuestInfo().m_QuestMode == gEnum.QUEST_MODE.QUEST_STAR ) {
            return m_nTargetHighScore.ToString ();
        }
        else if ( GetGameDataQuestInfo().m_QuestMode == gEnum.QUEST_MODE.QUEST_STEER ) {
            return m_nTargetHighScore.ToString ( "n0" ).ToString ();
        }
        else if ( GetGameDataQuestInfo().m_QuestMode == gEnum.QUEST_MODE.QUEST_CRASH ) {
            return m_nTargetHighScore.ToString ();
        }
        else if ( GetGameDataQuestInfo().m_QuestMode == gEnum.QUEST_MODE.QUEST_MONSTER ) {
            return m_nTargetHighScore.ToString ();
        }
        else if ( GetGameDataQuestInfo().m_QuestMode == gEnum.QUEST_MODE.QUEST_BOSS ) {
            return m_nTargetHighScore.ToString ();
        }
        else {
            Debug.LogError ( "코드 오류 " + GetGameDataQuestInfo().m_QuestMode );
        }
        return string.Empty;
    }
}
