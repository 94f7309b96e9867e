/*
 * On-screen touch control that turns a touch into a position in -1..1 per axis, a tap count and a
 * click message. Start scales the GUITexture's pixel inset from an 800x480 layout to the screen.
 * It then builds either a touch zone (touch-pad mode) or the centre and bounds for a movable stick
 * texture. Each Update latches one finger inside its area and makes every other NcJoystick drop
 * that finger. It tracks the position and resets when the finger lifts or no touches remain. Dead
 * zone and optional normalisation are applied last; OnGUI draws pressed or released textures.
 */
using UnityEngine;

public class NcJoystick : MonoBehaviour {
	
	private class Boundary {
		public Vector2 m_min = Vector2.zero;
		public Vector2 m_max = Vector2.zero;
	}
	
	/// <summary>
	/// Shared by all instances; filled on the first Update of any instance and filled again after
	/// Disable clears the flag.
	/// </summary>
	static private NcJoystick[] m_NcJoysticks;
	static private bool			m_bEnumeratedJoysticks = false;
	static private float		m_fTapTimeDelta = 0.3f;	// default __ max amount of time between taps
	
	public bool					m_bArrowButton			= false;
	public Texture2D			m_TextureUp;
	public Texture2D			m_TextureDown;
	public Texture2D			m_TextureSeUp;
	public Texture2D			m_TextureSeDown;
	public AudioSource			m_SoundClick;

	public	bool				m_bTouchPad				= true;
	public	bool				m_bAbsTouchPad			= false;

	public	float				m_fResetDirectValue		= 0f;		// 방향값을 이 값 이상의 픽셀 차이만큼 가지고 만들어줌.	m_bAbsTouchPad 가 꺼져 있을때만 의미 있음.
	public  float				m_fAlphaNormal			= 0.25f;
	public  float				m_fAlphaClick			= 0.4f;
	
	public	Rect				m_rectTouchZone;
	/// <summary>
	/// Per axis, absolute positions below this value become 0.
	/// </summary>
	public	Vector2				m_DeadZone				= Vector2.zero;
	public	bool				m_bNormalize			= false;
		
	public	Vector2				m_vPosition;
	public	int					m_nTapCount;

	/// <summary>
	/// -1 means no finger is latched; IsFingerDown reads this.
	/// </summary>
	private int					m_nLastFingerId			= -1;
	/// <summary>
	/// Seconds left in which a new touch counts as a repeat tap; counts down in Update.
	/// </summary>
	private float				m_fTapTimeWindow;
	/// <summary>
	/// Anchor for relative touch-pad movement, set when a finger latches and dragged along by
	/// m_fResetDirectValue.
	/// </summary>
	private Vector2				m_vFingerDownPos;
	public  float				m_fFingerDownTime;

	public	GameObject			m_ScriptObject;
	/// <summary>
	/// Method name sent with SendMessage to m_ScriptObject each time a finger latches in touch-pad
	/// mode.
	/// </summary>
	public	string				m_OnClickButtonFunction	= "OnClickButton";
	
	private	GUITexture			m_guiTexture;
	private Rect				m_DefaultRect;
	
	/// <summary>
	/// Bounds and offsets below are set only in stick mode (m_bTouchPad off).
	/// </summary>
	private Boundary			m_guiBoundary			= new Boundary();
	private Vector2				m_vGuiTouchOffset;
	private Vector2				m_vGuiCenter;
	
	
	//--------------------------------------
	// Disable
	//--------------------------------------
	
	public  void				Disable() {
		NgObject.SetActiveRecursively(this.gameObject, false);
		
		// Clearing the flag makes the next Update of any instance find the joysticks again, so the
		// shared array matches the active objects.
		m_bEnumeratedJoysticks = false;
	}
	
	//--------------------------------------
	// 조이스틱 리셋
	//--------------------------------------
	
	public	void				ResetJoystick() {
		// Restores the screen-scaled default rect, which moves a dragged stick texture back to its
		// centre.
		m_guiTexture.pixelInset = m_DefaultRect;
		m_nLastFingerId			= -1;
		m_vPosition				= Vector2.zero;
		m_vFingerDownPos		= Vector2.zero;
		
		if ( m_bTouchPad ) {
			OnTouchUp();
		}
	}
		
	//--------------------------------------
	// 상태 체크
	//--------------------------------------

	public	bool				IsFingerDown() {
		return ( m_nLastFingerId != -1 );
	}
	
	public	void				LatchedFinger(int fingerId) {
		// Called by another joystick that has just claimed this finger, so this one stops
		// following it.
		if ( m_nLastFingerId == fingerId ) { 
			ResetJoystick();
		}
	}

	//--------------------------------------
	// OnTouchEffect (이펙트 제어)
	//--------------------------------------
	
	void						OnTouchUp() {
		
		if ( m_guiTexture == null ) return;

		// Only the alpha changes; the colour channels are kept.
		m_guiTexture.color = new Color( m_guiTexture.color.r,  m_guiTexture.color.g, m_guiTexture.color.b, m_fAlphaNormal);
	}
	
	void						OnTouchDown() {
		
		if ( m_ScriptObject ) {
			// The message goes out before the sound and the alpha change, and fires on every new
			// latch.
			m_ScriptObject.SendMessage( m_OnClickButtonFunction);
		}

		// The click sound also depends on the player's music option.
		if ( CMApp.playerData.m_bOptionMusic && m_SoundClick != null ) {
			m_SoundClick.Play();
		}
		
		if ( m_guiTexture == null ) return;

		m_guiTexture.color = new Color( m_guiTexture.color.r,  m_guiTexture.color.g, m_guiTexture.color.b, m_fAlphaClick);
	}

	//--------------------------------------
	// OnGui (UI 그리기)
	//--------------------------------------
	
	void						OnGUI() {
		
		if ( m_TextureDown == null || m_TextureUp == null ) { return; }

		Rect rectDraw			= m_DefaultRect;
		// GUI drawing measures y from the top and pixel insets from the bottom. Example: screen
		// height 480, y 40, height 100 gives 340.
		rectDraw.y				= Screen.height - rectDraw.y - rectDraw.height;
		
		if ( m_bArrowButton ) {
			// Arrow mode splits the rect into two halves. Each half shows pressed while taps are
			// counted and x is below 0.5 (left) or above 0.5 (right); exactly 0.5 lights neither.
			rectDraw.width /= 2;
			Graphics.DrawTexture( rectDraw, ( 0 < m_nTapCount && m_vPosition.x < 0.5f ) ? m_TextureDown : m_TextureUp, new Rect( 0, 0, 1f, 1f ), 0, 0, 0, 0, new Color( 0.5f, 0.5f, 0.5f, ( 0 < m_nTapCount && m_vPosition.x < 0.5f ) ? m_fAlphaClick : m_fAlphaNormal ) );
			rectDraw.x += rectDraw.width;
			Graphics.DrawTexture( rectDraw, ( 0 < m_nTapCount && 0.5f < m_vPosition.x ) ? m_TextureSeDown : m_TextureSeUp, new Rect( 0, 0, 1f, 1f ), 0, 0, 0, 0, new Color( 0.5f, 0.5f, 0.5f, ( 0 < m_nTapCount && 0.5f < m_vPosition.x ) ? m_fAlphaClick : m_fAlphaNormal ) );
		} else {
			Graphics.DrawTexture(rectDraw, ( 0 < m_nTapCount ) ? m_TextureDown : m_TextureUp, new Rect( 0, 0, 1f, 1f ), 0, 0, 0, 0, new Color( 0.5f, 0.5f, 0.5f, ( 0 < m_nTapCount ) ? m_fAlphaClick : m_fAlphaNormal ));
		}
	}
	
	//--------------------------------------
	// Start (초기화)
	//--------------------------------------

	void						Start() {
		
		// 초기 위치 값으로 고정
		m_guiTexture			= ((GUITexture)GetComponent(typeof(GUITexture)));
		
		m_DefaultRect			= m_guiTexture.pixelInset ;
		// transform.position is a viewport fraction and is folded into the pixel rect. Example:
		// inset x 100, screen width 1600, position x 0.1 gives 100*2 + 160 = 360.
		m_DefaultRect.x			= m_DefaultRect.x * ( (float)Screen.width / 800) + transform.position.x * Screen.width;
		m_DefaultRect.y			= m_DefaultRect.y * ( (float)Screen.height / 480) + transform.position.y * Screen.height;
		m_DefaultRect.width		*= ( (float)Screen.width / 800);
		m_DefaultRect.height	*= ( (float)Screen.height / 480);
		
		// The position is now part of the inset, so the transform is zeroed to avoid applying it
		// twice.
		transform.position		= Vector3.zero;


		if ( m_bTouchPad ) {
			// The touch zone is taken from the rect only when a texture is assigned; otherwise the
			// inspector value stays.
			if ( m_guiTexture.texture )
				m_rectTouchZone = m_DefaultRect;
			
		} else {

			// Example: default x 200, width 100 gives offset 50, centre 250, and a movement range
			// for the inset x of 150..250.
			m_vGuiTouchOffset.x = m_DefaultRect.width * 0.5f;
			m_vGuiTouchOffset.y = m_DefaultRect.height * 0.5f;

			m_vGuiCenter.x = m_DefaultRect.x + m_vGuiTouchOffset.x;
			m_vGuiCenter.y = m_DefaultRect.y + m_vGuiTouchOffset.y;

			m_guiBoundary.m_min.x = m_DefaultRect.x - m_vGuiTouchOffset.x;
			m_guiBoundary.m_max.x = m_DefaultRect.x + m_vGuiTouchOffset.x;
			m_guiBoundary.m_min.y = m_DefaultRect.y - m_vGuiTouchOffset.y;
			m_guiBoundary.m_max.y = m_DefaultRect.y + m_vGuiTouchOffset.y;
		}
	}
	
	//--------------------------------------
	// Update (조이스틱의 전체 제어)
	//--------------------------------------

	void						Update() {
		
		// Finding the joysticks is deferred to the first Update so that every instance has started
		// by then.
		if ( !m_bEnumeratedJoysticks ) {
			m_NcJoysticks = FindObjectsOfType( typeof( NcJoystick ) ) as NcJoystick[];
			m_bEnumeratedJoysticks = true;
		}
		
		int count = Input.touchCount;
		
		// Once the window runs out the tap count drops to 0, which OnGUI draws as released.
		if (m_fTapTimeWindow > 0) {
			m_fTapTimeWindow -= CMGameTimer.GetEngineDeltaTime();
		} else {
			m_nTapCount = 0;
		}
		
		if( count == 0 ) {
			// With no touches on screen, every instance resets, and touch-pad instances also dim
			// through OnTouchUp.
			ResetJoystick();
			
		} else {
			for(int i = 0; i < count; i++) {
				Touch touch = Input.GetTouch(i);
				// Shifts the touch by half the texture size, so in stick mode the texture's centre
				// follows the finger.
				Vector2 pointPos = touch.position - m_vGuiTouchOffset;
				
				// 조이스틱 활성영역 감지
				bool testForTouch = false;
				if ( m_bTouchPad ) {
					// Touch-pad mode tests the scaled rect; stick mode tests the GUITexture's own
					// hit area.
					if ( m_rectTouchZone.Contains( touch.position) ) {
						testForTouch = true;
					}
					
				} else {
					
					if ( m_guiTexture.HitTest( touch.position ) ) {
						testForTouch = true;
					}
				}
				
				// A touch in the area with a finger other than the latched one takes over, running
				// the latch steps again.
				if ( testForTouch ) {
					// 터치 초기화
					if ( m_nLastFingerId == -1 || m_nLastFingerId != touch.fingerId ) {
						
						// Only touch-pad mode sends the click, sets the anchor and records the
						// time; stick mode just latches.
						if ( m_bTouchPad ) {
							OnTouchDown();
							
							m_nLastFingerId		= touch.fingerId;
							m_vFingerDownPos	= touch.position;
							m_fFingerDownTime	= CMGameTimer.GetEngineTime();
						}
						
						m_nLastFingerId = touch.fingerId;
						
						// TapCount
						if ( m_fTapTimeWindow > 0 ) {
							m_nTapCount++;
						} else {
							m_nTapCount = 1;
							m_fTapTimeWindow = m_fTapTimeDelta;
						}
						
						// Other joysticks release this finger, so it drives only the one that
						// latched it last.
						foreach( NcJoystick joystick in m_NcJoysticks ) {
							if ( joystick != this) {
								joystick.LatchedFinger( touch.fingerId );
							}
						}											
					}
				}
				
				// 조이스틱 좌표값 계산
				if ( m_nLastFingerId == touch.fingerId ) {
					
					// The platform's own tap count wins when it is higher.
					if ( touch.tapCount > m_nTapCount ) {
						m_nTapCount = touch.tapCount;
					}

					if ( m_bTouchPad ) {
						if ( m_bAbsTouchPad ) {
							// Absolute mode maps the zone edges to -1 and 1. Example: zone x 0,
							// width 200, touch x 150 gives 150/100 - 1 = 0.5.
							m_vPosition.x = Mathf.Clamp( (touch.position.x - m_rectTouchZone.x) / (m_rectTouchZone.width / 2) - 1.0f, -1.0f, 1.0f );
							m_vPosition.y = Mathf.Clamp( (touch.position.y - m_rectTouchZone.y) / (m_rectTouchZone.height / 2) - 1.0f, -1.0f, 1.0f );

						} else {

							// Relative mode reaches full deflection at half the zone's size from
							// the anchor. Example: width 200, finger 50 right of anchor gives 0.5.
							m_vPosition.x = Mathf.Clamp( (touch.position.x - m_vFingerDownPos.x) / (m_rectTouchZone.width / 2), -1.0f, 1.0f );
							m_vPosition.y = Mathf.Clamp( (touch.position.y - m_vFingerDownPos.y) / (m_rectTouchZone.height / 2), -1.0f, 1.0f );
							
							if ( 0 < m_fResetDirectValue ) {
								float ftemp	= touch.position.x - m_vFingerDownPos.x;
								if ( m_fResetDirectValue < Mathf.Abs( ftemp ) ) {
									// The anchor trails the finger by at most m_fResetDirectValue.
									// Example: value 30, finger 50 right, anchor moves to 30
									// behind the finger. This frame still reports 50; later frames
									// measure from the new anchor, so reversing takes only 30
									// pixels.
									m_vFingerDownPos.x = touch.position.x + ((0 < ftemp) ? -m_fResetDirectValue : m_fResetDirectValue);
								}
								
								ftemp		= touch.position.y - m_vFingerDownPos.y;
								if ( m_fResetDirectValue < Mathf.Abs( ftemp ) ) {
									m_vFingerDownPos.y = touch.position.y + ((0 < ftemp) ? -m_fResetDirectValue : m_fResetDirectValue);
								}
							}
						}
						
					} else {
						// 조이스틱 텍스쳐 이동
						Rect position = this.m_guiTexture.pixelInset;
						// The inset is clamped so the texture moves at most half its size from its
						// default spot.
						position.x = Mathf.Clamp( pointPos.x, m_guiBoundary.m_min.x, m_guiBoundary.m_max.x );
						position.y = Mathf.Clamp( pointPos.y, m_guiBoundary.m_min.y, m_guiBoundary.m_max.y );
						m_guiTexture.pixelInset = position;
					}
					
					// 리셋
					if( touch.phase == TouchPhase.Ended || touch.phase == TouchPhase.Canceled ) {
						ResetJoystick();
					}
				}	
			}
		}
		
		// 조이스틱 이동 좌표 값
		if ( !m_bTouchPad ) {
			// Example: offset 50, centre 250. An inset x of 200 gives (200+50-250)/50 = 0; 250
			// gives 1; 150 gives -1.
			m_vPosition.x = (m_guiTexture.pixelInset.x + m_vGuiTouchOffset.x - m_vGuiCenter.x) / m_vGuiTouchOffset.x;
			m_vPosition.y = (m_guiTexture.pixelInset.y + m_vGuiTouchOffset.y - m_vGuiCenter.y) / m_vGuiTouchOffset.y;
		}
		
		float fTemp = Mathf.Abs( m_vPosition.x );
		float fTest = Mathf.Abs( m_vPosition.y );
		
		// 데드존 보정
		if ( fTemp < m_DeadZone.x ) {
			m_vPosition.x	= 0 ;
		} else if ( m_bNormalize ) {
			m_vPosition.x	= Mathf.Sign( m_vPosition.x ) * ( fTemp - m_DeadZone.x ) / ( 1.0f - m_DeadZone.x );
		}
		
		// 데드존 보정
		if ( fTest < m_DeadZone.y ) {
			m_vPosition.y	= 0;
		} else if ( m_bNormalize ) {
			m_vPosition.y	= Mathf.Sign( m_vPosition.y ) * ( fTest - m_DeadZone.y ) / ( 1.0f - m_DeadZone.y );
		}
	}
}
