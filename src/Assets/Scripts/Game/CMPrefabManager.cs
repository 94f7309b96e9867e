using System;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// 별도 미리 등록시켜 놓은 Prefab 프리팹 등록.
/// </summary>
public class CMPrefabManager : MonoBehaviour
{
	public Transform m_PrefabList;
	public GameObject m_ItemEggBombPrefab;
	public GameObject[] m_SeperaterObjs;
	public static CMPrefabManager inst;

	/// <summary>
	/// <see cref="CMListGameObject"/> 루트에 등록된 Prefab GameObject 리스트.<br/>
	/// Key : (string)name, Value : (GameObject)<see cref="GameObject"/>
	/// </summary>
	public Hashtable m_Objects = new Hashtable();
	/// <summary>
	/// <see cref="CMListCMObject"/> 루트에 등록된 Prefab Character 리스트 (actor)<br/>
	/// Key : (gEnum.CHAR_CODE)charCode, Value : (<see cref="CMObject"/>)cmObject
	/// </summary>
	public Hashtable m_CharList = new Hashtable();
	/// <summary>
	/// <see cref="CMListCMObject"/> 루트에 등록된 Prefab MapItem 리스트.(dropbox, door 등.)<br/>
	/// Key : (gEnum.MAPITEM_CODE)itemCode, Value : (<see cref="CMObject"/>)cmObject
	/// </summary>
	public Hashtable m_MapItemList = new Hashtable();
	/// <summary>
	/// <see cref="CMListCMObject"/> 루트에 등록된 Prefab Map Block 리스트.(토목 공사 block 구들.)<br/>
	/// Key : (gEnum.MAPBLOCK_CODE)blockCode, Value : (<see cref="CMObject"/>)cmObject
	/// </summary>
	public Hashtable m_MapBlockList = new Hashtable();
	/// <summary>
	/// <see cref="CMListCMObject"/> 루트에 등록된 Prefab Map Effect 리스트.<br/>
	/// Key : (gEnum.MAPEFFECT_CODE)effectCode, Value : (<see cref="CMObject"/>)cmObject
	/// </summary>
	public Hashtable m_MapEffectList = new Hashtable();

	/// <summary>
	/// SoundList 루트에 등록된 Audio 리스트.<br/>
	/// Key : (<see cref="AudioClip"/>)clip, Value : (<see cref="AudioSource"/>)AudioSource component
	/// </summary>
	public Hashtable m_SoundList = new Hashtable();

	/// <summary>
	/// <see cref="CMListCMObject"/> 루트에 등록된 Prefab Character 리스트 리소스 preload 되었는지 체크용 리스트.<br/>
	/// contain (gEnum.CHAR_CODE)charCode, <see cref="CMObject"/>
	/// </summary>
	public List<gEnum.CHAR_CODE> m_CharPreloadList = new List<gEnum.CHAR_CODE>();

	//===============================================================

	/// <summary>
	/// Constructor
	/// </summary>
	private CMPrefabManager()
	{
		// The constructor stores this instance in inst, so inst refers to the most recently
		// constructed manager.
		inst = this;
	}

	//===============================================================
	// load resources

	/// <summary>
	/// WaveInfo path
	/// </summary>
	public static string m_MapWavePath = "Res..2 Wave";
	/// <summary>
	/// name으로 Prefab 찾기.
	/// </summary>
	/// <param name="name">prefab name</param>
	/// <returns></returns>
	public GameObject GetPrefab(string name)
	{
		// The Hashtable indexer returns null for a missing key instead of throwing, so an unknown
		// name logs an error and returns null. String keys match exactly.
		if (m_Objects[name] == null )
		{
			CMLogManager.Error("없는 prefab name = " + name);
			return null;
		}
		// A value that is not a GameObject also comes back null here, but without a log entry.
		return m_Objects[name] as GameObject;
	}
	/// <summary>
	/// Character code로 Prefab 찾기.
	/// </summary>
	/// <param name="charCode"></param>
	/// <returns></returns>
	public CMCharObject GetCharInfo( gEnum.CHAR_CODE charCode )
	{
		// Keys are boxed enum values from m_CharCode, so a lookup must use the same
		// gEnum.CHAR_CODE type to match.
		if (m_CharList[charCode] == null )
		{
            CMLogManager.Error("없는 charCode = " + charCode);
            return null;
        }
		return m_CharList[charCode] as CMCharObject;
	}
	/// <summary>
	/// Item type code로 Prefab 찾기.
	/// </summary>
	/// <param name="itemCode"></param>
	/// <returns></returns>
	public CMMapItemObject GetMapItemInfo( gEnum.MAPITEM_CODE itemCode )
	{
		if (m_MapItemList[ itemCode ] == null )
		{
            CMLogManager.Error("없는 itemCode = " + itemCode);
            return null;
        }
		return m_MapItemList[ itemCode ] as CMMapItemObject;
	}
	/// <summary>
	/// Map block type code로 Prefab 찾기.
	/// </summary>
	/// <param name="blockCode"></param>
	/// <returns></returns>
	public CMMapObject GetMapBlockInfo( gEnum.MAPBLOCK_CODE blockCode )
	{
		if (m_MapBlockList[ blockCode ] == null )
		{
            CMLogManager.Error("없는 blockCode = " + blockCode);
            return null;
        }
		return m_MapBlockList[ blockCode ] as CMMapObject;
	}
	/// <summary>
	/// Map effect(offer) type code로 Prefab 찾기.
	/// </summary>
	/// <param name="effectCode"></param>
	/// <returns></returns>
	public CMMapObject GetMapEffectInfo( gEnum.MAPEFFECT_CODE effectCode )
	{
		if (m_MapEffectList[ effectCode ] == null )
		{
            CMLogManager.Error("없는 effectCode = " + effectCode);
            return null;
        }
		return m_MapEffectList[ effectCode ] as CMMapObject;
	}

	//===============================================================
	// preload

	/// <summary>
	/// prefab Character 리스트.. 리소스 preload - Global Resources.
	/// </summary>
	/// <param name="targetCode">Preload target char code</param>
	public void PreloadCharResources( gEnum.CHAR_CODE targetCode )
	{
		// Each code's textures are preloaded only once. The code is recorded only after
		// PreloadTexture returns.
		if(m_CharPreloadList.Contains( targetCode ))
			return;

		// targetCode must be registered in m_CharList, because an unknown code makes GetCharInfo
		// return null and dereferencing it throws.
		NcEffectBehaviour.PreloadTexture( GetCharInfo( targetCode ).gameObject );
		m_CharPreloadList.Add(targetCode);
	}

	//===============================================================
	//

	/// <summary>
	/// Get curve state value.
	/// </summary>
	/// <param name="curvePrefabName">prefab name</param>
	/// <param name="curveInfoName">NcCurveAnimation component object name.</param>
	/// <param name="fCurveTime">curve time adjust.</param>
	/// <returns></returns>
	public float GetCurveEvaluate( string curvePrefabName, string curveInfoName, float fCurveTime )
	{
		// The prefab must exist and carry an NcCurveAnimation. The result is the curve value
		// scaled, e.g. a curve value of 0.5 with m_fValueScale 2 returns 1.
		GameObject curveObj = CMPrefabManager.inst.GetPrefab( curvePrefabName );
		NcCurveAnimation ncCurve = curveObj.GetComponent<NcCurveAnimation>();
		NcCurveAnimation.NcInfoCurve ncInfoCurve = ncCurve.GetCurveInfo( curveInfoName );

		return ncInfoCurve.m_AniCurve.Evaluate( fCurveTime ) * ncInfoCurve.m_fValueScale;
	}

	//===============================================================
	// play sound/bgm

	/// <summary>
	/// play effect sound.
	/// </summary>
	/// <param name="playClip">sound clip.</param>
	public void PlayEffectSound( AudioClip playClip )
	{
		// Sources are keyed by the clip asset itself, so the clip passed in must be the same asset
		// an AudioSource under SoundList holds.
		if (m_SoundList[ playClip ] == null )
		{
            CMLogManager.Error("없는 nEffectSound = " + playClip.name);
            return;
        }

		AudioSource audio = m_SoundList[playClip] as AudioSource;
		// Effect sounds are gated by the same m_bOptionMusic flag as background music.
		if(CMApp.playerData.m_bOptionMusic)
			audio.Play();
	}

	//===============================================================
	//

	/// <summary>
	/// MonoBehaviour.Awake()
	/// </summary>
	void Awake()
	{
		// Every table is filled here, so lookups made before this Awake see empty tables.
		LoadPrefabList();
	}

	/// <summary>
	/// WaveTypeInfo load by random attach type and stage level.
	/// </summary>
	/// <param name="rattackType">Random attach target type.</param>
	/// <param name="nStageLevel">Stage level</param>
	/// <returns></returns>
	public static CMMapWaveInfo[] LoadRandomWaves( gEnum.RATTACH_TYPE rattackType, int nStageLevel )
	{			
		// Every call loads all wave prefabs under the path again, since nothing is cached here.
		UnityEngine.Object[] res = Resources.LoadAll( m_MapWavePath, typeof(GameObject) );
		List<CMMapWaveInfo> resList = new List<CMMapWaveInfo>();
		foreach (var item in res)
		{
			GameObject gameObj = item as GameObject;
			CMMapWaveInfo wave = gameObj.GetComponent<CMMapWaveInfo>();
			if (wave == null)
			{
				UnityEngine.Debug.LogError("not contain CMMapWaveInfo");
				continue;
			}
			// An invalid start level is only logged, and the wave is still matched below.
			if(wave.m_nUseStartStageLevel < 1)
			{
				UnityEngine.Debug.LogError("CMMapWaveInfo.m_nUseStartStageNum invalid " + wave.name );
			}

			//--------------------------------------------
			// 전체 부착형 확인.
			if(wave.m_RandomAttachTarget == rattackType && wave.IsRandomAttach())
			{
				//--------------------------------------------
				// stage 확인.
				if( 0 <= wave.m_nUseEndStageLevel ? 
					( wave.m_nUseStartStageLevel <= nStageLevel && nStageLevel <= wave.m_nUseEndStageLevel )
					:
					( wave.m_nUseStartStageLevel == nStageLevel ) )
				{
					//--------------------------------------------
					// 정렬 추가.
					bool set = false;
					// This is an insertion sort by m_WaveType, ascending. A wave goes before the
					// first strictly greater type, so equal types keep load order, e.g. types
					// 2,1,2 become 1,2,2.
					for(int i=0; i < resList.Count; i++)
					{
						if(wave.m_WaveType < resList[i].m_WaveType)
						{
							resList.Insert(i, wave);
							set = true;
							break;
						}
					}
					if(!set)
						resList.Add(wave);

					// Textures are preloaded only for waves that matched this type and level.
					NcEffectBehaviour.PreloadTexture( gameObj ); // preload textures of this object.
				}
			}
		}
		
		return resList.ToArray();
	}
	/// <summary>
	/// WaveTypeInfo load by name.
	/// </summary>
	/// <param name="waveName">file name(suffix exclude)</param>
	/// <returns></returns>
	public static CMMapWaveInfo LoadWaveByName( string waveName )
	{
		// waveName has no extension. A prefab without CMMapWaveInfo returns null without logging.
		GameObject	obj = Resources.Load( m_MapWavePath + "/" + waveName, typeof(GameObject) ) as GameObject;

		if(obj == null)
		{
			Debug.LogError("no res name for: " + waveName);
			return null;
		}

		return obj.GetComponent<CMMapWaveInfo>();
	}

	//===============================================================
	//

	void LoadPrefabList()
	{
		// Loading CMObject lists registers pools through CMPoolManager.inst, so that instance must
		// already exist.
		LoadCMObjectList("CharList", m_CharList);
		LoadCMObjectList("MapItemList", m_MapItemList);
		LoadCMObjectList("MapBlockList", m_MapBlockList);
		LoadCMObjectList("MapEffectList", m_MapEffectList);
		// A null table means PoolList entries are pooled and preloaded but never registered for
		// lookup.
		LoadCMObjectList("PoolList", null );
		LoadGameObjectList("_Objects", m_Objects);

		//------------------------------------------------
		// sound list 로딩.
		Transform t = m_PrefabList.Find("SoundList");
		// SoundList is optional, unlike the other roots, where a missing child makes the Find
		// result null and the next call throws.
		if (t != null)
		{
			AudioSource[] soundList = t.GetComponentsInChildren<AudioSource>(true);

            UnityEngine.Debug.Log("Pool SoundList ----------------------- " + soundList.Length);

            foreach (AudioSource sound in soundList)
			{
				// Hashtable.Add throws on a duplicate or null key, so two AudioSources sharing a
				// clip, or one with no clip, stop the loading.
				m_SoundList.Add(sound.clip, sound);
			}
		}
	}
	/// <summary>
	/// The root is chosen by rootName, but the key comes from the object's own class. An object of
	/// any other CMObject subtype is not registered. A duplicate code throws ArgumentException and
	/// aborts the rest of the loading.
	/// </summary>
	void LoadCMObjectList( string rootName, Hashtable targetLists )
	{
		Transform t = m_PrefabList.Find(rootName);
		CMListCMObject[] objectLists = t.GetComponentsInChildren<CMListCMObject>(true);

		foreach (CMListCMObject items in objectLists)
		{
			foreach(CMObject cmObj in items.m_Objects )
			{
				if(targetLists != null)
				{
                    if (cmObj is CMCharObject)
                    {
                        targetLists.Add((cmObj as CMCharObject).m_CharCode, cmObj);
                    }
                    if (cmObj is CMMapItemObject)
                    {
                        targetLists.Add((cmObj as CMMapItemObject).m_ItemCode, cmObj);
                    }
                    if (cmObj is CMMapBlockObject)
                    {
                        targetLists.Add((cmObj as CMMapBlockObject).m_BlockCode, cmObj);
                    }
                    if (cmObj is CMMapEffectObject)
                    {
                        targetLists.Add((cmObj as CMMapEffectObject).m_EffectCode, cmObj);
                    }
                }

				// A pool is created only for a positive max count. Zero or negative means the
				// object is not pooled.
				if( 0 < cmObj.m_nMaxPoolCount )
				{
					CMPoolManager.inst.AddObjectPool( cmObj, cmObj.m_nMaxPoolCount );
				}

				if(items.m_bPreloadResources)
				{
					NcEffectBehaviour.PreloadTexture(cmObj.gameObject);
				}
			}
		}
	}
	/// <summary>
	/// Objects are keyed by GameObject name. Duplicate names throw ArgumentException.
	/// </summary>
	void LoadGameObjectList( string rootName, Hashtable targetLists )
	{
		Transform t = m_PrefabList.Find(rootName);
		CMListGameObject[] objectLists = t.GetComponentsInChildren<CMListGameObject>(true);

		foreach (CMListGameObject items in objectLists)
		{
			foreach(GameObject gameObj in items.m_Objects )
			{
				targetLists.Add(gameObj.name, gameObj);				

				if(items.m_bPreloadResources)
				{
					NcEffectBehaviour.PreloadTexture(gameObj);
				}
			}
		}
	}
}
