/*
 * A map event that yields a block code: the fixed m_BlockCode, or, when m_MaxRandomBlockCode is
 * set, a uniform pick from m_BlockCode through the max inclusive.
 */
using UnityEngine;
using BRIVABEX;


public class CMMapBlockEvent : CMMapEvent
{
	public bool Block___________;
	public gEnum.MAPBLOCK_CODE		m_BlockCode = gEnum.MAPBLOCK_CODE.NONE;
	public gEnum.MAPBLOCK_CODE		m_MaxRandomBlockCode = gEnum.MAPBLOCK_CODE.NONE;


	public gEnum.MAPBLOCK_CODE GetMapBlockCode()
	{
		if( m_MaxRandomBlockCode == gEnum.MAPBLOCK_CODE.NONE )
		{
			return m_BlockCode;
		}
		return (gEnum.MAPBLOCK_CODE)UnityEngine.Random.Range( (int)m_BlockCode, (int)m_MaxRandomBlockCode+1 );
	}


}
