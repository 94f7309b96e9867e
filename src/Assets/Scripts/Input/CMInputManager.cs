/*
 * Turns keyboard, mouse, touch and on-screen joystick input into player commands, a movement
 * target and camera zoom. A single instance is published through the static inst field.
 * GetInputMoveSky is the core: it branches on m_InputType and builds a position in a normalized
 * movement rectangle, where -1..1 spans ±6.5 by ±3.2 world units. It then maps that position back
 * to world space. CheckArrive watches that position reach the top or bottom edge, and the wall
 * handlers reset accumulated speed and adjust game speed. Update polls touches each frame, and the
 * zoom path runs SetPlayZoomRate, then SetZoomRate, then MoveCameraPos.
 */
using UnityEngine;
using System.Collections.Generic;


/// <summary>
/// All input state, including the one-shot button flags, lives on this component and is reached
/// through inst, so callers share one set of pending presses.
/// </summary>
public class CMInputManager : MonoBehaviour
{
    /// <summary>
    /// IsFixedXInputType groups BOUNCE, LEFTRIGHT and UPDOWN as modes where only y is steered; PAD
    /// and JOY_PAD steer both axes.
    /// </summary>
    public enum INPUT_TYPE { SCREEN_BOUNCE, SCREEN_LEFTRIGHT, SCREEN_PAD, SCREEN_UPDOWN, JOY_PAD };

    /// <summary>
    /// Fraction of screen height above which a pointer counts as being over UI in IsUiPosition;
    /// with a 1000-pixel-high screen that is y above 850.
    /// </summary>
    protected float m_fUiTop = 0.85f;

    public INPUT_TYPE m_InputType = INPUT_TYPE.SCREEN_PAD;
    /// <summary>
    /// Stored by ChangeInputType; GetInputMoveSky checks it so that releasing the pointer turns
    /// auto-steer back on for LIMBER_STICK.
    /// </summary>
    protected gEnum.WAND_CODE m_CurrentWndCode;

    /// <summary>
    /// Touch tracker whose down and stationary queries are refreshed by Update each frame, so area
    /// checks read the current frame's touches.
    /// </summary>
    protected NcInputManager m_NcInputManager = new NcInputManager();

    public bool SCREEN_PAD__________ = true;
    /// <summary>
    /// Half width and half height of the movement rectangle in world units; normalized (0.5, -1)
    /// maps to world (3.25, -3.2).
    /// </summary>
    protected const float m_fScreenMoveHalfWidth = 6.5f;
    protected const float m_fScreenMoveHalfHeight = 3.2f;
    /// <summary>
    /// Subtracted from game move speed when the target reaches a wall and added back when it
    /// leaves, so start and end stay paired.
    /// </summary>
    public float m_fWallArriveDamping = 1.2f;
    public float m_fInputKeySpeed = 2.0f;
    public float m_fScreenMoveSpeedRate = 1f;
    /// <summary>
    /// Left area is pointer x up to width*0.5 and right area is from width*0.5 on; a pointer
    /// exactly on the split passes both tests.
    /// </summary>
    private const float m_fScreenSplit = 0.5f;
    public bool m_bScreenSmoothMove = false;
    /// <summary>
    /// In SCREEN_PAD mode, true moves the target by the pointer's frame-to-frame delta times
    /// m_fScreenMoveSpeedRate; false uses the pointer position itself.
    /// </summary>
    public bool m_bVirtualPos = false; // 조작에 의한 이동 포인트를 바라본다.

    /// <summary>
    /// Marker placed at the computed target; m_ScreenSmoothFollow trails it, and the follower's
    /// clamped position is what GetInputMoveSky returns when smoothing is on.
    /// </summary>
    public Transform m_ScreenMovePos;
    public SmoothFollowSide m_ScreenSmoothFollow;

    public bool m_bControlLockX = false;
    /// <summary>
    /// When true, GetInputMoveSky snaps the pad target's y onto a valid map line.
    /// </summary>
    public bool m_bControlLockLine = false;

    public bool SCREEN_UPDOWN_______ = true;
    /// <summary>
    /// Vertical speed in BOUNCE/UPDOWN is only integrated once this is true, either after
    /// SetStartLock(false) or after the first left-area press.
    /// </summary>
    protected bool m_bStartUpDown = false;
    public float m_fUpDownKeySpeed = 2.0f;
    public bool m_bNewBounce = true;
    /// <summary>
    /// Accumulated vertical speed in normalized units per second; in bounce mode it is clamped to
    /// [-0.85*m_fBounceMaxSpeed, m_fBounceMaxSpeed].
    /// </summary>
    protected float m_fUpDownAccumSpeed = 0f;
    /// <summary>
    /// Engine time of the last up/down direction change, used as the origin of the reversal
    /// timeWeight.
    /// </summary>
    protected float m_fUpdownTime = 0f;
    /// <summary>
    /// Speed snapshot taken each frame away from the edges, used as the start value when easing
    /// near an edge.
    /// </summary>
    protected float m_fUpDownSideSpeed = 0f;
    /// <summary>
    /// Speed captured when a new-bounce reversal begins; the reversal eases from it to 0 and then
    /// to its negation.
    /// </summary>
    protected float m_fUpDownLastAccumSpeed = 0f;
    /// <summary>
    /// True while rising (left area held) and false while falling; each change calls OnVerticalTurn
    /// once.
    /// </summary>
    protected bool m_bUpdownState = true;
    protected bool m_bUpDwonChanging = false;
    /// <summary>
    /// 0..1 share of the current speed cap, passed to CMGameSystem.SetMoveAcelSpeed.
    /// </summary>
    protected float m_fUpDownRate = 0f;
    public float m_fBounceKeySpeed = 0.2f;
    public float m_fBounceMaxSpeed = 2.0f;
    public float m_fBounceTurnSpeed = 1f;
    protected float m_fBounceTime = 0f;

    public bool SCREEN_LEFTRIGHT___ = true;
    public float m_fLeftRightKeySpeed = 1f;
    protected float m_fLeftRightAccumSpeed = 0f;
    /// <summary>
    /// Last positions seen in left-right mode before the per-frame step; capped at six entries,
    /// with the oldest dropped first.
    /// </summary>
    protected List<Vector3> m_RightHistoryCharPos = new List<Vector3>();
    /// <summary>
    /// When true, left-right speed builds up and decays using the three fields below instead of a
    /// fixed m_fLeftRightKeySpeed step.
    /// </summary>
    public bool m_bLFDampingState = true;
    public float m_fLFDampingKeySpeed = 0.2f;
    public float m_fLFDampingValue = 0.2f;
    public float m_fLFDampingMaxSpeed = 2.0f;

    // 지원 버튼 정보
    public bool m_bPlayerButtonBooster = false;
    /// <summary>
    /// These flags, together with the booster flag above, are set elsewhere and cleared by the
    /// first query that reads them, so each press is reported once.
    /// </summary>
    public bool m_bPlayerButtonBreak = false;
    public bool m_bPlayerButtonSkill = false;
    public gEnum.CHAR_CODE m_PlayerButtonWings = gEnum.CHAR_CODE.NONE;

    /// <summary>
    /// A tap count above zero on a joystick counts as pressed; m_ncJoyMoveSky's position is the
    /// JOY_PAD target.
    /// </summary>
    public NcJoystick m_ncJoyFire;
    public NcJoystick m_ncJoyJump;
    public NcJoystick m_ncJoyAppear;
    public NcJoystick m_ncJoyMoveWingz;
    public NcJoystick m_ncJoyMoveSky;

    /// <summary>
    /// Camera focus object: SetPlayZoomRate sets its follow target, and MoveCameraPos repositions
    /// it.
    /// </summary>
    public GameObject m_CameraLockAt;
    /// <summary>
    /// Zoom rate 0..1 maps the orthographic half size between m_fMinZoomRate and 1 times the
    /// screen's half height.
    /// </summary>
    public float m_fMinZoomRate = 0.3f;
    public float m_fCurrentZoomRate = 1f;
    /// <summary>
    /// World rect covered at the current zoom, centred on the lock-at position and recomputed by
    /// MoveCameraPos.
    /// </summary>
    protected Rect m_CurrentWorldRect;
    protected float m_fUiBottom;

    /// <summary>
    /// m_VirtualPos is the normalized target; m_OldPos is the previous normalized pointer or
    /// target, used for drag deltas and by CheckArrive.
    /// </summary>
    protected Vector2 m_VirtualPos;
    protected Vector2 m_OldPos;

    protected Dictionary<int, Vector3> m_TouchStartPos = new Dictionary<int, Vector3>();

    public static CMInputManager inst = null;
    bool m_bEnable = true;
    /// <summary>
    /// Unity builds the component through this constructor, which stores it in inst; if several
    /// instances exist, the last one constructed wins.
    /// </summary>
    private CMInputManager()
    {
        inst = this;
    }

    /// <summary>
    /// Besides hiding the marker, clearing m_bEnable makes the SCREEN_PAD branch of GetInputMoveSky
    /// return zero; m_ScreenMovePos must be assigned.
    /// </summary>
    public void DisableTouch()
    {
        m_bScreenSmoothMove = false;
        m_bVirtualPos = false;
        m_bEnable = false;
        NgObject.SetActiveRecursively(m_ScreenMovePos.gameObject, false);
    }

    /// <summary>
    /// Values outside the enum log an error and fall through to true.
    /// </summary>
    public bool IsFixedXInputType()
    {
        switch (m_InputType)
        {
            case INPUT_TYPE.SCREEN_BOUNCE:
            case INPUT_TYPE.SCREEN_LEFTRIGHT:
            case INPUT_TYPE.SCREEN_UPDOWN:
                return true;

            case INPUT_TYPE.SCREEN_PAD:
            case INPUT_TYPE.JOY_PAD:
                return false;

            default:
                Debug.LogError("not define");
                break;
        }

        return true;
    }

    /// <summary>
    /// The game-mode switch sets SCREEN_PAD for the four listed modes, and other modes keep the
    /// current type. Per-type setup follows: SCREEN_PAD enables smoothing and relative drag, while
    /// UPDOWN and JOY_PAD log an error. The per-wand step then sets follow speed or auto-steer, and
    /// any wand other than the three listed logs an error.
    /// </summary>
    public void ChangeInputType(gEnum.WAND_CODE currentWndCode)
    {
        // 입력 타입을 변경 합니다.
        // 게임모드에 따라 조작을 다르게 합니다.
        switch (CMApp.inst.GetCurrentGameMode())
        {
            case gEnum.GAME_MODE.SINGLE_STAGE:
            case gEnum.GAME_MODE.SINGLE_RANK:
                m_InputType = INPUT_TYPE.SCREEN_PAD;
                break;

            case gEnum.GAME_MODE.SINGLE_QUEST:
            case gEnum.GAME_MODE.MULIT_MATCH:
                m_InputType = INPUT_TYPE.SCREEN_PAD;
                break;
        }

        // Stored before the switches so GetInputMoveSky sees the new wand on its next call.
        m_CurrentWndCode = currentWndCode;

        switch (m_InputType)
        {
            case CMInputManager.INPUT_TYPE.SCREEN_BOUNCE:
                break;
            case CMInputManager.INPUT_TYPE.SCREEN_LEFTRIGHT:
                CMMapSystem.inst.GetPlayerObject().m_bAutoSteer = true;
                break;
            case CMInputManager.INPUT_TYPE.SCREEN_PAD:
                inst.m_bControlLockX = false;
                inst.m_bScreenSmoothMove = true;
                inst.m_bVirtualPos = true;
                break;
            default:
                Debug.LogError("미정의 CHARWAND_CODE");
                break;
        }
        

        switch (currentWndCode)
        {
            case gEnum.WAND_CODE.AIR_STICK:
                m_ScreenSmoothFollow.maxSmoothSpeed = 20f;
                break;
            case gEnum.WAND_CODE.NIMBLE_STICK:
                m_ScreenSmoothFollow.maxSmoothSpeed = 24f;
                break;

            case gEnum.WAND_CODE.LIMBER_STICK:
                CMMapSystem.inst.GetPlayerObject().m_bAutoSteer = true;
                break;

            default:
                Debug.LogError("미정의 WAND_CODE");
                break;
        }
    }

    public void SetScreenSmoothFollowPos(Vector3 pos)
    {
        m_ScreenSmoothFollow.transform.position = pos;
    }

    /// <summary>
    /// Locking zeroes both accumulated speeds and stops vertical integration; unlocking lets it
    /// begin again.
    /// </summary>
    public void SetStartLock(bool bLock)
    {
        m_bStartUpDown = !bLock;
        if (bLock)
            ResetAccumSpeed();
    }

    /// <summary>
    /// Held Z key or any pending tap on the fire joystick.
    /// </summary>
    public bool IsInputAttack()
    {
        return Input.GetKey(KeyCode.Z) || 0 < m_ncJoyFire.m_nTapCount;
    }

    public bool IsInputJump()
    {
        return Input.GetKey(KeyCode.X) || 0 < m_ncJoyJump.m_nTapCount;
    }

    /// <summary>
    /// Dash is simply the held right arrow.
    /// </summary>
    public bool IsInputDash()
    {
        return IsInputKeyRight();
    }

    /// <summary>
    /// One-shot: the first call after the flag is set returns true and clears it, and a second call
    /// in the same frame returns false.
    /// </summary>
    public bool IsInputBreak()
    {
        if (m_bPlayerButtonBreak)
        {
            m_bPlayerButtonBreak = false;
            return true;
        }

        return false;
    }

    public bool IsInputAccelator()
    {
        if (m_bPlayerButtonBooster)
        {
            m_bPlayerButtonBooster = false;
            return true;
        }

        return false;
    }

    /// <summary>
    /// Returns the pending wings code and resets it to NONE, so NONE means nothing is pending.
    /// </summary>
    public gEnum.CHAR_CODE IsInputAttackWings()
    {
        gEnum.CHAR_CODE cc = m_PlayerButtonWings;
        m_PlayerButtonWings = gEnum.CHAR_CODE.NONE;
        return cc;
    }

    /// <summary>
    /// Only consumed in MULIT_MATCH; in other modes the flag stays set and the call returns false.
    /// </summary>
    public bool IsInputSkill()
    {
        if (CMApp.inst.GetCurrentGameMode() == gEnum.GAME_MODE.MULIT_MATCH)
        {
            if (m_bPlayerButtonSkill)
            {
                m_bPlayerButtonSkill = false;
                return true;
            }

            return false;
        }
        else
        {
            return false;
        }
    }

    public bool IsInputAppear()
    {
        return Input.GetKey(KeyCode.C) || 0 < m_ncJoyAppear.m_nTapCount;
    }

    // 시작 시점에는 윙즈 별 조작법이 다르므로 모든 조작에 의해 이동할 수 있어야 한다.
    void ResetAccumSpeed()
    {
        // Called on start lock and on every wall-arrive start and update frame, so speed cannot
        // build up while the target is pressed against an edge.
        m_fUpDownAccumSpeed = 0f;
        m_fLeftRightAccumSpeed = 0f;
    }

    //======================================
    // 키
    //======================================
    bool IsUiPosition(Vector3 pos)
    {
        // Pointer y is in pixels from the bottom; the top band above m_fUiTop and the bottom band
        // below m_fUiBottom both count as UI.
        if (Screen.height * m_fUiTop < pos.y || pos.y < Screen.height * m_fUiBottom)
            return true;

        return false;
    }

    public bool IsInputArea(bool bClickOnly, NcInputManager.TOUCH_VRANGE touchVRange, bool bCheckArrow)
    {
        if (IsInputLeftArea(bClickOnly, touchVRange, bCheckArrow) || IsInputRightArea(bClickOnly, touchVRange, bCheckArrow))
            return true;

        return false;
    }

    /// <summary>
    /// The UI and half-screen tests use Input.mousePosition and run first, so an arrow key only
    /// counts while the pointer is in the left half outside the UI bands. bClickOnly asks for this
    /// frame's press only; otherwise a held or stationary input counts.
    /// </summary>
    public bool IsInputLeftArea(bool bClickOnly, NcInputManager.TOUCH_VRANGE touchVRange, bool bCheckArrow)
    {
        if (IsUiPosition(Input.mousePosition))
            return false;

        if (Screen.width * (1f - m_fScreenSplit) < Input.mousePosition.x)
            return false;

        if (bClickOnly)
        {
            if (bCheckArrow && Input.GetKeyDown(KeyCode.LeftArrow))
                return true;

            return m_NcInputManager.IsTouchDown(NcInputManager.TOUCH_HRANGE.LEFT, touchVRange) || m_NcInputManager.IsMouseDown(NcInputManager.TOUCH_HRANGE.LEFT, touchVRange);
        }
        else
        {
            if (bCheckArrow && Input.GetKey(KeyCode.LeftArrow))
                return true;

            return m_NcInputManager.IsTouchStationary(NcInputManager.TOUCH_HRANGE.LEFT, touchVRange) || m_NcInputManager.IsMouseStationary(NcInputManager.TOUCH_HRANGE.LEFT, touchVRange);
        }
    }

    /// <summary>
    /// Mirror of IsInputLeftArea for the right half and the right arrow.
    /// </summary>
    public bool IsInputRightArea(bool bClickOnly, NcInputManager.TOUCH_VRANGE touchVRange, bool bCheckArrow)
    {
        if (IsUiPosition(Input.mousePosition))
            return false;

        if (Input.mousePosition.x < Screen.width * m_fScreenSplit)
            return false;

        if (bClickOnly)
        {
            if (bCheckArrow && Input.GetKeyDown(KeyCode.RightArrow))
                return true;

            return m_NcInputManager.IsTouchDown(NcInputManager.TOUCH_HRANGE.RIGHT, touchVRange) || m_NcInputManager.IsMouseDown(NcInputManager.TOUCH_HRANGE.RIGHT, touchVRange);
        }
        else
        {
            if (bCheckArrow && Input.GetKey(KeyCode.RightArrow))
                return true;

            return m_NcInputManager.IsTouchStationary(NcInputManager.TOUCH_HRANGE.RIGHT, touchVRange) || m_NcInputManager.IsMouseStationary(NcInputManager.TOUCH_HRANGE.RIGHT, touchVRange);
        }
    }

    /// <summary>
    /// bDownEvent true reports only the frame the key went down; false reports it while it is held.
    /// </summary>
    public bool IsInputKeyUp(bool bDownEvent)
    {
        if (bDownEvent)
            return Input.GetKeyDown(KeyCode.UpArrow);
        else
            return Input.GetKey(KeyCode.UpArrow);
    }

    public bool IsInputKeyDown(bool bDownEvent)
    {
        if (bDownEvent)
            return Input.GetKeyDown(KeyCode.DownArrow);
        else
            return Input.GetKey(KeyCode.DownArrow);
    }

    public bool IsInputKeyLeft()
    {
        return Input.GetKey(KeyCode.LeftArrow);
    }

    public bool IsInputKeyRight()
    {
        return Input.GetKey(KeyCode.RightArrow);
    }

    public bool IsInputKeyArrow()
    {
        return IsInputKeyLeft() || IsInputKeyRight() || IsInputKeyUp(false) || IsInputKeyDown(false);
    }

    /// <summary>
    /// Side effect: at full zoom-out during WAVE_START, pressing left or right zooms in on the
    /// player. With a world width of 180 the new rate is 24/180*6=0.8, so this fires once; if the
    /// width is 144 or less, the rate caps back to 1 and it can fire again.
    /// </summary>
    public bool IsInputMoveWingz()
    {
        // 스탄바이 상태라면...(대시상태로
        if( m_fCurrentZoomRate == 1f && CMGameSystem.inst.m_StageState == CMGameSystem.STAGE_STATE_TYPE.WAVE_START )
        {
            if (IsInputKeyLeft() || IsInputKeyRight())
            {
                inst.SetPlayZoomRate(true, 6f, true);   
            }
        }

        return IsInputKeyLeft() || IsInputKeyRight();
    }

    /// <summary>
    /// Converts pixels to world units through NgLayout, then divides by the half extents; world
    /// (6.5, 1.6) becomes (1, 0.5).
    /// </summary>
    Vector2 GetScreenToOneInMoveRect(Vector2 screenPos)
    {
        Vector2 oneInMoveRectMin = NgLayout.GetScreenToWorld(Vector3.zero, screenPos);
        oneInMoveRectMin.x /= (float)m_fScreenMoveHalfWidth;
        oneInMoveRectMin.y /= (float)m_fScreenMoveHalfHeight;

        return oneInMoveRectMin;
    }

    /// <summary>
    /// Same normalization for a position already in world space.
    /// </summary>
    Vector2 GetWorldToOneInMoveRect(Vector2 worldPos)
    {
        worldPos.x /= (float)m_fScreenMoveHalfWidth;
        worldPos.y /= (float)m_fScreenMoveHalfHeight;

        return worldPos;
    }

    /// <summary>
    /// Inverse of the normalization: (1, -0.5) becomes world (6.5, -1.6).
    /// </summary>
    Vector2 GetOneToWorldInMoveRect(Vector2 onePos)
    {
        onePos.x *= (float)m_fScreenMoveHalfWidth;
        onePos.y *= (float)m_fScreenMoveHalfHeight;

        return onePos;
    }

    /// <summary>
    /// Seeds the normalized target from the character and snaps the marker and follower onto it, so
    /// smoothing does not glide from a stale spot.
    /// </summary>
    public void SetInputMoveSky(CMCharObject controlChar)
    {
        // 게임 시작시 이동 가능영역에 따라 가상포인트를 마련한다.
        if (controlChar == null)
            return;

        Vector2 charPos = controlChar.transform.position;
        m_VirtualPos = GetWorldToOneInMoveRect(charPos);

        if (m_bScreenSmoothMove && m_ScreenMovePos)
        {
            m_ScreenMovePos.position = charPos;
            m_ScreenSmoothFollow.transform.position = charPos;
        }
    }


    // bLiveControl : 각각 조작방식에 대한 범위에 따라 이동포인트 방식이냐, 일정영역 방식이냐를 결정하는 해준다.
    public Vector3 GetInputMoveSky(bool bLiveControl)
    {
        // A zero pos serves as the no-input marker for the final conversion below.
        Vector3 pos = Vector3.zero;

        bool bInTouch = false;

        // Only runs while the player's state is at or past INGAME_LIVING in enum order; otherwise
        // the else branch returns the player's world position.
        if (CMMapSystem.inst.GetPlayerObject() && (int)gEnum.CHAR_OBJECT_STATE.INGAME_LIVING <= (int)CMMapSystem.inst.GetPlayerObject().GetObjectState())
        {
            switch (m_InputType)
            {
                case CMInputManager.INPUT_TYPE.SCREEN_PAD:
                    if (!bLiveControl || !m_bEnable)
                        return pos;

                    // A touch on the right half leaves pos at zero, which makes the pad path below
                    // hide the marker and return zero.
                    if (m_NcInputManager.IsTouchDown(NcInputManager.TOUCH_HRANGE.RIGHT, NcInputManager.TOUCH_VRANGE.ALL) || m_NcInputManager.IsTouchStationary(NcInputManager.TOUCH_HRANGE.RIGHT, NcInputManager.TOUCH_VRANGE.ALL))
                        break;

                    if (Input.GetMouseButtonDown(0))
                    {
                        Debug.Log(Input.mousePosition);
                        // On press, records the pointer and re-seeds the target from the player,
                        // so a relative drag starts at the character.
                        m_OldPos = GetScreenToOneInMoveRect(Input.mousePosition);

                        if (CMMapSystem.inst.GetPlayerObject())
                            m_VirtualPos = GetWorldToOneInMoveRect(CMMapSystem.inst.GetPlayerObject().transform.position);
                    }

                    if (Input.GetMouseButton(0))
                    {
                        // While held, manual control overrides auto-steer, and pos becomes the
                        // normalized pointer.
                        CMMapSystem.inst.GetPlayerObject().m_bAutoSteer = false;
                        pos = GetScreenToOneInMoveRect(Input.mousePosition);
                    }
                    else
                    {
                        if (m_CurrentWndCode == gEnum.WAND_CODE.LIMBER_STICK)
                            CMMapSystem.inst.GetPlayerObject().m_bAutoSteer = true;
                    }

                    break;
                case CMInputManager.INPUT_TYPE.JOY_PAD:
                    // Joystick position; it is clamped to ±1 in the JOY_PAD conversion below.
                    pos = m_ncJoyMoveSky.m_vPosition;
                    break;

                case CMInputManager.INPUT_TYPE.SCREEN_LEFTRIGHT:
                    float fDir = 0f;
                    float fCurrentSpeed = 0f;
                    // pos is always zero here, so this starts from the player's current normalized
                    // position.
                    if (pos == Vector3.zero)
                        pos = GetWorldToOneInMoveRect(CMMapSystem.inst.GetPlayerObject().transform.position);

                    if (!CMMapSystem.inst.GetPlayerObject().m_bAutoSteer)
                    {
                        // The left area steers up (+1) and the right area down (-1); right is
                        // tested last, so it wins if both report input.
                        if (IsInputArea(false, NcInputManager.TOUCH_VRANGE.BOTTOM, true))
                        {
                            bInTouch = true;
                            if (IsInputLeftArea(false, NcInputManager.TOUCH_VRANGE.BOTTOM, true))
                                fDir = 1f;
                            if (IsInputRightArea(false, NcInputManager.TOUCH_VRANGE.BOTTOM, true))
                                fDir = -1f;
                        }

                        // Holding adds keySpeed*dt per frame, and releasing decays toward zero by
                        // dampingValue*dt without overshooting; speed is clamped to ±max. With
                        // keySpeed 0.2 and max 2, reaching full speed takes 10 seconds of holding,
                        // and stopping from full speed at dampingValue 0.2 takes another 10.
                        if (m_bLFDampingState)
                        {
                            // 누른 상태가 아니라면 감속
                            if (fDir == 0f)
                            {
                                if (0f < m_fLeftRightAccumSpeed)
                                    m_fLeftRightAccumSpeed = Mathf.Max(m_fLeftRightAccumSpeed - CMGameTimer.GetEngineDeltaTime() * m_fLFDampingValue, 0f);
                                else
                                    if (m_fLeftRightAccumSpeed < 0f)
                                        m_fLeftRightAccumSpeed = Mathf.Min(m_fLeftRightAccumSpeed + CMGameTimer.GetEngineDeltaTime() * m_fLFDampingValue, 0f);
                            }
                            else
                            {
                                m_fLeftRightAccumSpeed += (CMGameTimer.GetEngineDeltaTime() * m_fLFDampingKeySpeed * fDir);
                            }

                            if (0f < m_fLeftRightAccumSpeed)
                                m_fLeftRightAccumSpeed = Mathf.Min(m_fLeftRightAccumSpeed, m_fLFDampingMaxSpeed);
                            else
                                m_fLeftRightAccumSpeed = Mathf.Max(m_fLeftRightAccumSpeed, -m_fLFDampingMaxSpeed);

                            fCurrentSpeed = CMGameTimer.GetEngineDeltaTime() * m_fLeftRightAccumSpeed;
                        }
                        else
                        {
                            // Without damping, each frame moves a fixed keySpeed*dt in the pressed
                            // direction.
                            fCurrentSpeed = CMGameTimer.GetEngineDeltaTime() * m_fLeftRightKeySpeed * fDir;
                        }

                        // Records pos before this frame's step; the list keeps the six newest
                        // entries.
                        m_RightHistoryCharPos.Add(pos);
                        if (6 < m_RightHistoryCharPos.Count)
                            m_RightHistoryCharPos.RemoveAt(0);

                        pos.y += fCurrentSpeed;
                    }
                    break;

                case CMInputManager.INPUT_TYPE.SCREEN_BOUNCE:
                case CMInputManager.INPUT_TYPE.SCREEN_UPDOWN:
                    bInTouch = true;
                    if (pos == Vector3.zero)
                        pos = GetWorldToOneInMoveRect(CMMapSystem.inst.GetPlayerObject().transform.position);

                    // Holding the left area (or the left arrow) means rising, and releasing means
                    // falling; bLiveControl false forces falling. Each transition stamps
                    // m_fUpdownTime and notifies the player once.
                    bool bJumpDash = bLiveControl && IsInputLeftArea(false, NcInputManager.TOUCH_VRANGE.BOTTOM, true);
                    if (bJumpDash)
                    {
                        m_bStartUpDown = true;
                        if (!m_bUpdownState)
                        {
                            m_bUpdownState = true;
                            m_bUpDwonChanging = false;

                            m_fUpdownTime = CMGameTimer.GetEngineTime();

                            CMMapSystem.inst.GetPlayerObject().OnVerticalTurn(m_bUpdownState);
                        }
                    }
                    else
                    {
                        if (m_bUpdownState)
                        {
                            m_bUpdownState = false;
                            m_bUpDwonChanging = false;

                            m_fUpdownTime = CMGameTimer.GetEngineTime();

                            CMMapSystem.inst.GetPlayerObject().OnVerticalTurn(m_bUpdownState);
                        }
                    }

                    // Speed only integrates after the start unlock, and not while the player is
                    // dashing or auto-steering.
                    if (m_bStartUpDown && !CMMapSystem.inst.GetPlayerObject().IsDashState() && !CMMapSystem.inst.GetPlayerObject().m_bAutoSteer)
                    {
                        // Downward speed is capped at 85% of the upward cap; with
                        // m_fBounceMaxSpeed 2 the floor is -1.7.
                        float fMinusFactor = 0.85f;
                        float deltaTime = CMGameTimer.GetEngineDeltaTime();
                        
                        if (m_InputType == INPUT_TYPE.SCREEN_BOUNCE)
                        {
                            float speed = m_fBounceKeySpeed;
                            
                            // In the outer 15% of the range in the current direction, speed eases
                            // from the last snapshot toward ±0.01. Rising at pos.y 0.925 gives an
                            // easing t of (0.925-0.85)/0.15 = 0.5.
                            float steepDegree = 0.85f;
                            if (!m_bUpdownState && pos.y < -steepDegree)
                            {
                                m_fUpDownAccumSpeed = NgMath.easeOutExpo(m_fUpDownSideSpeed, -0.01f, (Mathf.Abs(pos.y) - steepDegree) / (1 - steepDegree));
                            }
                            else
                            {
                                if (m_bUpdownState && steepDegree < pos.y)
                                {
                                    m_fUpDownAccumSpeed = NgMath.easeOutExpo(m_fUpDownSideSpeed, 0.01f, (Mathf.Abs(pos.y) - steepDegree) / (1 - steepDegree));
                                }
                                else
                                {
                                    // 가속도 초기화..
                                    m_fUpDownSideSpeed = m_fUpDownAccumSpeed;

                                    if (m_bNewBounce)
                                    {
                                        // A reversal starts when the current direction opposes a
                                        // nonzero speed, and it continues while m_bUpDwonChanging
                                        // is set.
                                        if ((m_bUpdownState == ( m_fUpDownAccumSpeed < 0f) && m_fUpDownAccumSpeed != 0f) || m_bUpDwonChanging)
                                        {
                                            if (!m_bUpDwonChanging)
                                            {
                                                m_fUpDownLastAccumSpeed = m_fUpDownAccumSpeed;
                                                m_bUpDwonChanging = true;
                                            }

                                            // The denominator reduces to 0.5*|last|/max seconds.
                                            // With last -1.7 and max 2, the reversal lasts 0.425
                                            // s: the first half eases the speed to 0, and the
                                            // second half eases it to +1.7.
                                            float timeWeight = (CMGameTimer.GetEngineTime() - m_fUpdownTime) / (0.5f * (m_fBounceMaxSpeed-(m_fBounceMaxSpeed-Mathf.Abs(m_fUpDownLastAccumSpeed))) / m_fBounceMaxSpeed);

                                            if (timeWeight < 0.5f)
                                            {
                                                // 가까울 수록 빨리 감속.
                                                m_fUpDownAccumSpeed = NgMath.easeOutSine(m_fUpDownLastAccumSpeed, 0f, timeWeight * 2f);
                                            }
                                            else if (timeWeight < 1f)
                                            {
                                                // 가까울 수록 빨리 차저 칩니다.
                                                m_fUpDownAccumSpeed = NgMath.easeInSine(0f, -m_fUpDownLastAccumSpeed, (timeWeight - 0.5f) / 0.5f);
                                            }
                                            else
                                            {
                                                // Once the time is used up, the mirrored speed is
                                                // kept and normal acceleration resumes next frame.
                                                m_bUpDwonChanging = false;
                                            }
                                        }
                                        else
                                        {
                                            // Ordinary build-up of speed in the held direction.
                                            m_fUpDownAccumSpeed += speed * deltaTime * (m_bUpdownState ? 1 : -1);
                                        }
                                    }
                                    else
                                    {
                                        // The older bounce adds a turn boost when direction
                                        // opposes speed; with speed -1, turn speed 1 and key speed
                                        // 0.2 while rising, the step rate is 1.2.
                                        if (m_bUpdownState == (m_fUpDownAccumSpeed <= 0f))
                                        {
                                            speed += Mathf.Abs(m_fUpDownAccumSpeed) * m_fBounceTurnSpeed;
                                        }

                                        m_fUpDownAccumSpeed += speed * deltaTime * (m_bUpdownState ? 1 : -1);
                                    }

                                    if (0f < m_fUpDownAccumSpeed)
                                        m_fUpDownAccumSpeed = Mathf.Min(m_fUpDownAccumSpeed, m_fBounceMaxSpeed);
                                    else
                                        m_fUpDownAccumSpeed = Mathf.Max(m_fUpDownAccumSpeed, -(m_fBounceMaxSpeed * fMinusFactor));
                                }
                            }

                            // Advances the normalized y by this frame's speed; it is clamped to ±1
                            // in the conversion below.
                            pos.y += CMGameTimer.GetEngineDeltaTime() * m_fUpDownAccumSpeed;

                            // Lerp from 0 to 1 returns the clamped ratio itself; a speed of -0.85
                            // with max 2 gives 0.85/1.7 = 0.5.
                            if (0f < m_fUpDownAccumSpeed)
                                m_fUpDownRate = Mathf.Lerp(0f, 1f, ((float)m_fUpDownAccumSpeed / (float)m_fBounceMaxSpeed));
                            else
                                m_fUpDownRate = Mathf.Lerp(0f, 1f, ((float)-m_fUpDownAccumSpeed / (float)(m_fBounceMaxSpeed * fMinusFactor)));

                            CMGameSystem.inst.SetMoveAcelSpeed(m_fUpDownRate);
                        }
                        else
                        {
                            // UPDOWN moves at a constant rate up or down.
                            pos.y += m_fUpDownKeySpeed * deltaTime * (m_bUpdownState ? 1 : -1);
                        }
                    }
                    break;
            }
        }
        else
        {
            CMCharSkyPlayerObject playerObj = CMMapSystem.inst.GetPlayerObject();
            return playerObj ? playerObj.transform.position : Vector3.zero;
        }

        // Converts the normalized result to world space per input type; a zero JOY_PAD or
        // SCREEN_PAD result skips to the zero return at the end.
        if (m_InputType == INPUT_TYPE.JOY_PAD)
        {
            if (pos != Vector3.zero)
            {
                pos.x = Mathf.Clamp(pos.x, -1f, 1f);
                pos.y = Mathf.Clamp(pos.y, -1f, 1f);

                CheckArrive(m_OldPos, pos);

                m_OldPos = pos;

                // The joystick centre maps to world (-3.25, -1); full right gives 6.5-3.25 = 3.25.
                pos.x = pos.x * m_fScreenMoveHalfWidth - 3.25f;
                pos.y = pos.y * m_fScreenMoveHalfHeight - 1f;

                return pos;
            }
        }
        else
            if (m_InputType == INPUT_TYPE.SCREEN_UPDOWN || m_InputType == INPUT_TYPE.SCREEN_BOUNCE || m_InputType == INPUT_TYPE.SCREEN_LEFTRIGHT)
            {
                // Fixed-X modes clamp to ±1, check the walls, keep the player's world x and scale
                // y; a normalized y of 1 becomes 3.2.
                pos.x = Mathf.Clamp(pos.x, -1f, 1f);
                pos.y = Mathf.Clamp(pos.y, -1f, 1f);

                CheckArrive(m_OldPos, pos);

                m_VirtualPos = m_OldPos = pos;

                pos.x = CMMapSystem.inst.GetPlayerObject().transform.position.x;
                pos.y *= m_fScreenMoveHalfHeight;

                return pos;
            }
            else
                if (m_InputType == INPUT_TYPE.SCREEN_PAD)
                {
                    if (pos != Vector3.zero)
                    {
                        // Re-shows the marker and restarts the follower on the first frame of
                        // input after they were hidden.
                        if (m_bScreenSmoothMove && m_ScreenMovePos && !m_ScreenSmoothFollow.enabled)
                        {
                            NgObject.SetActiveRecursively(m_ScreenMovePos.gameObject, true);
                            m_ScreenSmoothFollow.enabled = true;
                        }

                        if (m_bVirtualPos)
                        {
                            // Relative drag adds the pointer's movement since last frame; on the
                            // press frame the delta is zero because m_OldPos was just set to the
                            // same pointer.
                            m_VirtualPos += (((Vector2)pos - m_OldPos) * m_fScreenMoveSpeedRate);
                        }
                        else
                        {
                            pos.x = Mathf.Clamp(pos.x, -1f, 1f);
                            pos.y = Mathf.Clamp(pos.y, -1f, 1f);

                            CheckArrive(m_OldPos, pos);

                            // bInTouch is only set in the fixed-X branches, so in this path the
                            // 0.24 shift is always applied.
                            if (m_InputType == INPUT_TYPE.SCREEN_PAD && !bInTouch)
                                pos.x += 0.24f;

                            m_VirtualPos = pos;
                        }


                        // Storing the raw pointer keeps the next frame's delta frame-to-frame.
                        m_OldPos = pos;
                        pos = m_VirtualPos;

                        pos.x *= m_fScreenMoveHalfWidth;
                        pos.y *= m_fScreenMoveHalfHeight;

                        // Only the right side is capped, at half of the 6.5 half width; the left
                        // side is bounded by the clamp below.
                        if (pos.x > 3.25f)
                            pos.x = 3.25f;

                        // 라인간 스냅
                        if (m_bControlLockLine)
                        {
                            // Picks the first line, in index order, whose world y plus 0.5 exceeds
                            // pos.y; if none does, the last line is used.
                            for (int i = 0; i <= CMMapLayout.GetValidLineCount(); ++i)
                            {
                                if (i == CMMapLayout.GetValidLineCount())
                                {
                                    pos.y = CMMapLayout.GetValidLineWorldPos(i - 1, 0f).y;
                                    break;
                                }

                                if (pos.y < CMMapLayout.GetValidLineWorldPos(i, 0f).y + 0.5f)
                                {
                                    pos.y = CMMapLayout.GetValidLineWorldPos(i, 0f).y;
                                    break;
                                }
                            }
                        }

                        if (m_bScreenSmoothMove && m_ScreenMovePos)
                        {
                            // The marker gets the raw target, but the follower's position, clamped
                            // to the movement rectangle, is returned, so the output lags the
                            // finger.
                            if (pos.x != float.PositiveInfinity && pos.y != float.PositiveInfinity)
                                m_ScreenMovePos.position = pos;

                            Vector3 slopePos = m_ScreenSmoothFollow.transform.position;
                            slopePos.x = Mathf.Clamp(slopePos.x, -m_fScreenMoveHalfWidth, m_fScreenMoveHalfWidth);
                            slopePos.y = Mathf.Clamp(slopePos.y, -m_fScreenMoveHalfHeight, m_fScreenMoveHalfHeight);
                            return slopePos;
                        }
                        else
                        {
                            // Without smoothing, the target itself is clamped to the rectangle.
                            pos.x = Mathf.Clamp(pos.x, -m_fScreenMoveHalfWidth, m_fScreenMoveHalfWidth);
                            pos.y = Mathf.Clamp(pos.y, -m_fScreenMoveHalfHeight, m_fScreenMoveHalfHeight);
                            return pos;
                        }
                    }
                    else
                    {
                        // With no input, the marker is hidden and the follower stopped, and zero
                        // is returned.
                        if (m_bScreenSmoothMove && m_ScreenSmoothFollow)
                        {
                            NgObject.SetActiveRecursively(m_ScreenMovePos.gameObject, false);
                            m_ScreenSmoothFollow.enabled = false;
                        }
                    }
                }

        return Vector3.zero;
    }

    /// <summary>
    /// Exact comparisons against ±1 only match clamped values. Bottom is tested first: entering an
    /// edge calls Start, staying calls Update, and leaving calls End. For example, old y 0.9 and
    /// new y 1 calls OnWallArriveStart(false).
    /// </summary>
    void CheckArrive(Vector3 oldPos, Vector3 currentPos)
    {
        if (oldPos.y == -1f || currentPos.y == -1f)
        {
            if (oldPos.y != -1f && currentPos.y == -1f)
                OnWallArriveStart(true);
            else
                if (oldPos.y == -1f && currentPos.y == -1f)
                    OnWallArriveUpdate(true);
                else
                    if (oldPos.y == -1f && currentPos.y != -1f)
                        OnWallArriveEnd(true);
        }
        else if (oldPos.y == 1f || currentPos.y == 1f)
        {
            if (oldPos.y != 1f && currentPos.y == 1f)
                OnWallArriveStart(false);
            else
                if (oldPos.y == 1f && currentPos.y == 1f)
                    OnWallArriveUpdate(false);
                else
                    if (oldPos.y == 1f && currentPos.y != 1f)
                        OnWallArriveEnd(false);
        }
    }

    //======================================
    // UNITY IMP
    //======================================
    void Update()
    {
        // Refreshes touch state once per frame so every query in the same frame reads the same
        // touches.
        m_NcInputManager.UpdateTouch();
    }

    void OnWallArriveStart(bool bBottom)
    {
        ResetAccumSpeed();

        CMMapSystem.inst.GetPlayerObject().OnWallArriveStart(bBottom);
        // Lowers game speed by m_fWallArriveDamping; OnWallArriveEnd adds the same amount back.
        CMGameSystem.inst.SetMoveSpeedAdjust(-m_fWallArriveDamping);
    }

    void OnWallArriveUpdate(bool bBottom)
    {
        ResetAccumSpeed();

        CMMapSystem.inst.GetPlayerObject().OnWallArriveUpdate(bBottom);
    }

    void OnWallArriveEnd(bool bBottom)
    {
        CMMapSystem.inst.GetPlayerObject().OnWallArriveEnd(bBottom);
        CMGameSystem.inst.SetMoveSpeedAdjust(m_fWallArriveDamping);
    }

    public void SetPlayZoomRate(bool bCharZoom, float fZoomValue, bool bApplySmooth)
    {
        // 포커싱 오브젝트 설정
        if (bCharZoom)
        {
            CMCharObject playerChar = CMMapSystem.inst.GetPlayerObject();
            m_CameraLockAt.GetComponent<SmoothFollowSide>().SetTargetObj(playerChar.gameObject, bApplySmooth);
        }

        // 기존 설정에서 이동해야 되는 카메라의 값을 구한다.
        float fCalcOutSize = 24f / CMMapLayout.GetScreenWorldRect().width * fZoomValue;
        // The output is 24 divided by the world width, times the zoom value, capped at 1. A width
        // of 180 with zoom 6 gives 0.8, while a width of 48 gives 3 and is capped to 1.
        if (1.0f <= fCalcOutSize)
            fCalcOutSize = 1.0f;
        SetZoomRate(fCalcOutSize, bApplySmooth);
    }

    public void SetZoomRate(float fValue, bool bApplySmooth)
    {
        Debug.Log("SetZoomRate " + fValue);
        m_fCurrentZoomRate = fValue;

        // 캐릭터 포커싱
        float fOriginalYSize = CMMapLayout.GetScreenHeight() / 2.0f;

        // With a half height of 5, min 0.3 and rate 0.8, the half size is 5*(0.3+0.7*0.8) = 4.3;
        // the min and max sizes work out to 1.5 and 5.
        float fYSize = fOriginalYSize * (m_fMinZoomRate + (1.0f - m_fMinZoomRate) * m_fCurrentZoomRate);
        float fMinYSize = fOriginalYSize * (m_fMinZoomRate + (1.0f - m_fMinZoomRate) * 0.0f);
        float fMaxYSize = fOriginalYSize * (m_fMinZoomRate + (1.0f - m_fMinZoomRate) * 1.0f);

        // Re-centres with zero offset using the new size, before the slider and spring zoom are
        // updated.
        MoveCameraPos(new Vector3(0, 0, 0), fYSize, bApplySmooth);

        // 슬라이더에 적용
        CMUiGameManager.inst.SetZoomSliderPos(m_fCurrentZoomRate);

        // 스프링 카메라 적용
        CameraZoomPinch cp = Camera.main.GetComponent<CameraZoomPinch>();
        // Requires Camera.main to carry a CameraZoomPinch component.
        cp.SetSpringZoom(fMinYSize, fMaxYSize, fYSize, bApplySmooth);
    }

    public void MoveCameraPos(Vector3 moveValue, float fZoomSize, bool bApplySmooth)
    {
        float fOffsetRateValue = 0.2f;

        Vector3 oriPos = m_CameraLockAt.transform.position + moveValue;
        // The magnify rate is the zoom size over the screen's half height; a zoom size of 0 uses
        // the camera's current orthographic size instead.
        float fMagnifyRate = (fZoomSize == 0 ? Camera.main.orthographicSize : fZoomSize) / (CMMapLayout.GetScreenHeight() / 2.0f);

        // A negative rate shrinks the world rect to (1-m) of its size, and rectMin uses 1-0.8m. At
        // m 0.5, the rects are 0.5 and 0.6 of the screen rect.
        Rect rectMax = GetOffsetRateRect(CMMapLayout.GetScreenWorldRect(), -fMagnifyRate);
        Rect rectMin = GetOffsetRateRect(CMMapLayout.GetScreenWorldRect(), -fMagnifyRate + ((fMagnifyRate) * fOffsetRateValue));

        m_CameraLockAt.transform.position = new Vector3(oriPos.x, oriPos.y, m_CameraLockAt.transform.position.z);
        SmoothFollowSide cameraSmooth = Camera.main.GetComponent<SmoothFollowSide>();
        cameraSmooth.SetSpringRect(rectMax, rectMin, bApplySmooth);

        // Grows the screen rect by the magnify rate and offsets it to the new focus position.
        m_CurrentWorldRect = NgLayout.GetOffsetRect(GetOffsetRateRect(CMMapLayout.GetScreenWorldRect(), fMagnifyRate), oriPos.x, oriPos.y);
    }

    Rect GetOffsetRateRect(Rect rect, float fOffsetRate)
    {
        // Keeps the centre and grows each side by rate times half the size; a 20x10 rect at the
        // origin with rate 0.5 becomes x -5, y -2.5, 30x15, and negative rates shrink it.
        return new Rect(rect.x - Mathf.Abs(rect.width / 2) * fOffsetRate, rect.y - Mathf.Abs(rect.height / 2) * fOffsetRate, rect.width + Mathf.Abs(rect.width / 2) * fOffsetRate * 2, rect.height + Mathf.Abs(rect.height / 2) * fOffsetRate * 2);
    }

}
