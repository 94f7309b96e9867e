/*
 * Reads keyboard, mouse and on-screen joystick input and turns it into button checks, a per-frame
 * target position for a flying character, a tower start/drop/gesture flow, and camera pan and
 * zoom. Update first advances the tower state machine through UpdateInputState, then handles
 * gesture strokes, bomb taps, drag panning and the Space key. GetInputMoveSky works in a
 * normalized "one" space where each axis spans -1..1 over the move rectangle (half-size 6.5 by 3.4
 * world units), and keeps m_VirtualPos and m_OldPos between frames. Zoom flows from
 * SetPlayZoomRate through SetZoomRate to MoveCameraPos, which moves the look-at object and pushes
 * spring bounds to the camera components. The static inst is assigned in the constructor so other
 * code can reach the component.
 */
using System;
using UnityEngine;

public class CMInputGesture : MonoBehaviour
{
	#region EXPORT FIELD

	/// <summary>
	/// Half-extents of the move rectangle in world units; dividing a world position by them gives
	/// one-space, e.g. world (3.25, 1.7) becomes (0.5, 0.5).
	/// </summary>
	protected const float			m_fScreenMoveHalfWidth = 6.5f;
	protected const float			m_fScreenMoveHalfHeight = 3.4f;

	public GameObject				m_TestButtonGroup;
	public INPUT_TYPE				m_InputType;
	public float					m_fScreenMoveSpeedRate = 1f;
	public bool						m_bScreenSmoothMove;
	public bool						m_bVirtualPos;
	public Transform				m_ScreenMovePos;
	public SmoothFollowSide			m_ScreenSmoothFollow;
	/// <summary>
	/// Engine time of the last press/release flip in SCREEN_UPDOWN mode; the time elapsed since
	/// then is the input to the speed curve.
	/// </summary>
	protected float					m_fScreenUndownTime;
	/// <summary>
	/// True while an area is held in SCREEN_UPDOWN mode; it starts true, so the first release
	/// records a flip time.
	/// </summary>
	protected bool					m_bScreenUpdownState = true;
	public float					m_fInputKeySpeed = 2f;
	public bool						m_bControlLockX;
	public bool						m_bControlLockLine;
	public GameObject				m_TowerStart;
	public GameObject				m_TowerDown;
	public NcJoystick				m_ncJoyFire;
	public NcJoystick				m_ncJoyJump;
	public NcJoystick				m_ncJoyAppear;
	public NcJoystick				m_ncJoyMoveWingz;
	public NcJoystick				m_ncJoyMoveSky;

	public bool						m_bTouchBomb;

	protected GameObject			m_GestureEffect = null;
	protected GameObject			m_GestureCollision = null;
	public GameObject				m_GestureEffectPrefab = null;
	public GameObject				m_GestureCollisionPrefab = null;
	public float					m_fGestureDestroyTime = 0.5f;

	public GameObject				m_CameraLockAt;
	/// <summary>
	/// World rect the camera shows, rebuilt by every MoveCameraPos call; OnClickTowerStart tests
	/// the player position against it.
	/// </summary>
	protected Rect					m_CurrentWorldRect;
	public bool						m_bMoveZoomCamera = true;
	public float					m_fMinZoomRate = 0.3f;
	/// <summary>
	/// Zoom rate, where 1 maps to the full half screen height in SetZoomRate and 0 to
	/// m_fMinZoomRate of it; IsInputMoveWingz treats 1 as "not zoomed yet".
	/// </summary>
	public float					m_fCurrentZoomRate = 1f;
	protected bool					m_bStartedMoveCamera;
	protected Vector3				m_StartMoveCameraPos;
	public float					m_fScaleMoveCamera = 8f;

	/// <summary>
	/// Fractions of screen height; a pointer above top or below bottom makes Update skip all
	/// pointer and key handling for that frame.
	/// </summary>
	public float					m_fUiTop = 1f;
	public float					m_fUiBottom = 0.0f;

	/// <summary>
	/// Target position in one-space carried across frames by GetInputMoveSky; m_OldPos holds the
	/// previous frame's sampled input in the same space.
	/// </summary>
	protected Vector2				m_VirtualPos;
	protected Vector2				m_OldPos;


	protected INPUT_STATE			m_InputState = INPUT_STATE.NONE;

	/// <summary>
	/// Set on the first area press in SCREEN_UPDOWN mode and never cleared here; from then on the
	/// accumulated speed drives vertical motion.
	/// </summary>
	protected bool					m_bStartUpDown = false;
	protected float					m_fUpDownAccumSpeed = 0f;
	public float					m_fUpDownMaxSpeed = 2f;

	public static CMInputGesture	inst = null;

	#endregion

	#region PRIVATE METHOD

	/// <summary>
	/// Each construction overwrites inst, so it refers to the most recently constructed instance.
	/// </summary>
	private CMInputGesture()
	{
		inst = this;
	}

	#endregion

	#region INPUT

	/// <summary>
	/// True while Z is held or the fire joystick reports a tap count above zero; jump and appear
	/// below follow the same pattern with X and C.
	/// </summary>
	public bool IsInputAttack()
	{
		return (Input.GetKey(KeyCode.Z) ||
			(0 < m_ncJoyFire.m_nTapCount));
	}

	public bool IsInputJump()
	{
		return (Input.GetKey(KeyCode.X) ||
			(0 < m_ncJoyJump.m_nTapCount));
	}

	public bool IsInputAppear()
	{
		return (Input.GetKey(KeyCode.C) ||
			(0 < m_ncJoyAppear.m_nTapCount));
	}

	public bool IsInputArrow()
	{
		return (IsInputLeft() || IsInputRight() ||
			IsInputUp() || IsInputDown());
	}

	public bool IsInputLeft()
	{
		// A centred stick (x == 0) counts as neither left nor right.
		return (Input.GetKey(KeyCode.LeftArrow) || m_ncJoyMoveWingz.m_vPosition.x < 0);
	}

	public bool IsInputRight()
	{
		return (Input.GetKey(KeyCode.RightArrow) || 0 < m_ncJoyMoveWingz.m_vPosition.x);
	}

	public bool IsInputArea()
	{
		return (IsInputLeftArea() || IsInputRightArea());
	}

	public bool IsInputLeftArea()
	{
		// The left button must be held without the right button. Screen.width / 2 is integer
		// division, and both comparisons are strict, so a pointer exactly on the middle column
		// counts for neither area.
		return (Input.GetKey(KeyCode.LeftArrow) ||
			Input.GetMouseButton(0) && !Input.GetMouseButton(1) && Input.mousePosition.x < Screen.width / 2);
	}

	public bool IsInputRightArea()
	{
		return (Input.GetKey(KeyCode.RightArrow) ||
			Input.GetMouseButton(0) && !Input.GetMouseButton(1) && Screen.width / 2 < Input.mousePosition.x);
	}

	public bool IsInputUp()
	{
		return (Input.GetKey(KeyCode.UpArrow));
	}

	public bool IsInputDown()
	{
		return (Input.GetKey(KeyCode.DownArrow));
	}

	public bool IsInputMoveWingz()
	{
		// Side effect: at full zoom during WAVE_START, the first left or right input zooms onto
		// the player with value 6; the return value is still just left-or-right.
		if (m_fCurrentZoomRate == 1f &&
			CMGameSystem.inst.m_StageState == CMGameSystem.STAGE_STATE_TYPE.WAVE_START)
		{
			if (IsInputLeft() || IsInputRight())
			{
				CMInputGesture.inst.SetPlayZoomRate(true, 6f, true);
			}
		}
		return (IsInputLeft() || IsInputRight());
	}

	#endregion

	#region MOVE SKY

	/// <summary>
	/// The screen point is converted to world space through NgLayout with a zero origin, then
	/// scaled into one-space.
	/// </summary>
	Vector2 GetScreenToOneInMoveRect(Vector2 screenPos)
	{
		Vector2 worldPos = NgLayout.GetScreenToWorld(Vector3.zero, screenPos);
		worldPos.x /= m_fScreenMoveHalfWidth;
		worldPos.y /= m_fScreenMoveHalfHeight;
		return worldPos;
	}

	Vector2 GetWorldToOneInMoveRect(Vector2 worldPos)
	{
		worldPos.x /= m_fScreenMoveHalfWidth;
		worldPos.y /= m_fScreenMoveHalfHeight;
		return worldPos;
	}

	Vector2 GetOneToWorldInMoveRect(Vector2 onePos)
	{
		onePos.x *= m_fScreenMoveHalfWidth;
		onePos.y *= m_fScreenMoveHalfHeight;
		return onePos;
	}

	/// <summary>
	/// Aligns m_VirtualPos with the character so the next movement starts from where it is, and
	/// snaps both smooth-follow objects there so they do not glide in from an old position.
	/// </summary>
	public void SetInputMoveSky(CMCharObject controlChar)
	{
		if (controlChar == null)
			return;

		Vector2 outgoingPos = controlChar.transform.position;
		m_VirtualPos = GetWorldToOneInMoveRect(outgoingPos);
		if (m_bScreenSmoothMove && m_ScreenMovePos)
		{
			m_ScreenMovePos.position = outgoingPos;
			m_ScreenSmoothFollow.transform.position = outgoingPos;
		}
	}

	/// <summary>
	/// Returns a world target position, or Vector3.zero when there is nothing to apply. Input is
	/// read only while the player exists and is LIVE. In the two area modes with no live player, vt
	/// stays zero, so the code after the switch resets m_VirtualPos and m_OldPos to the centre.
	/// </summary>
	public Vector3 GetInputMoveSky()
	{
		Vector3 vt = Vector3.zero;
		bool bFigurePos = false;

		if (CMMapSystem.inst.GetPlayerObject() != null &&
			CMMapSystem.inst.GetPlayerObject().GetObjectState() == CMObjectFsm.OBJECT_STATE.LIVE)
		{
			switch (m_InputType)
			{
				case INPUT_TYPE.SCREEN_PAD:

					// On press, the start point is recorded and the virtual position is reset to
					// the player's position, so a drag is measured from the character.
					if (Input.GetMouseButtonDown(0))
					{
						m_OldPos = GetScreenToOneInMoveRect(Input.mousePosition);
						if (CMMapSystem.inst.GetPlayerObject())
						{
							m_VirtualPos = GetWorldToOneInMoveRect(CMMapSystem.inst.GetPlayerObject().transform.position);
						}
					}

					if (Input.GetMouseButton(0))
					{
						vt = GetScreenToOneInMoveRect(Input.mousePosition);
					}

					break;

				case INPUT_TYPE.JOY_PAD:

					vt = m_ncJoyMoveSky.m_vPosition;

					break;
				case INPUT_TYPE.SCREEN_LEFTRIGHT:

					if (IsInputArea())
					{
						bFigurePos = true;

						// vt is still zero at this point, so the step starts from m_VirtualPos.
						if (vt == Vector3.zero)
						{
							vt = m_VirtualPos;
						}

						// The left half moves down and the right half moves up, by delta time ×
						// m_fInputKeySpeed; with delta 0.02 and speed 2 that is 0.04 in one-space,
						// or 0.136 world units. Holding both arrow keys cancels out.
						if (IsInputLeftArea())
						{
							vt.y -= CMGameTimer.GetEngineDeltaTime() * m_fInputKeySpeed;
						}
						if (IsInputRightArea())
						{
							vt.y += CMGameTimer.GetEngineDeltaTime() * m_fInputKeySpeed;
						}
					}

					break;

				case INPUT_TYPE.SCREEN_UPDOWN:

					bFigurePos = true;
					if (vt == Vector3.zero)
					{
						vt = m_VirtualPos;
					}

					// Each flip between pressed and released restarts the curve timer, so the
					// curve is sampled by the time since the last change.
					if (IsInputLeftArea() || IsInputRightArea())
					{
						m_bStartUpDown = true;
						if (!m_bScreenUpdownState)
						{
							m_bScreenUpdownState = true;
							m_fScreenUndownTime = CMGameTimer.GetEngineTime();
						}
					}
					else
					{
						if (m_bScreenUpdownState)
						{
							m_bScreenUpdownState = false;
							m_fScreenUndownTime = CMGameTimer.GetEngineTime();
						}
					}

					// Speed grows while held and shrinks after release, by m_fInputKeySpeed ×
					// curve sample, clamped to ±m_fUpDownMaxSpeed; with speed 2 and a sample of
					// 0.5, a held area adds 1 per frame and reaches the cap of 2 after two frames.
					if (m_bStartUpDown)
					{
						float fCurveRate = CMPrefabManager.inst.GetCurveEvaluate("sky_curve", "PLAYER_UPDOWN",
							Mathf.Abs(CMGameTimer.GetEngineTime() - m_fScreenUndownTime));
						m_fUpDownAccumSpeed += m_fInputKeySpeed * fCurveRate * (m_bScreenUpdownState ? 1 : -1);
						if (0f < m_fUpDownAccumSpeed)
						{
							m_fUpDownAccumSpeed = Mathf.Min(m_fUpDownAccumSpeed, m_fUpDownMaxSpeed);
						}
						else
						{
							m_fUpDownAccumSpeed = Mathf.Max(m_fUpDownAccumSpeed, -m_fUpDownMaxSpeed);
						}

						vt.y += CMGameTimer.GetEngineDeltaTime() * m_fUpDownAccumSpeed;
					}

					break;
			}
		}

		// Joystick output is clamped to -1..1 and then mapped with the half-width on both axes: x
		// spans -7.8..1.3 and y spans -5.55..3.55. A zero stick falls through to return zero.
		if (m_InputType == INPUT_TYPE.JOY_PAD)
		{
			if (vt != Vector3.zero)
			{
				vt.x = Mathf.Clamp(vt.x, -1f, 1f);
				vt.y = Mathf.Clamp(vt.y, -1f, 1f);
				m_OldPos = vt;

				vt.x = (vt.x * (m_fScreenMoveHalfWidth * 0.7f)) - m_fScreenMoveHalfWidth / 2f;
				vt.y = (vt.y * (m_fScreenMoveHalfWidth * 0.7f)) - 1f;
				return vt;
			}
		}
		else
		{
			// The area modes always return here: the clamped value becomes both the virtual and
			// old position, then it is scaled to world, e.g. (0, 0.5) becomes (0, 1.7).
			if (m_InputType == INPUT_TYPE.SCREEN_UPDOWN ||
				 m_InputType == INPUT_TYPE.SCREEN_LEFTRIGHT)
			{
				vt.x = Mathf.Clamp(vt.x, -1f, 1f);
				vt.y = Mathf.Clamp(vt.y, -1f, 1f);
				m_VirtualPos = m_OldPos = vt;

				vt.x *= m_fScreenMoveHalfWidth;
				vt.y *= m_fScreenMoveHalfHeight;
				return vt;
			}
			else if (m_InputType == INPUT_TYPE.SCREEN_PAD)
			{
				if (vt != Vector3.zero)
				{
					// The first frame of a drag activates the follow target and enables the
					// follower.
					if (m_bScreenSmoothMove && m_ScreenMovePos && !m_ScreenSmoothFollow.enabled)
					{
						NgObject.SetActiveRecursively(m_ScreenMovePos.gameObject, true);
						m_ScreenSmoothFollow.enabled = true;
					}

					// Relative mode: the target moves by the input change since last frame ×
					// m_fScreenMoveSpeedRate, e.g. old x 0.1, new 0.3, rate 1 gives +0.2. It is
					// not clamped in one-space; the world clamp below bounds it.
					if (m_bVirtualPos)
					{
						m_VirtualPos = m_VirtualPos + ((Vector2)vt - m_OldPos) * m_fScreenMoveSpeedRate;
					}
					else
					{
						vt.x = Mathf.Clamp(vt.x, -1f, 1f);
						vt.y = Mathf.Clamp(vt.y, -1f, 1f);
						// bFigurePos is only set by the area modes, so in this branch the absolute
						// target is always shifted right by 0.24, which is 1.56 world units.
						if (m_InputType == INPUT_TYPE.SCREEN_PAD && !bFigurePos)
						{
							vt.x += 0.24f;
						}

						m_VirtualPos = vt;
					}

					m_OldPos = vt;
					vt = m_VirtualPos;
					vt.x *= m_fScreenMoveHalfWidth;
					vt.y *= m_fScreenMoveHalfHeight;

					// Lock X replaces the horizontal target with the player appear position from
					// the map layout.
					if (m_bControlLockX)
					{
						vt.x = CMMapLayout.GetPosPlayerAppear(false).x;
					}
					// Snaps y to the first valid line, in index order, whose y + 0.5 is above the
					// target; if no line qualifies, it snaps to the last line.
					if (m_bControlLockLine)
					{
						for (int iLineLoop = 0; iLineLoop <= CMMapLayout.GetValidLineCount(); iLineLoop++)
						{
							if (iLineLoop == CMMapLayout.GetValidLineCount())
							{
								vt.y = CMMapLayout.GetValidLineWorldPos(iLineLoop - 1, 0f).y;
								break;
							}
							else if (vt.y < CMMapLayout.GetValidLineWorldPos(iLineLoop, 0f).y + 0.5f)
							{
								vt.y = CMMapLayout.GetValidLineWorldPos(iLineLoop, 0f).y;
								break;
							}
						}
					}

					// With smooth move, the target is written to m_ScreenMovePos and the
					// follower's current position is returned, so the character trails the finger
					// within the clamped rectangle.
					if (m_bScreenSmoothMove && m_ScreenMovePos)
					{
						m_ScreenMovePos.position = vt;
						Vector3 outgoingPos = m_ScreenSmoothFollow.transform.position;
						outgoingPos.x = Mathf.Clamp(outgoingPos.x, -m_fScreenMoveHalfWidth, m_fScreenMoveHalfWidth);
						outgoingPos.y = Mathf.Clamp(outgoingPos.y, -m_fScreenMoveHalfHeight, m_fScreenMoveHalfHeight);
						return outgoingPos;
					}
					else
					{
						vt.x = Mathf.Clamp(vt.x, -m_fScreenMoveHalfWidth, m_fScreenMoveHalfWidth);
						vt.y = Mathf.Clamp(vt.y, -m_fScreenMoveHalfHeight, m_fScreenMoveHalfHeight);
						return vt;
					}
				}
				else
				{
					// With no input, the follow target is hidden and the follower disabled, so the
					// next press re-enables them through the branch above.
					if (m_bScreenSmoothMove && m_ScreenMovePos && m_ScreenSmoothFollow)
					{
						NgObject.SetActiveRecursively(m_ScreenMovePos.gameObject, false);
						m_ScreenSmoothFollow.enabled = false;
					}
				}
			}
		}

		return Vector3.zero;
	}

	#endregion

	#region GESTURE

	/// <summary>
	/// Stages of the tower flow driven by UpdateInputState and the click handlers.
	/// </summary>
	protected enum INPUT_STATE
	{
		NONE,
		TOWER_START,
		TOWER_DOWN,
		TOWER_GESTURE,
	}

	/// <summary>
	/// Both tower buttons stay hidden until the state machine shows them.
	/// </summary>
	void Start()
	{
		NgObject.SetActiveRecursively(m_TowerStart, false);
		NgObject.SetActiveRecursively(m_TowerDown, false);
	}

	/// <summary>
	/// NONE goes to TOWER_START when not in sky mode and the player is READY. TOWER_START goes to
	/// TOWER_DOWN once the player flies. TOWER_GESTURE returns to NONE when the player is gone or
	/// READY again. Only OnClickTowerDown moves TOWER_DOWN on. The checks are sequential, so two
	/// steps can happen in one frame.
	/// </summary>
	void UpdateInputState()
	{
		if (m_InputState == INPUT_STATE.NONE &&
			!CMGameSystem.IsGameSky() &&
			CMMapSystem.inst.GetPlayerObject() != null &&
			CMMapSystem.inst.GetPlayerObject().GetObjectState() == CMObjectFsm.OBJECT_STATE.READY)
		{
			OnInputStateStart();
		}

		if (m_InputState == INPUT_STATE.TOWER_START)
		{
			CMCharObject controlChar = CMMapSystem.inst.GetPlayerObject();
			if (!CMGameSystem.IsGameSky() &&
				controlChar != null &&
				controlChar.IsMoveFly())
			{
				OnInputStateDown();
			}
		}
		if (m_InputState == INPUT_STATE.TOWER_GESTURE)
		{
			CMCharObject controlChar = CMMapSystem.inst.GetPlayerObject();
			if (controlChar == null ||
				controlChar.GetObjectState() == CMObjectFsm.OBJECT_STATE.READY)
			{
				OnInputStateNone();
			}
		}
	}

	void Update()
	{
		// Multi-touch ends any stroke and drag pan and skips the rest of the frame.
		if (1 < Input.touchCount)
		{
			DestroyGestureCollision();
			m_bStartedMoveCamera = false;
			return;
		}

		UpdateInputState();

		// This early return also skips the Space key handling at the end of the method.
		if (Screen.height * m_fUiTop < Input.mousePosition.y || Input.mousePosition.y < Screen.height * m_fUiBottom)
			return;

		if (m_InputState == INPUT_STATE.TOWER_GESTURE)
		{
			// Press starts a stroke, and hold and release stretch it to the pointer; release does
			// not end it, and it lasts until a tower hit, a landing or the next press.
			if (Input.GetMouseButtonDown(0))
			{
				CreateGestureCollision(GetTouchPosition());
			}

			if (Input.GetMouseButton(0) && m_GestureCollision != null)
			{
				UpdateGestureCollision(GetTouchPosition());
			}

			if (Input.GetMouseButtonUp(0) && m_GestureCollision != null)
			{
				UpdateGestureCollision(GetTouchPosition());
			}
		}
		else if (m_bTouchBomb && Input.GetMouseButtonUp(0))
		{
			// Spawns a bomb at depth -1 under the pointer, draws the bomb texture there and
			// damages enemies within radius 3.
			Vector3 vt = CMInputGesture.inst.GetTouchPosition(-1f);
			CMMapSystem.inst.CreateObject(
				CMMapRenderer.inst.m_BombPrefab, vt);

			CMMapRenderer.inst.DrawBomb(CMInputGesture.inst.GetTouchPosition(),
				CMMapRenderer.inst.m_BombTexture,
				new Rect(0f, 0f, CMMapRenderer.inst.m_BombTexture.width, CMMapRenderer.inst.m_BombTexture.height));
			CMMapSystem.inst.SendRangeDamage(gEnum.OBJECT_TYPE.CHAR_ENEMY,
				inst.GetTouchPosition(), 3f);
		}

		if (m_bMoveZoomCamera)
		{
			if (m_InputState != INPUT_STATE.TOWER_GESTURE)
			{
				if (Input.GetMouseButtonDown(0))
				{
					m_StartMoveCameraPos = GetTouchPosition();
					m_bStartedMoveCamera = true;
				}
				if (m_bStartedMoveCamera)
				{
					if (Input.GetMouseButton(0) || Input.GetMouseButtonUp(0))
					{
						// Panning starts only after the pointer is more than 2 world units from
						// the anchor; the camera then moves by (anchor - pointer) × 8 and the
						// anchor resets, so a 2.5-unit drag to the left moves it 20 units right.
						if (2f < Vector3.Distance(m_StartMoveCameraPos,
							GetTouchPosition()))
						{
							MoveCameraPos((m_StartMoveCameraPos - GetTouchPosition()) * m_fScaleMoveCamera,
								0, true);
							m_StartMoveCameraPos = GetTouchPosition();
						}
					}
					else
					{
						m_bStartedMoveCamera = false;
					}
				}
			}
        }

		// OnClickTowerStart does not change the state, so only one handler runs per press.
		if (Input.GetKeyDown(KeyCode.Space))
		{
			if (m_InputState == INPUT_STATE.TOWER_START)
			{
				OnClickTowerStart();
			}
			if (m_InputState == INPUT_STATE.TOWER_DOWN)
			{
				OnClickTowerDown();
			}
		}
	}

	/// <summary>
	/// Any earlier stroke is faded out first. The new collision object is kept inactive until it is
	/// placed and its scale reset. The effect is created once and reused across strokes.
	/// </summary>
	void CreateGestureCollision(Vector3 startWorldPos)
	{
		DestroyGestureCollision();
		m_GestureCollision = NgObject.CreateGameObject(m_GestureCollisionPrefab);
		NgObject.SetActiveRecursively(m_GestureCollision, false);
		if (!m_GestureEffect)
		{
			m_GestureEffect = NgObject.CreateGameObject(m_GestureEffectPrefab);
			m_GestureEffect.particleEmitter.emit = false;
		}

		if (m_GestureEffect)
		{
			m_GestureEffect.transform.position = startWorldPos;
			m_GestureEffect.particleEmitter.emit = true;
		}
		m_GestureCollision.transform.position = startWorldPos;
		m_GestureCollision.transform.localScale = new Vector3(1, 1, 1);
		NgObject.SetActiveRecursively(m_GestureCollision, true);
	}

	/// <summary>
	/// Scales local z to the distance from the stroke start, then faces the end point, e.g. start
	/// (0,0,0) and end (3,4,0) give a z scale of 5.
	/// </summary>
	void UpdateGestureCollision(Vector3 endWorldPos)
	{
		if (m_GestureEffect && m_GestureEffect.particleEmitter.emit)
		{
			m_GestureEffect.transform.position = GetTouchPosition();
		}

		float v = Vector3.Distance(m_GestureCollision.transform.position, endWorldPos);
		m_GestureCollision.transform.localScale = new Vector3(1, 1, v);
		m_GestureCollision.transform.LookAt(endWorldPos);
	}

	/// <summary>
	/// The BoxCollider is disabled at once so the stroke stops hitting, and the object
	/// auto-destructs after m_fGestureDestroyTime. Clearing the reference makes repeat calls do
	/// nothing.
	/// </summary>
	void DestroyGestureCollision()
	{
		if (m_GestureCollision == null)
			return;
		BoxCollider com = m_GestureCollision.GetComponentInChildren<BoxCollider>();
		com.enabled = false;
		NcAutoDestruct.CreateAutoDestruct(m_GestureCollision.gameObject, 0f,
			m_fGestureDestroyTime, true, false);
		m_GestureCollision = null;
	}

	public void OnGroundTower(CMCharObject towerObj)
	{
		if (m_GestureCollision != null)
		{
			DestroyGestureCollision();
		}
	}

	/// <summary>
	/// A hit object's curve animation is enabled if off, or advanced with MoveAnimation(1) if
	/// already running. The stroke ends only when the collider's parent is the stroke root.
	/// </summary>
	public void OnCollisionTower(CMCharObject towerObj, Collision collision)
	{
		NcCurveAnimation curveAnim = collision.gameObject.GetComponent<NcCurveAnimation>();
		if (curveAnim != null)
		{
			if (curveAnim.enabled)
				curveAnim.MoveAnimation(1f);
			else
				curveAnim.enabled = true;
		}

		if (m_GestureCollision != null &&
			collision.transform.parent == m_GestureCollision.transform)
		{
			DestroyGestureCollision();
		}
	}

	void OnInputStateStart()
	{
		m_InputState = INPUT_STATE.TOWER_START;
		NgObject.SetActiveRecursively(m_TowerStart, true);
	}
	void OnInputStateDown()
	{
		m_InputState = INPUT_STATE.TOWER_DOWN;
		NgObject.SetActiveRecursively(m_TowerDown, true);
	}
	void OnInputStateGesture()
	{
		m_InputState = INPUT_STATE.TOWER_GESTURE;
	}
	void OnInputStateNone()
	{
		m_InputState = INPUT_STATE.NONE;
	}

	/// <summary>
	/// Acts only when the player is READY. If the player lies outside m_CurrentWorldRect, the
	/// player's position is passed to MoveCameraPos, which adds it to the look-at position.
	/// </summary>
	public void OnClickTowerStart()
	{
		CMCharObject controlChar = CMMapSystem.inst.GetPlayerObject();
		if (controlChar != null &&
			controlChar.GetObjectState() == CMObjectFsm.OBJECT_STATE.READY)
		{
			controlChar.CommandAppear();
			NgObject.SetActiveRecursively(m_TowerStart, false);
			if (!(m_CurrentWorldRect.Contains(controlChar.transform.position)))
			{
				MoveCameraPos(controlChar.transform.position,
					0, true);
			}
		}
	}

	/// <summary>
	/// The zoom onto the player is applied whether or not the fall was commanded.
	/// </summary>
	public void OnClickTowerDown()
	{
		CMCharObject controlChar = CMMapSystem.inst.GetPlayerObject();
		if (controlChar != null &&
			controlChar.IsMoveFly())
		{
			controlChar.CommandFalling();
			NgObject.SetActiveRecursively(m_TowerDown, false);
			OnInputStateGesture();
		}
		inst.SetPlayZoomRate(true, 6f, true);
	}

	void OnCameraZoomPinch(float fTargetSize)
	{
		Debug.Log(fTargetSize);
		MoveCameraPos(Vector3.zero, fTargetSize, true);
	}

	/// <summary>
	/// Converts the pointer through the main camera and flattens z to 0; the overload below sets z
	/// to the given depth instead.
	/// </summary>
	public Vector3 GetTouchPosition()
	{
		Vector3 vt = Camera.main.ScreenToWorldPoint(Input.mousePosition);
		vt.z = 0;
		return vt;
	}

	public Vector3 GetTouchPosition(float fDepth)
	{
		Vector3 vt = Camera.main.ScreenToWorldPoint(Input.mousePosition);
		vt.z = fDepth;
		return vt;
	}

	/// <summary>
	/// Rate = 24 / screen world width × value, capped at 1; width 240 with value 6 gives 0.6, and
	/// width 48 gives 3, capped to 1. With bCharZoom, the look-at follower is retargeted to the
	/// player.
	/// </summary>
	public void SetPlayZoomRate(bool bCharZoom, float fZoomValue, bool bApplySmooth)
	{
		CMCharObject controlChar = CMMapSystem.inst.GetPlayerObject();
		if (bCharZoom && controlChar != null)
		{
			m_CameraLockAt.GetComponent<SmoothFollowSide>().SetTargetObj(
				controlChar.gameObject, bApplySmooth);
		}

		float fZoomCharValue = 24f / CMMapLayout.GetScreenWorldRect().width * fZoomValue;
		if (1f <= fZoomCharValue)
		{
			fZoomCharValue = 1f;
		}
		SetZoomRate(fZoomCharValue, bApplySmooth);
	}

	/// <summary>
	/// Orthographic size = half screen height × (min + (1 - min) × rate); with height 20, min 0.3
	/// and rate 0.5 that is 10 × 0.65 = 6.5. The spring bounds use rates 0 and 1, giving 3 and 10.
	/// </summary>
	public void SetZoomRate(float fValue, bool bApplySmooth)
	{
		Debug.Log("SetZoomRate " + fValue);
		m_fCurrentZoomRate = fValue;
		float fScreenSize = (CMMapLayout.GetScreenHeight() / 2f) *
			(m_fMinZoomRate + (1f - m_fMinZoomRate) * m_fCurrentZoomRate);
		float fMinValue = (CMMapLayout.GetScreenHeight() / 2f) *
			(m_fMinZoomRate + (1f - m_fMinZoomRate) * 0f);
		float fMaxValue = (CMMapLayout.GetScreenHeight() / 2f) *
			(m_fMinZoomRate + (1f - m_fMinZoomRate) * 1f);
		MoveCameraPos(Vector3.zero, fScreenSize, bApplySmooth);
		CMUiGameManager.inst.SetZoomSliderPos(m_fCurrentZoomRate);
		CameraZoomPinch cameraZP = Camera.main.GetComponent<CameraZoomPinch>();
		cameraZP.SetSpringZoom(fMinValue, fMaxValue, fScreenSize, bApplySmooth);

	}

	/// <summary>
	/// fCalcCamSize is the zoom size relative to the full half height, and a zero fZoomSize uses
	/// the camera's current size. The spring rects shrink the screen world rect by that ratio and
	/// by 0.8 of it, and m_CurrentWorldRect grows it by the ratio around the new look-at position.
	/// </summary>
	public void MoveCameraPos(Vector3 moveValue, float fZoomSize, bool bApplySmooth)
	{
		float fScreenMoveSizeRate = 0.2f;

		Vector3 newVec = m_CameraLockAt.transform.position + moveValue;
		float fCalcCamSize = (fZoomSize != 0f ?
			fZoomSize : Camera.main.orthographicSize) / (CMMapLayout.GetScreenHeight() / 2f);

		Rect smallRect = GetOffsetRateRect(CMMapLayout.GetScreenWorldRect(), -fCalcCamSize);
		Rect bigRect = GetOffsetRateRect(CMMapLayout.GetScreenWorldRect(), -fCalcCamSize + fCalcCamSize * fScreenMoveSizeRate);

		m_CameraLockAt.transform.position = new Vector3(newVec.x, newVec.y, m_CameraLockAt.transform.position.z);
		SmoothFollowSide cameraSF = Camera.main.GetComponent<SmoothFollowSide>();
		cameraSF.SetSpringRect(smallRect, bigRect, bApplySmooth);

		m_CurrentWorldRect = NgLayout.GetOffsetRect(
			GetOffsetRateRect(CMMapLayout.GetScreenWorldRect(), fCalcCamSize),
			newVec.x, newVec.y);
	}

	/// <summary>
	/// Moves each edge outward by half the width or height × rate, so negative rates shrink the
	/// rect; e.g. x -10, width 20, rate -0.5 gives x -5, width 10.
	/// </summary>
	Rect GetOffsetRateRect(Rect rect, float fOffsetRate)
	{
		return new Rect(
			rect.x - Mathf.Abs(rect.width / 2f) * fOffsetRate,
			rect.y - Mathf.Abs(rect.height / 2f) * fOffsetRate,
			rect.width + Mathf.Abs(rect.width / 2f) * fOffsetRate * 2f,
			rect.height + Mathf.Abs(rect.height / 2f) * fOffsetRate * 2f);
	}

	#endregion

	/// <summary>
	/// The test handlers flip or step a setting and write its value into a named GUIText child of
	/// m_TestButtonGroup.
	/// </summary>
	void OnTestInputControlLockLine()
	{
		m_bControlLockLine = !m_bControlLockLine;
		m_TestButtonGroup.transform.FindChild("textLockLine").GetComponent<GUIText>().text =
			"LockLine " + (m_bControlLockLine ? "ON" : "off");
	}

	void OnTestInputControlLockX()
	{
		m_bControlLockX = !m_bControlLockX;
		m_TestButtonGroup.transform.FindChild("textLockX").GetComponent<GUIText>().text =
			"LockX " + (m_bControlLockX ? "ON" : "off");
	}

	/// <summary>
	/// The rate multiplies by 1.5 until it passes 4, then resets to 1.35: 1, 1.5, 2.25, 3.375,
	/// 5.06, 1.35. The label shows it relative to 1.35.
	/// </summary>
	void OnTestInputScreenMoveSpeedRate()
	{
		if (4f < m_fScreenMoveSpeedRate)
		{
			m_fScreenMoveSpeedRate = 1.35f;
		}
		else
		{
			m_fScreenMoveSpeedRate *= 1.5f;
		}

		m_TestButtonGroup.transform.FindChild("textMoveSpeedRate").GetComponent<GUIText>().text =
			"SpeedRate " + m_fScreenMoveSpeedRate / 1.35f;
	}

	void OnTestInputScreenSmoothMove()
	{
		m_bScreenSmoothMove = !m_bScreenSmoothMove;
		m_TestButtonGroup.transform.FindChild("textSmoothMove").GetComponent<GUIText>().text =
			"SmthMove " + (m_bScreenSmoothMove ? "ON" : "off");
	}

	/// <summary>
	/// Damping steps by 5 and max speed by 2.5 until damping reaches 20, then both reset to 5 and
	/// 2.5. The label shows max speed in steps of 2.5.
	/// </summary>
	void OnTestInputControlSmoothSpeed()
	{
		if (20f <= m_ScreenSmoothFollow.damping)
		{
			m_ScreenSmoothFollow.damping = 5f;
			m_ScreenSmoothFollow.maxSmoothSpeed = 2.5f;
		}
		else
		{
			m_ScreenSmoothFollow.damping += 5f;
			m_ScreenSmoothFollow.maxSmoothSpeed += 2.5f;
		}

		m_TestButtonGroup.transform.FindChild("textSmoothSpeed").GetComponent<GUIText>().text =
			"SmoothSpd " + m_ScreenSmoothFollow.maxSmoothSpeed / 2.5f;
	}

	void OnTestInputControlVirtualPos()
	{
		m_bVirtualPos = !m_bVirtualPos;
		m_TestButtonGroup.transform.FindChild("textVirtualPos").GetComponent<GUIText>().text =
			"VirtualPos " + (m_bVirtualPos ? "ON" : "off");
	}

	/// <summary>
	/// Selects which branch GetInputMoveSky uses to build the target position.
	/// </summary>
	public enum INPUT_TYPE
	{
		SCREEN_PAD,
		JOY_PAD,
		SCREEN_LEFTRIGHT,
		SCREEN_UPDOWN,
	}
}
