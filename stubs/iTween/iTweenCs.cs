// Stand-in for iTween (the tween kit of the Unity project, C# version iTweenCs): moves or scales the
// object to its target over the given time after the given delay, then sends the complete message.
using System;
using UnityEngine;

public class iTweenCs : MonoBehaviour
{
	public enum EasingType { linear, easeInOutQuad, easeOutCubic, easeInOutBack, spring }
	enum Kind { LocalMove, WorldMove, Scale, Bezier }

	Kind m_Kind;
	Vector3 m_From, m_To;
	Vector3[] m_Points;
	float m_Time, m_Delay, m_Elapsed;
	string m_OnComplete;
	GameObject m_CompleteTarget;

	static iTweenCs Begin(GameObject go, Kind kind, float? time, float? delay, Vector3 from, Vector3 to, string onComplete, GameObject completeTarget)
	{
		iTweenCs t = go.AddComponent<iTweenCs>();
		t.m_Kind = kind; t.m_Time = time ?? 1; t.m_Delay = delay ?? 0; t.m_From = from; t.m_To = to;
		t.m_OnComplete = onComplete; t.m_CompleteTarget = completeTarget ?? go;
		return t;
	}
	public static void moveTo(GameObject go, float? time, float? delay, Vector3 position) { Begin(go, Kind.LocalMove, time, delay, go.transform.localPosition, position, null, null); }
	/// <summary>
	/// The easing argument is ignored here and in every other method, so each tween runs linearly,
	/// unlike iTween, which shapes the motion with the chosen easing curve.
	/// </summary>
	public static void moveFrom(GameObject go, float time, float delay, Vector3 position, EasingType easing)
	{
		Vector3 to = go.transform.localPosition;
		go.transform.localPosition = position;
		Begin(go, Kind.LocalMove, time, delay, position, to, null, null);
	}
	public static void moveToWorld(GameObject go, float time, float delay, Vector3 position) { moveToWorld(go, time, delay, position, EasingType.linear, null); }
	public static void moveToWorld(GameObject go, float time, float delay, Vector3 position, EasingType easing, string onComplete) { Begin(go, Kind.WorldMove, time, delay, go.transform.position, position, onComplete, null); }
	public static void scaleTo(GameObject go, float time, float delay, Vector3 scale, EasingType easing) { Begin(go, Kind.Scale, time, delay, go.transform.localScale, scale, null, null); }
	public static void moveToBezierWorld(GameObject go, float time, float delay, EasingType easing, string onComplete, GameObject completeTarget, Vector3[] points)
	{
		iTweenCs t = Begin(go, Kind.Bezier, time, delay, go.transform.position, points[points.Length - 1], onComplete, completeTarget);
		t.m_Points = points;
	}

	void Update()
	{
		m_Elapsed += Time.deltaTime;
		if (m_Elapsed < m_Delay) return;
		float r = m_Time <= 0 ? 1 : Mathf.Clamp01((m_Elapsed - m_Delay) / m_Time);
		switch (m_Kind)
		{
			case Kind.LocalMove: transform.localPosition = Vector3.Lerp(m_From, m_To, r); break;
			case Kind.WorldMove: transform.position = Vector3.Lerp(m_From, m_To, r); break;
			case Kind.Scale: transform.localScale = Vector3.Lerp(m_From, m_To, r); break;
			case Kind.Bezier: transform.position = Bezier(r); break;
		}
		if (r < 1) return;
		Destroy(this);
		if (m_OnComplete != null && m_CompleteTarget != null) m_CompleteTarget.SendMessage(m_OnComplete);
	}

	Vector3 Bezier(float r)
	{
		Vector3[] p = new Vector3[m_Points.Length + 1];
		p[0] = m_From;
		Array.Copy(m_Points, 0, p, 1, m_Points.Length);
		for (int n = p.Length - 1; n > 0; n--) for (int i = 0; i < n; i++) p[i] = Vector3.Lerp(p[i], p[i + 1], r);
		return p[0];
	}
}
