// Stand-in for Unity's Application, Screen and Time (BookBuddy runs outside Unity; see README)
using System;

namespace UnityEngine
{
	public static class Application
	{
		public static void LoadLevel(int index) { Engine.RequestLoad(index); }
		public static void LoadLevel(string name) { Engine.RequestLoad(name); }
		public static AsyncOperation LoadLevelAsync(int index) { return Engine.RequestLoad(index); }
		public static AsyncOperation LoadLevelAsync(string name) { return Engine.RequestLoad(name); }
		public static int loadedLevel { get { return Engine.loadedLevel; } }
		public static string loadedLevelName { get { return Engine.loadedLevelName; } }

		public static string persistentDataPath { get { return Engine.persistentDataPath; } }
		public static string dataPath { get { return Engine.dataPath; } }

		public static void Quit() { Engine.quitRequested = true; }
		// the browser is not rebuilt: the URL is logged
		public static void OpenURL(string url) { Debug.Log("OpenURL " + url); }
	}

	public static class Screen
	{
		internal static int w = 768, h = 1024;
		public static int width { get { return w; } }
		public static int height { get { return h; } }
		static bool full;
		public static bool fullScreen { get { return full; } set { full = value; } }
		// there is no display mode to switch: the size and the flag are only recorded
		public static void SetResolution(int width, int height, bool fullscreen, int preferredRefreshRate) { w = width; h = height; full = fullscreen; }
	}

	public static class Time
	{
		public static float time { get { return (float)Engine.time; } }
		public static float deltaTime { get { return Engine.deltaTime; } }
		/// <summary>
		/// Fixed at 0.02 with no setter, unlike Unity, where fixedDeltaTime can be set.
		/// </summary>
		public static float fixedDeltaTime { get { return 0.02f; } }
		public static float timeSinceLevelLoad { get { return (float)(Engine.time - Engine.levelLoadTime); } }
	}
}
