/*
 * Describes one monster spawn entry: which character code to create, which valid lane it starts
 * on, and how a group of characters is laid out and timed. GetStartPosIndex picks the lane from a
 * fixed index, a precomputed static list or a fresh random draw. GetGroupElementPositions turns
 * that lane into a world position for each group member according to the group type.
 * CreateStaticPosition must run before static lanes are read.
 */
using UnityEngine;
using BRIVABEX;


public class CMMapMonEvent : MonoBehaviour
{
	public enum GROUP_TYPE
	{
		SINGLE = 0,
		LINE_4,
		DIAGONAL_7,
		DIAGONAL_3,
		CIRCLE_4,
		CIRCLE_7,
	}

	[HideInInspector]public int		m_nRoMonEventIndex;
	[HideInInspector]public int		m_nRoMonMultiIndex;
	public gEnum.CHAR_CODE			m_CharCode = gEnum.CHAR_CODE.NONE;
	public gEnum.CHAR_CODE			m_MaxRandomCharCode = gEnum.CHAR_CODE.NONE;
	public int						m_nStartPosRandomRange = 0;
	public bool 					m_bRandomRangeZigzag = false;
	protected bool					m_bCurrentZigzagUp;
	public bool m_bEnable = true;
	public int m_nStartPosIndex = -1;

	public bool StaticPos_________;
	public bool m_bStaticPosition = false;
	public int[] m_StaticPositions = null;
	protected int m_nStaticPositionIndex = 0;


	public bool wave______________;
	public float	m_fWaveStartDelayTime = 1.0f;
	public bool group_____________;
	public GROUP_TYPE m_GroupType = GROUP_TYPE.SINGLE;
	public float	m_fGroupEmitDist = 1.0f;
	public int		m_nGroupCount = 5;
	public float	m_fGroupIntervalTime = 0.4f;
	public float	m_fGroupAddRandomRange = 0.3f;

	public CMObjectAttr m_ObjectAttr = new CMObjectAttr();






	public float GetWaveTime()
	{
		// Example: delay 1, 5 groups, interval 0.4 and random 0.3 give 1 + 4*0.4 + 4*0.15 = 3.2
		// seconds; the random range is counted at half.
		float fTotalTime = m_fWaveStartDelayTime + ( m_nGroupCount - 1 ) * m_fGroupIntervalTime + ( m_nGroupCount -1 ) * m_fGroupAddRandomRange/2;
		return fTotalTime;
	}


	public gEnum.CHAR_CODE GetCharCode()
	{
		if( m_MaxRandomCharCode == gEnum.CHAR_CODE.NONE )
		{
			return m_CharCode;
		}
		return (gEnum.CHAR_CODE)UnityEngine.Random.Range( (int)m_CharCode, (int)m_MaxRandomCharCode+1 );
	}

	public int GetStartPosIndex()
	{
		// A fixed index takes priority even over static positions.
		if( 0 <= m_nStartPosIndex ) return m_nStartPosIndex;
		else if( m_bStaticPosition )
		{
			return GetStaticPosition();
		}
		return _GetCreatePosYIndex();
	}

	/// <summary>
	/// Returns a lane index rather than a world Y. With range 0 any valid lane can come up. A
	/// positive range picks center plus or minus that many lanes. Example for a negative range: 7
	/// lines, center 3 and range -1 give nRange 2, and draws 1 to 5 become 0, 1, 2, 5 or 6.
	/// </summary>
	int _GetCreatePosYIndex()
	{
		int nPosYIndex;
		int nCenterLine = CMMapLayout.GetValidLineCenter();
		if( m_nStartPosIndex < 0 )
		{
			if( m_nStartPosRandomRange == 0 )
			{
				nPosYIndex = UnityEngine.Random.Range( 0, CMMapLayout.GetValidLineCount() );
			}
			else
			{
				if( 0 < m_nStartPosRandomRange )
				{
					nPosYIndex = nCenterLine;
					nPosYIndex += UnityEngine.Random.Range( -m_nStartPosRandomRange, ( +m_nStartPosRandomRange + 1 ) );
				}
				else
				{
					nPosYIndex = nCenterLine;
					int nRange = ( CMMapLayout.GetValidLineCount() / 2 ) + m_nStartPosRandomRange;		// 上下镜像的管关系上/2
					nPosYIndex += UnityEngine.Random.Range( -nRange, ( +nRange + 1 ) );
					if( nCenterLine < nPosYIndex )
					{
						nPosYIndex -= m_nStartPosRandomRange;
					}
					else
					{
						nPosYIndex += m_nStartPosRandomRange;
					}
				}

				// Zigzag mirrors the lane about the center on alternate calls; the first call
				// forces a lane at or below the center index.
				if( m_bRandomRangeZigzag )
				{
					m_bCurrentZigzagUp = !m_bCurrentZigzagUp;	
					if( m_bCurrentZigzagUp )
					{
						if( nCenterLine < nPosYIndex ) nPosYIndex = nCenterLine - ( nPosYIndex - nCenterLine );
					}
					else 
					{
						if( nPosYIndex < nCenterLine ) nPosYIndex = nCenterLine + ( nCenterLine - nPosYIndex );
					}
				}
			}
		}
		else
		{
			nPosYIndex = m_nStartPosIndex;
		}
		return nPosYIndex;
	}


	public int GetTotalCharEmitCount()
	{
		// Total characters across all groups. Example: 5 groups of CIRCLE_7 give 35.
		return m_nGroupCount * GetGroupElementCount();
	}

	public int GetGroupElementCount()
	{
		int nCount = 0;
		switch( m_GroupType )
		{
			case GROUP_TYPE.SINGLE:
				{
					nCount = 1;
				}
				break;

			case GROUP_TYPE.LINE_4:
				{
					nCount = 4;
				}
				break;
			case GROUP_TYPE.DIAGONAL_7:
				{
					// DIAGONAL_7 uses one element per valid lane, not a fixed 7.
					nCount = CMMapLayout.GetValidLineCount();
				}
				break;

			case GROUP_TYPE.DIAGONAL_3:
				{
					nCount = 3;
				}
				break;

			case GROUP_TYPE.CIRCLE_4:
				{
					nCount = 4;
				}
				break;
			case GROUP_TYPE.CIRCLE_7:
				{
					nCount = 7;
				}
				break;
		}
		return nCount;
	}


	public void PreloadResources()
	{
		if( m_CharCode == gEnum.CHAR_CODE.NONE ) return;

		if( m_MaxRandomCharCode == gEnum.CHAR_CODE.NONE )
		{
			CMPrefabManager.inst.PreloadCharResources( m_CharCode );
		}
		else
		{
			// Every code from m_CharCode through m_MaxRandomCharCode inclusive is preloaded,
			// matching the range GetCharCode can return.
			for( gEnum.CHAR_CODE eTmp=m_CharCode; eTmp<=m_MaxRandomCharCode; eTmp=eTmp+1 )
			{
				CMPrefabManager.inst.PreloadCharResources( eTmp );
			}
		}
	}

	public void CreateStaticPosition()
	{
		// Stores one lane per group, so m_nGroupCount calls of GetStartPosIndex are covered before
		// GetStaticPosition logs.
		m_StaticPositions = new int[m_nGroupCount];
		for( int i=0; i<m_nGroupCount; i++ )
		{
			m_StaticPositions[i] = _GetCreatePosYIndex();
		}
		m_nStaticPositionIndex = 0;
	}

	int GetStaticPosition()
	{
		if( m_StaticPositions.Length <= m_nStaticPositionIndex )
		{
			Debug.LogError("더 생성해야 한다");
		}
		return m_StaticPositions[m_nStaticPositionIndex++];
	}



	
	/// <summary>
	/// Calls GetStartPosIndex once, which consumes a static position or advances the zigzag state.
	/// </summary>
	public Vector3[] GetGroupElementPositions( Transform basePos )
	{
		int nCenterPosYIndex = GetStartPosIndex();
		int nGroupElementCount = GetGroupElementCount();
		Vector3[] charCreatePos = new Vector3[nGroupElementCount];

		switch( m_GroupType )
		{
			case GROUP_TYPE.SINGLE:
				{
					charCreatePos[0] = CMMapLayout.GetPosObjectCreate( nCenterPosYIndex );
				}
				break;

			case GROUP_TYPE.LINE_4:
				{
					for( int i=0; i<nGroupElementCount; i++ )
					{
						charCreatePos[i] = CMMapLayout.GetPosObjectCreate( nCenterPosYIndex, i * m_fGroupEmitDist );
					}
				}
				break;

			case GROUP_TYPE.DIAGONAL_7:
				{
					int nCreatingCharCount = 0;
					// Fans out from the center, one lane and one emit distance further per step,
					// adding the upper lane and then the lower one and skipping lanes off the
					// edge. Example: with 7 lanes and center 3, the order is 3, 4, 2, 5, 1, 6, 0.
					for( int i=0; i<nGroupElementCount; i++ )
					{
						if( i == 0 )
						{
							charCreatePos[nCreatingCharCount++] = CMMapLayout.GetPosObjectCreate( nCenterPosYIndex, i * m_fGroupEmitDist );
						}
						else
						{
							if( nCenterPosYIndex + i < CMMapLayout.GetValidLineCount() )
							{
								charCreatePos[nCreatingCharCount++] = CMMapLayout.GetPosObjectCreate( nCenterPosYIndex + i, i * m_fGroupEmitDist );
							}
							if( 0 <= nCenterPosYIndex - i && nCreatingCharCount < nGroupElementCount )
							{
								charCreatePos[nCreatingCharCount++] = CMMapLayout.GetPosObjectCreate( nCenterPosYIndex - i, i * m_fGroupEmitDist );
							}
						}
						if( nGroupElementCount <= nCreatingCharCount ) break;
					}
				}
				break;

			case GROUP_TYPE.DIAGONAL_3:
				{
					int nCreatingCharCount = 0;
					// Pulls the center in from the outer lanes so both neighbours exist. Example:
					// center 0 becomes 1 and yields lanes 1, 0 and 2.
					if( nCenterPosYIndex == 0 ) nCenterPosYIndex++;
					if( nCenterPosYIndex == CMMapLayout.GetValidLineCount() - 1 ) nCenterPosYIndex--;
					charCreatePos[nCreatingCharCount++] = CMMapLayout.GetPosObjectCreate( nCenterPosYIndex, 0 );
					charCreatePos[nCreatingCharCount++] = CMMapLayout.GetPosObjectCreate( nCenterPosYIndex - 1, 1 * m_fGroupEmitDist );
					charCreatePos[nCreatingCharCount++] = CMMapLayout.GetPosObjectCreate( nCenterPosYIndex + 1, 1 * m_fGroupEmitDist );
				}
				break;

			case GROUP_TYPE.CIRCLE_4:
				{
					int nCreatingCharCount = 0;
					// Four points on the center lane: at minus and plus the emit distance, then
					// two at offset 0 shifted half a unit up and down.
					charCreatePos[nCreatingCharCount++] = CMMapLayout.GetPosObjectCreate( nCenterPosYIndex, -m_fGroupEmitDist );
					charCreatePos[nCreatingCharCount++] = CMMapLayout.GetPosObjectCreate( nCenterPosYIndex, +m_fGroupEmitDist );
					charCreatePos[nCreatingCharCount++] = CMMapLayout.GetPosObjectCreate( nCenterPosYIndex, 0 );
					charCreatePos[nCreatingCharCount++] = CMMapLayout.GetPosObjectCreate( nCenterPosYIndex, 0 );
					charCreatePos[2].y += 0.5f;
					charCreatePos[3].y -= 0.5f;
				}
				break;

			case GROUP_TYPE.CIRCLE_7:
				{
					int nCreatingCharCount = 0;
					// Seven points: the center lane and its two neighbours at offset 0, then pairs
					// at minus and plus the emit distance shifted half a unit up and down. The
					// shifts apply to fixed slots 3 to 6 in write order.
					charCreatePos[nCreatingCharCount++] = CMMapLayout.GetPosObjectCreate( nCenterPosYIndex + 1, 0 );
					charCreatePos[nCreatingCharCount++] = CMMapLayout.GetPosObjectCreate( nCenterPosYIndex, 0 );
					charCreatePos[nCreatingCharCount++] = CMMapLayout.GetPosObjectCreate( nCenterPosYIndex - 1, 0 );
					charCreatePos[nCreatingCharCount++] = CMMapLayout.GetPosObjectCreate( nCenterPosYIndex, -m_fGroupEmitDist );
					charCreatePos[nCreatingCharCount++] = CMMapLayout.GetPosObjectCreate( nCenterPosYIndex, -m_fGroupEmitDist );
					charCreatePos[3].y += 0.5f;
					charCreatePos[4].y -= 0.5f;
					charCreatePos[nCreatingCharCount++] = CMMapLayout.GetPosObjectCreate( nCenterPosYIndex, +m_fGroupEmitDist );
					charCreatePos[nCreatingCharCount++] = CMMapLayout.GetPosObjectCreate( nCenterPosYIndex, +m_fGroupEmitDist );
					charCreatePos[5].y += 0.5f;
					charCreatePos[6].y -= 0.5f;
				}
				break;
		}

		return charCreatePos;
	}




	/// <summary>
	/// Stores indexes assigned by the caller; they are hidden from the inspector and nothing else
	/// in this class reads them.
	/// </summary>
	public void InitInfo( int nMonEventIndex, int nMonMultiIndex )
	{
		m_nRoMonEventIndex = nMonEventIndex;
		m_nRoMonMultiIndex = nMonMultiIndex;
	}








}
