/*
 * Loads a stage from its scene hierarchy and answers counts over it. LoadStageInfo gathers the
 * child waves and merges the stage's own map events with those on each wave into m_MapEvents,
 * tagging each wave event with its wave's position. It numbers the monster events of the stage and
 * of each wave, and caches the wave count, enemy total and summed wave time in the m_nRo and m_fRo
 * fields. The query methods filter that merged array by wave index, so they give meaningful
 * results only after LoadStageInfo has run; ReloadStageInfo reuses what the load set up.
 */
using System.Collections.Generic;
using UnityEngine;

// a stage of a map group: its waves (children), the map events and monster events of each wave, and its settings
public class CMMapStageInfo : CMMapBaseInfo
{
	public bool FirstRun = true;
	public GameObject m_MapPrefab;
	public gEnum.BACKGROUND_SOUND m_BackgroundSound = gEnum.BACKGROUND_SOUND.NONE;
	public CMDataStageInfo.BACKGROUND_TYPE m_BackgroundType = CMDataStageInfo.BACKGROUND_TYPE.NORMAL;
	public bool m_bAttackMode = true;
	public bool m_bSkillMode = true;
	public int m_nStageTeleportScore;
	public float m_fStageTeleportTime;

	public CMObjectAttr m_QuestObjectAttr = new CMObjectAttr();
	public float m_fQuestTimeAiRate = 1.0f;
	public float m_fQuestTimeHpRate = 1.0f;
	public float m_fQuestTimeDamageRate = 1.0f;
	public float m_fQuestTimeMoveSpeedRate = 1.0f;
	public float m_fQuestBagroundSpeedRate = 1.0f;
	public float m_fQuestMoveSpeedRate = 1.0f;

	public int m_nRoEnemyCount;
	public int m_nRoWaveCount;
	public float m_fRoWaveTime;

	protected List<CMMapWaveInfo> m_WaveInfoList = new List<CMMapWaveInfo>();
	protected List<CMMapMonEvent> m_MonEvents = new List<CMMapMonEvent>();

	// the waves are the children in name order; each map event learns the wave it belongs to
	public void LoadStageInfo(bool bCreateBaseAttach)
	{
		InitInfo();
		LoadBaseInfo();
		m_WaveInfoList.Clear();
		// the rebuilt list means a second load doesn't append the waves twice; children without a
		// CMMapWaveInfo are skipped and don't take up a wave index
		foreach (Transform child in NgObject.GetChildsSortList(transform, true, false).Values)
		{
			CMMapWaveInfo waveInfo = child.GetComponent<CMMapWaveInfo>();
			if (waveInfo != null) m_WaveInfoList.Add(waveInfo);
		}
		// the events already in m_MapEvents come first and each wave's events are appended after
		// them; only the appended ones get a wave index from InitEvent here
		List<CMMapEvent> mapEvents = new List<CMMapEvent>(m_MapEvents);
		for (int i = 0; i < m_WaveInfoList.Count; i++)
		{
			foreach (CMMapEvent mapEvent in m_WaveInfoList[i].GetComponents<CMMapEvent>())
			{
				// i is the wave's position in m_WaveInfoList, so an event on the third wave gets
				// 2, the index that the per-wave queries below compare against
				mapEvent.InitEvent(i);
				mapEvent.CreateStaticPosition(mapEvent.GetMaxCount());
				mapEvent.CreateRandomValue();
				mapEvents.Add(mapEvent);
			}
		}
		m_MapEvents = mapEvents.ToArray();

		// a monster event's index is its place in its stage's or wave's list
		m_MonEvents = new List<CMMapMonEvent>(GetComponents<CMMapMonEvent>());
		// the indices start again at 0 for the stage's list and for each wave's list, so two
		// monster events on different waves can share an index
		InitMonEvents(m_MonEvents);
		// GetMonEvents builds a new list on each call, but it holds the same components, so their
		// initialisation sticks
		foreach (CMMapWaveInfo waveInfo in m_WaveInfoList) InitMonEvents(waveInfo.GetMonEvents());

		m_nRoWaveCount = m_WaveInfoList.Count;
		m_nRoEnemyCount = GetEnemyCount();
		m_fRoWaveTime = 0;
		// each wave adds the larger of its set time and its monster events' times; waves of 10 and
		// 15 seconds give 25
		foreach (CMMapWaveInfo waveInfo in m_WaveInfoList) m_fRoWaveTime += waveInfo.GetWaveTime();
	}

	/// <summary>
	/// each event gets its list position for both arguments of InitInfo, then its positions, then
	/// its preloaded resources; an empty list does nothing
	/// </summary>
	protected static void InitMonEvents(List<CMMapMonEvent> monEvents)
	{
		for (int i = 0; i < monEvents.Count; i++)
		{
			monEvents[i].InitInfo(i, i);
			monEvents[i].CreateStaticPosition();
			monEvents[i].PreloadResources();
		}
	}

	// a stage played again starts its events anew
	public void ReloadStageInfo(bool bCreateBaseAttach)
	{
		// every wave is switched back on, and every event in the merged array, stage-level ones
		// included, restarts its schedule
		foreach (CMMapWaveInfo waveInfo in m_WaveInfoList) waveInfo.gameObject.SetActive(true);
		foreach (CMMapEvent mapEvent in m_MapEvents) mapEvent.StartSchedule();
	}

	public GameObject GetMapPrefab() { return m_MapPrefab; }
	public CMMapGroupInfo GetMapGroupInfo() { return m_ParentMapBaseInfo as CMMapGroupInfo; }
	public int GetWaveCount() { return m_WaveInfoList.Count; }
	/// <summary>
	/// an index outside 0 to GetWaveCount() - 1 throws
	/// </summary>
	public CMMapWaveInfo GetMapWaveInfo(int nWaveIndex) { return m_WaveInfoList[nWaveIndex]; }
	public List<CMMapMonEvent> GetMonEvents() { return m_MonEvents; }

	public int GetEnemyCount()
	{
		int nCount = 0;
		foreach (CMMapWaveInfo waveInfo in m_WaveInfoList) nCount += waveInfo.GetEnemyCount();
		return nCount;
	}

	public int GetMapEventsRemainObjectCount(int nWaveIndex)
	{
		int nCount = 0;
		foreach (CMMapEvent mapEvent in m_MapEvents) if (mapEvent.GetWaveIndex() == nWaveIndex) nCount += mapEvent.GetRemainCount();
		return nCount;
	}

	/// <summary>
	/// counts events rather than objects: two wave events with 3 and 0 left give 3 from
	/// GetMapEventsRemainObjectCount but 1 here
	/// </summary>
	public int GetMapEventsRemainEventCount(int nWaveIndex)
	{
		int nCount = 0;
		foreach (CMMapEvent mapEvent in m_MapEvents) if (mapEvent.GetWaveIndex() == nWaveIndex && 0 < mapEvent.GetRemainCount()) nCount++;
		return nCount;
	}

	// the events of the wave that create something now
	public List<CMMapEvent> GetActiveMapEvents(int nWaveIndex)
	{
		// a new list on each call, empty when no event of the wave is due
		List<CMMapEvent> activeEvents = new List<CMMapEvent>();
		foreach (CMMapEvent mapEvent in m_MapEvents)
			if (mapEvent.GetWaveIndex() == nWaveIndex && mapEvent.IsCreateTime()) activeEvents.Add(mapEvent);
		return activeEvents;
	}

	public int GetMapEventObjectMaxCount()
	{
		int nCount = 0;
		// sums over the whole stage, all waves and the stage-level events alike
		foreach (CMMapEvent mapEvent in m_MapEvents) nCount += mapEvent.GetMaxCount();
		return nCount;
	}

	public int GetMapEventObjectRemainCount()
	{
		int nCount = 0;
		foreach (CMMapEvent mapEvent in m_MapEvents) nCount += mapEvent.GetRemainCount();
		return nCount;
	}
}
