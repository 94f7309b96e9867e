using System;
using System.IO;
using System.Runtime.CompilerServices;
using UnityEngine;

[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

namespace CMGame.Tests
{
	// Unity's part for the tests: one saved-data folder for the run, a fresh start per test, frames on demand
	public static class GameHost
	{
		/// <summary>
		/// a new folder for each test process, so separate runs do not share saved data
		/// </summary>
		public static readonly string DataPath = Path.Combine(Path.GetTempPath(), "cmgame-tests-" + Guid.NewGuid().ToString("N"));

		[ModuleInitializer]
		internal static void Init()
		{
			Directory.CreateDirectory(DataPath);
			// a module initializer runs before any test code, so the path is set before anything
			// reads the saved data
			Environment.SetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH", DataPath);
		}

		// everything destroyed and the saved data gone, as on a new device
		public static void FreshDevice()
		{
			// the database connection is closed first, so its file is not held open while it is
			// deleted
			Restart();
			foreach (string file in Directory.GetFiles(DataPath)) File.Delete(file);
			// reloaded from the folder, which is now empty
			NcPlayerPrefs.Load();
		}

		// the application ends: its objects go, the saved data stays
		public static void Restart()
		{
			if (CMDatabaseManager.Instance != null && CMDatabaseManager.Instance.Conn != null) CMDatabaseManager.Instance.Conn.Close();
			Host.Reset();
			CMApp.inst = null;
			CMDatabaseManager.Instance = null;
		}

		// the first scene: the app object, run until the main scene is asked for
		public static CMApp StartApp()
		{
			CMApp app = new GameObject("CMApp").AddComponent<CMApp>();
			RunUntil(() => Host.RequestedScene != null);
			return app;
		}

		public static void RunUntil(Func<bool> done, int maxFrames = 300)
		{
			// done is checked before each frame, so no frame runs once it holds; it is checked
			// again after the loop, so a condition met on the last frame does not throw
			for (int i = 0; i < maxFrames && !done(); i++) Host.Frame();
			if (!done()) throw new TimeoutException("not done after " + maxFrames + " frames");
		}

		public static void Frames(int count) { Host.Frames(count); }

		// a scene object: its fields set before it wakes, as the scene holds them
		public static T SceneObject<T>(string name, Action<T> setup = null, Transform parent = null) where T : Component
		{
			GameObject go = new GameObject(name);
			// the object stays inactive while the component is added, so Awake waits until setup
			// has run
			go.SetActive(false);
			if (parent != null) go.transform.parent = parent;
			T component = go.AddComponent<T>();
			if (setup != null) setup(component);
			go.SetActive(true);
			return component;
		}
	}
}
