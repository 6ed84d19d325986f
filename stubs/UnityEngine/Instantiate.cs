// Stand-in for Unity's Instantiate: clones a hierarchy with its components, copying serialized fields and repointing references inside it (BookBuddy runs outside Unity; see README)
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	static class Cloner
	{
		const BindingFlags Fields = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

		internal static Object Instantiate(Object original, Pose? pose)
		{
			if (original == null) throw new ArgumentException("The Object you want to instantiate is null.");
			GameObject go = original as GameObject;
			Component comp = original as Component;
			if (go == null && comp == null) {
				// assets (materials, meshes, textures ...): a member-wise copy
				Object copy = (Object)typeof(object).GetMethod("MemberwiseClone", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(original, null);
				copy.name = original.name + "(Clone)";
				return copy;
			}
			if (go == null) go = comp.gameObject;

			Dictionary<Object, Object> map = new Dictionary<Object, Object>();
			List<Component> made = new List<Component>();   // source, copy, source, copy ...
			GameObject root = CloneObjects(go, null, map, made);
			for (int i = 0; i < made.Count; i += 2) CopyFields(made[i + 1], made[i], map);
			made.RemoveAll(c => map.ContainsKey(c));

			root.name = go.name + "(Clone)";
			root.transform.position = pose.HasValue ? pose.Value.position : go.transform.position;
			root.transform.rotation = pose.HasValue ? pose.Value.rotation : go.transform.rotation;

			foreach (Component c in made) Engine.Track(c);
			if (Engine.isBuilding) {
				foreach (Component c in made) Engine.DeferAwake(c);
			} else {
				Engine.ActivateTree(root);
			}
			return comp == null ? (Object)root : map[comp];
		}

		static GameObject CloneObjects(GameObject src, Transform parent, Dictionary<Object, Object> map, List<Component> made)
		{
			GameObject dst = new GameObject(src.name);
			dst.tag = src.tag;
			dst.layer = src.layer;
			dst.SetActiveFlag(src.activeSelf);
			Transform st = src.transform, dt = dst.transform;
			dt.SetParentRaw(parent);
			dt.localPosition = st.localPosition;
			dt.localRotation = st.localRotation;
			dt.localScale = st.localScale;
			map[src] = dst;
			map[st] = dt;
			foreach (Component c in src.components) {
				if (c is Transform || c.destroyed) continue;
				Component copy = (Component)Activator.CreateInstance(c.GetType(), true);
				dst.Attach(copy);
				map[c] = copy;
				made.Add(c);
				made.Add(copy);
			}
			foreach (Transform child in st) CloneObjects(child.gameObject, dt, map, made);
			return dst;
		}

		// Scripts: public and [SerializeField] fields of serializable kinds, like Unity. Stand-in components: all their state.
		static void CopyFields(Component dst, Component src, Dictionary<Object, Object> map)
		{
			for (Type t = src.GetType(); t != typeof(Component); t = t.BaseType) {
				bool script = t.Assembly != typeof(Component).Assembly;
				foreach (FieldInfo f in t.GetFields(Fields)) {
					if (f.IsInitOnly || f.IsDefined(typeof(NotClonedAttribute), false)) continue;
					if (script && (f.IsDefined(typeof(NonSerializedAttribute), false) || !(f.IsPublic || f.IsDefined(typeof(SerializeField), false)))) continue;
					object value = f.GetValue(src);
					object copy;
					if (Copy(value, f.FieldType, script, map, out copy)) f.SetValue(dst, copy);
				}
			}
		}

		static bool Copy(object value, Type type, bool script, Dictionary<Object, Object> map, out object copy)
		{
			copy = value;
			if (value == null) return true;
			Object o = value as Object;
			if (o != null) {
				Object mapped;
				if (map.TryGetValue(o, out mapped)) copy = mapped;
				return true;
			}
			if (type.IsValueType || value is string) return true;
			Array array = value as Array;
			if (array != null) {
				Type element = type.GetElementType();
				if (script && !Serializable(element)) return false;
				Array a = Array.CreateInstance(element, array.Length);
				for (int i = 0; i < array.Length; i++) {
					object e;
					Copy(array.GetValue(i), element, script, map, out e);
					a.SetValue(e, i);
				}
				copy = a;
				return true;
			}
			if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>)) {
				Type element = type.GetGenericArguments()[0];
				if (script && !Serializable(element)) return false;
				IList list = (IList)Activator.CreateInstance(type);
				foreach (object item in (IList)value) {
					object e;
					Copy(item, element, script, map, out e);
					list.Add(e);
				}
				copy = list;
				return true;
			}
			// other classes (ArrayList, Hashtable, ...) are not serialized by Unity: the copy keeps its own initial value
			return !script;
		}

		static bool Serializable(Type t)
		{
			// Classes marked [Serializable] do not count here, so in scripts an array or list of
			// them, or a field holding one, keeps the copy's initial value, unlike Unity, which
			// copies them.
			return t.IsValueType || t == typeof(string) || typeof(Object).IsAssignableFrom(t);
		}
	}
}
