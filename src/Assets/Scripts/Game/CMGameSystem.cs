/*
 * Runs one play session of a side-scrolling game. Each frame it moves a hidden transform left to
 * measure distance travelled, and it steps a stage state machine: init, entry to the start line,
 * waiting for match players, stage start, then wave ready, wave start and wave end, until stage
 * end. Update only lets UpdateGame run when no tutorial help step is active (m_nShowHelp is 0) and
 * no revive or touch-flying popup is pending. FixedUpdate spawns enemies from timed schedules.
 * Transitions are chained with Invoke delays divided by the game time scale. A run ends through
 * mode-specific handlers that slow Time.timeScale with SetSystemSpeed and then reach OnEndGame,
 * which can first offer touch flying or revive. CreateGameSystem must be called before Update,
 * because InitGameSystem creates the distance transform and the map system.
 */
using System.Collections;
using System.Collections.Generic;
using SimpleJson;
using UnityEngine;

public class CMGameSystem : MonoBehaviour 
{   
	/// <summary>
	/// Static instance assigned by CreateGameSystem. IsGameSky only checks it for null.
	/// </summary>
	public static CMGameSystem inst;
    protected Transform m_BuildRoot;
    [HideInInspector]
    public CMMapSystem m_MapSystem;
	/// <summary>
	/// Builds and reveals the objects attached to each wave. StartWave calls
	/// CreateAttachWaveObject, and the WAVE_START branch of UpdateGame calls AppearAttachWaveObject
	/// and IsInScreenLastDesignObject.
	/// </summary>
	public CMStageBuilder m_StageBuilder = new CMStageBuilder();
	/// <summary>
	/// Distance the map must travel during STAGE_ENTRY before the stage begins. Tutorial step 3 in
	/// StartHelp multiplies it by 0.6, so 50 becomes 30.
	/// </summary>
	protected float m_fStartLinePos = 50f;
    
	/// <summary>
	/// The numeric order of these values matters. IsAttackStageState treats anything strictly
	/// between STAGE_CHANGE and STAGE_END as attack time, which is STAGE_START, WAVE_READY,
	/// WAVE_START and WAVE_END. CreateMapSeperaterObject also indexes a prefab array by these
	/// values.
	/// </summary>
	public enum STAGE_STATE_TYPE
	{
		STAGE_INIT = 0, 
		STAGE_ENTRY, STAGE_WAIT, STAGE_CHANGE, STAGE_START, 
		WAVE_READY, WAVE_START, WAVE_END, STAGE_END
	}
	public STAGE_STATE_TYPE m_StageState;
	
	/// <summary>
	/// Set from CMGameTimer in OnStartGame. Live elapsed time is the current game time minus this
	/// value.
	/// </summary>
	protected float m_fGameStartTime;
	protected float m_fGameElapsedLiveTime;
	/// <summary>
	/// m_bGameEndPlayerDied and m_fEndHpRatio are handed to CMApp.inst.EndGame by DoEndGame. Once
	/// m_bGameEnd is set, Update stops running game logic.
	/// </summary>
	protected bool m_bGameEndPlayerDied;
    protected bool m_bGameEnd;
	protected float m_fEndHpRatio;
	protected bool m_bStartGame;

	/// <summary>
	/// Transform created in InitGameSystem. Its x decreases as the map scrolls, so the negated x is
	/// the distance travelled.
	/// </summary>
	protected Transform m_MapDistanceTrans;
	/// <summary>
	/// Distance seen on the last call to GetGameElapsedDeltaDistance. m_fDeltaMapDistance caches
	/// the last nonzero step.
	/// </summary>
	protected float m_fLastMapDistance;
	/// <summary>
	/// Distance recorded when StartStage runs. GetGameStageDistance measures from this point.
	/// </summary>
	public float m_start_distance;
	protected float m_fDeltaMapDistance;
	/// <summary>
	/// Three from-to timers that UpdateGameSpeed reads every help-free frame. They ease the booster
	/// scale, the retro scale and Time.timeScale toward new targets.
	/// </summary>
	protected NcFromToTimer m_GameBoosterSpeedTimer = new NcFromToTimer();
	protected NcFromToTimer m_GameRetroSpeedTimer = new NcFromToTimer();
	protected NcFromToTimer m_SystemSpeedTimer = new NcFromToTimer();
	/// <summary>
	/// Rate applied by the last SetMoveAcelSpeed call, kept so the next call can undo it before
	/// applying its own.
	/// </summary>
	protected float m_fCurveAcelSpeed = 0f;
    /// <summary>
    /// While m_bTouchRevive or m_bTouchFlying is true, a popup is waiting and Update returns before
    /// any game logic. m_nTouchFlying counts touch-flying offers and uses. Both the offer in
    /// OnEndGameRank and StartTouchFlying increment it.
    /// </summary>
    protected bool m_bTouchRevive = false;
	protected bool m_bTouchFlying = false;
	protected int m_nTouchFlying = 0;

    /// <summary>
    /// 0 means music has not started. -1 means it started during entry once a distance was reached.
    /// 1 means StartStage started it. StartStage starts the music when the value is 0, restarts it
    /// when it is 1, and only sets 1 when it is -1, so music begun during entry is not started
    /// twice.
    /// </summary>
    private int m_MusicStartedStatus;

	/// <summary>
	/// Active tutorial help step, where 0 is normal play. Steps 4 and 3 recreate their help object
	/// if it is destroyed. Every other nonzero value simply freezes game logic until StartHelp or
	/// DelayToShowTitle resets it. m_nHelpID holds the tutorial ID read at the end of StartHelp.
	/// </summary>
	protected int m_nShowHelp;
	protected int m_nHelpID;
	/// <summary>
	/// Wave monsters that the wave timers have not yet emitted. AddEnemySchedule resets it and sums
	/// it, and CreateMonEventObject reduces it. Both the wave end condition and GetStageMonsterRate
	/// use it.
	/// </summary>
	public int m_nWaitScheduleWaveMonCount;

    protected enum SCHEDULE_TYPE
    {
        STAGE, 
        WAVE
    }
    /// <summary>
    /// One timer per monster event. Wave timers are rebuilt at every StartWave. Stage timers
    /// persist across waves until they are set to null.
    /// </summary>
    protected CMGameRandomTimer[] m_WaveEnemyTimers;
    protected CMGameRandomTimer[] m_StageEnemyTimers;

	/// <summary>
	/// The boss timer is armed when a boss wave starts, but it only counts down after
	/// m_bBossTimeStart sees a live boss.
	/// </summary>
	protected bool m_bBossTimeStart = false;
	protected NcRepeatTimer m_BossTimer = new NcRepeatTimer();
	protected GameObject m_instMap;
	
	/// <summary>
	/// The distance transform moves toward negative x, so x = -120 gives a distance of 120.
	/// </summary>
	public float GetGameElapsedDistance()
	{
		return -m_MapDistanceTrans.position.x;
	}

	/// <summary>
	/// Distance past the start line. With x = -120 and a start line of 50 this gives 70, and the
	/// value is negative during entry.
	/// </summary>
	public float GetGameElapsedMatchDistance()
	{
		return -m_MapDistanceTrans.position.x - m_fStartLinePos;
	}

	public float GetStartLinePos()
	{
		return m_fStartLinePos;
	}

	/// <summary>
	/// Updates the cache only when the distance has changed. It then credits the steer quest score
	/// with the step. If distance is 100 last time and 103 now, 3 is credited and returned. A
	/// second call in the same frame returns the same 3 without crediting it again.
	/// </summary>
	public float GetGameElapsedDeltaDistance()
	{
		float fCurrentDistance = GetGameElapsedDistance();
		if(m_fLastMapDistance != fCurrentDistance)
		{
			m_fDeltaMapDistance = fCurrentDistance - m_fLastMapDistance;
			m_fLastMapDistance = fCurrentDistance;
			CMGameLevel.inst.AddPlayerQuestScore(gEnum.QUEST_MODE.QUEST_STEER, m_fDeltaMapDistance);
		}
		return m_fDeltaMapDistance;
	}
	
	public float GetGameElapsedLiveTime()
	{
		return m_fGameElapsedLiveTime;
	}

	/// <summary>
	/// Recomputed each active frame in UpdateGame, so GetGameElapsedLiveTime returns the value from
	/// the last active frame.
	/// </summary>
	private float UpdateLiveElapsedTime()
	{
		m_fGameElapsedLiveTime = CMGameTimer.GetGameTime() - m_fGameStartTime;
		return m_fGameElapsedLiveTime;
	}

	/// <summary>
	/// True once touch flying has been offered or used, or once any revive has been bought in this
	/// episode.
	/// </summary>
	public bool IsTouchContinuePlay()
	{
		return 0 < m_nTouchFlying || 0 < CMApp.playerData.m_MyPlayerEpisodeInfos.m_nCurrentRevive;
	}

	public bool IsAttackStageState()
	{
		return m_StageState > STAGE_STATE_TYPE.STAGE_CHANGE && m_StageState < STAGE_STATE_TYPE.STAGE_END;
	}

	/// <summary>
	/// Fraction of the wave set's monsters already dealt with. A total of 0 returns 0 to avoid
	/// dividing by zero. During WAVE_START or STAGE_END, the still-scheduled count and the
	/// next-and-all count are subtracted: total 40, waiting 5 and next-and-all 15 give (40-5-15)/40
	/// = 0.5. Other states subtract only the current-and-all count.
	/// </summary>
	public float GetStageMonsterRate()
	{
        int totalMonsterCount = CMStageManager.inst.GetCurrentWaveEnemyCountWidhStartAllWave();
        if(0 == totalMonsterCount)
        {
            return 0f;
        }

		if(m_StageState == STAGE_STATE_TYPE.WAVE_START || m_StageState == STAGE_STATE_TYPE.STAGE_END)
		{
			return (totalMonsterCount-m_nWaitScheduleWaveMonCount-CMStageManager.inst.GetCurrentWaveEnemyCountWidhNextAndAll())/(float)totalMonsterCount;
		}
		else
		{
			return (totalMonsterCount-CMStageManager.inst.GetCurrentWaveEnemyCountWidhCurrentAndAll())/(float)totalMonsterCount;
		}
	}

	/// <summary>
	/// Progress toward the current quest. Star quests use the share of map event objects collected,
	/// so 3 remaining of 12 gives 0.75. Steer quests divide distance by the target score (150 of
	/// 300 gives 0.5), and this can exceed 1. Crash, monster and boss quests share
	/// GetStageMonsterRate. Unknown modes log an error and return 0.
	/// </summary>
	public float GetStageQuestRate()
	{
		CMDataQuestInfo questInfo = CMDataQuestManager.inst.GetCurrentGameDataQuestInfo();
		switch(questInfo.m_QuestMode)
		{
		case gEnum.QUEST_MODE.QUEST_STAR:
			return 1f - CMStageManager.inst.GetCurrentStageInfo().GetMapEventObjectRemainCount()
				/(float)CMStageManager.inst.GetCurrentStageInfo().GetMapEventObjectMaxCount();
		case gEnum.QUEST_MODE.QUEST_STEER:
			return GetGameElapsedDistance()/questInfo.m_nQuestTargetScore;
		case gEnum.QUEST_MODE.QUEST_CRASH:
		case gEnum.QUEST_MODE.QUEST_MONSTER:
		case gEnum.QUEST_MODE.QUEST_BOSS:
			return GetStageMonsterRate();
		default:
			Debug.LogError("미정의 코드 " + questInfo.m_QuestMode);
			return 0f;
		}
	}
	
	public static bool IsGameSky()
	{
		if (inst == null)
		{
			return false;
		}
		return true;
	}
	
	/// <summary>
	/// Attaches the component to GameRoot, publishes it as inst, and initialises it in that order,
	/// so inst is already set while InitGameSystem runs.
	/// </summary>
	public static CMGameSystem CreateGameSystem(Transform GameRoot)
	{
		inst = (CMGameSystem)NgObject.CreateComponent(GameRoot, typeof(CMGameSystem));
		inst.InitGameSystem(GameRoot);
		return inst;
	}
	
	/// <summary>
	/// Creates the distance transform, makes the player's current stage active, preloads textures,
	/// and builds the map system from the current stage's map prefab.
	/// </summary>
	protected void InitGameSystem(Transform buildRoot)
	{
		m_BuildRoot = buildRoot;
        
		m_MapDistanceTrans = (new GameObject("_MapMoveDist")).transform;
        CMStageManager.inst.DeactiveStageAll(CMApp.playerData.m_nCurrentGroupNum);
        CMStageManager.inst.SetCurrentStageNum(CMApp.playerData.m_nCurrentGroupNum, CMApp.playerData.m_nCurrentStageNum);

        NcEffectBehaviour.PreloadTexture(CMPrefabManager.inst.m_PrefabList.gameObject);

			// Preloads the whole stage group for the current game mode when the mode's info asks
			// for every stage. Otherwise only the current stage is preloaded.
			if(CMApp.inst.GetCurrentGameModeInfo().m_Load_AllStage == true)
			{
				NcEffectBehaviour.PreloadTexture(CMStageManager.inst.m_GroupLists[(int)CMApp.inst.m_GameMode].gameObject); 
			}
			else
			{
            	NcEffectBehaviour.PreloadTexture(CMStageManager.inst.GetCurrentStageInfo().gameObject); 
			}
		
		// STAGE_INIT makes the first active UpdateGame call StartGame.
		m_StageState = STAGE_STATE_TYPE.STAGE_INIT;

		m_MapSystem = CMMapSystem.CreateMapSystem(m_BuildRoot, CMStageManager.inst.GetCurrentStageInfo().GetMapPrefab());
		
		Debug.Log("InitGameSystem end");
	}
	
	/// <summary>
	/// Endless mode is start map group 4. On the first three entries a guide event fires and the
	/// stored counter advances 1 to 2, 2 to 3, then 3 to -1, which matches none of the branches
	/// afterwards.
	/// </summary>
	void Start ()
	{
		endlessMode = CMApp.inst.m_nStartMapGroupNum == 4;
		enterGameTimes = CMApp.playerData.m_enter_game_times;
		if (enterGameTimes == 1)
		{
			CMApp.playerData.m_MyPlayerGuideEvent.OnNewAndFirstEvent("guide_02_success");
			CMApp.playerData.SetEnterGameTimes(2);
		}
		else if (enterGameTimes == 2)
		{
			CMApp.playerData.m_MyPlayerGuideEvent.OnNewAndFirstEvent("guide_18_enter_bat2");
            CMApp.playerData.SetEnterGameTimes(3);
		}
		else if (enterGameTimes == 3)
		{
			CMApp.playerData.m_MyPlayerGuideEvent.OnNewAndFirstEvent("new_3rd_enter_bat");
            CMApp.playerData.SetEnterGameTimes(-1);
		}
	}

	/// <summary>
	/// enterGameTimes is cached before Start changes the stored value, so OnEndGameRank's checks
	/// for 2 refer to this run's entry count.
	/// </summary>
	private bool endlessMode;
	private int enterGameTimes;
	protected GameObject helpControl;
	protected GameObject helpItem;
	
	/// <summary>
	/// Starts at 1. EndStage adds one each time endless mode wraps from the last stage back to
	/// stage 1.
	/// </summary>
	private int endlessLoopCounter = 1;

	public int EndlessLoopCounter
	{
		get { return endlessLoopCounter; }
		set { endlessLoopCounter = value; }
	}

	/// <summary>
	/// Speed smoothing only runs when no help step is active, so slow-motion and booster ramps
	/// pause while help is showing.
	/// </summary>
	void Update ()
	{


		if(0 == m_nShowHelp)
		{
			UpdateGameSpeed();
		}
		
		// After the game ends or while a popup waits for input, the help and game logic below are
		// skipped.
		if(m_bGameEnd || m_bTouchFlying || m_bTouchRevive)
		{
			return;
		}
		
		// Help steps 5, 2 and 1 have no case here, so nothing runs until StartHelp or
		// DelayToShowTitle changes m_nShowHelp.
		switch(m_nShowHelp)
		{
			// Step 4 recreates the control help object if it has been destroyed.
			case 4:
			{
				if(null == helpControl)
				{
                    ShowHelpControl();
				}
			}
			break;

			// Step 3 recreates the item help object only when it is null. Step 3 of StartHelp
			// deactivates it without destroying it, so it is not recreated.
			case 3:
			{
				if(null == helpItem)
				{
                    ShowHelpItem();
				}
			}
			break;

			case 0:
			{
                // When the tutorial reaches ID 4 on wave sequence index 1, setting m_nShowHelp to
                // 2 freezes the game. It also keeps this branch from firing again while the third
                // item help is shown 1.5 scaled seconds later.
                if(m_nHelpID == 4 && CMStageManager.inst.GetCurrentWaveSeqIndex() == 1)
                {
                    m_nShowHelp = 2;
                    Invoke("ShowItemHelp3", 1.5f);
                }
				else
				{
					UpdateGame();
				}
			}
			break;
		}

	}

    /// <summary>
    /// Pauses the game behind the help popup. The next CloseHelp call runs StartHelp step 4, and
    /// the call after that runs step 5, which unpauses.
    /// </summary>
    private void ShowItemHelp3()
    {
        CMUiGameManager.inst.m_PopupHelp.ShowItemHelp(3);
        CMUiGameManager.inst.SetPauseGame(true);
    }

	/// <summary>
	/// Dispatches work for the current stage state. It repeats the help check because Update
	/// reaches it only from case 0.
	/// </summary>
	private void UpdateGame()
	{
		if(0 == m_nShowHelp)
		{
			// The boss timer and live time advance on every active frame, and the UI stage time
			// shows total distance, not stage distance.
			UpdateBossTimer();
			UpdateLiveElapsedTime();
			CMUiGameManager.inst.SetStageTime(GetGameElapsedDistance());
			
			if(m_StageState == STAGE_STATE_TYPE.STAGE_INIT)
			{
				StartGame();
			}
			else if(m_StageState == STAGE_STATE_TYPE.STAGE_ENTRY)
			{
                // During entry, objects for late-joining match players keep being created.
                // MoveMapObject returns false on the frame the start line is reached, and that is
                // when WaitStage runs.
                CreateMatchOtherPlayerObject();
				if(false == MoveMapObject(false, m_fStartLinePos))
				{
					WaitStage();
				}

                // 3단계, 1단계를 클리어했으며 배경음악이 연주되지 않은 경우 
			    if(CMApp.playerData.GetGameTutorialID() > 3 && m_MusicStartedStatus == 0 && GetGameElapsedDistance() >= this.StartMusicDistance())
                {
					// Setting -1 records that music started during entry, so StartStage will not
					// start it again. StartMusicDistance gives the threshold, which is 17 or 20.
					CMStageManager.inst.SetCurrentBackgroundSound(true);
			        CMStageManager.inst.SetCurrentBackgroundMusic(false);
                    m_MusicStartedStatus = -1;
                }
			}
			else if(m_StageState == STAGE_STATE_TYPE.STAGE_WAIT)
			{
                // Only match mode reaches STAGE_WAIT. The stage starts on the frame every player
                // reports ready.
                CreateMatchOtherPlayerObject();
                if(UpdateWaitPlayer())
                {
                	OnStartLineStart();
					StartStage();
                }
			}
			else
			{
				// In every other state, the distance transform and the previous wave's node keep
				// scrolling with no target; a target of 0 disables the clamp. In WAVE_START the
				// current wave's node scrolls too.
				MoveMapObject(false, 0f);
				if(m_StageState == STAGE_STATE_TYPE.WAVE_START)
				{
					MoveMapObject(true, 0f);
	                // A dead input character routes to OnEndGameRank in any mode. That method
	                // applies its rank-only branches only in SINGLE_RANK.
	                if(false == CMMapSystem.inst.IsLiveInputChar())
	                {
	                    OnEndGameRank();
	                }
					else
						{
						// Called every frame so that the steer quest score is credited with each
						// distance step.
						float fDeltaDist = GetGameElapsedDeltaDistance();
						m_StageBuilder.AppearAttachWaveObject(false);
						OnMapEventUpdate();
						
						// Cloud waves end the stage as soon as the last design object is on
						// screen, whatever enemies or events remain.
						if(CMMapWaveInfo.WAVE_TYPE.CLOUD == CMStageManager.inst.GetCurrentWaveType()
						   && true == m_StageBuilder.IsInScreenLastDesignObject())
						{
							EndStage();
						}
						else
						{
							// check change wave or stage
							int nWaveRemain = CMStageManager.inst.GetCurrentWaveMapEventsRemainObjectCount();
							bool bEndCondition = false;
							
							// 대전 모드일 경우 조건이 다르다~~!!
							// 대전 모든 별이 다 먹혀도 끝나질 않으며
							if(CMApp.inst.GetCurrentGameMode() == gEnum.GAME_MODE.MULIT_MATCH)
							{
                                // In match mode the wave only ends when the match is finished at
                                // the progress bar's map distance. Collecting stars alone does not
                                // end it.
                                bEndCondition = CMApp.playerData.m_MyPlayerMatchInfos.IsFinish(CMUiGameManager.inst.m_DistProgress.GetMapDist());
							}
							else
							{
								// In other modes all four must hold: no wave map events remain, no
								// scheduled wave monsters are pending, no enemies are alive, and
								// the last design object is on screen.
								bEndCondition = 0 == nWaveRemain 
								   && 0 == m_nWaitScheduleWaveMonCount && 0 == CMMapSystem.inst.GetLiveEnemyCount()
								   && true == m_StageBuilder.IsInScreenLastDesignObject();
							}
							
							if(bEndCondition)
							{
								// When a random wave is followed by a non-random one, the stage
								// timers are dropped so stage-level enemies stop spawning.
								// StartWave rebuilds them when they are null and the wave is
								// random.
								if(CMStageManager.inst.GetCurrentWaveType() == CMMapWaveInfo.WAVE_TYPE.RANDOM
								   && CMStageManager.inst.GetNextWaveType() != CMMapWaveInfo.WAVE_TYPE.RANDOM)
								{
									m_StageEnemyTimers = null;
								}
								
								// The transition also waits until either no map events remain or
								// no item objects are alive. Otherwise the whole check repeats
								// next frame.
								if(CMStageManager.inst.GetCurrentWaveMapEventsRemainEventCount() <= 0
								   || CMMapSystem.inst.GetLiveObjectList(gEnum.OBJECT_TYPE.MAPOBJ_ITEM).Count == 0)
								{
									m_StageState = STAGE_STATE_TYPE.WAVE_END;
								
									if(CMStageManager.inst.IsNextWave())
									{
										NextWave();
									}
									else
									{
										EndStage();
									}
								}
								
							}
						}
					}
				}
			}
		}
	}

	/// <summary>
	/// Spawn timers advance here every physics step, without the help, popup or game-end checks
	/// that Update applies.
	/// </summary>
	void FixedUpdate()
	{
		UpdateEnemyTimer(m_StageEnemyTimers, SCHEDULE_TYPE.STAGE);
        UpdateEnemyTimer(m_WaveEnemyTimers, SCHEDULE_TYPE.WAVE);
	}

    /// <summary>
    /// Each time a timer fires, one monster event is emitted. The timer's argument is the event's
    /// index in the list. Call count minus one gives a zero-based emission index, and only index 0
    /// may place a point cross.
    /// </summary>
    private void UpdateEnemyTimer(CMGameRandomTimer[] enemyTimers, SCHEDULE_TYPE scheduleType)
    {
        if(null != enemyTimers && 0 < enemyTimers.Length)
        {
            foreach(CMGameRandomTimer timer in enemyTimers)
            {
                if(timer.UpdateRandomTimer())
                {
                    int nMonEventWaveCourseIndex = timer.GetArgObject();
					CreateMonEventObject(scheduleType, nMonEventWaveCourseIndex, timer.GetCallCount()-1);
                }
            }
        }
    }

    /// <summary>
    /// Returns true as soon as every match player is ready, so the caller starts the stage in the
    /// same frame. The cloud connection is dropped 3 scaled seconds later.
    /// </summary>
    private bool UpdateWaitPlayer()
    {
        if (CMApp.playerData.m_MyPlayerMatchInfos.IsAllPlayerReadyOk())
        {
			Invoke("OnCloudDisconnect", 3f);
            return true;
        }
		return false;
    }

    private void OnCloudDisconnect()
    {
		CMNetCloudConnect.inst.ServerDisconnect();
    }
	
	/// <summary>
	/// Looks up the event in the stage or wave list by index. A missing character code is only
	/// logged; creation still goes ahead.
	/// </summary>
	private void CreateMonEventObject(SCHEDULE_TYPE scheduleType, int nWaveCourseIndex, int nCreateIndex)
    {
        CMMapMonEvent monEvent;
        if(SCHEDULE_TYPE.STAGE == scheduleType)
        {
            monEvent = CMStageManager.inst.GetCurrentStageMonEvent(nWaveCourseIndex);
        }
        else
        {
            monEvent = CMStageManager.inst.GetCurrentWaveMonEvent(nWaveCourseIndex);
        }

        // create mon.........
        Transform transCreateMonPointCross = null;
        gEnum.CHAR_CODE charCode = monEvent.GetCharCode();
        if(charCode == gEnum.CHAR_CODE.NONE)
        {
            CMLogManager.Error("not set charcode");
        }
        int nTotalCharEmitCount = 
            m_MapSystem.CreateEnemyObject(transCreateMonPointCross, charCode, monEvent, SCHEDULE_TYPE.STAGE == scheduleType);
        if(SCHEDULE_TYPE.WAVE == scheduleType)
        {
            // Wave emissions reduce the pending count by the number of characters the map system
            // reports. For example, 12 pending with 4 emitted leaves 8.
            m_nWaitScheduleWaveMonCount -= nTotalCharEmitCount;
        }

        if(0 == nCreateIndex && null != transCreateMonPointCross)
		{
			CMGameManager.inst.CreatePointCross(transCreateMonPointCross.position);
		}
    }

    /// <summary>
    /// Movement per frame is game delta time times m_fMoveTimeScale. With bCurrentWave false, the
    /// distance transform and the previous wave node move. With true, only the current wave node
    /// moves.
    /// </summary>
    private bool MoveMapObject(bool bCurrentWave, float fTargetPos)
	{
		// move map target...........
		Vector3 vPos;
		if(false == bCurrentWave)
		{
			vPos = m_MapDistanceTrans.position;
			vPos.x -= CMGameTimer.GetGameDeltaTime() * CMGameMain.inst.m_fMoveTimeScale;
			// A positive target stops the map exactly at the target. With target 50, x = -49.8 and
			// a step of 0.5, the new x is -50.3, which is past 50, so x snaps to -50. The method
			// then returns false before the wave node moves.
			if(0 < fTargetPos
				&& fTargetPos < vPos.x*-1)
			{
				vPos.x = -fTargetPos;
				m_MapDistanceTrans.position = vPos;
				return false;
			}
			m_MapDistanceTrans.position = vPos;
		}
		
		// move object....................
		CMMapAttachNode trans;
		if(bCurrentWave)
		{
			trans = CMStageManager.inst.GetCurrentWaveAttachNode();
		}
		else
		{
			trans = CMStageManager.inst.GetPrevWaveAttachNode();
		}
		
		if(null != trans)
		{
			vPos = trans.transform.position;
			vPos.x -= CMGameTimer.GetGameDeltaTime() * CMGameMain.inst.m_fMoveTimeScale;
			trans.transform.position = vPos;
		}
		return true;
	}
	
	/// <summary>
	/// Sets the booster scale to 1 at once, since the smoothing time is 0. It moves the state to
	/// STAGE_ENTRY so later frames scroll toward the start line.
	/// </summary>
	protected void StartGame()
	{
		Debug.Log("StartGame " + Time.time);

		SetGameBoosterSpeed(1f, 0f);
		CMMapSystem.inst.SetMapBagroundSpeed(CMStageManager.inst.m_fGameStartDelay/CMGameMain.inst.GetGameTimeScale(), CMGameMain.inst.m_fMoveTimeScale * 9, CMGameMain.inst.m_fMoveTimeScale);
		OnStartGame();
		m_StageState = STAGE_STATE_TYPE.STAGE_ENTRY;
		OnReadyStage();
		CMUiGameManager.inst.m_BossTimerBack.gameObject.SetActive(false);

		OnStartItem();
		// Delays are divided by the game time scale. A start delay of 2 at scale 2 gives (2 + 0.4)
		// / 2 = 1.2 seconds before the first help step.
		Invoke("StartHelp", (CMStageManager.inst.m_fGameStartDelay + 0.4f)/CMGameMain.inst.GetGameTimeScale());
		if(CMApp.inst.GetCurrentGameMode() == gEnum.GAME_MODE.SINGLE_RANK &&
			CMApp.playerData.GetGameTutorialID() > 3)
		{
			Invoke("ShowStageTitle", CMStageManager.inst.m_fGameStartDelay/CMGameMain.inst.GetGameTimeScale());
		}
	}

    protected void ShowHelpControl()
    {
        // The object is stored so that Update's step-4 case can tell whether it has been
        // destroyed.
        helpControl = CMMapSystem.inst.CreateObject(CMPrefabManager.inst.GetPrefab("helpControl2"));
    }

    protected void ShowHelpItem()
    {
        helpItem = CMMapSystem.inst.CreateObject(CMPrefabManager.inst.GetPrefab("helpItem"));
		// Places the item help object 2 units to the right of where CreateObject put it.
		helpItem.transform.position = helpItem.transform.position + new Vector3(2f, 0, 0);
    }

	/// <summary>
	/// Ignored when no help step is active. Otherwise it advances the tutorial by one step.
	/// </summary>
	public void CloseHelp()
	{
		if(m_nShowHelp > 0) {
			StartHelp();
		}
	}

	/// <summary>
	/// Each call runs the step for the current tutorial ID and then advances the ID, so repeated
	/// calls walk through steps 0 to 5 in order. IDs above 5 only refresh m_nHelpID and the
	/// cooldown animation.
	/// </summary>
	protected void StartHelp()
	{
		CMUiGameManager uiGame = CMUiGameManager.inst;
		switch (CMApp.playerData.GetGameTutorialID())
		{
		case 0:
			uiGame.PlayHelpMusic();
			m_nShowHelp = 5;
			uiGame.m_PopupHelp.ShowItemHelp(0);
			CMApp.playerData.NextGameTutorialID();
			break;

		case 1:
			uiGame.PlayHelpMusic();
			m_nShowHelp = 4;
			uiGame.m_PopupHelp.ShowItemHelp(1);
			CMApp.playerData.m_MyPlayerGuideEvent.OnNewAndFirstEvent("guide_03_npc1");
			
			ShowHelpControl();
			
			CMApp.playerData.NextGameTutorialID();
			break;
			
		case 2:
			uiGame.PlayHelpMusic();
			m_nShowHelp = 3;
			uiGame.m_PopupHelp.ShowItemHelp(2);
			
			ShowHelpItem();
			
			// helpControl is only deactivated here, so the Unity null check in Update's step-4
			// case will not recreate it later.
			if(helpControl)
			{
				helpControl.SetActive(false);
				CMApp.playerData.m_MyPlayerGuideEvent.OnNewAndFirstEvent("guide_04_move");
			}

			CMApp.playerData.NextGameTutorialID();
			break;

		case 3:
			uiGame.StopHelpMusic();
			uiGame.m_PopupHelp.CloseWaitBox();
			// m_nShowHelp stays 3 from the previous step, so logic stays frozen until
			// DelayToShowTitle clears it 2.5 scaled seconds later.
			Invoke("DelayToShowTitle",2.5f);
			
			if(helpItem)
			{
				helpItem.SetActive(false);
				CMApp.playerData.m_MyPlayerGuideEvent.OnNewAndFirstEvent("guide_05_item");
			}
			
			// Shortens the entry run. With the default of 50, the start line moves to 30.
			m_fStartLinePos *= 0.6f;
		
			CMApp.playerData.NextGameTutorialID();
			ShowStageTitle();
			break;
			
		case 4:
			// Reached through the ShowItemHelp3 path. m_nShowHelp 1 freezes logic until the next
			// CloseHelp call.
			m_nShowHelp = 1;
			uiGame.m_PopupHelp.ShowItemHelp(4);
			CMApp.playerData.m_MyPlayerGuideEvent.OnNewAndFirstEvent("guide_06_skill_spec");
			CMApp.playerData.NextGameTutorialID();
			break;

		case 5:
			// The final step resumes play: logic runs again, the game unpauses, the skill button
			// appears and a skill command is issued.
			m_nShowHelp = 0;
			uiGame.m_PopupHelp.CloseWaitBox();
			CMApp.playerData.m_MyPlayerGuideEvent.OnNewAndFirstEvent("guide_07_skill");
			uiGame.ShowSkillButton(true);
			CMApp.playerData.NextGameTutorialID();
			uiGame.SetPauseGame(false);
			uiGame.CommandSkill();
			break;
		}

		// Update checks this value for 4 to trigger the mid-wave item help.
		m_nHelpID = CMApp.playerData.GetGameTutorialID();

		if(CMUiCooltimeManager.inst)
		{
			CMUiCooltimeManager.inst.ShowAnimation();
		}
	}

    private void DelayToShowTitle ()
    {
        m_nShowHelp = 0;
    }
	
	/// <summary>
	/// Called from EndStage after the next map is set. In rank mode StartStage waits 3 extra
	/// seconds while the stage title shows.
	/// </summary>
	protected void NextStage()
	{
		Debug.Log("NextStage");
		m_StageState = STAGE_STATE_TYPE.STAGE_CHANGE;
		OnReadyStage();
		
		if(CMApp.inst.GetCurrentGameMode() == gEnum.GAME_MODE.SINGLE_RANK) 
			{
				Invoke("StartStage", CMStageManager.inst.m_fStageChangeDelay/CMGameMain.inst.GetGameTimeScale() + 3f);	
				ShowStageTitle();
			}
		else
			{
				Invoke("StartStage", CMStageManager.inst.m_fStageChangeDelay/CMGameMain.inst.GetGameTimeScale());	
			}
	}

    /// <summary>
    /// Match mode reports readiness to the server and waits in STAGE_WAIT. Other modes start the
    /// stage immediately.
    /// </summary>
    protected void WaitStage()
    {
        if(CMApp.inst.GetCurrentGameMode() == gEnum.GAME_MODE.MULIT_MATCH)
        {
            CMNetCloudConnect.inst.Send_PlayerGameReadyOk();
            m_StageState = STAGE_STATE_TYPE.STAGE_WAIT;
        }
        else
        {
            OnStartLineStart();
            StartStage();
        }
    }
	
	/// <summary>
	/// Distance since StartStage, clamped at 0. For example, 80 total with the stage starting at 95
	/// gives 0.
	/// </summary>
	public float GetGameStageDistance()
	{
		float currentDist = GetGameElapsedDistance() - m_start_distance;
		if (currentDist < 0) currentDist = 0;
		return currentDist;
	}
	
	protected void StartStage()
	{
		Debug.Log("StartStage " + Time.time);
		// The stage's starting distance is recorded and the old stage timers are cleared.
		// StartWave then rebuilds them if the first wave is random.
		m_start_distance = GetGameElapsedDistance();
		m_bStartGame = true;
		m_StageEnemyTimers = null;
		m_StageState = STAGE_STATE_TYPE.STAGE_START;
		if(CMApp.inst.GetCurrentGameMode() == gEnum.GAME_MODE.SINGLE_QUEST)
		{
			// Quest stages multiply the shared background speed and move scale by the stage's
			// rates. A move scale of 10 with a rate of 1.2 becomes 12.
			CGLayout.m_fBackgroundSpeed *= CMStageManager.inst.GetCurrentStageInfo().m_fQuestBagroundSpeedRate;
			CMGameMain.inst.m_fMoveTimeScale *= CMStageManager.inst.GetCurrentStageInfo().m_fQuestMoveSpeedRate;
			CMMapSystem.inst.SetMapBagroundSpeed(CMGameMain.inst.m_fMoveTimeScale);
            if(CMDataQuestManager.inst.GetCurrentGameDataQuestInfo().m_QuestMode == gEnum.QUEST_MODE.QUEST_CRASH)
            {
                CMMapSystem.inst.GetPlayerObject().CommandItemBoosterDist(1000f);
            }
		}
		CMStageManager.inst.StartStageSchedule();

		OnStartStage();
		
		ReadyWave();

		// The stage percent, and with it any pending warp item, shows 0.3 scaled seconds after the
		// stage starts.
		if(CMApp.inst.GetCurrentGameMode() == gEnum.GAME_MODE.SINGLE_RANK)
			Invoke("ShowStagePercent", 0.3f);

        if(m_MusicStartedStatus == 0)
        {
	        CMStageManager.inst.SetCurrentBackgroundSound(true);
	        CMStageManager.inst.SetCurrentBackgroundMusic(false);
            m_MusicStartedStatus = 1;
        }
        else if(m_MusicStartedStatus == 1)
        {
	        CMStageManager.inst.SetCurrentBackgroundSound(true);
	        CMStageManager.inst.SetCurrentBackgroundMusic(false);
        }
        else 
        {
            m_MusicStartedStatus = 1;
        }
	}

	/// <summary>
	/// While the help tutorial is incomplete, reaching the end of a boss wave ends the game in slow
	/// motion. It does not advance the wave.
	/// </summary>
	public void NextWave()
	{
		OnEndWave();
		Debug.Log("NextWave");
		
		if(false == CMApp.playerData.IsCompleteHelpTutorial()
			&& CMMapWaveInfo.WAVE_TYPE.BOSS == CMStageManager.inst.GetCurrentWaveType())
		{
			m_bGameEnd = true;
            // The OnHelpStageEnd call fires after 3 × 0.4 = 1.2 seconds of scaled time.
            SetSystemSpeed(3f, 0.4f, "OnHelpStageEnd");
		}
		else
		{
			CMStageManager.inst.ChangeNextWave();
			ReadyWave();
		}
	}

    public void OnHelpStageEnd()
    {
        CMApp.inst.EndGame(true, 0f);
    }

	/// <summary>
	/// Enters WAVE_READY and shows wave-specific cues: a boss wave gets a warning, boss music and
	/// the boss timer, and an end-bonus wave gets a bonus sprite and a booster. StartWave follows
	/// after the wave start delay.
	/// </summary>
	public void ReadyWave()
	{
        Debug.Log("ReadyWave");
        m_StageState = STAGE_STATE_TYPE.WAVE_READY;
		OnReadyWave();
		
		if(CMMapWaveInfo.WAVE_TYPE.BOSS == CMStageManager.inst.GetCurrentWaveType())
		{
			//show boss danger warring
			HideStagePercent();
			CMMapSystem.inst.CreateObject(CMPrefabManager.inst.GetPrefab("spriteStageWarring"));
            CMUiGameManager.inst.m_BossWarning.PlayAnimation();

			CMStageManager.inst.SetCurrentBackgroundMusic(true);
			OnBossWaveStart();
		}
		else if(CMMapWaveInfo.WAVE_TYPE.END_BONUS == CMStageManager.inst.GetCurrentWaveType())
		{
			CMMapSystem.inst.CreateObject(CMPrefabManager.inst.GetPrefab("spriteStageBonus"));
			CMMapSystem.inst.GetPlayerObject().CommandItemBoosterAccel(1000f);
		}
		Invoke("StartWave", CMStageManager.inst.m_fWaveStartDelay/CMGameMain.inst.GetGameTimeScale());
	}
	
	/// <summary>
	/// StartWave always rebuilds the wave timers. Stage timers are built only when none exist and
	/// the wave is random, so they carry over between consecutive random waves.
	/// </summary>
	protected void StartWave()
	{
		Debug.Log("Invoke StartWave");
		m_StageState = STAGE_STATE_TYPE.WAVE_START;
		OnStartWave();
		CMStageManager.inst.StartWaveSchedule();

		m_StageBuilder.CreateAttachWaveObject();
		// One immediate step of the current wave node, so it starts moving on the wave's first
		// frame.
		MoveMapObject(true, 0f);

        AddEnemySchedule(SCHEDULE_TYPE.WAVE);
        if(null == m_StageEnemyTimers 
            && CMStageManager.inst.GetCurrentWaveType() == CMMapWaveInfo.WAVE_TYPE.RANDOM)
        {
            AddEnemySchedule(SCHEDULE_TYPE.STAGE);
        }
	}
	
	/// <summary>
	/// Cleans up the finished wave, enters STAGE_END, and then decides by game mode whether the run
	/// ends or continues to another stage.
	/// </summary>
	protected void EndStage()
	{
		Debug.Log("EndStage m_nCurrentStageNum = " + CMApp.playerData.m_nCurrentStageNum);
		OnEndWave();
		
		m_StageState = STAGE_STATE_TYPE.STAGE_END;
		OnEndStage();
		
		CMMapSystem.inst.GetPlayerObject().CommandBoosterEnding();
		
		CMStageManager.inst.SetCurrentBackgroundSound(false);
		switch(CMApp.inst.m_GameMode)
		{
		case gEnum.GAME_MODE.SINGLE_RANK:
			// In rank mode the run ends on the last stage unless endless mode is on. Endless mode
			// wraps to stage 1 of the same group and increments the loop counter. Otherwise the
			// stage number advances by one.
			if(CMStageManager.inst.IsNextStage()==false && endlessMode == false)
			{
				OnEndGameRank();
			}
			else
			{
				if(CMStageManager.inst.IsNextStage()==false && endlessMode == true)
				{
					EndlessLoopCounter += 1;
                    CMStageManager.inst.SetCurrentStageNum(CMApp.playerData.m_nCurrentGroupNum, 1);
                    CMApp.playerData.OnChangeStage(CMApp.playerData.m_nCurrentGroupNum, 1);
				}
				else
				{
                    CMStageManager.inst.SetCurrentStageNum(CMApp.playerData.m_nCurrentGroupNum, CMApp.playerData.m_nCurrentStageNum+1);
                    CMApp.playerData.OnChangeStage (CMApp.playerData.m_nCurrentGroupNum, CMApp.playerData.m_nCurrentStageNum + 1);
					
				}
				// The map system switches to the new stage's map over the stage change delay
				// before NextStage restarts the cycle.
				m_MapSystem.ChangeMapSystem(CMStageManager.inst.GetCurrentStageInfo().GetMapPrefab(), CMStageManager.inst.m_fStageChangeDelay/CMGameMain.inst.GetGameTimeScale());
				NextStage();
			}
			break;

		case gEnum.GAME_MODE.SINGLE_QUEST:
			OnEndGameQuest();
			break;

		case gEnum.GAME_MODE.SINGLE_STAGE:
			OnEndGameStage();
			break;

		case gEnum.GAME_MODE.MULIT_MATCH:
			OnEndGameMatch();
			break;
		}
	}

    /// <summary>
    /// Replaces the stage or wave timer array with one timer per event, each configured from its
    /// event's delay, random range, interval, group count and index. Wave scheduling also recounts
    /// pending monsters: three events emitting 4, 4 and 6 give 14.
    /// </summary>
    protected void AddEnemySchedule(SCHEDULE_TYPE scheduleType)
    {
        List<CMMapMonEvent> mapMonEvents;
        CMGameRandomTimer[] enemyTimers;
        if(SCHEDULE_TYPE.STAGE == scheduleType)
        {
            mapMonEvents = CMStageManager.inst.GetCurrentStageMonEvents();
            m_StageEnemyTimers = new CMGameRandomTimer[mapMonEvents.Count];
			enemyTimers = m_StageEnemyTimers;
        }
        else
        {
            m_nWaitScheduleWaveMonCount = 0;
            mapMonEvents = CMStageManager.inst.GetCurrentWaveMonEvents(); 
            m_WaveEnemyTimers = new CMGameRandomTimer[mapMonEvents.Count];
			enemyTimers = m_WaveEnemyTimers;
        }
        
        for(int i=0; i<mapMonEvents.Count; i++)
        {
            enemyTimers[i] = new CMGameRandomTimer();
            enemyTimers[i].SetRelTimer(mapMonEvents[i].m_fWaveStartDelayTime,
                mapMonEvents[i].m_fGroupAddRandomRange,
                mapMonEvents[i].m_fGroupIntervalTime,
                mapMonEvents[i].m_nGroupCount,
                mapMonEvents[i].m_nRoMonMultiIndex);

            if(scheduleType == SCHEDULE_TYPE.WAVE)
            {
                m_nWaitScheduleWaveMonCount += mapMonEvents[i].GetTotalCharEmitCount();
            }
        }
    }
    
	/// <summary>
	/// Uses a touch-flying item to continue with the chosen player. Time scale returns toward 1,
	/// and the pending end-game and revive invokes are cancelled so the run continues.
	/// </summary>
	public void StartTouchFlying(CMUi4TouchFlying.TouchFlyingPlayer player)
	{
		m_bTouchFlying = false;
		m_nTouchFlying++;
		CMApp.playerData.m_MyPlayerItemInfos.UsePlayerItem(gEnum.SHOPITEM_CODE.TOUCHFLYING);
        this.CreatePlayerObjectSingleByTouchFlyingPlayer(player);
		CMMapSystem.inst.GetPlayerObject().CommandItemBoosterDist(30f);
        SetSystemSpeed(0.5f, 1f, null);
		CancelInvoke ("OnEndGame");
		CancelInvoke ("TouchFlyingToRevive");
	}
	
	/// <summary>
	/// Revive without payment. It also clears the main tutorial and restarts the boss countdown.
	/// </summary>
	public void DoFreeRevive(gEnum.CHAR_CODE charCode)
	{
		m_bTouchRevive = false;
		CMApp.playerData.SetMainTutorialID(TUTORIAL_ID.NONE);
		DoRevicePlayer(charCode);
		m_BossTimer.SetRelTimer(CMGameLevel.m_nBossTimeOut);
	}

	/// <summary>
	/// The cost is taken locally before the revive count increments, so the first revive costs 5
	/// and later ones cost 10, 15 and up. The bonus sent to the server is read after the increment:
	/// on the first revive the index becomes 1, giving 2000. Play resumes without waiting for the
	/// server, and the response later overwrites diamonds and coins.
	/// </summary>
	public void StartTouchRevive(gEnum.CHAR_CODE charCode)
	{
		m_bTouchRevive = false;
		
		CMApp.playerData.m_MyUserInfos.m_nDiamond -= GetCurrentReliveCost();
		CMApp.playerData.m_MyPlayerEpisodeInfos.IncReviveCount();
        NetworkManager.inst.req_episode_relive(CMApp.playerData.m_UserID, CMApp.playerData.m_nCurrentGroupNum, CMApp.playerData.m_nStartPlayKey, this.GetCurrentReliveBonus(), (result) => {
            if(null != result)
            {
                var data = RespEpisodeRelive.Deserialize(result);
                if(data.IsSuccess() && null != data.data)
                {
                    CMApp.playerData.m_MyUserInfos.profileSaveDiamond(data.data.COUNT_DIA);
                    CMApp.playerData.m_MyUserInfos.profileSaveCoin(data.data.COUNT_COIN);
                    CMApp.playerData.m_MyUserInfos.m_LastTimeStamp = data.data.LAST_TIME;
                    CMApp.inst.SaveProfile();
                }
            }
        });
		DoRevicePlayer(charCode);
		m_BossTimer.SetRelTimer(CMGameLevel.m_nBossTimeOut);
	}

    /// <summary>
    /// Pauses the game and starts a platform payment. If no pay point exists, it reports false at
    /// once. On success, the server is told about the order and payCallback(true) runs without
    /// waiting for that reply. On failure, a toast shows only when IsFail is true. The game is
    /// unpaused in both cases.
    /// </summary>
    public void StartTouchReviveForAndroidOrIOS(gEnum.CHAR_CODE charCode, System.Action<bool> payCallback)
    {
        CMUiGameManager.inst.SetPauseGame(true);
        var payPoint = CMGameConstant.PayPoint.Dia120(CMPlatformHelper.GetCostOrg());
        if(null == payPoint)
        {
            Debug.LogError("no paypoint found by item name: "+"Diamand120");
            payCallback(false);
            return;
        }
        System.Action<CMPayResponse> payResultProcess = (CMPayResponse resp)=>{
            CMUiGameManager.inst.SetPauseGame(false);
            if(resp.IsSuccess())
            {
                CMPlatformHelper.ToastMessage(CMLocalManager.inst.GetLocalText(CMLocalManager.TEXT_ID.PAY_SUCCESS));
                int payPrice = payPoint.Money;
                int costOrg = CMPlatformHelper.GetCostOrg();
                NetworkManager.inst.req_pay_com(CMApp.playerData.m_UserID, 2, 6, payPrice, resp.OrderId ?? string.Empty, costOrg, CMPlatformHelper.CostModeByOrg(costOrg), 0, (result)=>{
                    if(null != result)
                    {
                        var data = RespPaycom.Deserialize(result);
                        if(data.IsSuccess() && null != data.data)
                        {
                            CMApp.playerData.m_MyUserInfos.profileSaveDiamond (data.data.COUNT_DIA);
                            CMApp.inst.SaveProfile ();
                        }
                    }
                });
                payCallback(true);
            }
            else
            {
                if(resp.IsFail()) 
                    CMPlatformHelper.ToastMessage(CMLocalManager.inst.GetLocalText(CMLocalManager.TEXT_ID.PAY_FAIL));
                payCallback(false);
            }
        };
        AndroidPayManager.DoPay(payPoint.PointId, payResultProcess);
    }
	/// <summary>
	/// Spawns a fresh player with a 30-distance booster and returns time scale toward 1. It cancels
	/// a pending OnEndGame but not TouchFlyingToRevive.
	/// </summary>
	private void DoRevicePlayer(gEnum.CHAR_CODE charCode)
	{
        this.CreatePlayerObjectSingle(charCode);
		CMMapSystem.inst.GetPlayerObject().CommandItemBoosterDist(30f);
        SetSystemSpeed(0.5f, 1f, null);
		CancelInvoke ("OnEndGame");
	}

	/// <summary>
	/// Warp is applied and saved immediately. Teleport is only consumed here.
	/// </summary>
	public void StartTouchItem(gEnum.SHOPITEM_CODE item)
	{
		if(item == gEnum.SHOPITEM_CODE.WARP)
		{
			CMDataCharShopItemInfo charShopItemInfo = CMGameData.inst.m_CharItemShopList.GetCharItemInfo(gEnum.SHOPITEM_CODE.WARP);
			CMMapSystem.inst.GetPlayerObject().CommandItemWarpDist(charShopItemInfo);
			CMApp.playerData.m_MyPlayerItemInfos.UsePlayerItem(gEnum.SHOPITEM_CODE.WARP);
			CMApp.inst.SaveProfile();
		}
		if(item == gEnum.SHOPITEM_CODE.TELEPORT)
		{
            CMApp.playerData.m_MyPlayerItemInfos.UsePlayerItem(gEnum.SHOPITEM_CODE.TELEPORT);
		}
	}

    private void CreateMyPlayerObject()
    {
		if(CMApp.inst.GetCurrentGameMode() == gEnum.GAME_MODE.MULIT_MATCH)
        {
            this.CreatePlayerObjectMatch(true, CMApp.playerData.m_MyPlayerMatchInfos.PlayerMe(), CMNetCloudConnect.gameSession.m_LocalPlayer);
        }
        else
        {
            this.CreatePlayerObjectSingle(CMApp.playerData.m_MyUserInfos.m_CurrentCharCode);
        }
    }

    /// <summary>
    /// Runs every frame of entry and wait. Each remote player in the room with a name and no object
    /// yet gets one, so late arrivals appear.
    /// </summary>
    private void CreateMatchOtherPlayerObject()
    {
        if(CMApp.inst.GetCurrentGameMode() != gEnum.GAME_MODE.MULIT_MATCH)
        {
            return;
        }
        foreach(CMNetServerPlayer netPlayer in CMNetCloudConnect.gameSession.m_Players.Values)
        {
            if(netPlayer.IsInRoom() && !netPlayer.IsCreatedObject() && netPlayer.m_UserName != string.Empty)
            {
                this.CreatePlayerObjectMatch(false, CMApp.playerData.m_MyPlayerMatchInfos.PlayerGetByUserName(netPlayer.m_UserName), netPlayer); 
            }
        }
    }
    
    /// <summary>
    /// Attack wings are added in ascending tail sort index. Equal indexes are bumped to the next
    /// free key, so 2, 2, 3 become 2, 3, 4. The SortedList iterates its keys in ascending order
    /// when the wings are attached.
    /// </summary>
    private CMCharSkyPlayerObject CreatePlayerObjectSingle(gEnum.CHAR_CODE currentCharCode)
    {
        var myData = CMApp.playerData;
        myData.OnChangeChar(currentCharCode);
		CMCharSkyPlayerObject playerObject = (CMCharSkyPlayerObject)CMMapSystem.inst.CreateAllyObject(true, null, currentCharCode, gEnum.CHAR_TYPE.CONTROL, null, null);
        myData.OnInitPlayer(playerObject);
        CMDataWingsNode buffItemInfo = myData.m_MyUserInfos.GetCurrentBuffWingsInfo();
        if(null != buffItemInfo)
        {
            playerObject.AddWingsChar(buffItemInfo, playerObject.transform.position);
        }
        
        var attackItemList = new SortedList();
		for(int i=0; i<3; i++)
		{
			CMDataWingsNode attackItemInfo = myData.m_MyUserInfos.GetCurrentAttackWingsInfo(i);
			if(null == attackItemInfo) continue;

            int sortIndex = attackItemInfo.GetGameDataAttWingsInfo().m_nTailSortIndex;
            while(attackItemList.ContainsKey(sortIndex))
            {
                sortIndex++;
            }
            attackItemList.Add(sortIndex, attackItemInfo);
		}
        
        for(int i=0; i<attackItemList.Count; i++)
        {
		    playerObject.AddWingsChar((CMDataWingsNode)attackItemList.GetByIndex(i), playerObject.transform.position);
        }
        playerObject.SetWandTexture(myData.m_MyUserInfos.GetCurrentWandInfo().m_Code);
        return playerObject;
    }

    /// <summary>
    /// Spawns the borrowed player, then sets sound on the first child whose name contains "skp_".
    /// Sound stays on only when the player is the user's own.
    /// </summary>
    private void CreatePlayerObjectSingleByTouchFlyingPlayer(CMUi4TouchFlying.TouchFlyingPlayer player)
    {
        var myData = CMApp.playerData;
        myData.OnTempChangeTouchFlyPlayer(player);
        CMCharSkyPlayerObject playerObject = this.CreatePlayerObjectSingle((gEnum.CHAR_CODE)player.CharCode);
        Transform playerTrans = playerObject.transform;
        for (int i = 0; i < playerTrans.childCount; i++)
        {
            Transform child = playerTrans.GetChild(i);
            if(child.name.Contains("skp_"))
            {
                var anima = child.GetComponent<NcSpriteAnimation>();
                if(CMUi4TouchFlying.TouchFlyingPlayerType.Self == player.PlayerType)
                {
                    anima.PlaySoundEnable = true;
                }
                else
                {
                    anima.PlaySoundEnable = false;
                }
                break;
            }
        }
    }

	/// <summary>
	/// Spawns a match player from its match data. Only the local player gets the CONTROL type.
	/// </summary>
	public void CreatePlayerObjectMatch(bool bMyChar, CMMatchPlayerInfo matchPlayerInfo, CMNetServerPlayer matchPlayerSession)
	{
		CMCharSkyPlayerObject playerObject = (CMCharSkyPlayerObject)CMMapSystem.inst.CreateAllyObject(bMyChar, null, matchPlayerInfo.m_PlayerChar.m_Code, bMyChar ? gEnum.CHAR_TYPE.CONTROL : gEnum.CHAR_TYPE.MATCH_OTHER, matchPlayerInfo, matchPlayerSession);
        if(null != matchPlayerInfo.m_PlayerBufWings)
        {
            playerObject.AddWingsChar(matchPlayerInfo.m_PlayerBufWings, playerObject.transform.position);
        }

        for(int i=0; i<matchPlayerInfo.m_PlayerAttWingsList.Count; i++)
        {
            CMDataWingsNode attackItemInfo = matchPlayerInfo.m_PlayerAttWingsList[i];
            playerObject.AddWingsChar(attackItemInfo, playerObject.transform.position);
        }

        playerObject.SetWandTexture(matchPlayerInfo.m_PlayerWand.m_Code);
	}

	/// <summary>
	/// The start flag is reset so the countdown waits for a live boss before running.
	/// </summary>
	private void OnBossWaveStart()
	{
		m_bBossTimeStart = false;
		m_BossTimer.SetRelTimer(CMGameLevel.m_nBossTimeOut);
		CMUiGameManager.inst.m_BossTimerBack.gameObject.SetActive(true);
		CMUiGameManager.inst.UpdateBossTimeout(m_BossTimer.GetTime());
	}

	/// <summary>
	/// Once a boss has been seen, losing every boss hides the timer UI and stops the countdown,
	/// while the timer stays enabled. On expiry a timeout sprite is shown and the player dies.
	/// </summary>
	private void UpdateBossTimer()
	{
		if(m_BossTimer.IsEnable())
		{
			if(false == m_bBossTimeStart)
			{
				if(0 < CMMapSystem.inst.GetLiveBossCount())
				{
					m_bBossTimeStart = true;
				}
				else
				{
					return;
				}
			}
			
			if(CMMapSystem.inst.GetLiveBossCount() < 1)
			{
				CMUiGameManager.inst.m_BossTimerBack.gameObject.SetActive(false);
				return;
			}
			
			CMUiGameManager.inst.UpdateBossTimeout(m_BossTimer.GetTime());
			if(m_BossTimer.UpdateTimer())
			{
				CMMapSystem.inst.CreateObject(CMPrefabManager.inst.GetPrefab("spriteStageTimeout"));
				CMMapSystem.inst.GetPlayerObject().CommandDie();
			}
		}
		
	}
	
	private void CreateMapSeperaterObject(STAGE_STATE_TYPE seType)
	{
		// Marker objects appear only when the test flag is set. They are picked by the state's
		// enum value and parented to the distance transform.
		if(CMTestManager.inst.m_bShowSeperater)
		{
			GameObject monObj = NgObject.CreateGameObject(m_MapDistanceTrans, CMPrefabManager.inst.m_SeperaterObjs[(int)seType]);
			monObj.transform.position = new Vector3(CMMapLayout.GetScreenWorldRect().width/2f, 0f, -1f);
		}
	}

    /// <summary>
    /// Starts the game clock, builds the player and sets the teleport map time for the mode.
    /// </summary>
    private void OnStartGame()
    {
		Debug.Log("Call OnStartGame");
		CreateMapSeperaterObject(STAGE_STATE_TYPE.STAGE_INIT);
		m_fGameStartTime = CMGameTimer.GetGameTime();
		CMCloudManager.inst.SetCloud(CMStageManager.inst.GetCurrentStageInfo().GetCloudType());
        CreateMyPlayerObject();
		CMGameManager.inst.PlaySoundStartGame();

		if(CMApp.inst.m_GameMode == gEnum.GAME_MODE.SINGLE_RANK)
		{
			int nCurrentScore = 0;
			float distTime = 1f;
			// Rank mode pre-sums the score and time of the stages before the start stage: starting
			// at stage 3 adds stages 0 and 1 on top of a base time of 1. Group 2 adds 3 × 2 × rate
			// and group 3 adds 5 × 3 × rate.
			for(int i=0; (i < (CMApp.inst.m_nStartMapStageNum - 1)) ; i++)
			{
				nCurrentScore = nCurrentScore + CMStageManager.inst.GetCurrentStageTeleportScore(i);
				distTime = distTime + CMStageManager.inst.GetCurrentStageTeleportTime(i);
			}
			
			CMApp.playerData.m_MyPlayerEpisodeInfos.gameIncScore(nCurrentScore, nCurrentScore);
			switch (CMApp.inst.m_nStartMapGroupNum) {
				case 1:
					break;
				case 2:
					distTime += 3 * CMApp.inst.m_nStartMapGroupNum * CMDataStageManager.inst.m_fStageLevelRate;
					break;
				case 3:
					distTime += 5 * CMApp.inst.m_nStartMapGroupNum * CMDataStageManager.inst.m_fStageLevelRate;
					break;
				default:
					break;
			}

			CMStageManager.inst.SetTeleportMapTime(distTime);
		}
		else if(CMApp.inst.m_GameMode == gEnum.GAME_MODE.SINGLE_STAGE)
        {
			// Stage mode scales the level rate by the number of skipped stages, so start stage 4
			// gives 3 × rate.
			CMStageManager.inst.SetTeleportMapTime(CMDataStageManager.inst.m_fStageLevelRate * (CMApp.inst.m_nStartMapStageNum - 1));
		}
        else
        {
			CMStageManager.inst.SetTeleportMapTime(0);
        }
    }
	
	private void OnReadyStage()
	{
		CreateMapSeperaterObject (STAGE_STATE_TYPE.STAGE_CHANGE);
		CMUiGameManager.inst.SetStageNum(CMApp.inst.m_nStartMapGroupNum, CMApp.inst.m_nStartMapStageNum, CMStageManager.inst.GetCurrentWaveSeqIndex() );
	}
	
	/// <summary>
	/// Set when a run starts with warp checked, and consumed once by ShowStagePercent.
	/// </summary>
	private bool check_item_warp;
	/// <summary>
	/// Only rank mode applies pre-game items. HP and MP boosts are used at once, and the profile is
	/// saved a single time if either was used.
	/// </summary>
	private void OnStartItem()
	{
		if(CMApp.inst.m_GameMode == gEnum.GAME_MODE.SINGLE_RANK)
		{
			bool	bSaveProfile = false;
			
			// item warp
			check_item_warp = CMApp.playerData.m_MyPlayerItemInfos.IsPlayerItemChecked(gEnum.SHOPITEM_CODE.WARP);
			
			// item hpup
			if(CMApp.playerData.m_MyPlayerItemInfos.IsPlayerItemChecked(gEnum.SHOPITEM_CODE.HPUP) )
			{
				CMDataCharShopItemInfo charShopItemInfo = CMGameData.inst.m_CharItemShopList.GetCharItemInfo(gEnum.SHOPITEM_CODE.HPUP);
				CMMapSystem.inst.GetPlayerObject().CommandItemUpHp(charShopItemInfo);
				CMApp.playerData.m_MyPlayerItemInfos.UsePlayerItem(gEnum.SHOPITEM_CODE.HPUP);
				bSaveProfile = true;
			}
			
			// item mpup
			if(CMApp.playerData.m_MyPlayerItemInfos.IsPlayerItemChecked(gEnum.SHOPITEM_CODE.MPUP) )
			{
				CMDataCharShopItemInfo charShopItemInfo = CMGameData.inst.m_CharItemShopList.GetCharItemInfo(gEnum.SHOPITEM_CODE.MPUP);
				CMMapSystem.inst.GetPlayerObject().CommandItemUpMp(charShopItemInfo);
				CMApp.playerData.m_MyPlayerItemInfos.UsePlayerItem(gEnum.SHOPITEM_CODE.MPUP);
				bSaveProfile = true;
			}
			
			// save
			if(bSaveProfile)
			{
				CMApp.inst.SaveProfile();
			}
		}
	}

	private void OnStartLineStart()
    {
        if(CMUiCooltimeManager.inst)
        {
			CMUiCooltimeManager.inst.SetEnable(true);
        }
    }

	private void OnStartStage()
	{
		CreateMapSeperaterObject(STAGE_STATE_TYPE.STAGE_START);
	}

	private void OnReadyWave()
	{
		CreateMapSeperaterObject(STAGE_STATE_TYPE.WAVE_READY);
		Debug.Log("Call OnBeginWave");
		CMUiGameManager.inst.SetStageNum(CMApp.playerData.m_nCurrentGroupNum, CMApp.playerData.m_nCurrentStageNum, CMStageManager.inst.GetCurrentWaveSeqIndex() );
		CMUiGameManager.inst.SetWaveName(CMStageManager.inst.GetCurrentWaveName());
	}

	private void OnStartWave()
	{
		CreateMapSeperaterObject(STAGE_STATE_TYPE.WAVE_START);
	}

	/// <summary>
	/// Deactivates the previous wave's node and destroys every CMObject under it, including
	/// inactive ones. It also hides the previous stage's info object.
	/// </summary>
	private void OnEndWave()
	{
		CreateMapSeperaterObject(STAGE_STATE_TYPE.WAVE_END);
		CMMapAttachNode trans = CMStageManager.inst.GetPrevWaveAttachNode();
		if(trans)
		{
			trans.gameObject.SetActive(false);
			CMObject[] cmObjects = trans.gameObject.GetComponentsInChildren<CMObject>(true);
			for(int i=0; i<cmObjects.Length; i++)
			{
				cmObjects[i].CommandDestroy(false);
			}

			if(CMStageManager.inst.GetPrevStageInfo() != null) {
				CMStageManager.inst.GetPrevStageInfo().gameObject.SetActive(false);
			}

            NcCurveAnimation[] anims = trans.GetComponentsInChildren<NcCurveAnimation>(false);
            foreach(NcCurveAnimation anim in anims)
            {
                NgObject.SetActiveRecursively(anim.gameObject, false);
            }
		}
	}

	private void OnEndStage()
	{
		CreateMapSeperaterObject(STAGE_STATE_TYPE.STAGE_END);
		Debug.Log("Call OnEndStage");
	}

    /// <summary>
    /// A dead player in rank mode is first offered touch flying, if it has not been offered and is
    /// enabled, and otherwise a paid revive. The game is marked ended only when neither popup
    /// opened.
    /// </summary>
    private void OnEndGameRank()
	{
		Debug.Log("Call OnEndGameRank");	
		
		bool bIsPlayerDead = !CMMapSystem.inst.IsLiveInputChar();

		float fTouchFlyingTimeout = 5f;

        if(CMApp.inst.GetCurrentGameMode() == gEnum.GAME_MODE.SINGLE_RANK && bIsPlayerDead)
        {
			string event_id = string.Format ("{0}_{1}", CMApp.playerData.m_nCurrentGroupNum, CMApp.playerData.m_nCurrentStageNum);
			CMApp.playerData.m_MyPlayerGuideEvent.OnNewAndFirstEventWithLabel ("guide_09_dead", event_id);
			
			if(enterGameTimes == 2)
			{
				CMApp.playerData.m_MyPlayerGuideEvent.OnNewAndFirstEventWithLabel("guide_19_enter_bat2_dead", event_id);
			}
			
            if(0 == m_nTouchFlying && CMApp.playerData.CheckTouchFlyingEnable())
            {
				CMUiGameManager.inst.ShowTouchFlying(fTouchFlyingTimeout);
				m_bTouchFlying = true;
				m_nTouchFlying++;
            }
			else if(CMApp.playerData.CheckTouchReviveEnable())
			{
				CMApp.playerData.OnRestoreAfterTouchFly();
				CMUiGameManager.inst.ShowTouchRevive();
				m_bTouchRevive = true;
			}
        }

		if(!m_bTouchFlying && !m_bTouchRevive)
		{
			m_bGameEndPlayerDied = bIsPlayerDead;
	        m_bGameEnd = true;
			m_fEndHpRatio = CMMapSystem.inst.GetPlayerObject().GetHpRatio();
		}
		
		// A surviving rank player flies out after slow motion, 3 × 0.4 = 1.2 scaled seconds.
		if(CMApp.inst.GetCurrentGameMode() == gEnum.GAME_MODE.SINGLE_RANK && !bIsPlayerDead)
		{
			SetSystemSpeed(3f, 0.4f, "FlyOutAnima");
			
			if(enterGameTimes == 2)
			{
				CMApp.playerData.m_MyPlayerGuideEvent.OnNewAndFirstEvent("guide_20_enter_bat2_success");
			}
		}
		else
		{
			// Otherwise TouchFlyingToRevive is scheduled unless a revive popup is open or this is
			// the first touch flying. The delay is 5 × 0.4 = 2 seconds with a touch-flying popup
			// open, or 1.2 seconds otherwise.
			if(false == m_bTouchRevive 
				&& false == (m_bTouchFlying && CMApp.playerData.FirstTouchFlying)) 
			{
	            SetSystemSpeed(m_bTouchFlying ? fTouchFlyingTimeout : 3f, 0.4f, "TouchFlyingToRevive"); 
			}
		}
	}

    /// <summary>
    /// Runs when touch flying was not taken in time. It offers a revive if enabled and otherwise
    /// ends the game.
    /// </summary>
    private void TouchFlyingToRevive()
    {
		if(CMApp.playerData.CheckTouchReviveEnable())
		{
			CMApp.playerData.OnRestoreAfterTouchFly();
			CMUiGameManager.inst.ShowTouchRevive();
			m_bTouchRevive = true;
			m_bTouchFlying = false;
		}
		else
		{
            this.OnEndGame();
		}
    }

    /// <summary>
    /// Disables input, sends the player off screen, and ends the game 1.5 scaled seconds later.
    /// </summary>
    private void FlyOutAnima()
	{
		CMInputManager.inst.DisableTouch();
		CMMapSystem.inst.GetPlayerObject().CommandFlyOut(9999f);
		Invoke("OnEndGame", 1.5f);
	}

	/// <summary>
	/// Quest, stage and match endings record the result the same way and end the game after 3 × 0.5
	/// = 1.5 scaled seconds.
	/// </summary>
	private void OnEndGameQuest()
	{
		Debug.Log("Call OnEndGameQuest");	
		m_bGameEndPlayerDied = !CMMapSystem.inst.IsLiveInputChar();
		m_bGameEnd = true;
		m_fEndHpRatio = CMMapSystem.inst.GetPlayerObject().GetHpRatio();
		SetSystemSpeed(3f, 0.5f, "OnEndGame");
	}

	private void OnEndGameStage()
	{
		Debug.Log("Call OnEndGameStage");	
		m_bGameEndPlayerDied = !CMMapSystem.inst.IsLiveInputChar();
		m_bGameEnd = true;
		m_fEndHpRatio = CMMapSystem.inst.GetPlayerObject().GetHpRatio();
		SetSystemSpeed(3f, 0.5f, "OnEndGame");
	}
		
	private void OnEndGameMatch()
	{
		
		Debug.Log("Call OnEndGameMatch");	
		m_bGameEndPlayerDied = !CMMapSystem.inst.IsLiveInputChar();
		m_bGameEnd = true;
		m_fEndHpRatio = CMMapSystem.inst.GetPlayerObject().GetHpRatio();
		SetSystemSpeed(3f, 0.5f, "OnEndGame");
	}

	public void OnEndGame()
	{
		Debug.Log("Call OnEndGame");
		
		//Double EndGame bug Fix
		if(m_bTouchFlying || m_bTouchRevive)
		{
			if(CMUiGameManager.inst.m_PopupTouchFlying.IsShow() || 
				CMUiGameManager.inst.m_PopupTouchRevive.IsShow())
			{		
				CMUiGameManager.inst.HideTouchWindow();
			}
		
			m_bGameEndPlayerDied = !CMMapSystem.inst.IsLiveInputChar();
			m_bGameEnd = true;
			m_fEndHpRatio = m_bGameEndPlayerDied ? 0 : CMMapSystem.inst.GetPlayerObject().GetHpRatio();
		}
		// A death in group 2 or 3 shows a package offer instead of ending when the server option
		// for it is open. Every other case ends the game now.
		if(m_bGameEndPlayerDied)
		{
			if(2 == CMApp.playerData.m_nCurrentGroupNum
			   && CMApp.playerData.m_ServerConfig.packageOption.IsPayCheapOpen())
			{
				CMUiGameManager.inst.ShowInfoPackageInGroup2();
			}
			else if(3 == CMApp.playerData.m_nCurrentGroupNum
			   && CMApp.playerData.m_ServerConfig.packageOption.IsCheapManOpen())
			{
				CMUiGameManager.inst.ShowInfoPackageInGroup3();
			}
			else
			{
				this.DoEndGame();
			}
		}
		else
		{
			this.DoEndGame();
		}
	}

    public void DoEndGame()
    {
        // Restores player data replaced by touch flying before the results are reported.
        CMApp.playerData.OnRestoreAfterTouchFly();
        CMApp.inst.EndGame(m_bGameEndPlayerDied, m_fEndHpRatio);
    }
    
	/// <summary>
	/// Each WAVE_START frame creates the objects of the wave's active map events. Any event that is
	/// neither an item nor a block is logged.
	/// </summary>
	private void OnMapEventUpdate()
	{
		List<CMMapEvent> activeEventList = CMStageManager.inst.GetCurrentWaveActiveMapEvent();
		foreach(CMMapEvent mapEvent in activeEventList)
		{
			if(mapEvent is CMMapItemEvent)
			{
				this.OnMapEventItem(mapEvent as CMMapItemEvent);
			}
			else if(mapEvent is CMMapBlockEvent)
			{
				this.OnMapEventBlock(mapEvent as CMMapBlockEvent);
			}
			else
			{
				Debug.LogError("need code ");
			}
		}
	}

    private void OnMapEventBlock(CMMapBlockEvent mapEvent)
    {
		m_MapSystem.CreateMapBlockObject(mapEvent, mapEvent.GetMapBlockCode());
    }
	
	/// <summary>
	/// Creates one map item by its code at the event's position. Money and point items take the
	/// event argument as an int.
	/// </summary>
	private void OnMapEventItem(CMMapItemEvent mapEvent)
	{
		gEnum.MAPITEM_CODE mapItemCode = mapEvent.GetItemCode();
		if(mapItemCode == gEnum.MAPITEM_CODE.MONEY)
		{
			m_MapSystem.CreateMapItemMoneyObject(mapEvent.GetCreatePos(), false, (int)mapEvent.GetItemArg());
		}
		else if(mapItemCode == gEnum.MAPITEM_CODE.POINT)
		{
			m_MapSystem.CreateMapItemStarPointObject(mapEvent.GetCreatePos(), false, mapEvent.GetItemLevel(), (int)mapEvent.GetItemArg());
		}
		else if(mapItemCode == gEnum.MAPITEM_CODE.CHARITEM)
		{
			m_MapSystem.CreateMapItemCharObject(mapEvent.GetCreatePos());
		}
		else if(mapItemCode == gEnum.MAPITEM_CODE.EGG)
		{
			m_MapSystem.CreateMapItemEggObject(mapEvent.GetCreatePos(), gEnum.CHAR_CODE.NONE, mapEvent.GetItemLevel());
		}
		else
		{
			Debug.LogError("not define");
		}
	}

    /// <summary>
    /// Starts the time scale timer from the current Time.timeScale to fTimeScale and schedules a
    /// return to normal speed. The optional callback runs at the same moment, after fDurationTime ×
    /// fTimeScale scaled seconds: 3 and 0.4 give 1.2. A pending return is cancelled, but pending
    /// callbacks are not.
    /// </summary>
    public void SetSystemSpeed(float fDurationTime, float fTimeScale, string callBackResetFunc)
    {
		CancelInvoke("OnEndSystemSlowVideo");
		m_SystemSpeedTimer.StartRelayTimer(0.3f, Time.timeScale, fTimeScale);
		Invoke("OnEndSystemSlowVideo", fDurationTime * fTimeScale);
		if(callBackResetFunc != null && callBackResetFunc != string.Empty)
		{
			Invoke(callBackResetFunc, fDurationTime * fTimeScale);
		}
    }
	
	private void OnEndSystemSlowVideo()
	{
		// Clamped to at least 0.1 before the timer's first argument is derived from it. At scale
		// 0.4 that argument is 0.04.
		if(Time.timeScale <= 0.1f)
		{
			Time.timeScale = 0.1f;
		}
		m_SystemSpeedTimer.StartRelayTimer(Time.timeScale/(10f), Time.timeScale, 1f);
	}
	
	/// <summary>
	/// The booster scale eases from its current value to fSpeed. It is applied once immediately, so
	/// a smoothing time of 0 takes effect this frame.
	/// </summary>
	public void SetGameBoosterSpeed(float fSpeed, float fSmoothChangeTime)
	{
		m_GameBoosterSpeedTimer.StartRelayTimer(fSmoothChangeTime, CMGameMain.inst.GetGameTimeBoosterScale(), fSpeed);
		UpdateGameSpeed();
	}
	
	public void SetGameBreakSpeed(float fSpeed, float fSmoothChangeTime)
	{
		m_GameRetroSpeedTimer.StartRelayTimer(fSmoothChangeTime, CMGameMain.inst.GetGameTimeRetroScale(), fSpeed);
		UpdateGameSpeed();
	}
	
	/// <summary>
	/// Changes the shared move scale by fAddSpeed and pushes it to the background.
	/// </summary>
	public void SetMoveSpeedAdjust(float fAddSpeed)
	{
		CMGameMain.inst.m_fMoveTimeScale += fAddSpeed;
		CMMapSystem.inst.SetMapBagroundSpeed(CMGameMain.inst.m_fMoveTimeScale);
	}
	
	/// <summary>
	/// Undoes the previous rate and applies the new one. From 0 to 2 the adjust is -2; from 2 to
	/// 0.5 it is +1.5, leaving a net change of -0.5.
	/// </summary>
	public void SetMoveAcelSpeed(float fUpDownRate)
	{
		SetMoveSpeedAdjust(m_fCurveAcelSpeed - fUpDownRate);
		m_fCurveAcelSpeed = fUpDownRate;
	}
	
	/// <summary>
	/// Each enabled timer pushes its current value. Time.timeScale follows an ease-out cubic curve
	/// between the system timer's endpoints.
	/// </summary>
	private void UpdateGameSpeed()
	{
		if(m_GameBoosterSpeedTimer.IsEnable())
		{
			CMGameMain.inst.SetGameTimeBoosterScale(m_GameBoosterSpeedTimer.GetElapsedValue());
			CMMapSystem.inst.SetMapBagroundSpeed(CMGameMain.inst.m_fMoveTimeScale);
		}
		
		if(m_GameRetroSpeedTimer.IsEnable())
		{
			CMGameMain.inst.SetGameTimeRetroScale(m_GameRetroSpeedTimer.GetElapsedValue());
			CMMapSystem.inst.SetMapBagroundSpeed(CMGameMain.inst.m_fMoveTimeScale);
		}

		if(m_SystemSpeedTimer.IsEnable())
		{
			Time.timeScale = NgMath.easeOutCubic(m_SystemSpeedTimer.GetFromTime(), m_SystemSpeedTimer.GetToTime(), m_SystemSpeedTimer.GetElapsedRate() );
		}
	}

	/// <summary>
	/// The cost grows with revives made so far. Counts 0 to 5 map to 5 up to 50, and negative or
	/// larger counts use the last entry: 2 gives 15 and 9 gives 50.
	/// </summary>
	public int GetCurrentReliveCost()
	{
		int[] reliveCost = new int[] {5, 10, 15, 20, 25, 50};
		int currentReliveCount = CMApp.playerData.m_MyPlayerEpisodeInfos.m_nCurrentRevive;
		int maxCount = reliveCost.Length-1;
		int index = (0 > currentReliveCount) || (currentReliveCount > maxCount) ? maxCount : currentReliveCount;
		return reliveCost[index];
	}

    /// <summary>
    /// Out-of-range counts fall back to the first entry: 4 gives 5000, 5 gives 1000.
    /// </summary>
    public int GetCurrentReliveBonus()
    {
        int[] reviveBonus = new int[]{1000, 2000, 2500, 3000, 5000};
        int currentReliveCount = CMApp.playerData.m_MyPlayerEpisodeInfos.m_nCurrentRevive;
        int maxCount = reviveBonus.Length-1;
        int index = (0 > currentReliveCount) || (currentReliveCount > maxCount) ? 0 : currentReliveCount;
        return reviveBonus[index];
    }

    /// <summary>
    /// Inserts the current bonus coin amount into a fixed display string.
    /// </summary>
    public string GetCurrentReliveBonusInfo()
    {
        int coin = GetCurrentReliveBonus();
        return string.Format("复活就送 {0} 银币", coin);
    }

    /// <summary>
    /// Shows the points still needed to pass the high rank score, formatted with group separators,
    /// so 12345 becomes 12,345 in cultures that use commas. A fixed string is used once the score
    /// is reached. The bracketed tags are part of the text.
    /// </summary>
    public string GetReliveScoreInfo()
    {
        var pe = CMApp.playerData.m_MyPlayerEpisodeInfos;
        int currentScore = pe.GetCurrentScore();
        int highRankScore = pe.GetCurrentPlayerEpisodeInfo().GetHighRankScore();
		int restScore = highRankScore-currentScore;
		return restScore > 0 ? string.Format("[60556a]还差 [ffee00]{0}[-] 分就能打破本周纪录啦！", restScore.ToString("n0")) : "[60556a]已破纪录！！快选择复活！冲击更高分数！";
    }

	private void ShowStageTitle()
	{
		CMUiGameManager.inst.m_StageTitle.ShowTitle();
	}

	/// <summary>
	/// Applies the warp item checked before the run on the first stage-percent display after the
	/// run starts, then clears the flag.
	/// </summary>
	private void ShowStagePercent()
	{
		CMUiGameManager.inst.m_StageTitle.ShowPercent();

		if (check_item_warp)
		{
			check_item_warp = false;
			CMDataCharShopItemInfo charShopItemInfo = CMGameData.inst.m_CharItemShopList.GetCharItemInfo(gEnum.SHOPITEM_CODE.WARP);
			CMMapSystem.inst.GetPlayerObject().CommandItemWarpDist(charShopItemInfo);
			CMApp.playerData.m_MyPlayerItemInfos.UsePlayerItem(gEnum.SHOPITEM_CODE.WARP);
			CMApp.inst.SaveProfile();
		}
	}

	private void HideStagePercent()
	{
		CMUiGameManager.inst.m_StageTitle.Hide();
	}

    /// <summary>
    /// Distance at which entry music starts. It is 17 for the SKP_BLUE character and 20 otherwise.
    /// </summary>
    private float StartMusicDistance()
    {
        if(CMApp.playerData.m_MyUserInfos.m_CurrentCharCode == gEnum.CHAR_CODE.SKP_BLUE)
        {
            return 17f;
        }
        return 20f;
    }

}
