using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 오브젝트 풀링 관리자 클래스
/// </summary>
public class CMPoolManager : MonoBehaviour
{
	public static CMPoolManager inst; // 싱글톤 인스턴스

	/// <summary>
	/// 오브젝트 풀링 Prefab 등록 개수.
	/// </summary>
	public int m_ObjectPoolMaxCount;
	/// <summary>
	/// 원본 오브젝트들. <see cref="m_ObjectPoolMaxCount"/>
	/// </summary>
	public CMObject[] m_ObjectPoolOriginal; // 풀에 등록된 원본 오브젝트들
	/// <summary>
	/// 풀 안의 오브젝트들 개수.
	/// </summary>
	public int[] m_nObjectPoolCounts; // 각 풀의 현재 오브젝트 개수
	/// <summary>
	/// 풀 안의 오브젝트들 중 현재 사용 가능한 오브젝트들 개수.
	/// </summary>
	public int[] m_nObjectPoolLifeCounts; // 각 풀의 사용 가능한 오브젝트 개수
	/// <summary>
	/// 풀 안의 오브젝트들이 게임 내내 추가된 전체 개수.
	/// </summary>
	public int[] m_nObjectPoolAddedCounts; // 게임 진행 중 각 풀에 추가된 총 오브젝트 개수

	protected CMObject[][] m_PoolObjects; // 실제 풀링된 오브젝트들을 저장하는 배열
	protected int[] m_nPoolIndexs; // 각 풀에서 다음 오브젝트를 가져올 인덱스

	/// <summary>
	/// 오브젝트 풀링 추가 개수.
	/// </summary>
	protected int m_nObjectPoolAddCount = 2; // 풀 부족 시 추가할 오브젝트 개수
	protected int m_PrefabPoolAddCount = 2; // Prefab 풀 부족 시 추가할 오브젝트 개수

	protected Dictionary<GameObject, NcGameObjectPool> m_PrefabPoolList = new Dictionary<GameObject, NcGameObjectPool>(); // Prefab 기반 풀 목록

	// 생성자
	private CMPoolManager()
	{
		inst = this;
	}

	/// <summary>
	/// Prefab을 사용하는 오브젝트 풀을 추가합니다.
	/// </summary>
	/// <param name="prefab">풀링할 Prefab GameObject.</param>
	/// <param name="nPoolCount">풀의 초기 크기.</param>
	public void AddPrefabPool( GameObject prefab, int nPoolCount )
	{
		AddPrefabPool( prefab, nPoolCount, 0 );
	}
	/// <summary>
	/// Prefab을 사용하는 오브젝트 풀을 추가합니다.
	/// </summary>
	/// <param name="prefab">풀링할 Prefab GameObject.</param>
	/// <param name="nPoolCount">풀의 초기 크기.</param>
	/// <param name="maxCount">최대 생성 가능한 인스턴스 개수.</param>
	public void AddPrefabPool( GameObject prefab, int nPoolCount, int maxCount )
	{
		// The first registration wins. A later call with a different nPoolCount or maxCount
		// changes nothing.
		if (m_PrefabPoolList.ContainsKey(prefab))
		{
			return; // 이미 풀에 등록되어 있으면 추가하지 않음
		}

		NcGameObjectPool objectPool = new NcGameObjectPool();
		// 새로운 풀 초기화 및 생성
		objectPool.InitPool( null /* 부모 Transform */, prefab, nPoolCount, maxCount, true /* createObject */, true /* initPosition */, true /* init Rotation */ );
		m_PrefabPoolList.Add( prefab, objectPool );
	}

	/// <summary>
	/// Prefab를 Unity 클라이언트 인스턴스로 가져옵니다. 인스턴스 개수 제한은 따로 지정하지 않습니다.
	/// 현재 상태 기본으로 가져오기 때문에 각 설정 활성 상태 GameObject.SetActive 부터 설정 후 사용하는 것을 권장.
	/// </summary>
	/// <param name="prefab"></param>
	/// <returns></returns>
	public GameObject GetPrefabPool( GameObject prefab )
	{
		return this.GetPrefabPool(prefab, 0);
	}

	/// <summary>
	/// Prefab을 Unity 클라이언트 인스턴스로 가져옵니다.
	/// </summary>
	/// <param name="prefab"></param>
	/// <param name="maxCount">인스턴스 최대 개수 제한.</param>
	/// <returns></returns>
	public GameObject GetPrefabPool( GameObject prefab, int maxCount )
	{
		if (!m_PrefabPoolList.ContainsKey(prefab))
		{
			// A pool created on demand starts with m_PrefabPoolAddCount instances. maxCount only
			// takes effect here, at creation.
			AddPrefabPool( prefab, m_PrefabPoolAddCount, maxCount ); // 풀에 없으면 추가
		}
		else if (m_PrefabPoolList[prefab].GetEmptyCount(true) <= 0)
		{
			// The pool is grown before NewObject so a free instance exists when the call is made.
			m_PrefabPoolList[prefab].AddPoolSize( m_PrefabPoolAddCount ); // 빈 슬롯이 없으면 풀 크기 증가
		}

		if (m_PrefabPoolList.ContainsKey(prefab))
		{
			GameObject newObject = m_PrefabPoolList[prefab].NewObject();
			// Reused instances are replayed so their effects start from the beginning.
			NsEffectManager.RunReplayEffect(newObject, true); // 이펙트 재생

			return newObject;
		}

		UnityEngine.Debug.LogError("GetPrefabPool - not vaild Prefab - "+prefab);
		return null;
	}

	/// <summary>
	/// 오브젝트 풀링 Prefab 등록시킵니다. 등록시킨 오브젝트는 <see cref="GetObjectPool(CMObject)"/> 로 등록된 오브젝트를 Clone 받을 수 있습니다.
	/// </summary>
	/// <param name="prefab"></param>
	/// <param name="nPoolCount"></param>
	public void AddObjectPool( CMObject prefab, int nPoolCount )
	{
		if (m_PoolObjects == null) // 초기화되지 않은 경우 초기화
		{
			// This replaces the arrays with new ones sized by m_ObjectPoolMaxCount, so values set
			// on them before the first AddObjectPool are discarded.
			CreateObjectPoolList();
			m_PoolObjects = new CMObject[m_ObjectPoolMaxCount][];
			m_nPoolIndexs = new int[m_ObjectPoolMaxCount];
		}

		if (IsObjectPool(prefab))
		{
			return; // 이미 풀에 등록되어 있으면 추가하지 않음
		}

		if (prefab.GetComponent<CMObject>() == null)
		{
			UnityEngine.Debug.LogError("invaild poolObject"); // 유효하지 않은 오브젝트 오류
		}

		for (int i = 0; i < m_ObjectPoolMaxCount; ++i)
		{
			// 비어있는 슬롯을 찾아 등록
			if (m_ObjectPoolOriginal[i] == prefab || m_ObjectPoolOriginal[i] == null)
			{
				m_ObjectPoolOriginal[i] = prefab;

				// If the slot already has objects, nothing is created and nPoolCount is ignored.
				if (m_PoolObjects[i] == null) // 해당 슬롯에 아직 풀 배열이 생성되지 않았다면
				{
					m_PoolObjects[i] = new CMObject[nPoolCount];// 새로운 풀 배열 생성
					m_nObjectPoolCounts[i] = nPoolCount; // 초기 풀 개수 설정
					m_nObjectPoolLifeCounts[i] = m_nObjectPoolCounts[i]; // 초기 사용 가능 개수 설정
					for (int n = 0; n < m_nObjectPoolCounts[i]; ++n)
					{
						// 오브젝트 생성 및 초기화
						m_PoolObjects[i][n] = NgObject.CreateGameObject(
							transform /* 부모 Transform */, m_ObjectPoolOriginal[i].gameObject /* 원본 GameObject */
						).GetComponent<CMObject>();

						// Enabled attachments are updated while the clone is still active, before
						// it is deactivated below.
						NcAttachPrefab[] attachPrefab = m_PoolObjects[i][n].GetComponentsInChildren<NcAttachPrefab>(true);
						foreach (NcAttachPrefab attach in attachPrefab) // 첨부된 Prefab이 있다면 즉시 업데이트
						{
							if (attach.enabled)
								attach.UpdateImmediately();
						}
						NsEffectManager.SetActiveRecursively(m_PoolObjects[i][n].gameObject, false); // 초기에는 비활성화
					}
				}

				return;
			}
		}

		UnityEngine.Debug.LogError("net empty"); // 빈 슬롯을 찾지 못했을 때 오류
	}

    public bool IsLifeObjectPool(CMObject prefab)
	{
		for (int i = 0; i < m_ObjectPoolMaxCount; ++i)
		{
			if (m_ObjectPoolOriginal[i] == prefab)
			{
				if( m_PoolObjects[i] != null )
				{
                    if (m_nObjectPoolLifeCounts[i] <= 0)
                        IncObjectPool(i, m_nObjectPoolAddCount); // 풀이 부족하면 추가 생성
                    return true;
                }
			}
		}

		return false;
	}
	/// <summary>
	/// 오브젝트 풀링으로부터 복사생성합니다.
	/// </summary>
	/// <param name="prefab"></param>
	/// <returns></returns>
	public CMObject GetObjectPool( CMObject prefab )
	{
		int nPrefabIndex = -1;
		for (int i = 0; i < m_ObjectPoolMaxCount; ++i)
		{
			if (m_ObjectPoolOriginal[i] == prefab)
			{
				nPrefabIndex = i;
				break;
			}
		}

		// 원본 Prefab이 풀에 등록되어 있지 않으면 오류 로그
		if (nPrefabIndex < 0)
		{
			CMLogManager.Error( "not vaild Prefab" ); // 원본 Prefab이 풀에 등록되지 않았음
		}

		return GetObjectPool( nPrefabIndex );
	}
	public CMObject GetObjectPool( int nPrefabIndex )
	{
		CMObject result = null;

		// 비활성 상태인 오브젝트 찾기
		for (int n = 0; n < m_nObjectPoolCounts[nPrefabIndex]; ++n)
		{
			// The scan index wraps to 0 once it reaches the pool's current count, so the search
			// runs round-robin over the array and includes slots added by IncObjectPool.
			if (m_nObjectPoolCounts[nPrefabIndex] <= m_nPoolIndexs[nPrefabIndex])
				m_nPoolIndexs[nPrefabIndex] = 0;

			// An object counts as free only when it is inactive itself. ReturnObjectPool
			// deactivates objects, so an active one is still in use.
			if( m_PoolObjects[nPrefabIndex][m_nPoolIndexs[nPrefabIndex]].gameObject.activeSelf )
				 m_nPoolIndexs[nPrefabIndex]++; // 다음 인덱스로 이동
			else
			{
				result = m_PoolObjects[nPrefabIndex][m_nPoolIndexs[nPrefabIndex]];
				m_nPoolIndexs[nPrefabIndex]++; // 사용된 인덱스 다음으로 이동
			}
		}

		if (result == null)
		{
			CMLogManager.Error( "pool over - " + m_ObjectPoolOriginal[nPrefabIndex] ); // 풀 부족
			return null;
		}

		// 원본 위치, 회전, 크기로 초기화
		result.transform.position = m_ObjectPoolOriginal[nPrefabIndex].transform.position;
		result.transform.rotation = m_ObjectPoolOriginal[nPrefabIndex].transform.rotation;
		result.transform.localScale = m_ObjectPoolOriginal[nPrefabIndex].transform.localScale;

		NsEffectManager.SetActiveRecursively(result.gameObject, true); // 계층적으로 활성화

		// This is balanced by the increment in ReturnObjectPool, which uses the index stored on
		// the next line.
		m_nObjectPoolLifeCounts[nPrefabIndex]--; // 사용 가능 오브젝트 수 감소
		result.SetPoolPrefabIndex(nPrefabIndex); // 어떤 풀에서 왔는지 인덱스 저장

		return result;
	}

	/// <summary>
	/// 오브젝트 풀에 등록된 오브젝트를 반환시킵니다.
	/// </summary>
	/// <param name="poolObj"></param>
	public void ReturnObjectPool( CMObject poolObj )
	{
		NsEffectManager.SetActiveRecursively(poolObj.gameObject, false); // 계층적으로 비활성화

		// Users may reparent a pooled object, so it is moved back under the manager when returned.
		if (poolObj.transform.parent != this.transform) // 부모를 풀 관리자로 다시 설정 (계층 정리 목적)
		{
			poolObj.transform.parent = this.transform;
		}

		// This relies on the index stored by GetObjectPool. The index is cleared to -1 right
		// after.
		m_nObjectPoolLifeCounts[poolObj.GetPoolPrefabIndex()]++; // 사용 가능 오브젝트 수 증가
		poolObj.SetPoolPrefabIndex(-1); // 풀 인덱스 초기화
	}

	/// <summary>
	/// CMObject 풀 목록 배열 생성.
	/// </summary>
	void CreateObjectPoolList()
	{
		if ( 0 < m_ObjectPoolMaxCount )
		{
			m_ObjectPoolOriginal = new CMObject[m_ObjectPoolMaxCount];
			m_nObjectPoolCounts = new int[m_ObjectPoolMaxCount];
			m_nObjectPoolLifeCounts = new int[m_ObjectPoolMaxCount];
			m_nObjectPoolAddedCounts = new int[m_ObjectPoolMaxCount];
		}
	}

	void IncObjectPool(int nPoolIndex, int nAddPoolCount )
	{
		m_nObjectPoolCounts[nPoolIndex] += nAddPoolCount;
		m_nObjectPoolLifeCounts[nPoolIndex] += nAddPoolCount;
		// This counts only growth. The initial nPoolCount from AddObjectPool is not included.
		m_nObjectPoolAddedCounts[nPoolIndex] += nAddPoolCount;

		m_PoolObjects[nPoolIndex] = NgConvert.ResizeArray<CMObject>( m_PoolObjects[nPoolIndex], m_nObjectPoolCounts[nPoolIndex] ); // 풀 배열 크기 재할당
		// Only the new tail slots are filled. Growing from 5 by 2 creates indices 5 and 6 and
		// keeps the existing objects.
		for (int i = m_nObjectPoolCounts[nPoolIndex] - nAddPoolCount; i < m_nObjectPoolCounts[nPoolIndex]; ++i)
		{
			m_PoolObjects[nPoolIndex][i] = NgObject.CreateGameObject(
				transform /* 부모 Transform */, m_ObjectPoolOriginal[nPoolIndex].gameObject /* 원본 GameObject */
			).GetComponent<CMObject>();

			NcAttachPrefab[] attachPrefab = m_PoolObjects[nPoolIndex][i].GetComponentsInChildren<NcAttachPrefab>(true);
			foreach (NcAttachPrefab attach in attachPrefab) // 첨부된 Prefab이 있다면 즉시 업데이트
			{
				if (attach.enabled)
					attach.UpdateImmediately();
			}
			NsEffectManager.SetActiveRecursively(m_PoolObjects[nPoolIndex][i].gameObject, false); // 초기에는 비활성화
		}
	}

	/// <summary>
	/// CMObject 풀 여부 체크.
	/// </summary>
	/// <param name="prefab"></param>
	/// <returns></returns>
	bool IsObjectPool( CMObject prefab )
	{
		for (int i = 0; i < m_ObjectPoolMaxCount; ++i)
		{
			if (m_ObjectPoolOriginal[i] == prefab)
				if( m_PoolObjects[i] != null )
					return true;
		}

		return false;
	}

	// Start is called before the first frame update
	private void Start()
	{
	}
}
