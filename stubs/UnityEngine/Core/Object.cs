// Engine stand-in: UnityEngine.Object (identity, names, Instantiate/Destroy and the engine's "destroyed equals null").
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading;

namespace UnityEngine
{
	public class Object
	{
		static int nextId;
		int instanceId = Interlocked.Increment(ref nextId);
		string m_name = "";
		internal bool destroyed;

		public string name { get { return GetName(); } set { SetName(value); } }
		internal virtual string GetName() { return m_name; }
		internal virtual void SetName(string value) { m_name = value; }

		public override int GetHashCode() { return instanceId; }
		public override bool Equals(object other)
		{
			if (other is Object o) return this == o;
			return other == null && destroyed;
		}
		public override string ToString() { return destroyed ? "null" : name + " (" + GetType().FullName + ")"; }

		internal static bool IsNull(Object o) { return (object)o == null || o.destroyed; }
		public static bool operator ==(Object a, Object b)
		{
			bool an = IsNull(a), bn = IsNull(b);
			if (an || bn) return an && bn;
			return ReferenceEquals(a, b);
		}
		public static bool operator !=(Object a, Object b) { return !(a == b); }
		public static implicit operator bool(Object o) { return !IsNull(o); }

		public static Object Instantiate(Object original)
		{
			if (IsNull(original)) throw new ArgumentException("The Object you want to instantiate is null.");
			GameObject go = original as GameObject;
			Component comp = original as Component;
			if (go == null && comp == null)
			{
				Object copy = (Object)original.MemberwiseClone();
				copy.instanceId = Interlocked.Increment(ref nextId);
				copy.m_name = original.name + "(Clone)";
				return copy;
			}
			var map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
			World.Suspend();
			try
			{
				GameObject root = CloneTree(go ?? comp.gameObject, null, map);
				root.name = root.name + "(Clone)";
				foreach (var pair in map.ToArray())
					if (pair.Key is Component src && !(src is Transform)) CopyFields(src, (Component)pair.Value, map);
			}
			finally { World.Resume(); }
			return map[original];
		}

		public static T Instantiate<T>(T original) where T : Object { return (T)Instantiate((Object)original); }

		static GameObject CloneTree(GameObject src, Transform parent, Dictionary<Object, Object> map)
		{
			var dst = new GameObject(src.name);
			map[src] = dst;
			map[src.transform] = dst.transform;
			dst.layer = src.layer;
			dst.m_active = src.m_active;
			Transform st = src.transform, dt = dst.transform;
			dt.m_localPosition = st.m_localPosition;
			dt.m_localRotation = st.m_localRotation;
			dt.m_localScale = st.m_localScale;
			if (parent != null) { dt.m_parent = parent; parent.children.Add(dt); }
			foreach (Component c in src.components)
			{
				if (c is Transform) continue;
				var nc = (Component)Activator.CreateInstance(c.GetType(), true);
				if (c is Behaviour b) ((Behaviour)nc).m_enabled = b.m_enabled;
				map[c] = nc;
				dst.Attach(nc);
			}
			foreach (Transform child in st.children.ToArray()) CloneTree(child.gameObject, dt, map);
			return dst;
		}

		static void CopyFields(Component src, Component dst, Dictionary<Object, Object> map)
		{
			Assembly engine = typeof(Object).Assembly;
			for (Type t = src.GetType(); t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component); t = t.BaseType)
			{
				bool all = t.Assembly == engine;
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (!all && !Serialized(f)) continue;
					f.SetValue(dst, Remap(f.GetValue(src), map));
				}
			}
		}

		static bool Serialized(FieldInfo f)
		{
#pragma warning disable SYSLIB0050
			// Any struct passes this test, while Unity leaves out custom structs that lack
			// [Serializable].
			if (f.IsInitOnly || (f.Attributes & FieldAttributes.NotSerialized) != 0 || !(f.IsPublic || f.IsDefined(typeof(SerializeField), false))) return false;
			Type t = f.FieldType;
			return t.IsValueType || t == typeof(string) || typeof(Object).IsAssignableFrom(t) || t.IsArray
				|| (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) || (t.IsClass && (t.Attributes & TypeAttributes.Serializable) != 0 && !typeof(Delegate).IsAssignableFrom(t));
#pragma warning restore SYSLIB0050
		}

		static object Remap(object v, Dictionary<Object, Object> map)
		{
			if (v == null) return null;
			if (v is Object o) { Object r; return map.TryGetValue(o, out r) ? r : o; }
			if (v is Array a)
			{
				var c = (Array)a.Clone();
				if (!a.GetType().GetElementType().IsValueType)
					for (int i = 0; i < c.Length; i++) c.SetValue(Remap(c.GetValue(i), map), i);
				return c;
			}
			Type t = v.GetType();
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
			{
				var n = (IList)Activator.CreateInstance(t);
				foreach (object item in (IList)v) n.Add(Remap(item, map));
				return n;
			}
			// Instances of serializable classes come back as the same object, so the clone and its
			// source share them, while Unity gives the clone its own copy of such fields.
			return v;
		}

		public static void Destroy(Object obj)
		{
			if (!IsNull(obj)) World.pendingDestroy.Add(obj);
		}

		public static void DestroyImmediate(Object obj) { World.DestroyNow(obj, true); }

		// Scenes load additively (the game's only mode): nothing is torn down on a load.
		public static void DontDestroyOnLoad(Object target) { }

		internal static List<T> FindAll<T>() where T : class
		{
			var list = new List<T>();
			foreach (Component c in World.components) if (!c.destroyed && c is T t) list.Add(t);
			return list;
		}

		public static T[] FindObjectsOfType<T>() where T : Object
		{
			var list = new List<T>();
			if (typeof(T).IsAssignableFrom(typeof(GameObject)))
				foreach (GameObject g in World.objects) if (!g.destroyed && g.activeInHierarchy) list.Add((T)(Object)g);
			foreach (Component c in World.components) if (!c.destroyed && c is T t && c.gameObject.activeInHierarchy) list.Add(t);
			return list.ToArray();
		}

		public static T FindObjectOfType<T>() where T : Object { return FindObjectsOfType<T>().FirstOrDefault(); }
	}

	[AttributeUsage(AttributeTargets.Field)]
	public sealed class SerializeField : Attribute { }

	[AttributeUsage(AttributeTargets.Field)]
	public sealed class HideInInspector : Attribute { }

	// The engine calls these static methods on its main loop as the game loads (here: the first frame after Reset).
	[AttributeUsage(AttributeTargets.Method)]
	public sealed class RuntimeInitializeOnLoadMethodAttribute : Attribute { }
}
