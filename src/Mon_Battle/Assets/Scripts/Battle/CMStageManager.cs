using System;
using System.Collections.Generic;
using BRIVABEX;
using UnityEngine;

[DefaultExecutionOrder(-100)]
public class CMStageManager : MonoBehaviour
{
	private CMStageManager()
	{
		CMStageManager.inst = this;
	}

	public void AddLandscape(CMMapLandscape addLand)
	{
		this.m_CurrentLandscapeList.Add(addLand);
	}

	public void RemoveLandscape(CMMapLandscape addLand)
	{
		this.m_CurrentLandscapeList.Remove(addLand);
	}

	public List<CMMapLandscape> GetCurrentLandscapeList()
	{
		return this.m_CurrentLandscapeList;
	}

	private List<CMMapGroupInfo> GetCurrentMapGroupList()
	{
		return this.m_CurrentGroupInfoList;
	}

	public void SetTeleportMapTime(float fAddMapTime)
	{
		this.m_fTeleportMapTime = fAddMapTime;
	}

	public void SetAttackMode(bool bAttackMode)
	{
		this.m_bGlobalAttackMode = bAttackMode;
	}

	public bool IsAttackMode()
	{
		return this.m_CurrentStageInfo.m_bAttackMode && this.m_bGlobalAttackMode;
	}

	public bool IsSkillMode()
	{
		return this.m_CurrentStageInfo.m_bSkillMode;
	}

	public CMMapStageInfo GetCurrentStageInfo()
	{
		return this.m_CurrentStageInfo;
	}

	public bool IsCurrentStage()
	{
		return this.m_nGroupIndex >= 0 && this.m_nStageIndex >= 0;
	}

	public bool IsNextStage()
	{
		return this.GetCurrentMapGroupList()[this.m_nGroupIndex].GetStageInfoCount() > this.m_nStageIndex + 1;
	}

	public int GetCurrentMapGroupStageCount()
	{
		return this.GetCurrentMapGroupList()[this.m_nGroupIndex].GetStageInfoCount();
	}

	public int GetCurrentStageTeleportScore(int nStageIndex)
	{
		return this.GetCurrentMapGroupList()[this.m_nGroupIndex].GetStageInfo(nStageIndex).m_nStageTeleportScore;
	}

	public float GetCurrentStageTeleportTime(int nStageIndex)
	{
		return this.GetCurrentMapGroupList()[this.m_nGroupIndex].GetStageInfo(nStageIndex).m_fStageTeleportTime;
	}

	public int GetCurrentWaveSeqIndex()
	{
		return this.m_nWaveSeqIndex;
	}

	public string GetCurrentWaveName()
	{
		return this.m_CurrentStageInfo.GetMapWaveInfo(this.m_nWaveSequence[this.m_nWaveSeqIndex]).GetWaveName();
	}

	public CMMapWaveInfo.WAVE_TYPE GetCurrentWaveType()
	{
		return this.GetCurrentWaveInfo().m_WaveType;
	}

	public CMMapWaveInfo.WAVE_TYPE GetNextWaveType()
	{
		if (this.IsNextWave())
		{
			return this.m_CurrentStageInfo.GetMapWaveInfo(this.m_nWaveSequence[this.m_nWaveSeqIndex + 1]).m_WaveType;
		}
		return CMMapWaveInfo.WAVE_TYPE.NONE;
	}

	public CMMapWaveInfo GetCurrentWaveInfo()
	{
		return this.m_CurrentStageInfo.GetMapWaveInfo(this.m_nWaveSequence[this.m_nWaveSeqIndex]);
	}

	public bool IsNextWave()
	{
		return this.m_nWaveSeqIndex < this.m_nWaveSequence.Count - 1;
	}

	public float GetCurrentWaveRate()
	{
		return (float)Mathf.Min(this.m_nWaveSeqIndex + 1, this.m_nWaveSequence.Count) / (float)this.m_nWaveSequence.Count;
	}

	public int GetCurrentWaveCount()
	{
		return this.m_CurrentStageInfo.GetWaveCount();
	}

	public int GetCurrentWaveEnemyCountWidhStartAllWave()
	{
		return this.m_CurrentStageInfo.GetEnemyCount();
	}

	public int GetCurrentWaveEnemyCountWidhCurrentAndAll()
	{
		int num = 0;
		for (int i = this.m_nWaveSeqIndex; i < this.m_nWaveSequence.Count; i++)
		{
			num += this.m_CurrentStageInfo.GetMapWaveInfo(this.m_nWaveSequence[i]).GetEnemyCount();
		}
		return num;
	}

	public int GetCurrentWaveEnemyCountWidhNextAndAll()
	{
		int num = 0;
		for (int i = this.m_nWaveSeqIndex + 1; i < this.m_nWaveSequence.Count; i++)
		{
			num += this.m_CurrentStageInfo.GetMapWaveInfo(this.m_nWaveSequence[i]).GetEnemyCount();
		}
		return num;
	}

	public float GetCurrentWaveTime()
	{
		return this.m_CurrentStageInfo.GetMapWaveInfo(this.m_nWaveSequence[this.m_nWaveSeqIndex]).GetWaveTime();
	}

	public CMMapAttachNode GetCurrentWaveAttachNode()
	{
		return this.m_CurrentStageInfo.GetMapWaveInfo(this.m_nWaveSequence[this.m_nWaveSeqIndex]).GetAttachNode();
	}

	public CMMapStageInfo GetPrevStageInfo()
	{
		return this.m_PrevStageInfo;
	}

	public CMMapAttachNode GetPrevWaveAttachNode()
	{
		return this.m_PrevMapAttachNode;
	}

	public CMMapMonEvent GetCurrentStageMonEvent(int nEventIndex)
	{
		return this.m_CurrentStageInfo.GetMonEvents()[nEventIndex];
	}

	public List<CMMapMonEvent> GetCurrentStageMonEvents()
	{
		return this.m_CurrentStageInfo.GetMonEvents();
	}

	public List<CMMapMonEvent> GetCurrentWaveMonEvents()
	{
		return this.m_CurrentStageInfo.GetMapWaveInfo(this.m_nWaveSequence[this.m_nWaveSeqIndex]).GetMonEvents();
	}

	public CMMapMonEvent GetCurrentWaveMonEvent(int nEventIndex)
	{
		return this.m_CurrentStageInfo.GetMapWaveInfo(this.m_nWaveSequence[this.m_nWaveSeqIndex]).GetMonEvents()[nEventIndex];
	}

	public int GetCurrentWaveMapEventsRemainObjectCount()
	{
		return this.m_CurrentStageInfo.GetMapEventsRemainObjectCount(this.m_nWaveSequence[this.m_nWaveSeqIndex]);
	}

	public int GetCurrentWaveMapEventsRemainEventCount()
	{
		return this.m_CurrentStageInfo.GetMapEventsRemainEventCount(this.m_nWaveSequence[this.m_nWaveSeqIndex]);
	}

	public List<CMMapEvent> GetCurrentWaveActiveMapEvent()
	{
		return this.m_CurrentStageInfo.GetActiveMapEvents(this.m_nWaveSequence[this.m_nWaveSeqIndex]);
	}

	public void SetInitAddAttr(CMObject[] targetObjs, int targetObjCount, CMObjectAttr objectAttr)
	{
		for (int i = 0; i < Mathf.Min(targetObjs.Length, targetObjCount); i++)
		{
			this.SetInitAddAttr(targetObjs[i], objectAttr);
		}
	}

	public void SetInitAddAttr(CMObject targetObj, CMObjectAttr objectAttr)
	{
		float num = CMGameSystem.inst.GetGameElapsedLiveTime();
		CMMapGroupInfo mapGroupInfo = this.m_CurrentStageInfo.GetMapGroupInfo();
		float num2;
		float d = mapGroupInfo.m_ObjectAttr.m_fObjScaleRate * ((objectAttr == null) ? 1f : objectAttr.m_fObjScaleRate);
		float num3 = mapGroupInfo.m_ObjectAttr.m_fObjAiRate * ((objectAttr == null) ? 1f : objectAttr.m_fObjAiRate);
		float num4 = mapGroupInfo.m_ObjectAttr.m_fObjHpRate * ((objectAttr == null) ? 1f : objectAttr.m_fObjHpRate) * d;
		float num5 = mapGroupInfo.m_ObjectAttr.m_fObjDamageRate * ((objectAttr == null) ? 1f : objectAttr.m_fObjDamageRate) * d;
		float num6 = mapGroupInfo.m_ObjectAttr.m_fObjMoveSpeedRate * ((objectAttr == null) ? 1f : objectAttr.m_fObjMoveSpeedRate);
		float num7 = mapGroupInfo.m_ObjectAttr.m_fObjBullitSpeedRate * ((objectAttr == null) ? 1f : objectAttr.m_fObjBullitSpeedRate);
		if (CMApp.inst.GetCurrentGameMode() == gEnum.GAME_MODE.NONE || CMApp.inst.GetCurrentGameMode() == gEnum.GAME_MODE.SINGLE_STAGE)
		{
			num2 = CMStageManager.inst.GetCurrentWaveInfo().GetRankStageMapBlockSclaeRate(this.m_nStageIndex);
			num += this.m_fTeleportMapTime;
			d *= num2;
			num3 += mapGroupInfo.m_fTimeAiRate * num;
			num4 += mapGroupInfo.m_fTimeHpRate * num;
			num5 += mapGroupInfo.m_fTimeDamageRate * num;
			num6 += mapGroupInfo.m_fTimeMoveSpeedRate * num;
		}
		else
		{
			num2 = 1f + CMStageManager.inst.GetCurrentWaveInfo().m_fMapBlockAddScale;
			num += this.m_fTeleportMapTime;
			d = d * this.m_CurrentStageInfo.m_QuestObjectAttr.m_fObjScaleRate * num2;
			num3 = num3 * this.m_CurrentStageInfo.m_QuestObjectAttr.m_fObjAiRate + this.m_CurrentStageInfo.m_fQuestTimeAiRate * mapGroupInfo.m_fTimeAiRate * num;
			num4 = num4 * this.m_CurrentStageInfo.m_QuestObjectAttr.m_fObjHpRate + this.m_CurrentStageInfo.m_fQuestTimeHpRate * mapGroupInfo.m_fTimeHpRate * num;
			num5 = num5 * this.m_CurrentStageInfo.m_QuestObjectAttr.m_fObjDamageRate + this.m_CurrentStageInfo.m_fQuestTimeDamageRate * mapGroupInfo.m_fTimeDamageRate * num;
			num6 = num6 * this.m_CurrentStageInfo.m_QuestObjectAttr.m_fObjMoveSpeedRate + this.m_CurrentStageInfo.m_fQuestTimeMoveSpeedRate * mapGroupInfo.m_fTimeMoveSpeedRate * num;
			num7 *= this.m_CurrentStageInfo.m_QuestObjectAttr.m_fObjBullitSpeedRate;
		}
		targetObj.InitAddAttr(num3, d, num4, num5, num7, num6);
	}

	private void Awake()
	{
	}

	private void Start()
	{
		this.LoadStageList();
	}

	public void StartStageSchedule()
	{
		this.m_CurrentStageInfo.StartMapEvent();
	}

	public void StartWaveSchedule()
	{
		this.m_CurrentStageInfo.GetMapWaveInfo(this.m_nWaveSequence[this.m_nWaveSeqIndex]).StartWaveMapEvent();
	}

	public bool ChangeNextWave()
	{
		if (this.IsCurrentStage())
		{
			this.m_PrevMapAttachNode = this.GetCurrentWaveAttachNode();
		}
		this.m_nWaveSeqIndex++;
		this.m_CurrentStageInfo.GetMapWaveInfo(this.m_nWaveSequence[this.m_nWaveSeqIndex]).gameObject.SetActive(true);
		return true;
	}

	public void SetCurrentBackgroundSound(bool bEnable)
	{
		GameObject[] backgroundSounds = this.m_BackgroundSounds;
		for (int i = 0; i < backgroundSounds.Length; i++)
		{
			backgroundSounds[i].SetActive(false);
		}
		if (CMApp.playerData.m_bOptionMusic && bEnable && this.m_CurrentStageInfo.m_BackgroundSound != gEnum.BACKGROUND_SOUND.NONE)
		{
			this.m_BackgroundSounds[(int)(this.m_CurrentStageInfo.m_BackgroundSound - 1)].SetActive(true);
		}
	}

	public void SetCurrentBackgroundMusic(bool bBossMusic)
	{
		float num = 0.5f;
		iTweenCs.moveTo(this.m_BackgroundMusicRoot, new float?(num - 0.01f), new float?(0f), new Vector3(0f, 300f, 0f));
		if (bBossMusic)
		{
			this.m_BackgroundMusicIndex = 0;
		}
		else
		{
			this.m_BackgroundMusicIndex = (int)this.m_CurrentStageInfo.m_BackgroundType;
		}
		base.Invoke("OnBgmFadeIn", num);
	}

	private void OnBgmFadeIn()
	{
		if (CMApp.playerData.m_bOptionMusic)
		{
			float time = 0.5f;
			this.m_BackgroundMusicSource.Stop();
			this.m_BackgroundMusicSource.clip = this.m_BackgroundMusic[this.m_BackgroundMusicIndex];
			this.m_BackgroundMusicSource.Play();
			iTweenCs.moveTo(this.m_BackgroundMusicRoot, new float?(time), new float?(0f), new Vector3(0f, 0f, 0f));
		}
	}

	public void DeactiveStageAll(int nGroupNum)
	{
		for (int i = 0; i < this.GetCurrentMapGroupList()[nGroupNum - 1].GetStageInfoCount(); i++)
		{
			CMMapStageInfo stageInfo = this.GetCurrentMapGroupList()[nGroupNum - 1].GetStageInfo(i);
			if (stageInfo != null)
			{
				stageInfo.gameObject.SetActive(false);
			}
		}
	}

	public bool SetCurrentStageNum(int nGroupNum, int nStageNum)
	{
		if (this.IsCurrentStage())
		{
			this.m_PrevMapAttachNode = this.GetCurrentWaveAttachNode();
		}
		bool flag = this.m_nGroupIndex != nGroupNum - 1;
		if (this.GetCurrentMapGroupList().Count <= nGroupNum - 1)
		{
			CMLogManager.Log("없는 nGroupIndex = " + (nGroupNum - 1));
			return false;
		}
		if (this.GetCurrentMapGroupList()[nGroupNum - 1].GetStageInfo(nStageNum - 1) == null)
		{
			CMLogManager.Log("없는 nStageIndex = " + (nStageNum - 1));
			return false;
		}
		this.m_nGroupIndex = nGroupNum - 1;
		this.m_nStageIndex = nStageNum - 1;
		this.m_nWaveSeqIndex = 0;
		this.m_PrevStageInfo = this.m_CurrentStageInfo;
		this.m_CurrentStageInfo = this.GetCurrentMapGroupList()[this.m_nGroupIndex].GetStageInfo(this.m_nStageIndex);
		if (this.m_CurrentStageInfo.FirstRun)
		{
			this.m_CurrentStageInfo.FirstRun = false;
		}
		else
		{
			this.m_CurrentStageInfo.ReloadStageInfo(true);
		}
		this.m_CurrentStageInfo.gameObject.SetActive(true);
		if (flag)
		{
			this.GetCurrentMapGroupList()[this.m_nGroupIndex].StartMapEvent();
		}
		int num = -1;
		int num2 = -1;
		this.m_nWaveSequence = new List<int>();
		int i;
		for (i = 0; i < this.m_CurrentStageInfo.GetWaveCount(); i++)
		{
			CMMapWaveInfo.WAVE_TYPE wave_TYPE = this.m_CurrentStageInfo.GetMapWaveInfo(i).m_WaveType;
			if (num < 0 && wave_TYPE == CMMapWaveInfo.WAVE_TYPE.RANDOM)
			{
				num = i;
			}
			if (0 <= num && num2 < 0 && wave_TYPE > CMMapWaveInfo.WAVE_TYPE.RANDOM)
			{
				num2 = i - 1;
			}
		}
		if (0 <= num && num2 < 0)
		{
			num2 = i - 1;
		}
		for (int j = 0; j < num; j++)
		{
			this.m_nWaveSequence.Add(j);
		}
		if (0 <= num)
		{
			for (int k = num; k <= num2; k++)
			{
				if (this.m_bRandomWave)
				{
					int item;
					for (;;)
					{
						item = UnityEngine.Random.Range(num, num2 + 1);
						if (!this.m_nWaveSequence.Contains(item))
						{
							break;
						}
					}
					this.m_nWaveSequence.Add(item);
				}
				else
				{
					this.m_nWaveSequence.Add(k);
				}
			}
		}
		for (int l = num2 + 1; l < this.m_CurrentStageInfo.GetWaveCount(); l++)
		{
			this.m_nWaveSequence.Add(l);
		}
		for (int m = 1; m < this.m_nWaveSequence.Count; m++)
		{
			this.m_CurrentStageInfo.GetMapWaveInfo(this.m_nWaveSequence[m]).gameObject.SetActive(false);
		}
		if (this.m_nWaveSequence.Count < 1)
		{
			Debug.LogError("wave empty");
		}
		return true;
	}

	private void LoadStageList()
	{
		for (int i = 0; i < 4; i++)
		{
			if (i != (int)CMApp.inst.GetCurrentGameMode() && this.m_GroupLists[i] != null)
			{
				NgObject.SetActiveRecursively(this.m_GroupLists[i].gameObject, false);
			}
		}
		this.m_CurrentGroupInfoList = new List<CMMapGroupInfo>();
		int gameMode = (int)CMApp.inst.GetCurrentGameMode();
		System.Collections.SortedList childsSortList = NgObject.GetChildsSortList(this.m_GroupLists[gameMode], false, true);
		for (int i = 1; i <= childsSortList.Count; i++)
		{
			Transform transform = (Transform)childsSortList.GetByIndex(i - 1);
			CMMapGroupInfo component = transform.GetComponent<CMMapGroupInfo>();
			if (CMApp.inst.m_nStartMapGroupNum == i)
			{
				component.LoadGroupInfo(true);
			}
			this.m_CurrentGroupInfoList.Add(component);
		}
	}

	public CMMapWaveInfo[] LoadRandomWaves(gEnum.RATTACH_TYPE rattackType, int nStageLevel)
	{
		if (this.m_LoadedRandomWaves == null)
		{
			this.m_LoadedRandomWaves = new List<CMMapWaveInfo[]>();
			for (int i = 0; i < this.m_nMaxStageLevel; i++)
			{
				CMMapWaveInfo[] array = CMPrefabManager.LoadRandomWaves(rattackType, i + 1);
				if (array != null && 1 <= array.Length)
				{
					this.m_LoadedRandomWaves.Add(array);
				}
				else
				{
					this.m_LoadedRandomWaves.Add(new CMMapWaveInfo[0]);
				}
			}
		}
		if (this.m_LoadedRandomWaves.Count < nStageLevel)
		{
			Debug.LogError("nStageLevel error " + this.m_LoadedRandomWaves.Count + " " + nStageLevel);
		}
		return this.m_LoadedRandomWaves[nStageLevel - 1];
	}

	public CMMapWaveInfo[] LoadWavesByConfigFile(string configFileName)
	{
		TextAsset textAsset = Resources.Load(configFileName) as TextAsset;
		if (textAsset == null)
		{
			Debug.LogError("no config file found: " + configFileName);
			return null;
		}
		List<string> list = BRIVABEX.CMUtils.ReadLines(textAsset.text, true);
		List<CMMapWaveInfo> list2 = new List<CMMapWaveInfo>();
		foreach (string text in list)
		{
			CMMapWaveInfo cmmapWaveInfo = CMPrefabManager.LoadWaveByName(text);
			if (cmmapWaveInfo == null)
			{
				Debug.LogError(string.Concat(new string[]
				{
					"no CMMapWaveInfo found for name: ",
					text,
					", in configFile: ",
					configFileName
				}));
			}
			else
			{
				list2.Add(cmmapWaveInfo);
			}
		}
		return list2.ToArray();
	}

	public Transform[] m_GroupLists;

	public bool m_bRandomWave = true;

	public int m_nMaxStageLevel = 10;

	protected List<CMMapWaveInfo[]> m_LoadedRandomWaves;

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

	protected List<int> m_nWaveSequence;

	protected CMMapStageInfo m_CurrentStageInfo;

	protected CMMapStageInfo m_PrevStageInfo;

	protected CMMapAttachNode m_PrevMapAttachNode;

	protected float m_fTeleportMapTime;

	protected bool m_bGlobalAttackMode = true;
}
