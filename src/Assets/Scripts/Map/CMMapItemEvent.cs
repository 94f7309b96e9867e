/*
 * A map event that yields an item code, level and argument. The code is m_ItemCode, or, when
 * m_MaxRandomItemCode is set, a uniform pick from m_ItemCode through the max inclusive.
 */
using UnityEngine;
using BRIVABEX;


public class CMMapItemEvent : CMMapEvent
{
	public bool Item___________;
	public gEnum.MAPITEM_CODE		m_ItemCode = gEnum.MAPITEM_CODE.NONE;
	public gEnum.MAPITEM_CODE		m_MaxRandomItemCode = gEnum.MAPITEM_CODE.NONE;
	public int						m_nItemLevel = 0;
	public float					m_fItemArg = 0;


	public bool IsRandomItemCode()
	{
		return ( m_MaxRandomItemCode != gEnum.MAPITEM_CODE.NONE );
	}

	public gEnum.MAPITEM_CODE GetItemCode()
	{
		if( m_MaxRandomItemCode == gEnum.MAPITEM_CODE.NONE )
		{
			return m_ItemCode;
		}
		// Integer Random.Range excludes its upper bound, hence the +1.
		return (gEnum.MAPITEM_CODE)UnityEngine.Random.Range( (int)m_ItemCode, (int)m_MaxRandomItemCode+1 );
	}

	public int GetItemLevel()
	{
		return m_nItemLevel;
	}

	public float GetItemArg()
	{
		return m_fItemArg;
	}


	
}
