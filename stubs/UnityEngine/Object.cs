// Stand-in for Unity's Object: names, null-on-destroy equality, Instantiate, Destroy, Find (BookBuddy runs outside Unity; see README)
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Object
	{
		string objectName = "";
		internal bool destroyed;
		static int nextID = 1;
		readonly int instanceID = nextID++;   // the hash code

		public virtual string name { get { return objectName; } set { objectName = value; } }

		// A destroyed object compares equal to null, like Unity's.
		static bool IsNull(Object o) { return ReferenceEquals(o, null) || o.destroyed; }
		public static bool operator ==(Object a, Object b)
		{
			bool an = IsNull(a), bn = IsNull(b);
			if (an || bn) return an && bn;
			return ReferenceEquals(a, b);
		}
		public static bool operator !=(Object a, Object b) { return !(a == b); }
		public static implicit operator bool(Object o) { return !IsNull(o); }
		/// <summary>
		/// A destroyed object is not Equals(null) here, since only references are compared; Unity's
		/// Equals treats a destroyed object as equal to null, as == does.
		/// </summary>
		public override bool Equals(object o) { return ReferenceEquals(this, o); }
		public override int GetHashCode() { return instanceID; }
		public override string ToString() { return name + " (" + GetType().FullName + ")"; }

		public static Object Instantiate(Object original) { return Cloner.Instantiate(original, null); }
		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
		{
			return Cloner.Instantiate(original, new Pose { position = position, rotation = rotation });
		}

		public static void Destroy(Object obj) { Engine.QueueDestroy(obj, 0f); }
		public static void Destroy(Object obj, float delay) { Engine.QueueDestroy(obj, delay); }
		public static void DontDestroyOnLoad(Object obj)
		{
			GameObject go = obj as GameObject;
			if (go == null && obj is Component) go = ((Component)obj).gameObject;
			if (go != null) go.transform.root.gameObject.keepOnLoad = true;
		}

		public static Object FindObjectOfType(Type type)
		{
			Object[] all = FindObjectsOfType(type);
			return all.Length > 0 ? all[0] : null;
		}

		// Active objects in the scene (not prefabs), in creation order.
		public static Object[] FindObjectsOfType(Type type)
		{
			List<Object> found = new List<Object>();
			foreach (GameObject go in Engine.sceneObjects) {
				if (!go.activeInHierarchy) continue;
				if (type.IsInstanceOfType(go)) found.Add(go);
				foreach (Component c in go.components) {
					if (type.IsInstanceOfType(c) && !c.destroyed) found.Add(c);
				}
			}
			return found.ToArray();
		}
	}

	struct Pose { public Vector3 position; public Quaternion rotation; }
}
