/*
 * Acts as a group-level map node that copies level tuning from CMGameLevel, resolves its parent
 * and events, then builds per-stage tables from its child transforms. Each child's position in the
 * sorted child list becomes its stage index. Its CMMapStageInfo is loaded, and its wave times and
 * enemy counts are summed into the group totals and the per-stage maps. The maps are created in
 * LoadStageList, so GetStageInfo and GetStageInfoCount need LoadGroupInfo to have run.
 */
using UnityEngine;
using System.Collections;
using BRIVABEX;
using System.Collections.Generic;



public class CMMapGroupInfo : CMMapBaseInfo
{
	public bool groups_level________;

	/// <summary>
	/// These are defaults only; LoadGroupInfo overwrites these rates and the object attributes from
	/// CMGameLevel.
	/// </summary>
	public float m_fTimeAiRate = 0.00083f;
	public float m_fTimeHpRate = 0.00833f;
	public float m_fTimeDamageRate = 0.00418f;
	public float m_fTimeMoveSpeedRate = 0.00016f;
	public CMObjectAttr m_ObjectAttr = new CMObjectAttr();


	public bool groups_read_________;
	public int m_nRoEnemyCount = 0;
	public int m_nRoWaveCount = 0;
	public float m_fRoWaveTime = 0.0f;
	protected Dictionary<int, CMMapStageInfo> m_StageInfoMap;

	protected Dictionary<int, float> m_fStageTimeMap;
	protected Dictionary<int, int> m_nStageEnemyCountMap;
	protected Dictionary<int, int> m_nStageItemCountMap;



	public int GetStageInfoCount()
	{
		return m_StageInfoMap.Count;
	}

	public CMMapStageInfo GetStageInfo( int nStageIndex )
	{
		if( m_StageInfoMap.ContainsKey( nStageIndex ) )
			return m_StageInfoMap[nStageIndex];
		return null;
	}
	
	



	/// <summary>
	/// Order matters: InitInfo finds the parent before LoadBaseInfo merges its events, and stages
	/// load last.
	/// </summary>
	public void LoadGroupInfo( bool bCreateBaseAttach )
	{
		m_fTimeAiRate = CMGameLevel.m_fTimeAiRate;
		m_fTimeHpRate = CMGameLevel.m_fTimeHpRate;
		m_fTimeDamageRate = CMGameLevel.m_fTimeDamageRate;
		m_fTimeMoveSpeedRate = CMGameLevel.m_fTimeMoveSpeedRate;
		m_ObjectAttr.m_fObjAiRate = CMGameLevel.m_fObjAiRate;
		m_ObjectAttr.m_fObjHpRate = CMGameLevel.m_fObjHpRate;
		m_ObjectAttr.m_fObjDamageRate = CMGameLevel.m_fObjDamageRate;
		m_ObjectAttr.m_fObjMoveSpeedRate = CMGameLevel.m_fObjMoveSpeedRate;

		InitInfo();
		LoadBaseInfo();

		LoadStageList( bCreateBaseAttach );
	}

	public override void StartMapEvent()
	{
		base.StartMapEvent();
	}




	void LoadStageList( bool bCreateBaseAttach )
	{
		System.Collections.SortedList stageInfoTrans = NgObject.GetChildsSortList( transform, false, false );

		m_StageInfoMap = new Dictionary<int, CMMapStageInfo>();
		m_nRoEnemyCount = 0;
		m_nRoWaveCount = 0;
		m_fRoWaveTime = 0.0f;
		m_fStageTimeMap = new Dictionary<int, float>();
		m_nStageEnemyCountMap = new Dictionary<int, int>();
		m_nStageItemCountMap = new Dictionary<int, int>();

		for( int i=0; i<stageInfoTrans.Count; i++ )
		{
			UnityEngine.Transform transStage = (UnityEngine.Transform)stageInfoTrans.GetByIndex( i );
			CMMapStageInfo mapStageInfo = transStage.GetComponent<CMMapStageInfo>();

			int nStageIndex = i;


			// Every stage is kept in the editor, or when the game mode loads all stages. In play
			// with bCreateBaseAttach set, only the stage whose 1-based number equals
			// m_nStartMapStageNum is kept; the rest are deactivated and skipped.
			if( !Application.isPlaying || CMApp.inst.GetCurrentGameModeInfo().m_Load_AllStage )
			{
			}
			else if( bCreateBaseAttach && CMApp.inst.m_nStartMapStageNum != i+1 )
			{
				NgObject.SetActiveRecursively( mapStageInfo.gameObject, false );
				continue;
			}

			if( m_StageInfoMap.ContainsKey(nStageIndex) )
			{
				Debug.LogError("Duplicattion nStageIndex = " + nStageIndex );
			}
			// Keys come from the loop counter, so skipped stages leave gaps. Example: starting
			// stage 3 yields only key 2 and a count of 1.
			m_StageInfoMap[ nStageIndex ] = mapStageInfo;
			m_fStageTimeMap[ nStageIndex ] = 0;
			m_nStageEnemyCountMap[ nStageIndex ] = 0;
			mapStageInfo.LoadStageInfo( bCreateBaseAttach );
			m_nRoEnemyCount += mapStageInfo.m_nRoEnemyCount;
			m_nRoWaveCount += mapStageInfo.m_nRoWaveCount;
			m_fRoWaveTime += mapStageInfo.m_fRoWaveTime;

			// Calculate Stage Time.
			for( int j=0; j<mapStageInfo.GetWaveCount(); j++ )
			{
				m_fStageTimeMap[ nStageIndex ] += mapStageInfo.GetMapWaveInfo(j).GetWaveTime();
			}

			// Enemy Count check
			for( int j=0; j<mapStageInfo.GetWaveCount(); j++ )
			{
				m_nStageEnemyCountMap[ nStageIndex ] += mapStageInfo.GetMapWaveInfo(j).GetEnemyCount();
			}

			// Attach Prefab destroy.
			mapStageInfo.GetComponent<NcAttachPrefab>().enabled = false;
		}
	}








}
