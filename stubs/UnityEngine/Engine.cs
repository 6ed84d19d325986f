// Stand-in for the Unity player loop: the host API the BookBuddy Player drives (scenes, prefabs, frames, input) (BookBuddy runs outside Unity; see README)
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
	public static class Engine
	{
		static readonly List<GameObject> objects = new List<GameObject>();      // live objects in creation order
		static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
		static readonly List<Component> pendingAwake = new List<Component>();
		static readonly HashSet<Component> pendingSet = new HashSet<Component>();
		static readonly List<Object> destroyQueue = new List<Object>();
		static readonly List<KeyValuePair<Object, double>> delayedDestroys = new List<KeyValuePair<Object, double>>();
		static readonly Dictionary<string, Action> sceneBuilders = new Dictionary<string, Action>();
		static readonly Dictionary<int, string> sceneNames = new Dictionary<int, string>();
		static string pendingScene;
		static readonly List<AsyncOperation> pendingOperations = new List<AsyncOperation>();
		static bool building, focusSent;
		static double fixedAccumulator;
		static string dataFolder = Directory.GetCurrentDirectory();
		static string persistentFolder = Path.Combine(Directory.GetCurrentDirectory(), "persistent");

		internal static double time, levelLoadTime;
		internal static int frameCount;
		internal static int loadedLevel = -1;
		internal static string loadedLevelName = "";

		/// <summary>
		/// The host sets one fixed step that each frame adds to the simulated clock, unlike Unity,
		/// where Time.deltaTime is the measured length of each frame.
		/// </summary>
		public static float deltaTime = 1f / 30f;
		public static bool quitRequested;

		public static string dataPath { get { return dataFolder; } set { dataFolder = value; Resources.Reset(); } }
		public static string persistentDataPath { get { return persistentFolder; } set { persistentFolder = value; } }

		public static IEnumerable<GameObject> sceneObjects {
			get {
				List<GameObject> list = new List<GameObject>();
				foreach (GameObject go in objects) if (go.inScene) list.Add(go);
				return list;
			}
		}

		// ---- scenes ----

		public static void RegisterScene(int number, string name, Action build)
		{
			sceneNames[number] = name;
			sceneBuilders[name] = build;
		}

		internal static AsyncOperation RequestLoad(string name)
		{
			if (!sceneBuilders.ContainsKey(name)) {
				Debug.LogError("Level '" + name + "' couldn't be loaded because it has not been added to the build settings.");
				return new AsyncOperation { done = true };
			}
			pendingScene = name;
			AsyncOperation op = new AsyncOperation();
			pendingOperations.Add(op);
			return op;
		}
		internal static AsyncOperation RequestLoad(int number)
		{
			string name;
			if (sceneNames.TryGetValue(number, out name)) return RequestLoad(name);
			Debug.LogError("Level " + number + " couldn't be loaded because it has not been added to the build settings.");
			return new AsyncOperation { done = true };
		}

		public static void LoadScene(string name)
		{
			Action build;
			if (!sceneBuilders.TryGetValue(name, out build)) throw new ArgumentException("no scene named " + name);
			foreach (GameObject go in new List<GameObject>(objects)) {
				if (go.inScene && go.transform.parent == null && !go.keepOnLoad) DestroyNow(go);
			}
			FlushDestroyQueue();
			loadedLevelName = name;
			loadedLevel = -1;
			foreach (KeyValuePair<int, string> kv in sceneNames) if (kv.Value == name) loadedLevel = kv.Key;
			levelLoadTime = time;

			building = true;
			try {
				build();
			} finally {
				building = false;
			}
			List<Component> woken = new List<Component>(pendingAwake);
			pendingAwake.Clear();
			pendingSet.Clear();
			foreach (Component c in woken) Activate(c);
			foreach (MonoBehaviour mb in new List<MonoBehaviour>(behaviours)) {
				if (mb.awoken && Live(mb)) Messages.Call(mb, "OnLevelWasLoaded", loadedLevel);
			}
		}

		// ---- prefabs ----

		public static GameObject CreatePrefab(string name) { return new GameObject(name, true); }

		// ---- the frame ----

		public static void Frame()
		{
			if (pendingScene != null) {
				string name = pendingScene;
				List<AsyncOperation> ops = new List<AsyncOperation>(pendingOperations);
				pendingScene = null;
				pendingOperations.Clear();
				LoadScene(name);
				foreach (AsyncOperation op in ops) op.done = true;
			}
			Input.BeginFrame();

			// Start on components that have not started yet (new ones may appear while starting)
			for (bool again = true; again; ) {
				again = false;
				foreach (MonoBehaviour mb in behaviours.ToArray()) {
					if (!mb.started && mb.awoken && mb.enabled && Live(mb)) {
						mb.started = true;
						again = true;
						Messages.Call(mb, "Start", null);
					}
				}
			}
			// like Unity, the application gains focus once the first scene has started
			if (!focusSent) {
				focusSent = true;
				RunPhase("OnApplicationFocus", true);
			}
			RunPhase("Update");
			Scheduler.Step();
			RunPhase("LateUpdate");

			fixedAccumulator += deltaTime;
			// FixedUpdate and the physics step run here, after Update, coroutines and LateUpdate,
			// unlike Unity, where a frame's fixed steps run before its Update.
			while (fixedAccumulator >= Time.fixedDeltaTime - 1e-6) {
				fixedAccumulator -= Time.fixedDeltaTime;
				RunPhase("FixedUpdate");
				PhysicsWorld.Step(Time.fixedDeltaTime);
			}

			for (int i = delayedDestroys.Count - 1; i >= 0; i--) {
				if (delayedDestroys[i].Value <= time + 1e-6) {
					destroyQueue.Add(delayedDestroys[i].Key);
					delayedDestroys.RemoveAt(i);
				}
			}
			FlushDestroyQueue();
			time += deltaTime;
			frameCount++;
		}

		// like Unity, every script hears OnApplicationQuit when the application ends
		public static void Quit() { RunPhase("OnApplicationQuit"); }

		static void RunPhase(string method, object arg = null)
		{
			foreach (MonoBehaviour mb in behaviours.ToArray()) {
				if (mb.started && mb.enabled && Live(mb)) Messages.Call(mb, method, arg);
			}
		}

		// ---- host input ----

		public static void SetMouse(Vector3 screenPos, bool pressed) { Input.hostMouse = screenPos; Input.hostPressed = pressed; }
		// like Unity, Backspace and Return also reach Input.inputString ("\b", "\n")
		public static void PressKey(KeyCode k)
		{
			Input.hostKeys.Add(k);
			if (k == KeyCode.Backspace) Input.hostText += "\b";
			if (k == KeyCode.Return || k == KeyCode.KeypadEnter) Input.hostText += "\n";
		}
		public static void TypeText(string s) { Input.hostText += s; }
		public static void SetTouches(params Touch[] touches) { Input.hostTouches = touches; }
		public static void SetScreen(int w, int h) { Screen.w = w; Screen.h = h; }

		// ---- object lifecycle ----

		internal static void Register(GameObject go) { objects.Add(go); }

		// A component whose object is in the scene, not destroyed and active.
		internal static bool Live(Component c)
		{
			return !c.destroyed && c.go != null && c.go.inScene && c.go.activeInHierarchy;
		}

		internal static void Track(Component c)
		{
			MonoBehaviour mb = c as MonoBehaviour;
			if (mb != null) behaviours.Add(mb);
		}

		internal static void ComponentAdded(Component c)
		{
			Track(c);
			Activate(c);
		}

		// Awake (once) and OnEnable when the component is live; during a scene build this waits for the build to end.
		internal static void Activate(Component c)
		{
			if (building) {
				DeferAwake(c);
				return;
			}
			if (!Live(c)) return;
			if (!(c is MonoBehaviour)) {
				AudioSource source = c as AudioSource;
				if (!c.awoken && source != null && source.playOnAwake && source.enabled) source.Play();
				c.awoken = true;
				return;
			}
			if (!c.awoken) {
				c.awoken = true;
				Messages.Call(c, "Awake", null);
			}
			Behaviour b = (Behaviour)c;
			if (b.enabled && !c.enableCalled && Live(c)) {
				c.enableCalled = true;
				Messages.Call(c, "OnEnable", null);
			}
		}

		internal static void Disable(Component c)
		{
			if (!c.enableCalled) return;
			c.enableCalled = false;
			Messages.Call(c, "OnDisable", null);
		}

		internal static void ActivateTree(GameObject go)
		{
			if (!go.activeSelf) return;
			foreach (Component c in go.components.ToArray()) Activate(c);
			foreach (Transform child in go.transform) ActivateTree(child.gameObject);
		}

		internal static void DeactivateTree(GameObject go)
		{
			if (!go.activeSelf) return;
			foreach (Component c in go.components.ToArray()) Disable(c);
			foreach (Transform child in go.transform) DeactivateTree(child.gameObject);
			Scheduler.StopFor(go);
		}

		internal static void ParentChanged(GameObject go)
		{
			if (!building && go.activeInHierarchy) ActivateTree(go);
		}

		// ---- destruction ----

		internal static void QueueDestroy(Object obj, float delay)
		{
			if (obj == null) return;
			if (delay > 0) delayedDestroys.Add(new KeyValuePair<Object, double>(obj, time + delay));
			else if (!destroyQueue.Contains(obj)) destroyQueue.Add(obj);
		}

		static void FlushDestroyQueue()
		{
			while (destroyQueue.Count > 0) {
				Object obj = destroyQueue[0];
				destroyQueue.RemoveAt(0);
				DestroyNow(obj);
			}
		}

		internal static void DestroyNow(Object obj)
		{
			if (obj == null) return;
			GameObject go = obj as GameObject;
			Component comp = obj as Component;
			if (go != null) {
				foreach (Transform child in go.transform) DestroyNow(child.gameObject);
				foreach (Component c in go.components.ToArray()) DestroyComponent(c);
				if (go.transform.parent != null) go.transform.parent.children.Remove(go.transform);
				go.destroyed = true;
				objects.Remove(go);
				Scheduler.StopFor(go);
			} else if (comp is Transform) {
				DestroyNow(comp.gameObject);
			} else if (comp != null) {
				DestroyComponent(comp);
				comp.go.components.Remove(comp);
			} else {
				obj.destroyed = true;
			}
		}

		static void DestroyComponent(Component c)
		{
			if (c.destroyed) return;
			if (c.enableCalled) Disable(c);
			if (c.awoken && c is MonoBehaviour) Messages.Call(c, "OnDestroy", null);
			c.destroyed = true;
			MonoBehaviour mb = c as MonoBehaviour;
			if (mb != null) {
				behaviours.Remove(mb);
				Scheduler.StopFor(mb);
			}
		}

		internal static bool isBuilding { get { return building; } }
		internal static void DeferAwake(Component c) { if (pendingSet.Add(c)) pendingAwake.Add(c); }
	}
}
