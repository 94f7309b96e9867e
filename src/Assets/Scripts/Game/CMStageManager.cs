/*
 * Tracks the current map group, stage and wave for the game mode chosen at start, and derives
 * enemy attribute multipliers from them. Start calls LoadStageList, which hides the other modes'
 * group roots and collects the current mode's groups in sorted child order. SetCurrentStageNum
 * takes 1-based group and stage numbers, activates that stage and builds m_nWaveSequence, the
 * order in which wave indices are played. ChangeNextWave then advances m_nWaveSeqIndex along that
 * order. Most wave getters read m_nWaveSequence[m_nWaveSeqIndex], so they depend on a successful
 * SetCurrentStageNum.
 */
using System;
using System.Collections.Generic;
using BRIVABEX;
using UnityEngine;

[DefaultExecutionOrder(-100)]
public class CMStageManager : MonoBehaviour
{
	/// <summary>
	/// Unity constructs the component, so inst is set as soon as an instance exists, before Awake;
	/// if several exist, the last one constructed wins.
	/// </summary>
	private CMStageManager()
	{
		inst = this;
	}

	public void AddLandscape(CMMapLandscape addLand)
	{
		m_CurrentLandscapeList.Add(addLand);
	}

	public void RemoveLandscape(CMMapLandscape addLand)
	{
		m_CurrentLandscapeList.Remove(addLand);
	}

	public List<CMMapLandscape> GetCurrentLandscapeList()
	{
		return m_CurrentLandscapeList;
	}

	private List<CMMapGroupInfo> GetCurrentMapGroupList()
	{
		return m_CurrentGroupInfoList;
	}

	public void SetTeleportMapTime(float fAddMapTime)
	{
		m_fTeleportMapTime = fAddMapTime;
	}

	public void SetAttackMode(bool bAttackMode)
	{
		m_bGlobalAttackMode = bAttackMode;
	}

	public bool IsAttackMode()
	{
		// Both the stage's own flag and the global flag set by SetAttackMode must be true.
		return m_CurrentStageInfo.m_bAttackMode && m_bGlobalAttackMode;
	}

	public bool IsSkillMode()
	{
		return m_CurrentStageInfo.m_bSkillMode;
	}

	public CMMapStageInfo GetCurrentStageInfo()
	{
		return m_CurrentStageInfo;
	}

	public bool IsCurrentStage()
	{
		// Both indices start at -1 and change only after SetCurrentStageNum passes its checks.
		return m_nGroupIndex >= 0 && m_nStageIndex >= 0;
	}

	public bool IsNextStage()
	{
		// With 3 stages in the group, stage index 1 gives 3 > 2, true; index 2 gives false.
		return GetCurrentMapGroupList()[m_nGroupIndex].GetStageInfoCount() > m_nStageIndex + 1;
	}

	public int GetCurrentMapGroupStageCount()
	{
		return GetCurrentMapGroupList()[m_nGroupIndex].GetStageInfoCount();
	}

	public int GetCurrentStageTeleportScore(int nStageIndex)
	{
		return GetCurrentMapGroupList()[m_nGroupIndex].GetStageInfo(nStageIndex).m_nStageTeleportScore;
	}

	public float GetCurrentStageTeleportTime(int nStageIndex)
	{
		return GetCurrentMapGroupList()[m_nGroupIndex].GetStageInfo(nStageIndex).m_fStageTeleportTime;
	}

	public int GetCurrentWaveSeqIndex()
	{
		return m_nWaveSeqIndex;
	}

	public string GetCurrentWaveName()
	{
		// The sequence position maps to the real wave index, which can differ from play order when
		// waves were shuffled.
		return m_CurrentStageInfo.GetMapWaveInfo(m_nWaveSequence[m_nWaveSeqIndex]).GetWaveName();
	}

	public CMMapWaveInfo.WAVE_TYPE GetCurrentWaveType()
	{
		return GetCurrentWaveInfo().m_WaveType;
	}

	public CMMapWaveInfo.WAVE_TYPE GetNextWaveType()
	{
		if (IsNextWave())
		{
			return m_CurrentStageInfo.GetMapWaveInfo(m_nWaveSequence[m_nWaveSeqIndex + 1]).m_WaveType;
		}
		return CMMapWaveInfo.WAVE_TYPE.NONE;
	}

	public CMMapWaveInfo GetCurrentWaveInfo()
	{
		return m_CurrentStageInfo.GetMapWaveInfo(m_nWaveSequence[m_nWaveSeqIndex]);
	}

	public bool IsNextWave()
	{
		// True for every sequence position except the last.
		return m_nWaveSeqIndex < m_nWaveSequence.Count - 1;
	}

	public float GetCurrentWaveRate()
	{
		// With 4 waves, position 0 gives 0.25 and position 3 gives 1.0; Min keeps the rate at no
		// more than 1.
		return (float)Mathf.Min(m_nWaveSeqIndex + 1, m_nWaveSequence.Count) / m_nWaveSequence.Count;
	}

	public int GetCurrentWaveCount()
	{
		return m_CurrentStageInfo.GetWaveCount();
	}

	public int GetCurrentWaveEnemyCountWidhStartAllWave()
	{
		return m_CurrentStageInfo.GetEnemyCount();
	}

	public int GetCurrentWaveEnemyCountWidhCurrentAndAll()
	{
		int nCount = 0;
		// Sums enemies from the current wave through the last, in play order.
		for (int i = m_nWaveSeqIndex; i < m_nWaveSequence.Count; i++)
		{
			nCount += m_CurrentStageInfo.GetMapWaveInfo(m_nWaveSequence[i]).GetEnemyCount();
		}
		return nCount;
	}

	public int GetCurrentWaveEnemyCountWidhNextAndAll()
	{
		int nCount = 0;
		// Starts one past the current wave, so the current wave's enemies are excluded.
		for (int i = m_nWaveSeqIndex + 1; i < m_nWaveSequence.Count; i++)
		{
			nCount += m_CurrentStageInfo.GetMapWaveInfo(m_nWaveSequence[i]).GetEnemyCount();
		}
		return nCount;
	}

	public float GetCurrentWaveTime()
	{
		return m_CurrentStageInfo.GetMapWaveInfo(m_nWaveSequence[m_nWaveSeqIndex]).GetWaveTime();
	}

	public CMMapAttachNode GetCurrentWaveAttachNode()
	{
		return m_CurrentStageInfo.GetMapWaveInfo(m_nWaveSequence[m_nWaveSeqIndex]).GetAttachNode();
	}

	public CMMapStageInfo GetPrevStageInfo()
	{
		return m_PrevStageInfo;
	}

	public CMMapAttachNode GetPrevWaveAttachNode()
	{
		return m_PrevMapAttachNode;
	}

	public CMMapMonEvent GetCurrentStageMonEvent(int nEventIndex)
	{
		return m_CurrentStageInfo.GetMonEvents()[nEventIndex];
	}

	public List<CMMapMonEvent> GetCurrentStageMonEvents()
	{
		return m_CurrentStageInfo.GetMonEvents();
	}

	public List<CMMapMonEvent> GetCurrentWaveMonEvents()
	{
		return m_CurrentStageInfo.GetMapWaveInfo(m_nWaveSequence[m_nWaveSeqIndex]).GetMonEvents();
	}

	public CMMapMonEvent GetCurrentWaveMonEvent(int nEventIndex)
	{
		return m_CurrentStageInfo.GetMapWaveInfo(m_nWaveSequence[m_nWaveSeqIndex]).GetMonEvents()[nEventIndex];
	}

	public int GetCurrentWaveMapEventsRemainObjectCount()
	{
		return m_CurrentStageInfo.GetMapEventsRemainObjectCount(m_nWaveSequence[m_nWaveSeqIndex]);
	}

	public int GetCurrentWaveMapEventsRemainEventCount()
	{
		return m_CurrentStageInfo.GetMapEventsRemainEventCount(m_nWaveSequence[m_nWaveSeqIndex]);
	}

	public List<CMMapEvent> GetCurrentWaveActiveMapEvent()
	{
		return m_CurrentStageInfo.GetActiveMapEvents(m_nWaveSequence[m_nWaveSeqIndex]);
	}

	public void SetInitAddAttr(CMObject[] targetObjs, int targetObjCount, CMObjectAttr objectAttr)
	{
		// Only the first min(array length, targetObjCount) objects are set.
		for (int i = 0; i < Mathf.Min(targetObjs.Length, targetObjCount); i++)
		{
			SetInitAddAttr(targetObjs[i], objectAttr);
		}
	}

	/// <summary>
	/// Starts from the group's base multipliers times the optional objectAttr, where null counts as
	/// 1; scale is folded into hp and damage, then a mode-specific branch adds map block scale and
	/// time growth.
	/// </summary>
	public void SetInitAddAttr(CMObject targetObj, CMObjectAttr objectAttr)
	{
		float fElapsedTime = CMGameSystem.inst.GetGameElapsedLiveTime();
		CMMapGroupInfo mapGroupInfo = m_CurrentStageInfo.GetMapGroupInfo();
		float fMapBlockScaleRate;
		float fScaleRate = mapGroupInfo.m_ObjectAttr.m_fObjScaleRate * ((objectAttr == null) ? 1f : objectAttr.m_fObjScaleRate);
		float fAiRate = mapGroupInfo.m_ObjectAttr.m_fObjAiRate * ((objectAttr == null) ? 1f : objectAttr.m_fObjAiRate);
		float fHpRate = mapGroupInfo.m_ObjectAttr.m_fObjHpRate * ((objectAttr == null) ? 1f : objectAttr.m_fObjHpRate) * fScaleRate;
		float fDamageRate = mapGroupInfo.m_ObjectAttr.m_fObjDamageRate * ((objectAttr == null) ? 1f : objectAttr.m_fObjDamageRate) * fScaleRate;
		float fMoveSpeedRate = mapGroupInfo.m_ObjectAttr.m_fObjMoveSpeedRate * ((objectAttr == null) ? 1f : objectAttr.m_fObjMoveSpeedRate);
		float fBullitSpeedRate = mapGroupInfo.m_ObjectAttr.m_fObjBullitSpeedRate * ((objectAttr == null) ? 1f : objectAttr.m_fObjBullitSpeedRate);
		if (CMApp.inst.GetCurrentGameMode() == gEnum.GAME_MODE.NONE || CMApp.inst.GetCurrentGameMode() == gEnum.GAME_MODE.SINGLE_STAGE)
		{
			// Hp and damage already took fScaleRate above, so the block scale applied here reaches
			// only the scale passed on. Ai, hp, damage and move speed grow linearly with elapsed
			// time plus teleport time: base hp 1, time rate 0.01 and 100 s give 2.
			fMapBlockScaleRate = CMStageManager.inst.GetCurrentWaveInfo().GetRankStageMapBlockSclaeRate(m_nStageIndex);
			fElapsedTime += m_fTeleportMapTime;
			fScaleRate *= fMapBlockScaleRate;
			fAiRate += mapGroupInfo.m_fTimeAiRate * fElapsedTime;
			fHpRate += mapGroupInfo.m_fTimeHpRate * fElapsedTime;
			fDamageRate += mapGroupInfo.m_fTimeDamageRate * fElapsedTime;
			fMoveSpeedRate += mapGroupInfo.m_fTimeMoveSpeedRate * fElapsedTime;
		}
		else
		{
			// Quest multipliers scale the base rates, and time growth is further weighted by the
			// stage's quest time rates; bullet speed never grows with time in either branch.
			fMapBlockScaleRate = 1f + CMStageManager.inst.GetCurrentWaveInfo().m_fMapBlockAddScale;
			fElapsedTime += m_fTeleportMapTime;
			fScaleRate = fScaleRate * m_CurrentStageInfo.m_QuestObjectAttr.m_fObjScaleRate * fMapBlockScaleRate;
			fAiRate = fAiRate * m_CurrentStageInfo.m_QuestObjectAttr.m_fObjAiRate + m_CurrentStageInfo.m_fQuestTimeAiRate * mapGroupInfo.m_fTimeAiRate * fElapsedTime;
			fHpRate = fHpRate * m_CurrentStageInfo.m_QuestObjectAttr.m_fObjHpRate + m_CurrentStageInfo.m_fQuestTimeHpRate * mapGroupInfo.m_fTimeHpRate * fElapsedTime;
			fDamageRate = fDamageRate * m_CurrentStageInfo.m_QuestObjectAttr.m_fObjDamageRate + m_CurrentStageInfo.m_fQuestTimeDamageRate * mapGroupInfo.m_fTimeDamageRate * fElapsedTime;
			fMoveSpeedRate = fMoveSpeedRate * m_CurrentStageInfo.m_QuestObjectAttr.m_fObjMoveSpeedRate + m_CurrentStageInfo.m_fQuestTimeMoveSpeedRate * mapGroupInfo.m_fTimeMoveSpeedRate * fElapsedTime;
			fBullitSpeedRate *= m_CurrentStageInfo.m_QuestObjectAttr.m_fObjBullitSpeedRate;
		}
		targetObj.InitAddAttr(fAiRate, fScaleRate, fHpRate, fDamageRate, fBullitSpeedRate, fMoveSpeedRate);
	}

	private void Awake()
	{
	}

	private void Start()
	{
		// Reads CMApp.inst's game mode here in Start, not in Awake.
		LoadStageList();
	}

	public void StartStageSchedule()
	{
		m_CurrentStageInfo.StartMapEvent();
	}

	public void StartWaveSchedule()
	{
		m_CurrentStageInfo.GetMapWaveInfo(m_nWaveSequence[m_nWaveSeqIndex]).StartWaveMapEvent();
	}

	public bool ChangeNextWave()
	{
		if (IsCurrentStage())
		{
			// Keeps the outgoing wave's node for GetPrevWaveAttachNode.
			m_PrevMapAttachNode = GetCurrentWaveAttachNode();
		}
		// IsNextWave reports whether another sequence entry exists for this step.
		m_nWaveSeqIndex++;
		// Reactivates the wave object that SetCurrentStageNum deactivated.
		m_CurrentStageInfo.GetMapWaveInfo(m_nWaveSequence[m_nWaveSeqIndex]).gameObject.SetActive(true);
		return true;
	}

	public void SetCurrentBackgroundSound(bool bEnable)
	{
		// All ambient sound objects are turned off first, so at most one is left active.
		for (int i = 0; i < m_BackgroundSounds.Length; i++)
		{
			m_BackgroundSounds[i].SetActive(false);
		}
		if (CMApp.playerData.m_bOptionMusic && bEnable && m_CurrentStageInfo.m_BackgroundSound != gEnum.BACKGROUND_SOUND.NONE)
		{
			// The enum value minus one picks the slot: value 2 selects element 1.
			m_BackgroundSounds[(int)m_CurrentStageInfo.m_BackgroundSound - 1].SetActive(true);
		}
	}

	public void SetCurrentBackgroundMusic(bool bBossMusic)
	{
		float fFadeTime = 0.5f;
		// Tweens the music root up to y 300 just within the fade time, then OnBgmFadeIn runs after
		// 0.5 s to swap the clip; boss music uses clip 0, and otherwise the background type value
		// is the clip index.
		iTweenCs.moveTo(m_BackgroundMusicRoot, fFadeTime - 0.01f, 0f, new Vector3(0f, 300f, 0f));
		if (bBossMusic)
		{
			m_BackgroundMusicIndex = 0;
		}
		else
		{
			m_BackgroundMusicIndex = (int)m_CurrentStageInfo.m_BackgroundType;
		}
		Invoke("OnBgmFadeIn", fFadeTime);
	}

	private void OnBgmFadeIn()
	{
		// With the music option off, the clip is not swapped and the root stays raised.
		if (CMApp.playerData.m_bOptionMusic)
		{
			float time = 0.5f;
			m_BackgroundMusicSource.Stop();
			m_BackgroundMusicSource.clip = m_BackgroundMusic[m_BackgroundMusicIndex];
			m_BackgroundMusicSource.Play();
			iTweenCs.moveTo(m_BackgroundMusicRoot, time, 0f, new Vector3(0f, 0f, 0f));
		}
	}

	public void DeactiveStageAll(int nGroupNum)
	{
		// nGroupNum is 1-based; null stage slots are skipped.
		for (int i = 0; i < GetCurrentMapGroupList()[nGroupNum - 1].GetStageInfoCount(); i++)
		{
			CMMapStageInfo stageInfo = GetCurrentMapGroupList()[nGroupNum - 1].GetStageInfo(i);
			if (stageInfo != null)
			{
				stageInfo.gameObject.SetActive(false);
			}
		}
	}

	public bool SetCurrentStageNum(int nGroupNum, int nStageNum)
	{
		if (IsCurrentStage())
		{
			m_PrevMapAttachNode = GetCurrentWaveAttachNode();
		}
		// Compared before validation, against the 0-based index.
		bool bChangeGroup = m_nGroupIndex != nGroupNum - 1;
		if (GetCurrentMapGroupList().Count <= nGroupNum - 1)
		{
			CMLogManager.Log("없는 nGroupIndex = " + (nGroupNum - 1));
			return false;
		}
		// The stage number is also 1-based; on either failure no state has changed yet.
		if (GetCurrentMapGroupList()[nGroupNum - 1].GetStageInfo(nStageNum - 1) == null)
		{
			CMLogManager.Log("없는 nStageIndex = " + (nStageNum - 1));
			return false;
		}
		m_nGroupIndex = nGroupNum - 1;
		m_nStageIndex = nStageNum - 1;
		m_nWaveSeqIndex = 0;
		m_PrevStageInfo = m_CurrentStageInfo;
		m_CurrentStageInfo = GetCurrentMapGroupList()[m_nGroupIndex].GetStageInfo(m_nStageIndex);
		// The first selection uses the stage as loaded, while later selections reload it.
		if (m_CurrentStageInfo.FirstRun)
		{
			m_CurrentStageInfo.FirstRun = false;
		}
		else
		{
			m_CurrentStageInfo.ReloadStageInfo(true);
		}
		m_CurrentStageInfo.gameObject.SetActive(true);
		if (bChangeGroup)
		{
			// Group map events start only on entering a different group, not when moving between
			// stages of the same group.
			GetCurrentMapGroupList()[m_nGroupIndex].StartMapEvent();
		}
		// Finds one run from the first RANDOM wave up to just before the first later wave whose
		// type is greater than RANDOM. Waves before and after the run keep their order, and the
		// run is shuffled when m_bRandomWave is set. Types [A, RANDOM, RANDOM, RANDOM, B] give 0,
		// a shuffle of 1..3, then 4. With no RANDOM wave both bounds stay -1 and the last loop
		// adds every index in order.
		int nRandomStart = -1;
		int nRandomEnd = -1;
		m_nWaveSequence = new List<int>();
		int i;
		for (i = 0; i < m_CurrentStageInfo.GetWaveCount(); i++)
		{
			CMMapWaveInfo.WAVE_TYPE waveType = m_CurrentStageInfo.GetMapWaveInfo(i).m_WaveType;
			if (nRandomStart < 0 && waveType == CMMapWaveInfo.WAVE_TYPE.RANDOM)
			{
				nRandomStart = i;
			}
			if (0 <= nRandomStart && nRandomEnd < 0 && waveType > CMMapWaveInfo.WAVE_TYPE.RANDOM)
			{
				nRandomEnd = i - 1;
			}
		}
		if (0 <= nRandomStart && nRandomEnd < 0)
		{
			nRandomEnd = i - 1;
		}
		for (int j = 0; j < nRandomStart; j++)
		{
			m_nWaveSequence.Add(j);
		}
		if (0 <= nRandomStart)
		{
			for (int k = nRandomStart; k <= nRandomEnd; k++)
			{
				if (m_bRandomWave)
				{
					int nWaveIndex;
					for (;;)
					{
						// Draws until it finds an index not yet used; each run index is added
						// once, and prefix indices lie below the run, so every draw can finish.
						nWaveIndex = UnityEngine.Random.Range(nRandomStart, nRandomEnd + 1);
						if (!m_nWaveSequence.Contains(nWaveIndex))
						{
							break;
						}
					}
					m_nWaveSequence.Add(nWaveIndex);
				}
				else
				{
					m_nWaveSequence.Add(k);
				}
			}
		}
		for (int l = nRandomEnd + 1; l < m_CurrentStageInfo.GetWaveCount(); l++)
		{
			m_nWaveSequence.Add(l);
		}
		// Only the first wave in play order stays active; ChangeNextWave activates the rest one at
		// a time.
		for (int m = 1; m < m_nWaveSequence.Count; m++)
		{
			m_CurrentStageInfo.GetMapWaveInfo(m_nWaveSequence[m]).gameObject.SetActive(false);
		}
		// An empty sequence is logged, but the method still returns true.
		if (m_nWaveSequence.Count < 1)
		{
			Debug.LogError("wave empty");
		}
		return true;
	}

	private void LoadStageList()
	{
		// The four roots are indexed by game mode value; all but the current mode's root are
		// hidden.
		for (int i = 0; i < 4; i++)
		{
			if (i != (int)CMApp.inst.GetCurrentGameMode() && m_GroupLists[i] != null)
			{
				NgObject.SetActiveRecursively(m_GroupLists[i].gameObject, false);
			}
		}
		m_CurrentGroupInfoList = new List<CMMapGroupInfo>();
		int gameMode = (int)CMApp.inst.GetCurrentGameMode();
		System.Collections.SortedList childsSortList = NgObject.GetChildsSortList(m_GroupLists[gameMode], false, true);
		// i is 1-based to match m_nStartMapGroupNum; only that group is loaded here, and every
		// group is added in the order GetChildsSortList returns.
		for (int i = 1; i <= childsSortList.Count; i++)
		{
			Transform groupTrans = (Transform)childsSortList.GetByIndex(i - 1);
			CMMapGroupInfo groupInfo = groupTrans.GetComponent<CMMapGroupInfo>();
			if (CMApp.inst.m_nStartMapGroupNum == i)
			{
				groupInfo.LoadGroupInfo(true);
			}
			m_CurrentGroupInfoList.Add(groupInfo);
		}
	}

	public CMMapWaveInfo[] LoadRandomWaves(gEnum.RATTACH_TYPE rattackType, int nStageLevel)
	{
		// The cache is filled on the first call only, so later calls get waves loaded with the
		// first call's rattackType.
		if (m_LoadedRandomWaves == null)
		{
			m_LoadedRandomWaves = new List<CMMapWaveInfo[]>();
			for (int i = 0; i < m_nMaxStageLevel; i++)
			{
				CMMapWaveInfo[] waves = CMPrefabManager.LoadRandomWaves(rattackType, i + 1);
				if (waves != null && 1 <= waves.Length)
				{
					m_LoadedRandomWaves.Add(waves);
				}
				else
				{
					// An empty array keeps level n at list slot n-1.
					m_LoadedRandomWaves.Add(new CMMapWaveInfo[0]);
				}
			}
		}
		// nStageLevel is 1-based; the error is logged, but indexing still goes ahead.
		if (m_LoadedRandomWaves.Count < nStageLevel)
		{
			Debug.LogError("nStageLevel error " + m_LoadedRandomWaves.Count + " " + nStageLevel);
		}
		return m_LoadedRandomWaves[nStageLevel - 1];
	}

	public CMMapWaveInfo[] LoadWavesByConfigFile(string configFileName)
	{
		// Returns null when the Resources asset is missing; names with no matching wave are logged
		// and left out of the result.
		TextAsset textAsset = Resources.Load(configFileName) as TextAsset;
		if (textAsset == null)
		{
			Debug.LogError("no config file found: " + configFileName);
			return null;
		}
		List<string> waveNames = CMUtils.ReadLines(textAsset.text, true);
		List<CMMapWaveInfo> waveInfos = new List<CMMapWaveInfo>();
		foreach (string waveName in waveNames)
		{
			CMMapWaveInfo waveInfo = CMPrefabManager.LoadWaveByName(waveName);
			if (waveInfo == null)
			{
				Debug.LogError("no CMMapWaveInfo found for name: " + waveName + ", in configFile: " + configFileName);
			}
			else
			{
				waveInfos.Add(waveInfo);
			}
		}
		return waveInfos.ToArray();
	}

	public Transform[] m_GroupLists;

	/// <summary>
	/// When false, the RANDOM run keeps its authored order.
	/// </summary>
	public bool m_bRandomWave = true;

	public int m_nMaxStageLevel = 10;

	protected List<CMMapWaveInfo[]> m_LoadedRandomWaves;

	/// <summary>
	/// 0-based; -1 until a stage is set.
	/// </summary>
	protected int m_nGroupIndex = -1;

	protected int m_nStageIndex = -1;

	protected List<CMMapGroupInfo> m_CurrentGroupInfoList;

	protected List<CMMapLandscape> m_CurrentLandscapeList = new List<CMMapLandscape>();

	public UILabel m_LabelStageTitle;

	public GameObject[] m_BackgroundSounds;

	public AudioClip[] m_BackgroundMusic;

	public GameObject m_BackgroundMusicRoot;

	public AudioSource m_BackgroundMusicSource;

	protected int m_BackgroundMusicIndex;

	public GameObject[] m_BasicEpisodeMon;

	public static CMStageManager inst;

	public float m_fGameStartDelay = 1f;

	public float m_fGameHelpDelay = 1f;

	public float m_fWaveStartDelay = 1f;

	public float m_fStageChangeDelay = 3f;

	protected int m_nWaveSeqIndex;

	/// <summary>
	/// Wave indices of the current stage in play order, rebuilt by each successful
	/// SetCurrentStageNum.
	/// </summary>
	protected List<int> m_nWaveSequence;

	protected CMMapStageInfo m_CurrentStageInfo;

	protected CMMapStageInfo m_PrevStageInfo;

	protected CMMapAttachNode m_PrevMapAttachNode;

	/// <summary>
	/// Seconds added to the game's elapsed live time when attribute growth is computed.
	/// </summary>
	protected float m_fTeleportMapTime;

	protected bool m_bGlobalAttackMode = true;
}
