// Stand-in for Unity's GameObject: components, tag, layer, active state, messages, Find (BookBuddy runs outside Unity; see README)
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public sealed class GameObject : Object
	{
		internal readonly List<Component> components = new List<Component>();
		internal bool isPrefabRoot;   // made by Engine.CreatePrefab
		internal bool keepOnLoad;     // DontDestroyOnLoad
		bool activeSelfFlag = true;
		Transform trans;

		/// <summary>
		/// This is a plain field here, so any string is stored, whereas Unity throws when a tag
		/// that is not defined in its tag list is set.
		/// </summary>
		public string tag = "Untagged";
		public int layer;

		public GameObject() : this("New Game Object") { }
		public GameObject(string name) : this(name, false) { }
		internal GameObject(string name, bool prefab)
		{
			this.name = name;
			isPrefabRoot = prefab;
			trans = new Transform();
			Attach(trans);
			Engine.Register(this);
		}

		public Transform transform { get { return trans; } }
		public GameObject gameObject { get { return this; } }

		// Unity 3's `active`: this object's own flag; it only runs when its parents are active too.
		public bool active { get { return activeSelfFlag; } set { SetActive(value); } }
		internal bool activeSelf { get { return activeSelfFlag; } }
		internal bool activeInHierarchy {
			get {
				for (Transform t = trans; t != null; t = t.parent) {
					if (!t.gameObject.activeSelfFlag) return false;
				}
				return true;
			}
		}
		internal void SetActive(bool value)
		{
			if (activeSelfFlag == value) return;
			if (value) {
				activeSelfFlag = true;
				Engine.ActivateTree(this);
			} else {
				Engine.DeactivateTree(this);
				activeSelfFlag = false;
			}
		}
		internal void SetActiveFlag(bool value) { activeSelfFlag = value; }

		public void SetActiveRecursively(bool value)
		{
			foreach (Transform child in trans) child.gameObject.SetActiveRecursively(value);
			SetActive(value);
		}

		// True for an object made by Engine.CreatePrefab and everything parented under it.
		internal bool isPrefab {
			get {
				for (Transform t = trans; t != null; t = t.parent) {
					if (t.gameObject.isPrefabRoot) return true;
				}
				return false;
			}
		}
		internal bool inScene { get { return !destroyed && !isPrefab; } }

		// Unity 3/4 shortcut properties
		public Renderer renderer { get { return GetComponent<Renderer>(); } }
		public Collider collider { get { return GetComponent<Collider>(); } }
		public Rigidbody rigidbody { get { return GetComponent<Rigidbody>(); } }
		public Camera camera { get { return GetComponent<Camera>(); } }
		public AudioSource audio { get { return GetComponent<AudioSource>(); } }
		public GUIText guiText { get { return GetComponent<GUIText>(); } }

		public Component GetComponent(Type type)
		{
			foreach (Component c in components) {
				if (type.IsInstanceOfType(c) && !c.destroyed) return c;
			}
			return null;
		}
		public T GetComponent<T>() where T : Component { return (T)GetComponent(typeof(T)); }

		public Component AddComponent(Type type)
		{
			// like Unity, [RequireComponent] types come first
			foreach (RequireComponent req in type.GetCustomAttributes(typeof(RequireComponent), true)) {
				foreach (Type t in new Type[] { req.m_Type0, req.m_Type1, req.m_Type2 }) {
					if (t != null && GetComponent(t) == null) AddComponent(t);
				}
			}
			Component c = (Component)Activator.CreateInstance(type, true);
			Attach(c);
			Engine.ComponentAdded(c);
			return c;
		}
		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

		internal void Attach(Component c)
		{
			c.go = this;
			components.Add(c);
		}

		public void SendMessage(string methodName) { Messages.Send(this, methodName, null, false, SendMessageOptions.RequireReceiver, false); }
		public void SendMessage(string methodName, object value) { Messages.Send(this, methodName, value, true, SendMessageOptions.RequireReceiver, false); }
		public void SendMessage(string methodName, SendMessageOptions options) { Messages.Send(this, methodName, null, false, options, false); }
		public void SendMessage(string methodName, object value, SendMessageOptions options) { Messages.Send(this, methodName, value, true, options, false); }
		public void BroadcastMessage(string methodName) { Messages.Send(this, methodName, null, false, SendMessageOptions.RequireReceiver, true); }
		public void BroadcastMessage(string methodName, object value) { Messages.Send(this, methodName, value, true, SendMessageOptions.RequireReceiver, true); }
		public void BroadcastMessage(string methodName, SendMessageOptions options) { Messages.Send(this, methodName, null, false, options, true); }
		public void BroadcastMessage(string methodName, object value, SendMessageOptions options) { Messages.Send(this, methodName, value, true, options, true); }

		// By name ("Menu") or path ("Menu/Button/Label"); only active scene objects.
		public static GameObject Find(string name)
		{
			if (name == null) return null;
			string[] parts = name.Trim('/').Split('/');
			foreach (GameObject go in Engine.sceneObjects) {
				if (!go.activeInHierarchy || go.name != parts[parts.Length - 1]) continue;
				Transform t = go.transform.parent;
				bool ok = true;
				for (int i = parts.Length - 2; i >= 0 && ok; i--, t = t == null ? null : t.parent) {
					ok = t != null && t.gameObject.name == parts[i];
				}
				if (ok && (!name.StartsWith("/") || t == null)) return go;
			}
			return null;
		}
		/// <summary>
		/// A tag that no active object carries gives null; Unity throws for a tag that is not
		/// defined, and this stub does not.
		/// </summary>
		public static GameObject FindWithTag(string tag)
		{
			foreach (GameObject go in Engine.sceneObjects) {
				if (go.activeInHierarchy && go.tag == tag) return go;
			}
			return null;
		}
	}
}
