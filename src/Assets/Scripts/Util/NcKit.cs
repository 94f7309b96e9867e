/*
 * Reads touches and the left mouse button by screen half, and holds small per-frame behaviours: an
 * object following a target's position or height, an orthographic camera sliding toward a target
 * clamped to a rect, and a camera zoom springing to a clamped size. The follow and zoom components
 * do their work in LateUpdate, so they act on positions already moved in Update. The two list
 * components only hold prefab arrays for other code to read.
 */
using UnityEngine;

// touches and the mouse, by the side (and height) of the screen they are on
public class NcInputManager
{
	public enum TOUCH_HRANGE { LEFT, RIGHT, ALL }
	public enum TOUCH_VRANGE { TOP, BOTTOM, ALL }

	protected bool m_bMouseDown;
	protected Vector3 m_MouseDownPos;

	public NcInputManager()
	{
	}

	/// <summary>
	/// Has to run each frame before IsMouseStationary, which relies on the press state and press
	/// position recorded here.
	/// </summary>
	public void UpdateTouch()
	{
		if (Input.GetMouseButtonDown(0)) { m_bMouseDown = true; m_MouseDownPos = Input.mousePosition; }
		if (!Input.GetMouseButton(0)) m_bMouseDown = false;
	}

	protected static bool InRange(Vector2 pos, TOUCH_HRANGE h, TOUCH_VRANGE v)
	{
		// Screen y counts from the bottom, so BOTTOM means the lower half. With a width of 800, x
		// = 300 is LEFT and x = 400, the exact middle, already counts as RIGHT.
		bool bH = h == TOUCH_HRANGE.ALL || (h == TOUCH_HRANGE.LEFT) == (pos.x < Screen.width / 2f);
		bool bV = v == TOUCH_VRANGE.ALL || (v == TOUCH_VRANGE.BOTTOM) == (pos.y < Screen.height / 2f);
		return bH && bV;
	}

	protected static bool AnyTouch(TOUCH_HRANGE h, TOUCH_VRANGE v, bool bDown)
	{
		for (int i = 0; i < Input.touchCount; i++)
		{
			Touch touch = Input.GetTouch(i);
			// A down check counts only touches that began this frame; a held check counts moved or
			// stationary ones. Ended and canceled touches count for neither.
			bool bPhase = bDown ? touch.phase == TouchPhase.Began : (touch.phase == TouchPhase.Stationary || touch.phase == TouchPhase.Moved);
			if (bPhase && InRange(touch.position, h, v)) return true;
		}
		return false;
	}

	public bool IsTouchDown(TOUCH_HRANGE h, TOUCH_VRANGE v) { return AnyTouch(h, v, true); }
	public bool IsTouchStationary(TOUCH_HRANGE h, TOUCH_VRANGE v) { return AnyTouch(h, v, false); }
	public bool IsMouseDown(TOUCH_HRANGE h, TOUCH_VRANGE v) { return Input.GetMouseButtonDown(0) && InRange(Input.mousePosition, h, v); }
	/// <summary>
	/// Tests the position where the press began, not the current one, so a drag across the middle
	/// stays on its starting side.
	/// </summary>
	public bool IsMouseStationary(TOUCH_HRANGE h, TOUCH_VRANGE v) { return m_bMouseDown && Input.GetMouseButton(0) && InRange(m_MouseDownPos, h, v); }
}

// keeps an object at a target (its position, or only its height), and deactivates it when the target goes
public class NcTransrateTarget : MonoBehaviour
{
	public enum TRANS_TYPE { POS, VERTICAL }

	protected Transform m_Target;
	protected TRANS_TYPE m_TransType;
	protected Vector3 m_Offset;

	public void SetTransrateTargetWithAutoDeactive(Transform target, TRANS_TYPE transType, Vector3 offset)
	{
		m_Target = target;
		m_TransType = transType;
		m_Offset = offset;
		// Placing the object at once means it never shows for a frame at its old spot; a missing
		// or inactive target deactivates it right here.
		LateUpdate();
	}

	void LateUpdate()
	{
		if (m_Target == null || !m_Target.gameObject.activeInHierarchy)
		{
			// An inactive target deactivates the object whatever the type. A target that is
			// already null deactivates it only for POS; a VERTICAL object stays active and simply
			// stops moving.
			if (m_Target != null || m_TransType == TRANS_TYPE.POS) gameObject.SetActive(false);
			m_Target = null;
			return;
		}
		Vector3 pos = transform.position;
		if (m_TransType == TRANS_TYPE.POS) pos = m_Target.position + m_Offset;
		else { pos.x = m_Offset.x; pos.y = m_Target.position.y + m_Offset.y; pos.z = m_Offset.z; }
		transform.position = pos;
	}
}

// a list of CMObject prefabs of the prefab manager
public class CMListCMObject : MonoBehaviour
{
	public bool m_bPreloadResources;
	public CMObject[] m_Objects = new CMObject[0];
}

// a list of prefabs of the prefab manager, by name
public class CMListGameObject : MonoBehaviour
{
	public bool m_bPreloadResources;
	public GameObject[] m_Objects = new GameObject[0];
}

// the camera follows its target, within a rect
public class SmoothFollowSide : MonoBehaviour
{
	public float damping = 5.0f;
	public float maxSmoothSpeed = 20.0f;

	public GameObject m_Target;			// the scene sets it, or SetTargetObj
	protected Rect m_RectMax;
	protected Rect m_RectMin;
	protected bool m_bRect;

	public void SetTargetObj(GameObject target, bool bApplySmooth)
	{
		m_Target = target;
		// With no smoothing, Follow at rate 1 and no distance cap jumps straight to the target,
		// clamped to the rect.
		if (!bApplySmooth && target != null) Follow(1.0f, float.MaxValue);
	}

	public void SetSpringRect(Rect rectMax, Rect rectMin, bool bApplySmooth)
	{
		m_RectMax = rectMax;
		m_RectMin = rectMin;
		m_bRect = true;
	}

	protected void Follow(float fRate, float fMaxDist)
	{
		Vector3 pos = transform.position;
		Vector3 target = m_Target.transform.position;
		// Keeps the camera's own depth, so only x and y are followed.
		target.z = pos.z;
		if (m_bRect)
		{
			// Clamping the goal rather than the camera keeps the camera inside m_RectMax even
			// while it is still sliding.
			target.x = Mathf.Clamp(target.x, m_RectMax.xMin, m_RectMax.xMax);
			target.y = Mathf.Clamp(target.y, m_RectMax.yMin, m_RectMax.yMax);
		}
		// The step is a share of the gap, capped by a distance. With damping 5 at 60 fps the rate
		// is about 0.083, so the camera closes about 8% of the gap, and maxSmoothSpeed 20 caps the
		// step at about 0.33 units per frame.
		transform.position = Vector3.MoveTowards(pos, Vector3.Lerp(pos, target, fRate), fMaxDist);
	}

	void LateUpdate()
	{
		if (m_Target != null) Follow(Mathf.Clamp01(Time.deltaTime * damping), maxSmoothSpeed * Time.deltaTime);
	}
}

// the camera's zoom, springing to the size asked within its limits
public class CameraZoomPinch : MonoBehaviour
{
	public float m_fSpringSpeed = 5.0f;

	protected float m_fMinYSize;
	protected float m_fMaxYSize;
	protected float m_fTargetYSize;

	public void SetSpringZoom(float fMinYSize, float fMaxYSize, float fYSize, bool bApplySmooth)
	{
		m_fMinYSize = fMinYSize;
		m_fMaxYSize = fMaxYSize;
		// The requested size is clamped into the limits: for example, min 3, max 8 and a request
		// of 10 give 8.
		m_fTargetYSize = Mathf.Clamp(fYSize, fMinYSize, fMaxYSize);
		Camera cam = GetComponent<Camera>();
		if (!bApplySmooth && cam != null) cam.orthographicSize = m_fTargetYSize;
	}

	void LateUpdate()
	{
		Camera cam = GetComponent<Camera>();
		// A target of 0, as before any SetSpringZoom, leaves the camera's size alone.
		if (cam == null || m_fTargetYSize <= 0) return;
		// Each frame closes a share of the remaining gap. At speed 5 and 60 fps that is about 8%,
		// so the zoom slows as it nears the target.
		cam.orthographicSize = Mathf.Lerp(cam.orthographicSize, m_fTargetYSize, Mathf.Clamp01(Time.deltaTime * m_fSpringSpeed));
	}
}
