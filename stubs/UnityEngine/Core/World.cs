// Engine stand-in: the engine's object registry, message dispatch (by name, through reflection), activation and destruction.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	internal static class World
	{
		internal static readonly List<GameObject> objects = new List<GameObject>();
		internal static readonly List<Component> components = new List<Component>();
		internal static readonly List<Object> pendingDestroy = new List<Object>();
		internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
		static readonly List<Component> pendingAwake = new List<Component>();
		static int suspended;
		internal static bool inEndPhase;

		static readonly Dictionary<(Type, string, int), MethodInfo> methods = new Dictionary<(Type, string, int), MethodInfo>();
		const BindingFlags Flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

		internal static MethodInfo FindMethod(Type type, string name, int argc)
		{
			var key = (type, name, argc);
			MethodInfo found;
			lock (methods)
			{
				if (methods.TryGetValue(key, out found)) return found;
				for (Type t = type; found == null && t != null && t != typeof(Behaviour); t = t.BaseType)
					foreach (MethodInfo m in t.GetMethods(Flags))
						if (m.Name == name && !m.IsGenericMethodDefinition && m.GetParameters().Length == argc) { found = m; break; }
				methods[key] = found;
			}
			return found;
		}

		internal static object Invoke(MethodInfo m, object target, object[] args)
		{
			try { return m.Invoke(target, args); }
			catch (TargetInvocationException e) { Debug.LogError((e.InnerException ?? e).ToString()); }
			catch (Exception e) { Debug.LogError(e.ToString()); }
			return null;
		}

		// Calls a parameterless message on a MonoBehaviour; true when it has one.
		internal static bool Call(Component c, string message)
		{
			if (!(c is MonoBehaviour) || c.destroyed) return false;
			MethodInfo m = FindMethod(c.GetType(), message, 0);
			if (m == null) return false;
			object r = Invoke(m, c, null);
			if (message == "Start" && r is IEnumerator e && !c.destroyed) ((MonoBehaviour)c).StartCoroutine(e);
			return true;
		}

		internal static bool Send(Component c, string message, object arg)
		{
			if (!(c is MonoBehaviour) || c.destroyed) return false;
			MethodInfo m = FindMethod(c.GetType(), message, 1);
			if (m != null && arg != null && !m.GetParameters()[0].ParameterType.IsInstanceOfType(arg)) m = null;
			if (m == null) m = FindMethod(c.GetType(), message, 0);
			if (m == null) return false;
			Invoke(m, c, m.GetParameters().Length == 1 ? new[] { arg } : null);
			return true;
		}

		internal static void Suspend() { suspended++; }

		internal static void Resume()
		{
			if (--suspended > 0) return;
			while (pendingAwake.Count > 0)
			{
				Component[] list = pendingAwake.ToArray();
				pendingAwake.Clear();
				foreach (Component c in list) if (!c.destroyed && c.gameObject.activeInHierarchy) Awaken(c);
			}
		}

		internal static void Added(Component c)
		{
			if (suspended > 0) pendingAwake.Add(c);
			else if (c.gameObject.activeInHierarchy) Awaken(c);
		}

		internal static void Awaken(Component c)
		{
			if (c.awoken || c.destroyed || c.gameObject.isAsset) return;
			c.awoken = true;
			if (!(c is MonoBehaviour mb)) return;
			Call(c, "Awake");
			if (mb.m_enabled && !c.destroyed && c.gameObject.activeInHierarchy) Call(c, "OnEnable");
		}

		// go's activeInHierarchy has just become `now`: tell its subtree.
		internal static void ActiveChanged(GameObject go, bool now)
		{
			if (go.isAsset) return;
			foreach (Component c in go.components.ToArray())
			{
				if (c.destroyed) continue;
				if (now)
				{
					if (!c.awoken) { if (suspended > 0) pendingAwake.Add(c); else Awaken(c); }
					else if (c is MonoBehaviour mb && mb.m_enabled) Call(c, "OnEnable");
				}
				else if (c is MonoBehaviour mb)
				{
					if (c.awoken && mb.m_enabled) Call(c, "OnDisable");
					mb.StopAllCoroutines();
				}
			}
			foreach (Transform t in go.transform.children.ToArray())
				if (t.gameObject.m_active && !t.destroyed) ActiveChanged(t.gameObject, now);
		}

		static void Collect(GameObject go, List<GameObject> into)
		{
			if (go.destroyed) return;
			into.Add(go);
			foreach (Transform t in go.transform.children) Collect(t.gameObject, into);
		}

		internal static void DestroyNow(Object obj, bool messages)
		{
			if (Object.IsNull(obj)) return;
			if (obj is GameObject go)
			{
				var tree = new List<GameObject>();
				Collect(go, tree);
				if (messages)
				{
					foreach (GameObject g in tree)
						if (g.activeInHierarchy && !g.isAsset)
							foreach (Component c in g.components.ToArray())
								if (c.awoken && c is MonoBehaviour mb && mb.m_enabled) Call(c, "OnDisable");
					foreach (GameObject g in tree)
						foreach (Component c in g.components.ToArray())
							if (c.awoken) Call(c, "OnDestroy");
				}
				Transform p = go.transform.m_parent;
				if ((object)p != null) p.children.Remove(go.transform);
				foreach (GameObject g in tree)
				{
					foreach (Component c in g.components) Kill(c);
					g.destroyed = true;
				}
				objects.RemoveAll(g => g.destroyed);
				components.RemoveAll(c => c.destroyed);
			}
			else if (obj is Component c)
			{
				if (c is Transform) { Debug.LogError("Destroying the transform component is not allowed (" + c.name + ")."); return; }
				if (messages && c.awoken)
				{
					if (c is MonoBehaviour mb && mb.m_enabled && c.gameObject.activeInHierarchy) Call(c, "OnDisable");
					Call(c, "OnDestroy");
				}
				c.gameObject.components.Remove(c);
				Kill(c);
				components.Remove(c);
			}
			else obj.destroyed = true;
		}

		static void Kill(Component c)
		{
			if (c is MonoBehaviour mb) mb.StopAllCoroutines();
			c.destroyed = true;
		}

		internal static void ProcessDestroys()
		{
			Object[] list = pendingDestroy.ToArray();
			pendingDestroy.Clear();
			foreach (Object o in list) DestroyNow(o, true);
		}

		internal static MonoBehaviour[] Behaviours()
		{
			var list = new List<MonoBehaviour>();
			foreach (Component c in components) if (c is MonoBehaviour mb && !c.destroyed) list.Add(mb);
			return list.ToArray();
		}

		internal static void StepCoroutines(bool endPhase)
		{
			inEndPhase = endPhase;
			try
			{
				foreach (Coroutine co in coroutines.ToArray())
				{
					if (co.done) continue;
					if (Object.IsNull(co.owner)) { co.done = true; continue; }
					if (co.Ready(endPhase)) co.Step();
				}
				coroutines.RemoveAll(c => c.done);
			}
			finally { inEndPhase = false; }
		}

		internal static void Clear()
		{
			foreach (GameObject g in objects) { g.destroyed = true; foreach (Component c in g.components) c.destroyed = true; }
			objects.Clear();
			components.Clear();
			pendingDestroy.Clear();
			pendingAwake.Clear();
			coroutines.Clear();
			suspended = 0;
			inEndPhase = false;
		}

		// Takes a GameObject tree out of the scene: it becomes an asset (a prefab) and gets no messages.
		internal static void MakeAsset(GameObject go)
		{
			var tree = new List<GameObject>();
			Collect(go, tree);
			foreach (GameObject g in tree) g.isAsset = true;
			objects.RemoveAll(g => g.isAsset);
			components.RemoveAll(c => c.gameObject.isAsset);
			pendingAwake.RemoveAll(c => c.gameObject.isAsset);
		}
	}
}
