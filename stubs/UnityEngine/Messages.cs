// Stand-in for Unity's message calls (Awake/Update/..., SendMessage, BroadcastMessage) by method name (BookBuddy runs outside Unity; see README)
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	static class Messages
	{
		const BindingFlags Flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
		static readonly Dictionary<Type, Dictionary<string, MethodInfo[]>> cache = new Dictionary<Type, Dictionary<string, MethodInfo[]>>();

		// Methods of that name with 0 or 1 parameters, any access, declared on the script's class or its script base classes.
		static MethodInfo[] Find(Type type, string name)
		{
			Dictionary<string, MethodInfo[]> byName;
			if (!cache.TryGetValue(type, out byName)) cache[type] = byName = new Dictionary<string, MethodInfo[]>();
			MethodInfo[] found;
			if (byName.TryGetValue(name, out found)) return found;
			List<MethodInfo> list = new List<MethodInfo>();
			for (Type t = type; t != null && t != typeof(MonoBehaviour) && t.Assembly != typeof(Object).Assembly; t = t.BaseType) {
				foreach (MethodInfo m in t.GetMethods(Flags)) {
					if (m.Name == name && m.GetParameters().Length <= 1 && !m.IsGenericMethodDefinition) list.Add(m);
				}
				if (list.Count > 0) break;
			}
			found = list.ToArray();
			byName[name] = found;
			return found;
		}

		static MethodInfo Pick(MethodInfo[] methods, object arg, bool hasArg)
		{
			MethodInfo none = null, one = null, other = null;
			foreach (MethodInfo m in methods) {
				ParameterInfo[] ps = m.GetParameters();
				if (ps.Length == 0) none = none ?? m;
				else if (arg == null ? !ps[0].ParameterType.IsValueType : ps[0].ParameterType.IsInstanceOfType(arg)) one = one ?? m;
				else other = other ?? m;
			}
			if (hasArg) return one ?? (arg is IConvertible ? other : null) ?? none;
			if (none != null) return none;
			foreach (MethodInfo m in methods) if (m.GetParameters().Length == 1) return m;
			return null;
		}

		// Calls the method if the script has it; returns whether it did. Exceptions are logged like Unity does.
		internal static bool Call(Component c, string name, object arg) { return Call(c, name, arg, arg != null); }
		internal static bool Call(Component c, string name, object arg, bool hasArg)
		{
			object result;
			if (!TryInvoke(c, name, arg, hasArg, out result)) return false;
			// Start and friends may be coroutines in Unity
			IEnumerator routine = result as IEnumerator;
			if (routine != null) ((MonoBehaviour)c).StartCoroutine(routine);
			return true;
		}

		internal static bool TryInvoke(Component c, string name, object arg, bool hasArg, out object result)
		{
			result = null;
			if (!(c is MonoBehaviour)) return false;
			MethodInfo m = Pick(Find(c.GetType(), name), arg, hasArg);
			if (m == null) return false;
			try {
				ParameterInfo[] ps = m.GetParameters();
				object[] args = ps.Length == 0 ? null : new object[] { Convert(arg, ps[0].ParameterType) };
				result = m.Invoke(c, args);
			} catch (TargetInvocationException e) {
				Debug.LogException(e.InnerException ?? e);
			}
			return true;
		}

		static object Convert(object arg, Type to)
		{
			if (arg == null) return to.IsValueType ? Activator.CreateInstance(to) : null;
			if (to.IsInstanceOfType(arg)) return arg;
			try { return System.Convert.ChangeType(arg, to); } catch (Exception) { return arg; }
		}

		internal static void Send(GameObject go, string name, object arg, bool hasArg, SendMessageOptions options, bool broadcast)
		{
			if (go == null || !go.activeInHierarchy) return;   // inactive objects get no messages
			bool received = SendTree(go, name, arg, hasArg, broadcast);
			if (!received && options == SendMessageOptions.RequireReceiver) {
				Debug.LogError("SendMessage " + name + " has no receiver!");
			}
		}

		static bool SendTree(GameObject go, string name, object arg, bool hasArg, bool broadcast)
		{
			if (go == null || !go.activeInHierarchy) return false;
			bool received = false;
			foreach (Component c in go.components.ToArray()) {
				if (!c.destroyed && Call(c, name, arg, hasArg)) received = true;
			}
			if (broadcast) {
				foreach (Transform child in go.transform) {
					if (SendTree(child.gameObject, name, arg, hasArg, true)) received = true;
				}
			}
			return received;
		}
	}
}
