/*
 * Shows a combo counter as up to three digit sprites and a combo sprite, all drawn from one style
 * row picked by how high the count is. On counts ending in 9 it also shows a level sprite and
 * plays a matching voice clip through the shared audio manager. SetComboMessage does all the work,
 * and Awake only caches the curve animation.
 */
using UnityEngine;
public class CMMsgCombo : MonoBehaviour
{
		public NcSpriteTexture			m_Num0;
		public NcSpriteTexture			m_Num1;
		public NcSpriteTexture			m_Num2;
		public NcSpriteTexture			m_Combo;
		public NcSpriteTexture			m_Level;

		public float					m_fLevelVoiceVolume;
		public AudioClip[]				m_LevelVoiceClips;

		protected NcCurveAnimation		m_CurveAnimation;
	
		//---------------------------------------------------------------------------------------------------
		// @!인터페이스 함수.
		public void SetComboMessage( int nComboCount )
		{
				int		nSpriteIndex		= 7;
				int		nImageTypeCount		= 5;
				// The style row rises by one every 20 combos and is capped at 4; for example, 59
				// gives 59/20+1 = 3.
				int		nLevelVoiceState	= Mathf.Min( nImageTypeCount, (nComboCount / 20) + 1 );

				int		n100				= nComboCount / 100;
				int		n10					= (nComboCount / 10) % 10;
				int		n1					= nComboCount % 10;

				//---
				if( nImageTypeCount <= nLevelVoiceState )	{ nLevelVoiceState = nImageTypeCount - 1; }


				//---
				if( n1 == 9 )
				{
						m_Level.gameObject.SetActive( true );
						// At row 4 (a count of 80 and up) the level sprite is made visible, but
						// neither its image nor the voice is changed.
						if( nLevelVoiceState < nImageTypeCount - 1 )
						{
								m_Level			.SetSpriteFactoryIndex( nLevelVoiceState +  nSpriteIndex * 2 - 1, 0, true );
								NsSharedManager.inst.PlaySharedAudioSource( true, m_LevelVoiceClips[ nLevelVoiceState ], 128, false, m_fLevelVoiceVolume, 1.0f );
						}
				}
				else
				{
						m_Level.gameObject.SetActive( false );
				}


				//---
				if( 0 != n100 )	{ m_Num0.gameObject.SetActive( true ); m_Num0.SetSpriteFactoryIndex( nLevelVoiceState, n100, true ); }
				else			{ m_Num0.gameObject.SetActive( false ); }

				if( 0 != n10 || 0 != n100 )	{ m_Num1.gameObject.SetActive( true ); m_Num1.SetSpriteFactoryIndex( nLevelVoiceState, n10, true ); }
				else						{ m_Num1.gameObject.SetActive( false ); }

				m_Num2		.SetSpriteFactoryIndex( nLevelVoiceState, n1, true );
				m_Combo		.SetSpriteFactoryIndex( nLevelVoiceState + nSpriteIndex, 0, true );
		}
	
	
		//---------------------------------------------------------------------------------------------------
		// @!Awake
		void Awake()
		{		
				m_CurveAnimation = GetComponent< NcCurveAnimation >();
		}
		
		
}
