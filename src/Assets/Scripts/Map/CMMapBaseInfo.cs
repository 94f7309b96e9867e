/*
 * Holds map settings that a node inherits from the CMMapBaseInfo on its parent transform. InitInfo
 * must run before LoadBaseInfo, which appends whatever the parent's m_MapEvents holds at that
 * moment to this node's own events. StartMapEvent then restarts the schedule of every collected
 * event.
 */
using UnityEngine;
using BRIVABEX;


[SerializeField]
public class CMMapBaseInfo : MonoBehaviour
{
	public CMMapBaseInfo m_ParentMapBaseInfo = null;
	public gEnum.MAPCLOUD_TYPE m_UseCloudType = gEnum.MAPCLOUD_TYPE.NONE;
	public bool item_active_________;
	public CMMapEvent[] m_MapEvents = null;


	/// <summary>
	/// Walks up the parent chain and returns the first cloud type that is not NONE, or NONE when no
	/// ancestor sets one.
	/// </summary>
	public gEnum.MAPCLOUD_TYPE GetCloudType()
	{
		if( m_UseCloudType != gEnum.MAPCLOUD_TYPE.NONE ) return m_UseCloudType;
		if( m_ParentMapBaseInfo ) return m_ParentMapBaseInfo.GetCloudType();
		return gEnum.MAPCLOUD_TYPE.NONE;
	}

	protected void InitInfo()
	{
		if( transform.parent )
		{
			m_ParentMapBaseInfo = transform.parent.GetComponent<CMMapBaseInfo>();
		}
	}

	public void LoadBaseInfo()
	{
		m_MapEvents = GetComponents<CMMapEvent>();
		if( m_ParentMapBaseInfo )
		{
			System.Collections.Generic.List<CMMapEvent> tempList = new System.Collections.Generic.List<CMMapEvent>();
			tempList.AddRange( m_MapEvents );
			tempList.AddRange( m_ParentMapBaseInfo.m_MapEvents );
			m_MapEvents = tempList.ToArray();
		}
	}


	public virtual void StartMapEvent()
	{
		foreach( CMMapEvent mapEvent in m_MapEvents )
		{
			mapEvent.StartSchedule();
		}
	}


}
