// Stand-in for the Unity engine (UnityEngine, Unity 4 API as the game calls it): objects, the
// GameObject/Component tree, Instantiate and Destroy. Unity itself is the host and is not rebuilt.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public class Object
	{
		internal bool m_Destroyed;
		string m_Name = "";
		public virtual string name { get { return m_Name; } set { m_Name = value; } }

		static bool IsNull(Object o) { return ReferenceEquals(o, null) || o.m_Destroyed; }
		public static bool operator ==(Object x, Object y) { bool a = IsNull(x), b = IsNull(y); return (a || b) ? a == b : ReferenceEquals(x, y); }
		public static bool operator !=(Object x, Object y) { return !(x == y); }
		public static implicit operator bool(Object o) { return !IsNull(o); }
		public override bool Equals(object o) { return o is Object ? this == (Object)o : (o == null && IsNull(this)); }
		public override int GetHashCode() { return base.GetHashCode(); }
		public override string ToString() { return name + " (" + GetType().Name + ")"; }

		public static void Destroy(Object obj) { Host.Destroy(obj); }
		public static void Destroy(Object obj, float t) { if (t <= 0) Host.Destroy(obj); else Host.DestroyLater(obj, t); }
		public static void DestroyImmediate(Object obj) { Host.DestroyNow(obj); }
		public static void DestroyObject(Object obj) { Host.Destroy(obj); }
		/// <summary>
		/// This stub does nothing here, unlike Unity, where DontDestroyOnLoad keeps the target
		/// alive when a new scene loads.
		/// </summary>
		public static void DontDestroyOnLoad(Object target) { }
		public static Object[] FindObjectsOfType(Type type) { return Host.Behaviours().Where(b => type.IsInstanceOfType(b)).ToArray(); }
		public static Object FindObjectOfType(Type type) { return FindObjectsOfType(type).FirstOrDefault(); }
		public static T FindObjectOfType<T>() where T : Object { return (T)FindObjectOfType(typeof(T)); }

		public static Object Instantiate(Object original) { return Host.Instantiate(original); }
		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
		{
			Object copy = Host.Instantiate(original);
			GameObject go = copy is GameObject ? (GameObject)copy : ((Component)copy).gameObject;
			go.transform.position = position;
			go.transform.rotation = rotation;
			return copy;
		}
		internal Object Clone() { return (Object)MemberwiseClone(); }
	}

	public sealed class GameObject : Object
	{
		internal readonly List<Component> m_Components = new List<Component>();
		internal bool m_ActiveSelf = true;
		public int layer;
		public string tag = "Untagged";

		public GameObject() : this("New Game Object") { }
		public GameObject(string name) { this.name = name; AddComponent<Transform>(); }
		internal GameObject(string name, bool bare) { this.name = name; }

		public Transform transform { get { return (Transform)m_Components[0]; } }
		public GameObject gameObject { get { return this; } }
		public ParticleEmitter particleEmitter { get { return GetComponent<ParticleEmitter>(); } }
		public bool activeSelf { get { return m_ActiveSelf; } }
		public bool activeInHierarchy { get { return m_ActiveSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); } }
		public bool active { get { return activeInHierarchy; } set { SetActive(value); } }

		public void SetActive(bool value)
		{
			if (m_ActiveSelf == value) return;
			bool was = activeInHierarchy;
			m_ActiveSelf = value;
			if (was != activeInHierarchy) Host.ActiveChanged(this, !was);
		}
		public void SetActiveRecursively(bool state)
		{
			foreach (Transform t in transform.m_Children.ToArray()) t.gameObject.SetActiveRecursively(state);
			SetActive(state);
		}

		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }
		public Component AddComponent(Type type)
		{
			Component c = (Component)Activator.CreateInstance(type, true);
			c.m_GameObject = this;
			m_Components.Add(c);
			Host.Added(c);
			return c;
		}
		public T GetComponent<T>() { return (T)(object)GetComponent(typeof(T)); }
		public Component GetComponent(Type type) { return m_Components.FirstOrDefault(c => type.IsInstanceOfType(c) && !c.m_Destroyed); }
		public T[] GetComponents<T>() { return m_Components.Where(c => c is T && !c.m_Destroyed).Cast<T>().ToArray(); }
		public T GetComponentInChildren<T>() { return GetComponentsInChildren<T>().FirstOrDefault(); }
		public T[] GetComponentsInChildren<T>() { return GetComponentsInChildren<T>(false); }
		public T[] GetComponentsInChildren<T>(bool includeInactive)
		{
			List<T> list = new List<T>();
			Collect(list, includeInactive);
			return list.ToArray();
		}
		void Collect<T>(List<T> list, bool includeInactive)
		{
			if (!includeInactive && !activeInHierarchy) return;
			list.AddRange(GetComponents<T>());
			foreach (Transform t in transform.m_Children) t.gameObject.Collect(list, includeInactive);
		}

		public void SendMessage(string methodName) { SendMessage(methodName, null, SendMessageOptions.RequireReceiver); }
		public void SendMessage(string methodName, object value) { SendMessage(methodName, value, SendMessageOptions.RequireReceiver); }
		/// <summary>
		/// The options argument is ignored in this stub, so no error appears when nothing handles
		/// the message, unlike Unity, where RequireReceiver logs an error in that case.
		/// </summary>
		public void SendMessage(string methodName, object value, SendMessageOptions options)
		{
			foreach (Component c in m_Components.ToArray()) if (c is MonoBehaviour) Host.Call(c, methodName, value);
		}
		public void BroadcastMessage(string methodName) { BroadcastMessage(methodName, null); }
		public void BroadcastMessage(string methodName, object value)
		{
			if (!activeInHierarchy) return;
			SendMessage(methodName, value);
			foreach (Transform t in transform.m_Children.ToArray()) t.gameObject.BroadcastMessage(methodName, value);
		}

		public static GameObject Find(string name) { return Host.GameObjects().FirstOrDefault(g => g.activeInHierarchy && g.name == name); }
	}

	public class Component : Object
	{
		internal GameObject m_GameObject;
		public GameObject gameObject { get { return m_GameObject; } }
		public Transform transform { get { return m_GameObject == null ? null : m_GameObject.transform; } }
		public override string name { get { return m_GameObject == null ? base.name : m_GameObject.name; } set { if (m_GameObject != null) m_GameObject.name = value; } }
		public string tag { get { return gameObject.tag; } set { gameObject.tag = value; } }
		public Collider collider { get { return GetComponent<Collider>(); } }
		public Renderer renderer { get { return GetComponent<Renderer>(); } }
		public Rigidbody rigidbody { get { return GetComponent<Rigidbody>(); } }
		public Camera camera { get { return GetComponent<Camera>(); } }
		public AudioSource audio { get { return GetComponent<AudioSource>(); } }
		public T GetComponent<T>() { return m_GameObject.GetComponent<T>(); }
		public Component GetComponent(Type type) { return m_GameObject.GetComponent(type); }
		public T[] GetComponents<T>() { return m_GameObject.GetComponents<T>(); }
		public T GetComponentInChildren<T>() { return m_GameObject.GetComponentInChildren<T>(); }
		public T[] GetComponentsInChildren<T>() { return m_GameObject.GetComponentsInChildren<T>(false); }
		public T[] GetComponentsInChildren<T>(bool includeInactive) { return m_GameObject.GetComponentsInChildren<T>(includeInactive); }
		public void SendMessage(string methodName) { m_GameObject.SendMessage(methodName); }
		public void SendMessage(string methodName, object value) { m_GameObject.SendMessage(methodName, value); }
		public void SendMessage(string methodName, object value, SendMessageOptions options) { m_GameObject.SendMessage(methodName, value, options); }
		public void BroadcastMessage(string methodName) { m_GameObject.BroadcastMessage(methodName); }
		public void BroadcastMessage(string methodName, object value) { m_GameObject.BroadcastMessage(methodName, value); }
	}

	public class Transform : Component, IEnumerable
	{
		internal Transform m_Parent;
		internal readonly List<Transform> m_Children = new List<Transform>();
		public Vector3 localPosition;
		public Vector3 localScale = Vector3.one;
		public Quaternion localRotation = Quaternion.identity;

		public Transform parent
		{
			get { return m_Parent; }
			set
			{
				if (m_Parent == value) return;
				Vector3 pos = position;
				bool was = gameObject.activeInHierarchy;
				if (!ReferenceEquals(m_Parent, null)) m_Parent.m_Children.Remove(this);
				m_Parent = value;
				if (!ReferenceEquals(value, null)) value.m_Children.Add(this);
				position = pos;
				if (was != gameObject.activeInHierarchy) Host.ActiveChanged(gameObject, !was);
			}
		}
		public void SetParent(Transform p) { parent = p; }
		public Transform root { get { return m_Parent == null ? this : m_Parent.root; } }
		public int childCount { get { return m_Children.Count; } }
		public Transform GetChild(int index) { return m_Children[index]; }
		public IEnumerator GetEnumerator() { return m_Children.ToList().GetEnumerator(); }
		public Vector3 lossyScale { get { return m_Parent == null ? localScale : Vector3.Scale(m_Parent.lossyScale, localScale); } }
		/// <summary>
		/// The world position here applies only the parent's position and scale, unlike Unity,
		/// which also applies the parent's rotation.
		/// </summary>
		public Vector3 position
		{
			get { return m_Parent == null ? localPosition : m_Parent.position + Vector3.Scale(m_Parent.lossyScale, localPosition); }
			set
			{
				if (m_Parent == null) { localPosition = value; return; }
				Vector3 s = m_Parent.lossyScale, d = value - m_Parent.position;
				localPosition = new Vector3(s.x == 0 ? 0 : d.x / s.x, s.y == 0 ? 0 : d.y / s.y, s.z == 0 ? 0 : d.z / s.z);
			}
		}
		/// <summary>
		/// In this stub, rotation and eulerAngles just read and write the local rotation, unlike
		/// Unity, where they are world values that include every parent's rotation.
		/// </summary>
		public Quaternion rotation { get { return localRotation; } set { localRotation = value; } }
		public Vector3 localEulerAngles { get { return localRotation.eulerAngles; } set { localRotation = Quaternion.Euler(value); } }
		public Vector3 eulerAngles { get { return localRotation.eulerAngles; } set { localRotation = Quaternion.Euler(value); } }
		/// <summary>
		/// This stub leaves the rotation unchanged, unlike Unity, where LookAt turns the transform
		/// so that its forward axis points at the given position.
		/// </summary>
		public void LookAt(Vector3 worldPosition) { }
		public void Translate(Vector3 v) { localPosition += v; }

		public Transform FindChild(string name) { return Find(name); }
		public Transform Find(string name)
		{
			Transform t = this;
			foreach (string part in name.Split('/'))
			{
				t = t.m_Children.FirstOrDefault(c => c.name == part);
				if (t == null) return null;
			}
			return t;
		}
		public bool IsChildOf(Transform p) { for (Transform t = this; t != null; t = t.m_Parent) if (t == p) return true; return false; }
	}

	public class Behaviour : Component
	{
		internal bool m_Enabled = true;
		public bool enabled
		{
			get { return m_Enabled; }
			set
			{
				if (m_Enabled == value) return;
				m_Enabled = value;
				if (gameObject != null && gameObject.activeInHierarchy && this is MonoBehaviour)
					Host.Call(this, value ? "OnEnable" : "OnDisable", null);
			}
		}
	}

	public class MonoBehaviour : Behaviour
	{
		internal bool m_Awoken, m_Started;
		internal readonly List<Host.Routine> m_Routines = new List<Host.Routine>();
		internal readonly List<Host.Invoked> m_Invokes = new List<Host.Invoked>();

		public bool useGUILayout;
		public Coroutine StartCoroutine(IEnumerator routine) { return Host.Start(this, routine); }
		public Coroutine StartCoroutine(string methodName) { return Host.Start(this, (IEnumerator)Host.Call(this, methodName, null)); }
		public void StopCoroutine(string methodName) { m_Routines.RemoveAll(r => r.m_Name == methodName); }
		public void StopAllCoroutines() { m_Routines.Clear(); }
		public void Invoke(string methodName, float time) { m_Invokes.Add(new Host.Invoked(methodName, Time.time + time, -1)); }
		public void InvokeRepeating(string methodName, float time, float repeatRate) { m_Invokes.Add(new Host.Invoked(methodName, Time.time + time, repeatRate)); }
		public void CancelInvoke() { m_Invokes.Clear(); }
		public void CancelInvoke(string methodName) { m_Invokes.RemoveAll(i => i.m_Name == methodName); }
		public bool IsInvoking(string methodName) { return m_Invokes.Any(i => i.m_Name == methodName); }
		public static void print(object message) { Debug.Log(message); }
	}

	public class YieldInstruction { }
	public sealed class Coroutine : YieldInstruction { internal Host.Routine m_Routine; }
	public sealed class WaitForSeconds : YieldInstruction { internal float m_Seconds; public WaitForSeconds(float seconds) { m_Seconds = seconds; } }
	public sealed class WaitForEndOfFrame : YieldInstruction { }
	public sealed class WaitForFixedUpdate : YieldInstruction { }
	/// <summary>
	/// In this stub, isDone starts true and progress starts at 1, unlike Unity, where an
	/// AsyncOperation reports its real state until the operation finishes.
	/// </summary>
	public class AsyncOperation : YieldInstruction { public bool isDone = true; public float progress = 1; }
}
