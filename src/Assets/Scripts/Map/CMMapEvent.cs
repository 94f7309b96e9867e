/*
 * Supplies timing and positions for spawning map objects. Callers poll IsCreateTime, which counts
 * a spawn in one of two ways: when a jittered timer elapses, or, for curve events, when the walker
 * in IsCreatePos has advanced one item spacing. GetCreatePos then returns the matching spot.
 * StartSchedule resets the timer and the count. Static positions and random values are filled
 * ahead of time and then consumed in order by index.
 */
using UnityEngine;
using BRIVABEX;


public class CMMapEvent : MonoBehaviour
{
	public bool m_bEnable = true;

	protected int m_nWaveIndex = 0;

	public int m_nMaxCreateCount = 0;

	protected int m_nCreatedCount = 0;

	public int m_nCreatePosIndex = -1;
	public float m_fCreatePosRandomRange = 0;
	public bool m_bRandomRangeZigzag = false;
	protected bool m_bCurrentZigzagUp;

	public float m_fIntervalTime = 10f;
	public float m_fRandomTime = 3f;
	protected float m_fNextCreateTime = 0;



	public bool StaticPos_________;
	public bool m_bStaticPosition = false;
	public int m_nMaxStaticPosition = 100;
	public float[] m_StaticPositions = null;
	protected int m_nStaticPositionIndex = 0;


	public bool RandomValue________;
	public bool m_bRandomValue = false;
	public int m_nMaxRandomValue = 50;
	public float[] m_fRandomValues = null;
	protected int m_nRandomValueIndex = 0;







	public bool CurveInfo_________;
	public bool m_bEnableCurve = false;
	public NgMath.EaseType m_CurveCurrentEaseType = NgMath.EaseType.easeInOutSine;
	public NgMath.EaseType[] m_CurveEaseTypes = null;
	public float m_fCurveIntervalTime = 2.0f;
	public gEnum.MAPBLOCK_CODE m_CurvePointBlockCode = gEnum.MAPBLOCK_CODE.NONE;
	public float m_CurvePointBlockDist = 1;
	public float m_fCurveCreateItemDist = 0.5f;

	public float m_fCurveWeight = 5.3f;

	protected Vector3 m_CurveStartPos;
	protected Vector3 m_CurveEndPos;
	protected Vector3 m_CurveLastCreatePos;
	protected float m_fCurveLastCreateDist;
	protected float m_fCurveStartTime;
	protected bool m_bStarted = false;


	public bool SubInfo_________;







	public int GetWaveIndex()
	{
		return m_nWaveIndex;
	}


	public bool IsEnable()
	{
		return m_bEnable;
	}


	public bool IsCreateTime()
	{
		if( !m_bEnable ) return false;
		// A max count of zero or less means unlimited; otherwise creation stops once
		// m_nCreatedCount reaches it.
		if( 0 < m_nMaxCreateCount && m_nMaxCreateCount <= m_nCreatedCount ) return false;

		if( IsCurveEvent() )
		{
			if( IsCreatePos() )
			{
				m_nCreatedCount++;
				return true;
			}
			return false;
		}

		if( m_fNextCreateTime < CMGameTimer.GetGameTime() )
		{
			// Example: interval 10 and random 3 at game time 50 put the next spawn between 57 and
			// 63.
			m_fNextCreateTime = CMGameTimer.GetGameTime() + m_fIntervalTime + UnityEngine.Random.Range( -m_fRandomTime, +m_fRandomTime );
			m_nCreatedCount++;
			return true;
		}
		return false;
	}

	public int GetMaxCount()
	{
		return m_nMaxCreateCount;
	}

	public int GetRemainCount()
	{
		// Zero comes back both for unlimited events and for ones that have used up their count.
		if( 0 < m_nMaxCreateCount )
		{
			return m_nMaxCreateCount - m_nCreatedCount;
		}
		return 0;
	}

	public int GetCreatingCount( float fElapsedTime )
	{
		if( m_fIntervalTime <= 0 ) 
		{
			CMLogManager.Error( "invalid value" );
		}
		int nItemMaxCreateCount = m_nMaxCreateCount;
		if( nItemMaxCreateCount <= 0 ) nItemMaxCreateCount = 9999;
		// Estimates how many spawns fit in fElapsedTime, capped at the max count (9999 when
		// unlimited); the 0.1 absorbs float error at exact multiples. Example: interval 10,
		// elapsed 35 and max 3 give (min(35, 30) + 0.1) / 10, so 3.
		int nCreatingCount = (int)( ( Mathf.Min( fElapsedTime, m_fIntervalTime * nItemMaxCreateCount ) + 0.1f ) / m_fIntervalTime );
		return nCreatingCount;
	}


	/// <summary>
	/// Curve events return the point last accepted by IsCreatePos, so IsCreateTime has to be called
	/// first.
	/// </summary>
	public Vector3 GetCreatePos()
	{
		if( IsCurveEvent() )
		{
			return m_CurveLastCreatePos;
		}

		if( m_bStaticPosition )
		{
			return CMMapLayout.GetPosObjectCreateByWorld( GetStaticPosition() );
		}
		return CMMapLayout.GetPosObjectCreateByWorld( _GetCreatePosY() );
	}

	/// <summary>
	/// Chooses a world Y. A fixed line is used when m_nCreatePosIndex is 0 or more. The default
	/// create Y is used when the range is 0. A positive range gives a uniform offset within plus or
	/// minus the range. A negative range keeps results out of a band around zero.
	/// </summary>
	float _GetCreatePosY()
	{
		float fCreatePosY;
		if( m_nCreatePosIndex < 0 )
		{
			if( m_fCreatePosRandomRange == 0 )
			{
				fCreatePosY = CMMapLayout.GetPosObjectCreate( true ).y;
			}
			else
			{
				fCreatePosY = 0;
				if( 0 < m_fCreatePosRandomRange )
				{
					fCreatePosY += Random.Range( -m_fCreatePosRandomRange, +m_fCreatePosRandomRange );
				}
				else
				{
					// Example: a valid height of 6 and a range of -1 give fRange 2; a draw of 1.5
					// becomes 2.5 and -0.5 becomes -1.5, so results lie 1 to 3 from zero on either
					// side.
					float fRange = CMMapLayout.GetValidLinesHeight()/2 + m_fCreatePosRandomRange;	// 上下镜像的管关系上/2
					fCreatePosY += Random.Range( -fRange, +fRange );
					if( 0 < fCreatePosY )
					{
						fCreatePosY -= m_fCreatePosRandomRange;
					}
					else
					{
						fCreatePosY += m_fCreatePosRandomRange;
					}
				}
				
				// Zigzag flips sides on every call, mirroring the value so that consecutive
				// positions alternate. The first call forces a value at or below zero.
				if( m_bRandomRangeZigzag )
				{
					m_bCurrentZigzagUp = !m_bCurrentZigzagUp;	
					if( m_bCurrentZigzagUp ) 
					{
						if( 0 < fCreatePosY ) fCreatePosY *= -1;
					}
					else 
					{
						if( fCreatePosY < 0 ) fCreatePosY *= -1; 
					}
				}
			}
		}
		else
		{
			fCreatePosY = CMMapLayout.GetPosObjectCreate( m_nCreatePosIndex ).y;
		}
		return fCreatePosY;
	}


	public bool IsRandomValue()
	{
		return m_bRandomValue;
	}

	/// <summary>
	/// Cycles through the precomputed values and wraps to the start; CreateRandomValue must have
	/// filled the array first.
	/// </summary>
	public float GetRandomValue()
	{
		if( m_fRandomValues.Length <= m_nRandomValueIndex )
		{
			m_nRandomValueIndex = 0;
		}
		return m_fRandomValues[m_nRandomValueIndex++];
	}

	public void CreateRandomValue()
	{
		m_fRandomValues = new float[m_nMaxRandomValue];
		for( int i=0; i<m_nMaxRandomValue; i++ )
		{
			m_fRandomValues[i] = UnityEngine.Random.Range( 0.0f, 1.0f );
		}
		m_nRandomValueIndex = 0;
	}


	/// <summary>
	/// Precomputes nCreateCount positions with the current rules, so the zigzag and random state
	/// advance here rather than at spawn time.
	/// </summary>
	public void CreateStaticPosition( int nCreateCount )
	{
		m_StaticPositions = new float[nCreateCount];
		for( int i=0; i<nCreateCount; i++ )
		{
			m_StaticPositions[i] = _GetCreatePosY();
		}
		m_nStaticPositionIndex = 0;
	}

	/// <summary>
	/// Consumes the next precomputed position in order, logging an error once the array is used up.
	/// </summary>
	float GetStaticPosition()
	{
		if( m_StaticPositions.Length <= m_nStaticPositionIndex )
		{
			Debug.LogError("더 생성해야 한다");
		}
		return m_StaticPositions[m_nStaticPositionIndex++];
	}


	public bool IsCurveEvent()
	{
		return m_bEnableCurve;
	}


	/// <summary>
	/// Scales segment time with segment length. Example: interval 2, distance 5.3 and weight 5.3
	/// give 2 seconds.
	/// </summary>
	float GetCurveIntervalTime()
	{
		float fDistance = Vector3.Distance( m_CurveStartPos, m_CurveEndPos );
		return m_fCurveIntervalTime * fDistance / m_fCurveWeight;
	}

	/// <summary>
	/// Moves a walker along eased segments between successive static positions. Returns true when
	/// the walker has moved a full item spacing since the last accepted point.
	/// </summary>
	bool IsCreatePos()
	{
		float fMoveRatio = ( CMGameTimer.GetGameTime() - m_fCurveStartTime ) / GetCurveIntervalTime();
		if( !m_bStarted || 1f <= fMoveRatio )
		{
			if( !m_bStarted )
			{
				// The first call seeds both ends at the first static position and zeroes the start
				// Y, so the first segment eases from 0 up to that position's Y.
				m_bStarted = true;
				m_CurveStartPos = m_CurveEndPos = CMMapLayout.GetPosObjectCreateByWorld( GetStaticPosition() ); 
				m_CurveStartPos.y = 0;
				m_CurveLastCreatePos = m_CurveStartPos;
				m_fCurveLastCreateDist = CMGameSystem.inst.GetGameElapsedDistance();
			}
			else
			{
				m_CurveStartPos = m_CurveEndPos;
				m_CurveEndPos = CMMapLayout.GetPosObjectCreateByWorld( GetStaticPosition() ); 

				// An optional block is placed at the event's own position, shifted up by
				// m_CurvePointBlockDist when the new segment rises and down otherwise.
				if( m_CurvePointBlockCode != gEnum.MAPBLOCK_CODE.NONE )
				{
					Vector3 blockCreatePos = transform.position;
					blockCreatePos.y += m_CurvePointBlockDist * ( ( m_CurveStartPos.y < m_CurveEndPos.y ) ? 1 : -1 );
					CMMapSystem.inst.CreateMapBlockObject( blockCreatePos, m_CurvePointBlockCode );
				}
			}
			m_fCurveStartTime = CMGameTimer.GetGameTime();
			// A new ease type is drawn from the list only when m_bCurrentZigzagUp is set or the
			// current type is easeInOutSine.
			if( m_bCurrentZigzagUp || m_CurveCurrentEaseType == NgMath.EaseType.easeInOutSine )
			{
				if( m_CurveEaseTypes != null && 0 < m_CurveEaseTypes.Length )
				{
					m_CurveCurrentEaseType = m_CurveEaseTypes[ Random.Range( 0, m_CurveEaseTypes.Length ) ];
				}
			}
			fMoveRatio = 0f;
		}

		Vector3 curvePos = m_CurveEndPos;
		curvePos.y = NgMath.GetEasingFunction( m_CurveCurrentEaseType )( m_CurveStartPos.y, m_CurveEndPos.y, fMoveRatio );

		// move ahead by back movement
		m_CurveLastCreatePos.x -= CMGameSystem.inst.GetGameElapsedDistance() - m_fCurveLastCreateDist;
		// The last point slides back by the distance travelled since the mark was recorded, then
		// steps at most one spacing toward the curve point. A shorter step means the curve point
		// is too close, so no item is made.
		Vector3 moveLimit = Vector3.MoveTowards( m_CurveLastCreatePos, curvePos, m_fCurveCreateItemDist );
		if( Vector3.Distance( m_CurveLastCreatePos, moveLimit ) < m_fCurveCreateItemDist )
		{
			m_fCurveLastCreateDist = CMGameSystem.inst.GetGameElapsedDistance();
			return false;
		}
		// The x gap still left to the curve point is added to the distance mark, which shrinks the
		// next backward slide by that amount.
		m_fCurveLastCreateDist += curvePos.x - moveLimit.x;
		m_CurveLastCreatePos = moveLimit;
		return true;
	}


	void Awake()
	{
		m_bStarted = false;
	}




	public void InitEvent( int nAddWaveIndex )
	{
		m_nWaveIndex = nAddWaveIndex;
	}

	/// <summary>
	/// Must run before IsCreateTime is polled for timed events; it zeroes the count and puts the
	/// first spawn one jittered interval ahead.
	/// </summary>
	public void StartSchedule()
	{
		m_fNextCreateTime = CMGameTimer.GetGameTime() + m_fIntervalTime + UnityEngine.Random.Range( -m_fRandomTime, +m_fRandomTime );
		m_nCreatedCount = 0;
	}


}
