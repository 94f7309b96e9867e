/*
 * Pools copies of one prefab in a list. Each copy is created inactive, under the parent if one is
 * given, and a copy counts as free exactly while it is inactive. NewObject hands out the first
 * free copy, adding one more when none is free, and DeleteObject only deactivates it. InitPool has
 * to run before AddPoolSize or NewObject, because both instantiate m_Prefab.
 */
using System.Collections.Generic;
using UnityEngine;

// copies of a prefab kept inactive under a parent and handed out again, reset to the prefab's place
public class NcGameObjectPool
{
	protected GameObject m_Parent;
	protected GameObject m_Prefab;
	protected List<GameObject> m_Objects = new List<GameObject>();
	protected int m_nMaxCount;
	protected bool m_bInitPosition;
	protected bool m_bInitRotation;
	/// <summary>
	/// The copy NewObject returned most recently; DeleteObject does not clear it.
	/// </summary>
	protected GameObject m_LastNewObj;

	public NcGameObjectPool()
	{
	}

	public void InitPool(GameObject prefab, int nPoolCount, bool bCreateObject, bool bInitPosition, bool bInitRotation)
	{
		InitPool(null, prefab, nPoolCount, 0, bCreateObject, bInitPosition, bInitRotation);
	}

	public void InitPool(GameObject parent, GameObject prefab, int nPoolCount, bool bCreateObject, bool bInitPosition, bool bInitRotation)
	{
		InitPool(parent, prefab, nPoolCount, 0, bCreateObject, bInitPosition, bInitRotation);
	}

	// maxCount 0: grows as needed
	public void InitPool(GameObject parent, GameObject prefab, int nPoolCount, int nMaxCount, bool bCreateObject, bool bInitPosition, bool bInitRotation)
	{
		m_Parent = parent;
		m_Prefab = prefab;
		m_nMaxCount = nMaxCount;
		m_bInitPosition = bInitPosition;
		m_bInitRotation = bInitRotation;
		// Only the list is cleared: copies made by an earlier InitPool stay in the scene but are
		// no longer handed out.
		m_Objects.Clear();
		if (bCreateObject) AddPoolSize(nPoolCount);
	}

	public void AddPoolSize(int nAddCount)
	{
		// The limit is checked on each pass. For example, with max 3 and 2 copies already made,
		// AddPoolSize(5) creates only one.
		for (int i = 0; i < nAddCount && (m_nMaxCount <= 0 || m_Objects.Count < m_nMaxCount); i++)
		{
			GameObject obj = m_Parent != null ? NgObject.CreateGameObject(m_Parent, m_Prefab) : NgObject.CreateGameObject(m_Prefab);
			obj.SetActive(false);
			m_Objects.Add(obj);
		}
	}

	public int GetEmptyCount(bool bCheckActive)
	{
		return m_Objects.FindAll(obj => obj != null && !obj.activeSelf).Count;
	}

	public GameObject NewObject()
	{
		GameObject obj = m_Objects.Find(o => o != null && !o.activeSelf);
		// When the pool is at its maximum and every copy is active, AddPoolSize adds nothing, so
		// the second search also fails and the result is null.
		if (obj == null)
		{
			AddPoolSize(1);
			obj = m_Objects.Find(o => o != null && !o.activeSelf);
			if (obj == null) return null;
		}
		// Scale is always reset to the prefab's, but position and rotation only when InitPool
		// asked for it; otherwise a reused copy keeps where it was left.
		if (m_bInitPosition) obj.transform.localPosition = m_Prefab.transform.localPosition;
		if (m_bInitRotation) obj.transform.localRotation = m_Prefab.transform.localRotation;
		obj.transform.localScale = m_Prefab.transform.localScale;
		obj.SetActive(true);
		m_LastNewObj = obj;
		return obj;
	}

	public GameObject GetLastNewObj() { return m_LastNewObj; }

	public void DeleteObject(GameObject obj)
	{
		if (obj != null) obj.SetActive(false);
	}
}
