// Stand-in for the Unity engine's player loop (the host's part): the one public call that advances
// frames (Host.Frame), the message calls by name (Awake, Start, Update ...), coroutines, Invoke and
// the deferred Destroy. Nothing is drawn.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public static class Host
	{
		static readonly List<GameObject> s_GameObjects = new List<GameObject>();
		static readonly List<Object> s_PendingDestroy = new List<Object>();
		static readonly List<KeyValuePair<float, Object>> s_TimedDestroy = new List<KeyValuePair<float, Object>>();
		static readonly Dictionary<string, MethodInfo[]> s_Methods = new Dictionary<string, MethodInfo[]>();
		static int s_Building;

		/// <summary>The scene that the game last asked for (Application.LoadLevel); scenes are not written.</summary>
		public static string RequestedScene;

		internal static IEnumerable<GameObject> GameObjects() { return s_GameObjects.Where(g => !g.m_Destroyed).ToArray(); }
		internal static IEnumerable<MonoBehaviour> Behaviours() { return GameObjects().SelectMany(g => g.m_Components.OfType<MonoBehaviour>()).Where(b => !b.m_Destroyed).ToArray(); }

		/// <summary>Advances one frame of <paramref name="seconds"/> real time: Start, FixedUpdate, Update, invokes, coroutines, LateUpdate, then pending destroys.</summary>
		public static void Frame(float seconds = 1f / 30f)
		{
			Time.Advance(seconds);
			DestroyPending();
			foreach (KeyValuePair<float, Object> d in s_TimedDestroy.ToArray())
				if (d.Key <= Time.time) { s_TimedDestroy.Remove(d); Destroy(d.Value); }
			MonoBehaviour[] all = Behaviours().OrderBy(b => ExecutionOrder(b.GetType())).ToArray();
			foreach (MonoBehaviour b in all) if (Runs(b) && !b.m_Started) { b.m_Started = true; Call(b, "Start", null); }
			// FixedUpdate runs exactly once per frame, whatever the seconds and
			// Time.fixedDeltaTime are, where Unity runs it as many times as fixed steps fit into
			// the frame.
			foreach (MonoBehaviour b in all) if (Runs(b)) Call(b, "FixedUpdate", null);
			foreach (MonoBehaviour b in all) if (Runs(b)) Call(b, "Update", null);
			foreach (MonoBehaviour b in all)
			{
				// as in Unity, invokes go on while the object is inactive; coroutines do not
				if (b.m_Destroyed) continue;
				foreach (Invoked i in b.m_Invokes.ToArray())
				{
					if (i.m_Time > Time.time || !b.m_Invokes.Contains(i)) continue;
					if (i.m_Repeat < 0) b.m_Invokes.Remove(i); else i.m_Time += Math.Max(i.m_Repeat, 0.0001f);
					Call(b, i.m_Name, null);
				}
				if (!b.gameObject.activeInHierarchy) continue;
				// A coroutine started earlier in this frame (in Start, FixedUpdate, Update or an
				// invoke) that yielded null or another plain value is stepped again here in the
				// same frame, where Unity resumes it on the next frame.
				foreach (Routine r in b.m_Routines.ToArray()) if (r.Ready()) r.Step();
			}
			foreach (MonoBehaviour b in all) if (Runs(b)) Call(b, "LateUpdate", null);
			DestroyPending();
		}
		// the script execution order of a type (DefaultExecutionOrder), read once
		static readonly Dictionary<Type, int> s_ExecutionOrders = new Dictionary<Type, int>();
		static int ExecutionOrder(Type type)
		{
			int order;
			if (!s_ExecutionOrders.TryGetValue(type, out order))
			{
				DefaultExecutionOrder attribute = (DefaultExecutionOrder)Attribute.GetCustomAttribute(type, typeof(DefaultExecutionOrder));
				s_ExecutionOrders[type] = order = attribute == null ? 0 : attribute.order;
			}
			return order;
		}
		public static void Frames(int count, float seconds = 1f / 30f) { for (int n = 0; n < count; n++) Frame(seconds); }

		/// <summary>Destroys every object and restarts the clock, as a fresh start of the player would.</summary>
		public static void Reset()
		{
			foreach (GameObject g in GameObjects()) if (g.transform.parent == null) DestroyNow(g);
			s_GameObjects.Clear(); s_PendingDestroy.Clear(); s_TimedDestroy.Clear();
			RequestedScene = null;
			Time.Reset();
		}

		static bool Runs(MonoBehaviour b) { return !b.m_Destroyed && b.m_Enabled && b.m_Awoken && b.gameObject.activeInHierarchy; }

		internal static object Call(Component target, string name, object arg)
		{
			Type type = target.GetType();
			string key = type.FullName + ":" + name;
			MethodInfo[] methods;
			if (!s_Methods.TryGetValue(key, out methods))
			{
				List<MethodInfo> found = new List<MethodInfo>();
				for (Type t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
					found.AddRange(t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
						.Where(m => m.Name == name && m.GetParameters().Length <= 1 && !found.Any(f => f.GetBaseDefinition() == m.GetBaseDefinition())));
				s_Methods[key] = methods = found.ToArray();
			}
			MethodInfo method = methods.FirstOrDefault(m => m.GetParameters().Length == (arg == null ? 0 : 1)) ?? methods.FirstOrDefault();
			if (method == null) return null;
			try
			{
				return method.Invoke(target, method.GetParameters().Length == 0 ? null : new object[] { arg });
			}
			catch (TargetInvocationException e)
			{
				// The script's exception leaves Frame and the rest of the frame is not run, where
				// Unity logs it and goes on with the other scripts.
				System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(e.InnerException).Throw();
				return null;
			}
		}

		internal static void Added(Component c)
		{
			GameObject go = c.gameObject;
			if (c is Transform && !s_GameObjects.Contains(go)) s_GameObjects.Add(go);
			if (s_Building == 0 && c is MonoBehaviour && go.activeInHierarchy) Wake((MonoBehaviour)c);
		}

		static void Wake(MonoBehaviour b)
		{
			if (!b.m_Awoken) { b.m_Awoken = true; Call(b, "Awake", null); }
			if (b.m_Enabled && !b.m_Destroyed && b.gameObject.activeInHierarchy) Call(b, "OnEnable", null);
		}

		internal static void ActiveChanged(GameObject go, bool nowActive)
		{
			foreach (MonoBehaviour b in Affected(go).SelectMany(g => g.m_Components.OfType<MonoBehaviour>()).ToArray())
			{
				if (b.m_Destroyed) continue;
				if (nowActive) Wake(b);
				else
				{
					b.m_Routines.Clear();
					if (b.m_Awoken && b.m_Enabled) Call(b, "OnDisable", null);
				}
			}
		}
		static IEnumerable<GameObject> Affected(GameObject go)
		{
			yield return go;
			foreach (Transform t in go.transform.m_Children.ToArray())
				if (t.gameObject.m_ActiveSelf) foreach (GameObject g in Affected(t.gameObject)) yield return g;
		}

		internal static void Destroy(Object obj) { if (!ReferenceEquals(obj, null) && !s_PendingDestroy.Contains(obj)) s_PendingDestroy.Add(obj); }
		internal static void DestroyLater(Object obj, float t) { s_TimedDestroy.Add(new KeyValuePair<float, Object>(Time.time + t, obj)); }
		static void DestroyPending()
		{
			while (s_PendingDestroy.Count > 0)
			{
				Object o = s_PendingDestroy[0];
				s_PendingDestroy.RemoveAt(0);
				DestroyNow(o);
			}
		}
		internal static void DestroyNow(Object obj)
		{
			if (ReferenceEquals(obj, null) || obj.m_Destroyed) return;
			GameObject go = obj as GameObject;
			if (go != null)
			{
				foreach (Transform t in go.transform.m_Children.ToArray()) DestroyNow(t.gameObject);
				bool active = go.activeInHierarchy;
				foreach (Component c in go.m_Components.ToArray().Reverse()) DestroyComponent(c, active);
				if (!ReferenceEquals(go.transform.m_Parent, null)) go.transform.m_Parent.m_Children.Remove(go.transform);
				go.m_Destroyed = true;
				s_GameObjects.Remove(go);
				return;
			}
			Component comp = obj as Component;
			if (comp is Transform) { DestroyNow(comp.gameObject); return; }
			if (comp != null) { DestroyComponent(comp, comp.gameObject.activeInHierarchy); comp.gameObject.m_Components.Remove(comp); return; }
			obj.m_Destroyed = true;
		}
		static void DestroyComponent(Component c, bool active)
		{
			MonoBehaviour b = c as MonoBehaviour;
			if (b != null && b.m_Awoken)
			{
				if (active && b.m_Enabled) Call(b, "OnDisable", null);
				Call(b, "OnDestroy", null);
				b.m_Routines.Clear();
				b.m_Invokes.Clear();
			}
			c.m_Destroyed = true;
		}

		// ---- Instantiate: copies the tree and the serialized field values, references inside the tree point at the copies.
		internal static Object Instantiate(Object original)
		{
			GameObject go = original as GameObject ?? (original is Component ? ((Component)original).gameObject : null);
			if (go == null) return original.Clone();
			Dictionary<Object, Object> map = new Dictionary<Object, Object>();
			s_Building++;
			GameObject copy;
			try
			{
				copy = CloneTree(go, map, null);
				copy.name = go.name + "(Clone)";
				foreach (KeyValuePair<Object, Object> pair in map.ToArray())
					if (pair.Key is Component) CopyFields(pair.Key, pair.Value, map, typeof(Component));
			}
			finally { s_Building--; }
			if (s_Building == 0 && copy.activeInHierarchy)
				foreach (GameObject g in Affected(copy)) foreach (MonoBehaviour b in g.m_Components.OfType<MonoBehaviour>().ToArray()) Wake(b);
			return map[original];
		}
		static GameObject CloneTree(GameObject src, Dictionary<Object, Object> map, Transform parent)
		{
			GameObject go = new GameObject(src.name, true);
			go.m_ActiveSelf = src.m_ActiveSelf; go.layer = src.layer; go.tag = src.tag;
			map[src] = go;
			foreach (Component c in src.m_Components)
			{
				if (c.m_Destroyed) continue;
				Component n = go.AddComponent(c.GetType());
				map[c] = n;
			}
			Transform st = src.transform, t = go.transform;
			t.localPosition = st.localPosition; t.localScale = st.localScale; t.localRotation = st.localRotation;
			if (parent != null) { t.m_Parent = parent; parent.m_Children.Add(t); }
			foreach (Transform child in st.m_Children) CloneTree(child.gameObject, map, t);
			return go;
		}
		static void CopyFields(object src, object dst, Dictionary<Object, Object> map, Type stop)
		{
			if (src is Behaviour) ((Behaviour)dst).m_Enabled = ((Behaviour)src).m_Enabled;
			for (Type t = src.GetType(); t != null && t != stop && t != typeof(Behaviour) && t != typeof(MonoBehaviour) && t != typeof(Transform) && t != typeof(object); t = t.BaseType)
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					if ((f.IsPublic || f.IsDefined(typeof(SerializeField), false)) && !f.IsNotSerialized && !f.IsInitOnly)
						f.SetValue(dst, CloneValue(f.GetValue(src), map, 0));
		}
		static object CloneValue(object v, Dictionary<Object, Object> map, int depth)
		{
			if (v == null || v is string || v.GetType().IsValueType) return v;
			Object o = v as Object;
			if (!ReferenceEquals(o, null)) { Object n; return map.TryGetValue(o, out n) ? n : o; }
			if (depth > 8) return v;
			Array arr = v as Array;
			if (arr != null)
			{
				Array copy = (Array)arr.Clone();
				for (int i = 0; i < copy.Length; i++) copy.SetValue(CloneValue(arr.GetValue(i), map, depth + 1), i);
				return copy;
			}
			Type type = v.GetType();
			if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
			{
				IList list = (IList)Activator.CreateInstance(type);
				foreach (object e in (IList)v) list.Add(CloneValue(e, map, depth + 1));
				return list;
			}
			if (type.IsSerializable && !(v is Delegate))
			{
				object copy = System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(type);
				for (Type t = type; t != null && t != typeof(object); t = t.BaseType)
					foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
						f.SetValue(copy, (f.IsPublic || f.IsDefined(typeof(SerializeField), false)) ? CloneValue(f.GetValue(v), map, depth + 1) : f.GetValue(v));
				return copy;
			}
			// An object whose class is not marked Serializable, or a delegate, is shared by
			// reference with the original, where Unity leaves such fields out of the copy.
			return v;
		}

		// ---- coroutines and invokes
		internal static Coroutine Start(MonoBehaviour owner, IEnumerator routine)
		{
			Coroutine handle = new Coroutine();
			if (routine == null) return handle;
			Routine r = new Routine(owner, routine);
			handle.m_Routine = r;
			owner.m_Routines.Add(r);
			r.Step();
			return handle;
		}

		public sealed class Routine
		{
			readonly MonoBehaviour m_Owner;
			readonly Stack<IEnumerator> m_Stack = new Stack<IEnumerator>();
			internal readonly string m_Name;
			internal bool m_Done;
			float m_WaitUntil = float.MinValue;
			object m_Wait;

			internal Routine(MonoBehaviour owner, IEnumerator e) { m_Owner = owner; m_Stack.Push(e); m_Name = e.GetType().Name; }
			internal bool Ready()
			{
				if (m_Done) return false;
				if (Time.time < m_WaitUntil) return false;
				Coroutine c = m_Wait as Coroutine;
				if (c != null && c.m_Routine != null && !c.m_Routine.m_Done) return false;
				AsyncOperation a = m_Wait as AsyncOperation;
				return a == null || a.isDone;
			}
			internal void Step()
			{
				m_Wait = null; m_WaitUntil = float.MinValue;
				while (m_Stack.Count > 0)
				{
					IEnumerator top = m_Stack.Peek();
					if (!top.MoveNext()) { m_Stack.Pop(); continue; }
					object y = top.Current;
					if (y is IEnumerator) { m_Stack.Push((IEnumerator)y); continue; }
					if (y is WaitForSeconds) m_WaitUntil = Time.time + ((WaitForSeconds)y).m_Seconds;
					m_Wait = y;
					return;
				}
				m_Done = true;
				m_Owner.m_Routines.Remove(this);
			}
		}

		public sealed class Invoked
		{
			internal readonly string m_Name;
			internal float m_Time;
			internal readonly float m_Repeat;
			internal Invoked(string name, float time, float repeat) { m_Name = name; m_Time = time; m_Repeat = repeat; }
		}
	}
}
