/*
 * Counts the player's kill combo for the current game and turns counts into levels, score
 * multipliers and HUD positions. Each AddKillComboCount increments the count, moves the top combo
 * bar end and records the count in the player record for the current game mode. It then shows a
 * combo message and updates the slider. SetKillComboReset and InitGameCombo set the count back to
 * zero. GetTopComboProgressEnd reads the shared CMGameLevel.gameCombo rather than this object, so
 * the HUD follows that instance's count. The point combo count is only ever set to zero here, so
 * its rate and level stay at their zero-count values.
 */
using UnityEngine;

public class CMGameCombo
{
    public const int        COMBOBAR_KILLBYLEVEL = 20; // 20:0~20미만 40:20~40미만, 60:40~60미만
    public const int        COMBOBAR_MAX_LEVEL   = 5; // 레벨: 킬콤보 20단위로 표시 (0~19:레벨0, ~40: 레벨1)
    public const int        COMBOBAR_MAX_COUNT   = 80;

    protected bool          m_bKillComboGroup;
    protected bool          m_bKillComboTimeOut;
    protected int           m_nKillComboCount;
    protected float         m_fKillComboLastTime;
    protected float         m_fKillComboValidTime = 0.2f;

    protected int           m_nPointComboCount;

    public CMGameCombo()
    {
    }

    public void InitGameCombo()
    {
        m_nKillComboCount = 0;
        m_fKillComboLastTime = 0.0f;
        m_nPointComboCount = 0;
    }


    /////////////////////////
    // KillCombo
    public int GetKillComboCount()
    {
        return m_nKillComboCount;
    }
   
    public float GetKillComboRate()
    {
        // The rate is not capped, so 100 kills gives 1.25; GetTopComboProgressEnd clamps it to 1
        // before using it.
        return (float)m_nKillComboCount / (float)COMBOBAR_MAX_COUNT;
    }
   
    // the level of a combo count: one more each COMBOBAR_KILLBYLEVEL, up to COMBOBAR_MAX_LEVEL
    protected static int GetComboLevel(int nComboCount)
    {
        // Levels start at 1 rather than 0. Counts 0–19 give level 1, 20–39 give 2, and 85 gives
        // min(5, 5) = 5. Any count from 80 up stays at 5.
        return Mathf.Min(COMBOBAR_MAX_LEVEL, (nComboCount / COMBOBAR_KILLBYLEVEL) + 1);
    }

    public int GetKillComboLevel()
    {
        return GetComboLevel(m_nKillComboCount);
    }

    public float AddKillComboCount(CMCharObject attackChar, CMCharObject killedChar)
    {
        return 0.0f;
    }

    public void AddKillComboCount()
    {
        m_nKillComboCount ++;
        // This runs after the increment, so the bar end reflects the new count.
        CMUiGameManager.inst.m_TopComboEnd.transform.position = GetTopComboProgressEnd();

        switch (CMApp.inst.GetCurrentGameMode())
        {
            case gEnum.GAME_MODE.SINGLE_RANK:
                CMApp.playerData.m_MyPlayerEpisodeInfos.gameSetComboCount(null, m_nKillComboCount);
                break;
            case gEnum.GAME_MODE.SINGLE_QUEST:
                CMApp.playerData.m_MyPlayerQuestInfos.gameSetComboCount(null, m_nKillComboCount);
                break;
            case gEnum.GAME_MODE.SINGLE_STAGE:
                CMApp.playerData.m_MyPlayerStageInfos.gameSetComboCount(null, m_nKillComboCount);
                break;
            case gEnum.GAME_MODE.MULIT_MATCH:
                CMApp.playerData.m_MyPlayerMatchInfos.gameSetComboCount(null, m_nKillComboCount);
                break;
        }

        CMGameManager.inst.ShowComboMessage(Vector3.zero, m_nKillComboCount);
        // The slider takes a zero-based level. For example, 25 kills gives rate 25/80 = 0.3125 and
        // level 2, which is passed as index 1.
        CMUiGameManager.inst.SetComboSlider((float)m_nKillComboCount / (float)COMBOBAR_MAX_COUNT, GetKillComboLevel()-1);
    }

    public void SetKillComboReset(CMCharObject targetChar)
    {
        // A null target always resets the combo. A non-null target resets it only when its
        // m_bComboChar is true.
        if (targetChar != null && targetChar.m_bComboChar == false)
            return;

        m_nKillComboCount = 0;
        CMUiGameManager.inst.SetComboSlider(0, 0);
        CMUiGameManager.inst.m_TopComboEnd.transform.position = GetTopComboProgressEnd();
    }

    public float GetKillComboScoreRate(int nComboCount)
    {
        if (nComboCount == 0)
            return 1.0f;

        // Counts below 20 (zero included) score at 1.0. From 20 the multiplier is the combo level
        // itself, so 20 kills jumps straight to 2.0, and the multiplier never exceeds 5.
        if (nComboCount < COMBOBAR_KILLBYLEVEL)
            return 1.0f;

        return GetComboLevel(nComboCount);
	}

    /////////////////////////
    // PointCombo
    public int GetPointComboCount()
    {
        return m_nPointComboCount;
    }

    public float GetPointComboRate()
    {
        return (float)m_nPointComboCount / (float)COMBOBAR_MAX_COUNT;
    }

    public int GetPointComboLevel()
    {
        return GetComboLevel(m_nPointComboCount);
    }
   
    public void AddPointComboCount()
    {
    }

    public void SetPointComboReset()
    {
    }

    public float GetPointComboScoreRate(int nComboCount)
    {
		if (nComboCount == 0)
			return 1.0f;

		// Uses the same thresholds and levels as the kill combo multiplier.
		if (nComboCount < COMBOBAR_KILLBYLEVEL)
			return 1.0f;

        return GetComboLevel(nComboCount);
    }


    // 콤보에너지바 끝좌표 Y는 4.0로 suggested. 출현위치에 따라 조정, 마지막 값은 z depth로 각 객체의 UI Depth를 참고함.
    public Vector3 GetTopComboProgressEnd()
    {
        float fKillComboRate   = CMGameLevel.gameCombo.GetKillComboRate();

        float fComboProgressMin = -4.1f;
        float fComboProgressMax = 1.9f;
        float fComboProgressY   = 4.0f;


        // X moves linearly from -4.1 to 1.9 with the rate. A rate of 0.5 gives -4.1 + 0.5 × 6.0 =
        // -1.1, and z is fixed at -1 for draw depth.
        return new Vector3(Mathf.Lerp(fComboProgressMin, fComboProgressMax, Mathf.Min(fKillComboRate, 1.0f)),
            fComboProgressY, -1.0f);
    }
}
