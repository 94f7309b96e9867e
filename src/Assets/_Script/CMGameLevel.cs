/*
 * Holds game-wide tuning values as static fields and the shared combo and weapon objects, and
 * turns defeated objects into money and score. The add methods route each amount to the player
 * record for the current game mode and show a floating number at the target. OnLoadGame resets the
 * shared combo before play.
 */
using UnityEngine;

public class CMGameLevel : MonoBehaviour 
{
    static public CMGameLevel   inst;

    private CMGameLevel()
    {
        // inst is set when the component is constructed, not in Awake.
        inst = this;
    }

    /// <summary>
    /// Static instances are shared by every CMGameLevel and outlive scene changes; InitGameCombo in
    /// OnLoadGame is what clears the combo.
    /// </summary>
    static public CMGameCombo          gameCombo = new CMGameCombo();
    static public CMGameWeapon         gameWeapon = new CMGameWeapon();

    static public int   m_nPlayerAddAttackLevel = 1;

	static public float m_fSkillTimeSoulShot     = 2;      // Soul Shot지속 시간
	static public float m_fSkillTimeShockWave    = 1.5f;      // 충격파 시간
	static public float m_fSkillAttackInterval   = 0.1f;      // 일반 몬스터 격파시 다음 몬스터 격파되게 하는 시간

	static public float m_fBoosterSpeedRate      = 3;      // 부스터 속도
	static public float m_fBoosterBackgroundRate = 7;      // 부스터 배경 속도

	static public float m_fBonusWaveSpeedRate     = 2.0f;   // 보너스 파도 속도
	static public float m_fBreakSpeedRate         = 0.5f;   // 브레이크 스피드

	static public float m_fCollBreakSpeedRate     = 0.3f;   // 충돌 브레이크 스피드

	static public int   m_nBossTimeOut            = 120;    // 보스전투 시간

	static public float m_fScoreRatePerMonHp = 3.0f;  // 캐릭터 최대HP의 1/10*3 (Rate%) 점수 
	static public float m_fMoneyRateWhenObjectDie = 0.030f;  // 캐릭터 최대HP의 3% 코인 
    
	static public int   m_nMinMoneyWhenObjectDie = 1;

	static public float m_fMpValueWhenKilledMon = 0.2f;// 몬스터 하나 격파시 충전되는 MP양
	

	static public int m_nEpisodeReviveMaxCount = 5; // 에피소드에서 최대 부활할 수 있는 횟수

	static public float m_fQuestModeBonusPerStar = 0.1f; // 퀘스트에서 별 1개당 10%의 보너스 

	static public float m_fQuestModeBonusPerFiveStar = 0.1f; // 퀘스트에서 별 5개 이상 달성시 얻는 추가 보너스

	static protected float m_fQuestModeScoreCrashPointRate = 10f; // 퀘스트에서 파괴의 의지 배수

	static public float m_fStageModeBonusPerStar = 0.1f; // 스테이지 별 1개당 10%의 보너스 

	static public float m_fStageModeBonusPerFiveStar = 0.1f; // 스테이지에서 5개 이상 달성시 얻는 추가 보너스

	static protected float m_fStageModeScoreCrashPointRate = 10f; // 스테이지에서 파괴의 의지 배수

	static public int m_nControlHelpShowCount = 5; // 최초 미니 조작 헬프 화면

	static public float m_fMoveTimeScale = 7.2f;

	static public float m_fTimeAiRate = 0.00083f;                // 1분에 5.0배 강해짐 (대쉬시간비)
	static public float m_fTimeHpRate = 0.00833f;                // 1분에 1.5배 강해짐
	static public float m_fTimeDamageRate = 0.001f;              // 1분에 1.06배 강해짐 (대미지가 상대적으로 약)
	static public float m_fTimeMoveSpeedRate = 0.00016f;         // 1분에 1.01배 강해짐

	static public float m_fObjAiRate = 1;              
	static public float m_fObjHpRate = 1;              
	static public float m_fObjDamageRate = 1;              
	static public float m_fObjMoveSpeedRate = 1;              
	static public float m_fObjBullitSpeedRate = 1;              
	

    private void Awake()
    {
    }


    public int GetObjectDieMoney(CMObject target)
    {
        int ret;

        float fMaxHp = target.GetAdjustedMaxHp();

        // Map objects and SKM_METEOR characters give no money.
        if (target as CMMapObject != null)
        {
            return 0;
        }

        if (target as CMCharObject != null && (target as CMCharObject).m_CharCode == gEnum.CHAR_CODE.SKM_METEOR)
        {
            return 0;        	
        }


        // The cast truncates. Max HP 1000 gives 1000 × 0.03 = 30, while max HP 20 gives 0.6, which
        // truncates to 0 and is raised to the minimum of 1.
        ret = (int) (fMaxHp * m_fMoneyRateWhenObjectDie);
        if (ret < m_nMinMoneyWhenObjectDie)
            ret = m_nMinMoneyWhenObjectDie;
       
        return ret;
    }

	public int GetObjectDiePoint(CMObject target)
	{
	   	int ret;
   	    	
        float fMaxHp = target.GetAdjustedMaxHp();

        // Map objects give zero points only while m_bBlockPoint is false. When it is true they
        // fall through and score from their HP like other targets.
        if (target as CMMapObject != null && !CMTestManager.inst.m_bBlockPoint) // point 방해를 위함
        {
            return 0;
        }

		if (target as CMCharObject != null && (target as CMCharObject).m_CharCode == gEnum.CHAR_CODE.SKM_METEOR)
		{
			return 0;	
		}
       	
		// There is no minimum here; max HP 100 gives 100 × 3 = 300 points.
		ret = (int) (fMaxHp * m_fScoreRatePerMonHp);
       
		
		return ret;
	}
   

    public void AddPlayerScore(float fAddScore, float fRealScore, CMObject targetObj)
    {
		// Both values are scaled before recording and display, so 12.5 becomes 125. Only rank mode
		// receives the real score, and other modes receive the added score alone.
		fAddScore *= 10.0f;
		fRealScore *= 10.0f;

        switch (CMApp.inst.GetCurrentGameMode())
        {
            case gEnum.GAME_MODE.SINGLE_RANK:
                CMApp.playerData.m_MyPlayerEpisodeInfos.gameIncScore(fAddScore, fRealScore);
                break;
            case gEnum.GAME_MODE.SINGLE_QUEST:
                CMApp.playerData.m_MyPlayerQuestInfos.gameIncScore(fAddScore);
                break;
            case gEnum.GAME_MODE.SINGLE_STAGE:
                CMApp.playerData.m_MyPlayerStageInfos.gameIncScore(fAddScore);
                break;
            case gEnum.GAME_MODE.MULIT_MATCH:
                CMApp.playerData.m_MyPlayerMatchInfos.gameIncScore(fAddScore);
                break;
        }
        
        if (targetObj != null)
        {
            Vector3 worldPos1 = targetObj.GetColliderCenterTop();
			
            // The popup appears even when the mode matched no case, and its number is the scaled
            // score truncated to int.
            CMGameManager.inst.ShowNumberMessage(worldPos1, (int) fAddScore, false);
        }
    }

    public void AddPlayerCoin(int nAddCoin, CMObject targetObj)
    {
        // Coins are capped at 500 per call; smaller and negative amounts pass unchanged.
        if (500 <= nAddCoin)
        {
            nAddCoin = 500;
        }


        switch (CMApp.inst.GetCurrentGameMode())
        {
            case gEnum.GAME_MODE.SINGLE_RANK:
                CMApp.playerData.m_MyPlayerEpisodeInfos.gameIncMoney(nAddCoin);
                break;
            case gEnum.GAME_MODE.SINGLE_QUEST:
                CMApp.playerData.m_MyPlayerQuestInfos.gameIncMoney(nAddCoin);
                break;
            case gEnum.GAME_MODE.SINGLE_STAGE:
                CMApp.playerData.m_MyPlayerStageInfos.gameIncMoney(nAddCoin);
                break;
            case gEnum.GAME_MODE.MULIT_MATCH:
                CMApp.playerData.m_MyPlayerMatchInfos.gameIncMoney(nAddCoin);
                break;
        }

        if (targetObj != null)
        {
            Vector3 worldPos1 = targetObj.GetColliderCenterTop();
            CMGameManager.inst.ShowNumberMessage(worldPos1, nAddCoin, true);
        }
    }

    public void AddPlayerQuestScore(gEnum.QUEST_MODE questMode, float fAddQuestScore, CMObject targetObj = null)
    {
        // Quest scoring only applies in quest mode.
        if (CMApp.inst.GetCurrentGameMode() != gEnum.GAME_MODE.SINGLE_QUEST)
            return;

        // Adds score only when the running quest's mode equals questMode, and other quest kinds
        // are ignored.
        if (CMApp.playerData.m_MyPlayerQuestInfos.GetCurrentPlayerQuestInfo().GetGameDataQuestInfo().m_QuestMode == questMode)
        {
            // For monster quests, targetObj must be a non-null CMCharObject, since its code is
            // read after the cast. SKM_SSLIME and SKM_METEOR kills never count.
            if (questMode == gEnum.QUEST_MODE.QUEST_MONSTER && ((targetObj as CMCharObject).m_CharCode == gEnum.CHAR_CODE.SKM_SSLIME || (targetObj as CMCharObject).m_CharCode == gEnum.CHAR_CODE.SKM_METEOR) )
            {
                return;
            }

            if (questMode == gEnum.QUEST_MODE.QUEST_CRASH)
            {
                // Crash points are multiplied by 10, so 3 becomes 30. The popup appears 1–3 units
                // to the right of the player and 1 unit up.
                fAddQuestScore *= m_fQuestModeScoreCrashPointRate;

                Vector3 worldPos1 = CMMapSystem.inst.GetPlayerObject().transform.position + new Vector3(Random.Range(1.0f, 3.0f), 1.0f, 0);

                CMGameManager.inst.ShowNumberMessage(worldPos1, (int)fAddQuestScore, false);
            }

			// Unlike AddPlayerScore, the quest score is not multiplied by 10 here.
			CMApp.playerData.m_MyPlayerQuestInfos.gameIncScore(fAddQuestScore);
        }
    }
    
   	public void OnReadyGame(gEnum.GAME_MODE gameMode)
	{
	
	}

    /// <summary>
    /// Resets the shared kill and point combo counts at load.
    /// </summary>
    public void OnLoadGame(int nMapGroupNum, int nMapStageNum)
    {
        // 각종 기록체크 초기화
        gameCombo.InitGameCombo();
    }

	public void OnChangeStage(int nMapGroupNum, int nMapStageNum)
	{
	
	}	

    public void OnEndGame(bool bPlayerDied, float fEndHpRatio)
    {
      
    }
}
