/*
 * Shows an integer as a row of digit sprites after a plus sprite, in coin or plain font, and
 * centres the row by shifting its root; SetNumber then restarts the curve animation on the same
 * object.
 */
using UnityEngine;

public class CMMsgNumber : MonoBehaviour
{
	//-------------------------------------------------
	// @!constant variable.
	protected const int				MAX_NUMBER		= 6;


	//-------------------------------------------------
	// @!member variable for ngui component.
	public GameObject				m_BaseRoot;
	public NcSpriteTexture			m_Plus;
	public NcSpriteTexture[]		m_NumObjs;
	protected NcCurveAnimation		m_CurveAnimation;


	//-------------------------------------------------
	// @!interface function.
	public void SetNumber( int nNumber, bool bCoinFont )
	{
				int		nImageTypeIndex			= ( bCoinFont ) ? 15 : 16;
				string	szTempBuffer			= nNumber.ToString();
				
				m_Plus.SetSpriteFactoryIndex( nImageTypeIndex + 2, 0, true );
				for( int j = 0; j < szTempBuffer.Length; j++ )
				{
						// Digits beyond the number of sprite slots are skipped rather than shown.
						if( m_NumObjs.Length <= j )	continue;
					
						NgObject.SetActiveRecursively( m_NumObjs[ j ].gameObject, true );
						m_NumObjs[ j ].SetSpriteFactoryIndex( nImageTypeIndex, int.Parse( szTempBuffer.Substring(j, 1 ) ), true );
				}
				
				float fDiffWidth		= m_NumObjs[ 2 ].transform.position.x - m_NumObjs[ 1 ].transform.position.x;
				Vector3 vPos			= m_BaseRoot.transform.localPosition;
				// Digit spacing is measured from slots 1 and 2, and the root moves left by half
				// the width of (digit count plus one) slots; for example, 3 digits at spacing 10
				// gives x = -20.
				vPos.x					= fDiffWidth * (szTempBuffer.Length+1)  * -0.5f;
				m_BaseRoot.transform.localPosition	= vPos;
				
				for( int j = szTempBuffer.Length; j < MAX_NUMBER; j++ )
				{
						NgObject.SetActiveRecursively( m_NumObjs[ j ].gameObject, false );
				}
				
				NcCurveAnimation		kCurve	= gameObject.GetComponent< NcCurveAnimation >(); 
				kCurve.ResetAnimation();
	}
	

    //-------------------------------------------------
    // @!Awake
    void Awake()
    {     
        m_CurveAnimation		= GetComponent< NcCurveAnimation >();
    }

}
