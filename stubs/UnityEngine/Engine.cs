// Stand-in for the Unity engine (UnityEngine): time, application, input, resources, physics queries,
// the attributes and the engine components the game names. Nothing is drawn, played or simulated
// beyond what the game reads back. AndroidJavaObject stands in for the device's native bridge and its
// billing: every doPay is answered unpaid through the way a device answers (UnitySendMessage).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
	public static class Time
	{
		public static float time { get; private set; }
		public static float deltaTime { get; private set; }
		public static float unscaledDeltaTime { get; private set; }
		public static float realtimeSinceStartup { get; private set; }
		public static float timeScale = 1;
		public static int frameCount { get; private set; }
		public static float fixedDeltaTime = 0.02f;
		internal static void Advance(float seconds)
		{
			unscaledDeltaTime = seconds;
			realtimeSinceStartup += seconds;
			deltaTime = seconds * timeScale;
			time += deltaTime;
			frameCount++;
		}
		internal static void Reset() { time = deltaTime = realtimeSinceStartup = 0; timeScale = 1; frameCount = 0; }
	}

	public static class Debug
	{
		/// <summary>
		/// Messages reach standard error only when UNITY_LOG is 1 and are otherwise dropped, where
		/// Unity always logs them.
		/// </summary>
		public static bool echo = Environment.GetEnvironmentVariable("UNITY_LOG") == "1";
		static void Write(string kind, object message) { if (echo) Console.Error.WriteLine(kind + message); }
		public static void Log(object message) { Write("", message); }
		public static void LogWarning(object message) { Write("warning: ", message); }
		public static void LogError(object message) { Write("error: ", message); }
		public static void LogException(Exception exception) { Write("exception: ", exception); }
	}

	public enum NetworkReachability { NotReachable, ReachableViaCarrierDataNetwork, ReachableViaLocalAreaNetwork }
	public enum RuntimePlatform { Android, IPhonePlayer, WindowsEditor, LinuxPlayer }

	public static class Application
	{
		/// <summary>The folder of saved data: the setting UNITY_PERSISTENT_DATA_PATH, else ./persistent.</summary>
		public static string persistentDataPath
		{
			get
			{
				string path = Environment.GetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH");
				if (string.IsNullOrEmpty(path)) path = Path.Combine(Directory.GetCurrentDirectory(), "persistent");
				Directory.CreateDirectory(path);
				return path;
			}
		}
		public static string dataPath { get { return AppContext.BaseDirectory.TrimEnd('/', '\\'); } }
		public static NetworkReachability internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
		public static bool isEditor { get { return false; } }
		public static bool isPlaying { get { return true; } }
		public static bool runInBackground;
		public static int targetFrameRate = -1;
		/// <summary>
		/// Fixed at Android on any machine, and isEditor is always false, where Unity reports the
		/// platform it really runs on.
		/// </summary>
		public static RuntimePlatform platform = RuntimePlatform.Android;
		public static string loadedLevelName { get { return Host.RequestedScene; } }
		/// <summary>
		/// Only the name is recorded and no scene is loaded, though loadedLevelName reports it at
		/// once.
		/// </summary>
		public static void LoadLevel(string name) { Host.RequestedScene = name; }
		public static AsyncOperation LoadLevelAsync(string name) { Host.RequestedScene = name; return new AsyncOperation(); }
		/// <summary>
		/// No file is written and Quit does nothing, unlike Unity.
		/// </summary>
		public static void CaptureScreenshot(string filename) { }
		public static void Quit() { }
	}

	public static class Screen
	{
		public static int width = 1280;
		public static int height = 720;
	}

	public enum KeyCode { None, Space, C, S, X, Z, LeftArrow, RightArrow, UpArrow, DownArrow, Escape }
	public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }
	public struct Touch { public int fingerId; public Vector2 position; public TouchPhase phase; public int tapCount; }

	/// <summary>Input as the host reports it; the start and the tests set the fields to play a touch, key or mouse.</summary>
	public static class Input
	{
		public static Vector3 mousePosition;
		public static readonly HashSet<KeyCode> keys = new HashSet<KeyCode>(), keysDown = new HashSet<KeyCode>();
		public static readonly bool[] mouse = new bool[3], mouseDown = new bool[3], mouseUp = new bool[3];
		public static readonly List<Touch> touches = new List<Touch>();
		public static int touchCount { get { return touches.Count; } }
		public static Touch GetTouch(int i) { return touches[i]; }
		public static bool GetKey(KeyCode key) { return keys.Contains(key); }
		public static bool GetKeyDown(KeyCode key) { return keysDown.Contains(key); }
		public static bool GetMouseButton(int button) { return mouse[button]; }
		public static bool GetMouseButtonDown(int button) { return mouseDown[button]; }
		public static bool GetMouseButtonUp(int button) { return mouseUp[button]; }
	}

	/// <summary>Resources/ of the game: a TextAsset is read from the Resources folder shipped beside the program; other assets are blank placeholders.</summary>
	public static class Resources
	{
		public static string root = Path.Combine(AppContext.BaseDirectory, "Resources");
		public static Object Load(string path) { return Load(path, typeof(TextAsset)); }
		public static T Load<T>(string path) where T : Object { return Load(path, typeof(T)) as T; }
		public static Object Load(string path, Type systemTypeInstance)
		{
			if (systemTypeInstance == typeof(TextAsset) || systemTypeInstance == typeof(Object))
			{
				string file = new[] { ".txt", ".json", ".bytes", "" }.Select(e => Path.Combine(root, path + e)).FirstOrDefault(File.Exists);
				if (file == null) return null;
				return new TextAsset(File.ReadAllText(file)) { name = Path.GetFileNameWithoutExtension(file) };
			}
			// Any other type gives null, where Unity returns the asset; LoadAll always gives an
			// empty array.
			return null;
		}
		public static Object[] LoadAll(string path, Type systemTypeInstance) { return new Object[0]; }
		public static void UnloadAsset(Object assetToUnload) { }
		public static AsyncOperation UnloadUnusedAssets() { return new AsyncOperation(); }
	}

	public static class Physics
	{
		/// <summary>
		/// The layer mask is ignored here, unlike Unity; each enabled collider of an active object
		/// is tested as a box.
		/// </summary>
		public static bool Raycast(Ray ray, out RaycastHit hit, float distance, int layerMask) { return Raycast(ray.origin, ray.direction, out hit, distance, layerMask); }
		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hit, float maxDistance, int layerMask)
		{
			hit = new RaycastHit();
			RaycastHit best = hit;
			float bestDist = float.MaxValue;
			foreach (Collider c in Host.GameObjects().Where(g => g.activeInHierarchy).SelectMany(g => g.GetComponents<Collider>()))
			{
				RaycastHit h;
				if (c.enabled && c.Raycast(new Ray(origin, direction), out h, maxDistance) && h.distance < bestDist) { best = h; bestDist = h.distance; }
			}
			hit = best;
			return bestDist < float.MaxValue;
		}
	}

	public sealed class SerializeField : Attribute { }
	/// <summary>The project's script execution order: lower orders start first.</summary>
	public sealed class DefaultExecutionOrder : Attribute { public int order; public DefaultExecutionOrder(int order) { this.order = order; } }
	public sealed class HideInInspector : Attribute { }
	public sealed class RPC : Attribute { }
	public enum SendMessageOptions { RequireReceiver, DontRequireReceiver }

	public class AudioClip : Object { }
	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public float volume = 1;
		public bool loop, mute;
		public bool isPlaying;
		public void Play() { isPlaying = true; }
		public void Stop() { isPlaying = false; }
	}

	public class Camera : Behaviour
	{
		public static Camera main { get { return Host.GameObjects().Select(g => g.GetComponent<Camera>()).FirstOrDefault(c => c != null); } }
		public float orthographicSize = 1;
		public RenderTexture targetTexture;
		public Vector3 ScreenToWorldPoint(Vector3 position)
		{
			float unit = orthographicSize * 2 / Screen.height;
			Vector3 p = transform == null ? Vector3.zero : transform.position;
			return new Vector3(p.x + (position.x - Screen.width / 2f) * unit, p.y + (position.y - Screen.height / 2f) * unit, position.z);
		}
	}

	public class Collider : Component
	{
		public bool enabled = true;
		public bool isTrigger;
		public Vector3 center, size = Vector3.one;
		/// <summary>
		/// Rotation is ignored and sphere and capsule colliders use size, not radius, so each is an
		/// axis-aligned box, unlike Unity's real shapes.
		/// </summary>
		public Bounds bounds { get { return new Bounds(transform.position + Vector3.Scale(transform.lossyScale, center), Vector3.Scale(transform.lossyScale, size)); } }
		public bool Raycast(Ray ray, out RaycastHit hit, float maxDistance)
		{
			hit = new RaycastHit();
			Bounds b = bounds;
			float tMin = 0, tMax = maxDistance;
			float[] o = { ray.origin.x, ray.origin.y, ray.origin.z }, d = { ray.direction.x, ray.direction.y, ray.direction.z };
			float[] lo = { b.min.x, b.min.y, b.min.z }, hi = { b.max.x, b.max.y, b.max.z };
			for (int i = 0; i < 3; i++)
			{
				if (Math.Abs(d[i]) < 1e-6f) { if (o[i] < lo[i] || o[i] > hi[i]) return false; continue; }
				float t1 = (lo[i] - o[i]) / d[i], t2 = (hi[i] - o[i]) / d[i];
				tMin = Math.Max(tMin, Math.Min(t1, t2)); tMax = Math.Min(tMax, Math.Max(t1, t2));
				if (tMin > tMax) return false;
			}
			hit.point = ray.origin + ray.direction * tMin; hit.distance = tMin; hit.collider = this;
			return true;
		}
	}
	public class BoxCollider : Collider { }
	public class SphereCollider : Collider { public float radius = 0.5f; }
	public class CapsuleCollider : Collider { public float radius = 0.5f, height = 2; }
	public class Collision { public GameObject gameObject; public Transform transform { get { return gameObject.transform; } } }

	public class Rigidbody : Component
	{
		public bool useGravity, isKinematic;
		public Vector3 velocity;
		/// <summary>
		/// The vector is added straight to velocity, where Unity's default force mode scales it by
		/// mass and the physics step.
		/// </summary>
		public void AddForce(float x, float y, float z) { velocity += new Vector3(x, y, z); }
		public void WakeUp() { }
	}

	public class Texture : Object { public int width, height; }
	public enum TextureFormat { ARGB32, RGB24, Alpha8 }
	public class Texture2D : Texture
	{
		Color[] m_Pixels;
		public TextureFormat format;
		public Texture2D(int width, int height) : this(width, height, TextureFormat.ARGB32, false) { }
		public Texture2D(int width, int height, TextureFormat format, bool mipmap) { this.width = width; this.height = height; this.format = format; m_Pixels = new Color[width * height]; }
		/// <summary>
		/// Coordinates outside the texture give a default Color, where Unity clamps or repeats them
		/// by wrap mode.
		/// </summary>
		public Color GetPixel(int x, int y) { return (x < 0 || y < 0 || x >= width || y >= height) ? new Color() : m_Pixels[y * width + x]; }
		public void SetPixel(int x, int y, Color c) { if (x >= 0 && y >= 0 && x < width && y < height) m_Pixels[y * width + x] = c; }
		public Color[] GetPixels(int x, int y, int w, int h)
		{
			Color[] r = new Color[w * h];
			for (int j = 0; j < h; j++) for (int i = 0; i < w; i++) r[j * w + i] = GetPixel(x + i, y + j);
			return r;
		}
		public void SetPixels(int x, int y, int w, int h, Color[] colors) { for (int j = 0; j < h; j++) for (int i = 0; i < w; i++) SetPixel(x + i, y + j, colors[j * w + i]); }
		public Color32[] GetPixels32() { return m_Pixels.Select(c => new Color32((byte)(c.r * 255), (byte)(c.g * 255), (byte)(c.b * 255), (byte)(c.a * 255))).ToArray(); }
		public void ReadPixels(Rect source, int destX, int destY) { }
		public void Apply() { }
	}
	public class RenderTexture : Texture { public RenderTexture(int width, int height, int depth) { this.width = width; this.height = height; } }
	public class Material : Object
	{
		public Texture2D mainTexture;
		public Vector2 mainTextureOffset, mainTextureScale = new Vector2(1, 1);
		public Color color = Color.white;
	}
	public class Renderer : Component
	{
		public bool enabled = true;
		Material m_Material;
		public Material material { get { return m_Material ?? (m_Material = new Material()); } set { m_Material = value; } }
		public Material sharedMaterial { get { return material; } set { material = value; } }
	}
	public class TextAsset : Object
	{
		public TextAsset(string text) { this.text = text; }
		public string text { get; private set; }
	}
	public class WWW
	{
		/// <summary>
		/// No request is made: every WWW is done at once with this error and no texture.
		/// </summary>
		public WWW(string url) { this.url = url; error = "no network in this stand-in"; }
		public string url, error;
		public Texture2D texture;
		public bool isDone = true;
	}
	public class ParticleEmitter : Component { public bool emit = true; }

	public static class Graphics
	{
		public static void SetRenderTarget(RenderTexture rt) { }
		public static void DrawTexture(Rect screenRect, Texture texture, Rect sourceRect, int leftBorder, int rightBorder, int topBorder, int bottomBorder, Color color) { }
	}
	public class GUIElement : Behaviour { }
	public class GUIText : GUIElement { public string text; }
	public class GUITexture : GUIElement
	{
		public Color color;
		public Texture texture;
		public Rect pixelInset;
		public bool HitTest(Vector2 screenPosition) { return pixelInset.Contains(screenPosition); }
	}
	public static class GUI
	{
		/// <summary>
		/// The window function is never called, where Unity calls it to draw the window.
		/// </summary>
		public static Rect Window(int id, Rect clientRect, Action<int> func, string text) { return clientRect; }
		public static void DragWindow() { }
	}
	public static class GUILayout
	{
		public static bool Toggle(bool value, string text) { return value; }
	}

	/// <summary>The device's native activity, as the game reaches it. Billing is not rebuilt: doPay
	/// answers unpaid, a frame later, through UnitySendMessage to the game's receiver (CMPlatformHelper,
	/// the name the game's Android plugin sends to) as the device would. Only a test's own call to
	/// AnswerNextPayPaid makes the next doPay answer paid.</summary>
	public class AndroidJavaObject
	{
		const string RECEIVER = "CMPlatformHelper";
		public const int PAY_UNPAID = 2, PAY_PAID = 1;
		static string s_PaidOrderId;
		public readonly string className;
		public AndroidJavaObject(string className) { this.className = className; }

		/// <summary>For a test only: the next doPay is answered paid with this order id.</summary>
		public static void AnswerNextPayPaid(string orderId) { s_PaidOrderId = orderId; }

		/// <summary>The toasts the device has shown.</summary>
		public static readonly List<string> toasts = new List<string>();

		/// <summary>The device's answers: it has no carrier (getCostOrg is 0).</summary>
		public T Call<T>(string methodName, params object[] args)
		{
			return default(T);
		}

		/// <summary>
		/// Unity calls the Java method; here only toastMessage and doPay have an effect and other
		/// calls are ignored.
		/// </summary>
		public void Call(string methodName, params object[] args)
		{
			if (methodName == "toastMessage") toasts.Add((string)args[0]);
			if (methodName != "doPay") return;
			string[] a = args.Length == 1 && args[0] is string[] ? (string[])args[0] : args.Select(x => x.ToString()).ToArray();
			int result = s_PaidOrderId != null ? PAY_PAID : PAY_UNPAID;
			string order = s_PaidOrderId ?? "";
			s_PaidOrderId = null;
			UnitySendMessage(RECEIVER, "PayCallBack", a[1] + "," + result + "," + order);
		}

		/// <summary>How native code reaches the game: the named object's method gets the message on the next frame.</summary>
		internal static void UnitySendMessage(string objectName, string methodName, string message)
		{
			GameObject carrier = new GameObject("UnitySendMessage");
			carrier.AddComponent<NativeMessage>().Set(objectName, methodName, message);
		}

		class NativeMessage : MonoBehaviour
		{
			string m_Object, m_Method, m_Message;
			internal void Set(string o, string m, string msg) { m_Object = o; m_Method = m; m_Message = msg; }
			void Update()
			{
				GameObject target = GameObject.Find(m_Object);
				if (target != null) target.SendMessage(m_Method, m_Message);
				Destroy(gameObject);
			}
		}
	}

	/// <summary>A Java class of the device: UnityPlayer.currentActivity is the game's running activity.</summary>
	public class AndroidJavaClass : AndroidJavaObject
	{
		public AndroidJavaClass(string className) : base(className) { }
		/// <summary>
		/// Gives a new object named after class and field instead of the Java field's value, which
		/// Unity would read.
		/// </summary>
		public T GetStatic<T>(string fieldName) where T : AndroidJavaObject { return (T)new AndroidJavaObject(className + "." + fieldName); }
	}
}
