// Stand-in for FXMaker (the effect kit of the Unity project, Nc*/Ng*/Ns*): the utilities whose
// results the game reads do their work; the effect scripts are plain and keep what the game reads
// back (durations, elapsed time, frame index). Nothing is drawn.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using Object = UnityEngine.Object;

public class NcEffectBehaviour : MonoBehaviour
{
	protected readonly List<Material> m_RuntimeMaterials = new List<Material>();
	public static void PreloadTexture(GameObject go) { }
	public void AddRuntimeMaterial(Material material) { if (!m_RuntimeMaterials.Contains(material)) m_RuntimeMaterials.Add(material); }
	public virtual void OnUpdateToolData() { }
}

public class NcCurveAnimation : NcEffectBehaviour
{
	[Serializable]
	public class NcInfoCurve
	{
		public enum APPLY_TYPE { NONE, POSITION, ROTATION, SCALE, COLOR }
		public APPLY_TYPE m_ApplyType = APPLY_TYPE.POSITION;
		public string m_CurveName = "";
		public AnimationCurve m_AniCurve = new AnimationCurve();
		public float m_fValueScale = 1;
		public Vector3 m_ToColor = Vector3.one;
		public Vector3 m_OriginalValue, m_BeforeValue;
	}
	public List<NcInfoCurve> m_CurveInfoList = new List<NcInfoCurve>();
	public float m_fDelayTime, m_fDurationTime = 1;
	public bool m_bAutoDestruct = true;
	protected float m_fElapsedTime;
	protected bool m_bPause;

	public void AddCurveInfo(NcInfoCurve info) { m_CurveInfoList.Add(info); }
	public void ClearAllCurveInfo() { m_CurveInfoList.Clear(); }
	public int GetCurveInfoCount() { return m_CurveInfoList.Count; }
	public NcInfoCurve GetCurveInfo(int index) { return m_CurveInfoList[index]; }
	public NcInfoCurve GetCurveInfo(string name) { return m_CurveInfoList.FirstOrDefault(c => c.m_CurveName == name); }
	public float GetElapsedTime() { return m_fElapsedTime; }
	public void AdjustfElapsedTime(float elapsed) { m_fElapsedTime = elapsed; }
	public bool IsEndAnimation() { return m_fElapsedTime >= m_fDelayTime + m_fDurationTime; }
	public void ResetAnimation() { m_fElapsedTime = 0; m_bPause = false; enabled = true; }
	public void ResetPosition() { }
	public void PauseAnimation() { m_bPause = true; }
	public void MoveAnimation(float elapsed) { m_fElapsedTime = elapsed; }
	/// <summary>
	/// In this stub only the elapsed time moves on and the object is destroyed at the end. The
	/// curves are never applied to position, rotation, scale or colour, as FXMaker does.
	/// </summary>
	void Update()
	{
		if (m_bPause || IsEndAnimation()) return;
		m_fElapsedTime += Time.deltaTime;
		if (IsEndAnimation() && m_bAutoDestruct) Destroy(gameObject);
	}
}

/// <summary>
/// This stub never advances frames on its own. m_nSelectFrame changes only through SetSelectFrame
/// or ResetAnimation.
/// </summary>
public class NcSpriteAnimation : NcEffectBehaviour
{
	public int m_nSelectFrame, m_nSpriteFactoryIndex;
	public bool PlaySoundEnable = true;
	public bool m_bPause;
	public void PauseAnimation() { m_bPause = true; }
	public void ResetAnimation() { m_bPause = false; m_nSelectFrame = 0; }
	public void SetSelectFrame(int selFrameIndex) { m_nSelectFrame = selFrameIndex; }
	public void SetSpriteFactoryIndex(int index, bool bRunImmediate) { m_nSpriteFactoryIndex = index; }
}

public class NcSpriteFactory : NcEffectBehaviour
{
	public int m_nCurrentIndex;
	public void SetSprite(int index, bool bRunImmediate) { m_nCurrentIndex = index; }
}

public class NcSpriteTexture : NcEffectBehaviour
{
	public int m_nFrameIndex, m_nSpriteFactoryIndex;
	public float m_fShowRate = 1;
	public void SetFrameIndex(int index) { m_nFrameIndex = index; }
	public void SetShowRate(float rate) { m_fShowRate = rate; }
	public void SetSpriteFactoryIndex(int factoryIndex, int frameIndex, bool bRunImmediate) { m_nSpriteFactoryIndex = factoryIndex; m_nFrameIndex = frameIndex; }
}

public class NcUvAnimation : NcEffectBehaviour { public float m_fScrollSpeedX, m_fScrollSpeedY; }
public class NcBillboard : NcEffectBehaviour { }
/// <summary>
/// CreateAttachSound is empty here, so no sound is played.
/// </summary>
public class NcAttachSound : NcEffectBehaviour { public AudioClip m_AudioClip; public void CreateAttachSound() { } }

public class NcChangeAlpha : NcEffectBehaviour
{
	public float m_fDelayTime, m_fChangeTime, m_fFromAlpha = 1, m_fToAlpha;
	public void SetChangeTime(float delayTime, float changeTime, float fromAlpha, float toAlpha) { m_fDelayTime = delayTime; m_fChangeTime = changeTime; m_fFromAlpha = fromAlpha; m_fToAlpha = toAlpha; }
}

public class NcAttachPrefab : NcEffectBehaviour
{
	public GameObject m_AttachPrefab;
	public Vector3 m_AddStartPos;
	public float m_fPrefabLifeTime;
	public int m_nSpriteFactoryIndex = -1;
	protected GameObject m_CreateGameObject;
	public GameObject GetInstanceObject() { if (m_CreateGameObject == null) CreateAttachInstance(); return m_CreateGameObject; }
	public void UpdateImmediately() { CreateAttachInstance(); }
	public void CreateAttachInstance()
	{
		if (m_AttachPrefab == null) return;
		m_CreateGameObject = NgObject.CreateGameObject(gameObject, m_AttachPrefab);
		m_CreateGameObject.transform.localPosition = m_AddStartPos;
		if (m_fPrefabLifeTime > 0) Destroy(m_CreateGameObject, m_fPrefabLifeTime);
	}
}

public class NcAutoDestruct : NcEffectBehaviour
{
	/// <summary>
	/// The smooth-hide flags are ignored in this stub. The object is destroyed after the life time
	/// plus the smooth time, with no fade.
	/// </summary>
	public float m_fLifeTime = 2, m_fSmoothDestroyTime;
	protected float m_fStartTime;
	void OnEnable() { m_fStartTime = Time.time; }
	public static NcAutoDestruct CreateAutoDestruct(GameObject go, float lifeTime, float smoothDestroyTime, bool bSmoothHide, bool bMeshFilterOnlySmoothHide)
	{
		NcAutoDestruct d = go.AddComponent<NcAutoDestruct>();
		d.m_fLifeTime = lifeTime; d.m_fSmoothDestroyTime = smoothDestroyTime;
		return d;
	}
	public void OnSetReplayState() { m_fStartTime = Time.time; }
	public void AutoDestruct() { Destroy(gameObject); }
	void Update() { if (m_fLifeTime > 0 && Time.time >= m_fStartTime + m_fLifeTime + m_fSmoothDestroyTime) AutoDestruct(); }
}

public static class NgObject
{
	public static GameObject CreateGameObject(GameObject prefab) { return (GameObject)Object.Instantiate(prefab); }
	public static GameObject CreateGameObject(Object parent, Object prefab)
	{
		GameObject go = prefab is GameObject ? (GameObject)Object.Instantiate(prefab) : ((Component)Object.Instantiate(prefab)).gameObject;
		Transform local = go.transform;
		Vector3 pos = local.localPosition, scale = local.localScale;
		local.parent = parent is GameObject ? ((GameObject)parent).transform : ((Component)parent).transform;
		local.localPosition = pos; local.localScale = scale;
		return go;
	}
	public static GameObject CreateGameObject(Object parent, string name)
	{
		GameObject go = new GameObject(name);
		go.transform.parent = parent is GameObject ? ((GameObject)parent).transform : ((Component)parent).transform;
		go.transform.localPosition = Vector3.zero;
		return go;
	}
	public static GameObject CreateGameObject(Transform parent, GameObject prefab, Vector3 worldPos, Quaternion rotation)
	{
		GameObject go = CreateGameObject(parent, prefab);
		go.transform.position = worldPos; go.transform.rotation = rotation;
		return go;
	}
	public static MonoBehaviour CreateComponent(Transform parent, Type type)
	{
		GameObject go = new GameObject(type.Name);
		go.transform.parent = parent;
		return (MonoBehaviour)go.AddComponent(type);
	}
	public static Transform FindTransform(Transform root, string name)
	{
		if (root.name == name) return root;
		foreach (Transform t in root) { Transform f = FindTransform(t, name); if (f != null) return f; }
		return null;
	}
	/// <summary>The children of <paramref name="root"/> sorted by name (name → Transform).</summary>
	public static SortedList GetChildsSortList(Transform root, bool bSameNameKeep, bool bOnlyActive)
	{
		SortedList list = new SortedList();
		foreach (Transform t in root)
		{
			if (bOnlyActive && !t.gameObject.activeSelf) continue;
			string key = t.name;
			if (list.ContainsKey(key)) { if (!bSameNameKeep) continue; key += "_" + list.Count; }
			list.Add(key, t);
		}
		return list;
	}
	public static void RemoveAllChildObject(GameObject parent, bool bImmediate)
	{
		foreach (Transform t in parent.transform) { if (bImmediate) Object.DestroyImmediate(t.gameObject); else Object.Destroy(t.gameObject); }
	}
	public static void SetActiveRecursively(GameObject go, bool bActive) { go.SetActiveRecursively(bActive); }
}

public static class NsEffectManager
{
	public static void RunReplayEffect(GameObject go, bool bClearOldParticle) { foreach (NcCurveAnimation c in go.GetComponentsInChildren<NcCurveAnimation>(true)) c.ResetAnimation(); }
	public static void SetActiveRecursively(GameObject go, bool bActive) { go.SetActiveRecursively(bActive); }
}

public class NsSharedManager : MonoBehaviour
{
	public static NsSharedManager inst;
	protected NsSharedManager() { inst = this; }
	/// <summary>
	/// This stub plays nothing: the clip, volume and pitch are all ignored.
	/// </summary>
	public void PlaySharedAudioSource(bool bLoop, AudioClip clip, int nMaxCount, bool bSkipOnBusy, float fVolume, float fPitch) { }
}

public static class NgConvert
{
	public static T[] ResizeArray<T>(T[] src, int len) { T[] dst = new T[len]; if (src != null) Array.Copy(src, dst, Math.Min(src.Length, len)); return dst; }
	public static int ToInt(string value) { return ToInt(value, 0); }
	public static int ToInt(string value, int nDefault) { int n; return int.TryParse(value, out n) ? n : nDefault; }
}

public static class NgFile
{
	public static string CombinePath(string a, string b) { return (a + "/" + b).Replace("\\", "/").Replace("//", "/"); }
	public static string TrimLastFolder(string path) { path = path.Replace("\\", "/").TrimEnd('/'); int i = path.LastIndexOf('/'); return i < 0 ? "" : path.Substring(0, i); }
}

public static class NgLayout
{
	public static Rect GetOffsetRect(Rect rect, float x, float y) { return new Rect(rect.x + x, rect.y + y, rect.width, rect.height); }
	public static Vector2 GetScreenToWorld(Vector3 targetWorldPos, Vector2 screenPos)
	{
		Camera cam = Camera.main;
		Vector3 w = cam != null ? cam.ScreenToWorldPoint(new Vector3(screenPos.x, screenPos.y, 0)) : new Vector3(screenPos.x, screenPos.y, 0);
		return new Vector2(w.x, w.y);
	}
}

/// <summary>
/// This stub leaves the material unchanged.
/// </summary>
public static class NgMaterial { public static void SetMaskTexture(Material material, Texture2D maskTexture) { } }

public static class NgTexture
{
	public static void CopyTexture(Texture2D src, Texture2D dst) { dst.SetPixels(0, 0, dst.width, dst.height, src.GetPixels(0, 0, dst.width, dst.height)); }
	public static Texture2D CopyTextureHalf(Texture2D src, Texture2D dst) { return Shrink(src, dst, 2); }
	public static Texture2D CopyTextureQuad(Texture2D src, Texture2D dst) { return Shrink(src, dst, 4); }
	static Texture2D Shrink(Texture2D src, Texture2D dst, int n)
	{
		if (dst == null) dst = new Texture2D(src.width / n, src.height / n);
		for (int y = 0; y < dst.height; y++) for (int x = 0; x < dst.width; x++) dst.SetPixel(x, y, src.GetPixel(x * n, y * n));
		return dst;
	}
}

public static class NgMath
{
	public enum EaseType { linear, easeInSine, easeOutSine, easeInOutSine, easeOutCubic, easeOutExpo }
	public delegate float EasingFunction(float start, float end, float value);
	public static float linear(float start, float end, float value) { return start + (end - start) * value; }
	public static float easeInSine(float start, float end, float value) { end -= start; return -end * (float)Math.Cos(value * Math.PI / 2) + end + start; }
	public static float easeOutSine(float start, float end, float value) { end -= start; return end * (float)Math.Sin(value * Math.PI / 2) + start; }
	public static float easeInOutSine(float start, float end, float value) { end -= start; return -end / 2 * ((float)Math.Cos(Math.PI * value) - 1) + start; }
	public static float easeOutCubic(float start, float end, float value) { value--; end -= start; return end * (value * value * value + 1) + start; }
	public static float easeOutExpo(float start, float end, float value) { end -= start; return end * (-(float)Math.Pow(2, -10 * value) + 1) + start; }
	public static EasingFunction GetEasingFunction(EaseType type)
	{
		switch (type)
		{
			case EaseType.easeInSine: return easeInSine;
			case EaseType.easeOutSine: return easeOutSine;
			case EaseType.easeInOutSine: return easeInOutSine;
			case EaseType.easeOutCubic: return easeOutCubic;
			case EaseType.easeOutExpo: return easeOutExpo;
			default: return linear;
		}
	}
}

public class NcParticleEmit : NcEffectBehaviour
{
	public GameObject m_ParticlePrefab;
	public int m_nEmitCount;
	/// <summary>
	/// This stub only counts the calls; no particle is created.
	/// </summary>
	public void EmitSharedParticle() { m_nEmitCount++; }
}
