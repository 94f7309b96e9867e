/*
 * Shows a progress bar as a front sprite over a back sprite, blue or not, with the front cut to
 * the given rate, and restarts the object's curve animation each time the value is set.
 */
using UnityEngine;

public class CMMsgProgress : MonoBehaviour
{
	public GameObject			m_BaseRoot;
	public NcSpriteTexture		m_FrontSprite;
	public NcSpriteTexture		m_BackSprite;
	protected NcCurveAnimation	m_CurveAnimation;

	
	//---------------------------------------------------------------------------------------------------
	// @!public function.
	public void SetProgress( float fProgressValue, bool bBlueTexture )
	{
			int		nImageIndex		= (bBlueTexture) ? 21 : 19;
		
			m_FrontSprite.SetSpriteFactoryIndex( nImageIndex, 0, true );
			// The back image always sits one index after the front image.
			m_BackSprite.SetSpriteFactoryIndex( nImageIndex + 1, 0, true );
			
			m_FrontSprite.SetShowRate( fProgressValue );
			
			NcCurveAnimation		kCurve	= gameObject.GetComponent< NcCurveAnimation >(); 
			kCurve.ResetAnimation();
	}

	//---------------------------------------------------------------------------------------------------
	// @!Awake
	void Awake()
	{
			m_CurveAnimation		= GetComponent< NcCurveAnimation >();
	}
}
