using UnityEngine;

// a timer on scaled time: once after a time, or repeating (a number of calls, 0 = no end)
public class NcRepeatTimer
{
	protected bool m_bEnable;
	protected float m_fStartTime;
	protected float m_fNextTime;
	protected float m_fFirstTime;
	protected float m_fRepeatTime;
	protected int m_nRepeatCount;
	protected int m_nCallCount;

	public NcRepeatTimer()
	{
	}

	public void SetTimer(float fTime) { SetRelTimer(fTime); }
	/// <summary>
	/// Once: no repeat, one call.
	/// </summary>
	public void SetRelTimer(float fTime) { SetRelTimer(fTime, 0, 1); }
	public void SetRelTimer(float fFirstTime, float fRepeatTime) { SetRelTimer(fFirstTime, fRepeatTime, 0); }
	public void SetRelTimer(float fFirstTime, float fRepeatTime, int nRepeatCount)
	{
		m_bEnable = true;
		m_fStartTime = Time.time;
		m_fFirstTime = fFirstTime;
		// Started at Time.time 10 with a first time of 2, the first call is due at 12.
		m_fNextTime = m_fStartTime + fFirstTime;
		m_fRepeatTime = fRepeatTime;
		m_nRepeatCount = nRepeatCount;
		m_nCallCount = 0;
	}

	public bool IsEnable() { return m_bEnable; }
	public void Pause() { m_bEnable = false; }
	public int GetCallCount() { return m_nCallCount; }

	// the time left to the next call
	public float GetTime() { return m_bEnable ? Mathf.Max(0, m_fNextTime - Time.time) : 0; }

	// how far to the first call (0..1)
	public float GetElapsedRate()
	{
		// A first time of 0 or less counts as done.
		return m_fFirstTime <= 0 ? 1 : Mathf.Clamp01((Time.time - m_fStartTime) / m_fFirstTime);
	}

	// true when a call is due; the last one ends the timer
	public bool UpdateTimer()
	{
		if (!m_bEnable || Time.time < m_fNextTime) return false;
		m_nCallCount++;
		// A repeat time of 0 or less ends after one call. The next time steps from the due time,
		// not from now, so calls missed in a long frame come one per update: (1, 0.5, 3) calls at
		// 1, 1.5 and 2, then stops.
		if ((0 < m_nRepeatCount && m_nRepeatCount <= m_nCallCount) || m_fRepeatTime <= 0) m_bEnable = false;
		else m_fNextTime += m_fRepeatTime;
		return true;
	}
}

// a value going from one to another over a real time
public class NcFromToTimer
{
	protected bool m_bEnable;
	protected float m_fStartTime;
	protected float m_fTime;
	protected float m_fFrom;
	protected float m_fTo;

	public NcFromToTimer()
	{
	}

	public void StartRelayTimer(float fTime, float fFrom, float fTo)
	{
		m_bEnable = true;
		// Real time: runs on while the time scale is 0.
		m_fStartTime = Time.realtimeSinceStartup;
		m_fTime = fTime;
		m_fFrom = fFrom;
		m_fTo = fTo;
	}

	// true until the value has been read at its end once
	public bool IsEnable()
	{
		if (m_bEnable && 1 <= GetElapsedRate())
		{
			m_bEnable = false;
			return true;
		}
		return m_bEnable;
	}

	public float GetFromTime() { return m_fFrom; }
	public float GetToTime() { return m_fTo; }
	public float GetElapsedRate() { return m_fTime <= 0 ? 1 : Mathf.Clamp01((Time.realtimeSinceStartup - m_fStartTime) / m_fTime); }
	public float GetElapsedValue() { return Mathf.Lerp(m_fFrom, m_fTo, GetElapsedRate()); }
}

// the times of a run: engine time, and game time that the run's booster and brake speed up and slow down
public static class CMGameTimer
{
	private static bool m_bSpeedAdjust = true;
	private static float m_fGameTime;
	private static int m_nLastFrame = -1;
	private static float m_fLastDelta;

	public static void StartGameTimer(bool bSpeedAdjust)
	{
		m_bSpeedAdjust = bSpeedAdjust;
		m_fGameTime = 0;
		// Reads in the starting frame give 0.
		m_nLastFrame = Time.frameCount;
		m_fLastDelta = 0;
	}

	public static float GetEngineTime() { return Time.time; }
	public static float GetEngineDeltaTime() { return Time.deltaTime; }

	public static float GetGameDeltaTime()
	{
		// Game time moves once per frame and only in frames where it is asked for.
		if (m_nLastFrame != Time.frameCount)
		{
			m_nLastFrame = Time.frameCount;
			float fScale = (m_bSpeedAdjust && CMGameMain.inst != null) ? CMGameMain.inst.GetGameTimeScale() : 1.0f;
			m_fLastDelta = Time.deltaTime * fScale;
			m_fGameTime += m_fLastDelta;
		}
		return m_fLastDelta;
	}

	public static float GetGameTime()
	{
		// Called first so the total includes this frame.
		GetGameDeltaTime();
		return m_fGameTime;
	}
}

// the wave monsters' timer: the first group after a delay, then a group every interval, give or take a random range
public class CMGameRandomTimer
{
	protected NcRepeatTimer m_Timer = new NcRepeatTimer();
	protected float m_fRandomRange;
	protected float m_fIntervalTime;
	protected int m_nCount;
	protected int m_nArgObject;
	protected int m_nCallCount;

	public CMGameRandomTimer()
	{
	}

	public void SetRelTimer(float fStartDelayTime, float fRandomRange, float fIntervalTime, int nCount, int nArgObject)
	{
		m_fRandomRange = fRandomRange;
		m_fIntervalTime = fIntervalTime;
		m_nCount = nCount;
		m_nArgObject = nArgObject;
		m_nCallCount = 0;
		m_Timer.SetRelTimer(fStartDelayTime + Random.Range(0, fRandomRange));
	}

	public int GetArgObject() { return m_nArgObject; }
	public int GetCallCount() { return m_nCallCount; }

	public bool UpdateRandomTimer()
	{
		if (!m_Timer.UpdateTimer()) return false;
		m_nCallCount++;
		// After nCount calls the one-shot timer stays off; a count of 0 or 1 gives one group.
		if (m_nCallCount < m_nCount) m_Timer.SetRelTimer(m_fIntervalTime + Random.Range(0, m_fRandomRange));
		return true;
	}
}
