using System.Collections.Generic;
using UnityEngine;

// a wave of a stage: its monster events, map events and the objects attached under it
public class CMMapWaveInfo : MonoBehaviour
{
	// the waves before the first RANDOM keep their order, the RANDOM ones are shuffled, the later types end the stage
	public enum WAVE_TYPE { NONE, CLOUD, RANDOM, BOSS, END_BONUS }

	public WAVE_TYPE m_WaveType = WAVE_TYPE.NONE;
	public string m_WaveName = string.Empty;
	public float m_fWaveTime;
	public float m_fMapBlockAddScale;
	public float[] m_fRankStageMapBlockScaleRates = new float[0];
	public bool m_bRandomAttach;
	public gEnum.RATTACH_TYPE m_RandomAttachTarget;
	public int m_nUseStartStageLevel = 1;
	public int m_nUseEndStageLevel = 10;

	public string GetWaveName() { return m_WaveName; }
	public bool IsRandomAttach() { return m_bRandomAttach; }
	public CMMapAttachNode GetAttachNode() { return GetComponentInChildren<CMMapAttachNode>(); }

	public List<CMMapMonEvent> GetMonEvents()
	{
		// A new list on each call, so callers may change it without touching the components.
		return new List<CMMapMonEvent>(GetComponents<CMMapMonEvent>());
	}

	public int GetEnemyCount()
	{
		int nCount = 0;
		// Sums the emit counts of every monster event on this object, so a wave with none counts
		// 0.
		foreach (CMMapMonEvent monEvent in GetComponents<CMMapMonEvent>()) nCount += monEvent.GetTotalCharEmitCount();
		return nCount;
	}

	// the time set, or the time its monsters take to come
	public float GetWaveTime()
	{
		float fTime = m_fWaveTime;
		foreach (CMMapMonEvent monEvent in GetComponents<CMMapMonEvent>()) fTime = Mathf.Max(fTime, monEvent.GetWaveTime());
		return fTime;
	}

	/// <summary>
	/// Below 0 or with no rates this gives 1; indexes past the end reuse the last rate, e.g. 3
	/// rates and index 5 give rates[2].
	/// </summary>
	public float GetRankStageMapBlockSclaeRate(int nStageIndex)
	{
		if (nStageIndex < 0 || m_fRankStageMapBlockScaleRates.Length == 0) return 1.0f;
		return m_fRankStageMapBlockScaleRates[Mathf.Min(nStageIndex, m_fRankStageMapBlockScaleRates.Length - 1)];
	}

	public void StartWaveMapEvent()
	{
		foreach (CMMapEvent mapEvent in GetComponents<CMMapEvent>()) mapEvent.StartSchedule();
	}
}
