// Engine stand-in: UnityEngine.GameObject (components, activation, Find, SendMessage/BroadcastMessage).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public sealed class GameObject : Object
	{
		internal readonly List<Component> components = new List<Component>();
		internal readonly Transform m_transform;
		internal bool m_active = true;
		internal bool isAsset;

		/// <summary>
		/// Any int is kept here, while Unity accepts only layers 0 to 31 and logs an error for any
		/// other value.
		/// </summary>
		public int layer { get; set; }

		public GameObject(string name)
		{
			this.name = name;
			World.objects.Add(this);
			m_transform = new Transform();
			Attach(m_transform);
		}

		public GameObject(string name, params Type[] components) : this(name)
		{
			foreach (Type t in components) AddComponent(t);
		}

		public Transform transform { get { return m_transform; } }

		public bool activeSelf { get { return m_active; } }

		public bool activeInHierarchy
		{
			get
			{
				for (Transform t = m_transform; (object)t != null; t = t.m_parent)
					if (!t.gameObject.m_active) return false;
				return true;
			}
		}

		public void SetActive(bool value)
		{
			if (m_active == value) return;
			bool before = activeInHierarchy;
			m_active = value;
			bool after = activeInHierarchy;
			if (before != after) World.ActiveChanged(this, after);
		}

		internal void Attach(Component c)
		{
			c.m_gameObject = this;
			components.Add(c);
			if (isAsset) return;
			World.components.Add(c);
			World.Added(c);
		}

		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

		public Component AddComponent(Type componentType)
		{
			if (componentType == typeof(Transform)) { Debug.LogError("A GameObject already has a Transform."); return null; }
			var c = (Component)Activator.CreateInstance(componentType, true);
			Attach(c);
			return c;
		}

		public T GetComponent<T>()
		{
			foreach (Component c in components) if (!c.destroyed && c is T t) return t;
			return default(T);
		}

		public T GetComponentInChildren<T>() { return GetComponentInChildren<T>(false); }

		public T GetComponentInChildren<T>(bool includeInactive)
		{
			T[] all = GetComponentsInChildren<T>(includeInactive);
			return all.Length > 0 ? all[0] : default(T);
		}

		public T[] GetComponentsInChildren<T>() { return GetComponentsInChildren<T>(false); }

		public T[] GetComponentsInChildren<T>(bool includeInactive)
		{
			var list = new List<T>();
			Gather(this, includeInactive, list);
			return list.ToArray();
		}

		static void Gather<T>(GameObject go, bool includeInactive, List<T> list)
		{
			if (go.destroyed || (!includeInactive && !go.activeInHierarchy)) return;
			foreach (Component c in go.components) if (!c.destroyed && c is T t) list.Add(t);
			foreach (Transform child in go.m_transform.children) Gather(child.gameObject, includeInactive, list);
		}

		public static GameObject Find(string name)
		{
			if (string.IsNullOrEmpty(name)) return null;
			bool absolute = name[0] == '/';
			string[] parts = (absolute ? name.Substring(1) : name).Split('/');
			foreach (GameObject g in World.objects.ToArray())
			{
				if (g.destroyed || g.name != parts[0] || (absolute && (object)g.m_transform.m_parent != null)) continue;
				Transform found = g.m_transform.Walk(parts, 1, true);
				if ((object)found != null) return found.gameObject;
			}
			return null;
		}

		public void SendMessage(string methodName, object value) { Deliver(methodName, value, false); }
		public void BroadcastMessage(string methodName, object parameter) { Deliver(methodName, parameter, true); }

		void Deliver(string methodName, object arg, bool broadcast)
		{
			var targets = new List<Component>();
			if (broadcast) Gather(this, false, targets);
			else targets.AddRange(components);
			bool received = false;
			foreach (Component c in targets) if (World.Send(c, methodName, arg)) received = true;
			if (!received) Debug.LogError((broadcast ? "BroadcastMessage " : "SendMessage ") + methodName + " has no receiver!");
		}
	}
}
