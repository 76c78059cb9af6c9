// Engine stand-in: UnityEngine.Transform (hierarchy and local/world position, rotation and scale).
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Transform : Component, IEnumerable
	{
		internal Vector3 m_localPosition = Vector3.zero;
		internal Quaternion m_localRotation = Quaternion.identity;
		internal Vector3 m_localScale = Vector3.one;
		internal Transform m_parent;
		internal readonly List<Transform> children = new List<Transform>();

		internal Transform() { }

		public Vector3 localPosition { get { return m_localPosition; } set { m_localPosition = value; } }
		public Quaternion localRotation { get { return m_localRotation; } set { m_localRotation = value; } }
		public Vector3 localScale { get { return m_localScale; } set { m_localScale = value; } }

		public Transform parent { get { return m_parent; } set { SetParent(value, true); } }

		public void SetParent(Transform p, bool worldPositionStays)
		{
			if (Object.IsNull(p)) p = null;
			if ((object)p == m_parent) return;
			for (Transform t = p; (object)t != null; t = t.m_parent)
				if (t == this) { Debug.LogError("SetParent: a Transform can't be its own ancestor (" + name + ")."); return; }
			Vector3 wp = position, ws = lossyScale;
			Quaternion wr = rotation;
			bool before = gameObject.activeInHierarchy;
			if ((object)m_parent != null) m_parent.children.Remove(this);
			m_parent = p;
			if ((object)p != null) p.children.Add(this);
			if (worldPositionStays)
			{
				position = wp;
				rotation = wr;
				Vector3 ps = (object)p == null ? Vector3.one : p.lossyScale;
				m_localScale = new Vector3(Div(ws.x, ps.x), Div(ws.y, ps.y), Div(ws.z, ps.z));
			}
			bool after = gameObject.activeInHierarchy;
			if (before != after) World.ActiveChanged(gameObject, after);
		}

		static float Div(float a, float b) { return b == 0f ? 0f : a / b; }

		public int childCount { get { return children.Count; } }
		public Transform GetChild(int index) { return children[index]; }
		public IEnumerator GetEnumerator() { return children.ToArray().GetEnumerator(); }

		public Transform Find(string name)
		{
			if (name == null) return null;
			return Walk(name.Split('/'), 0, false);
		}

		// Follows path[i..] down through children by name; activeOnly also requires the end to be active.
		internal Transform Walk(string[] path, int i, bool activeOnly)
		{
			if (i == path.Length) return !activeOnly || gameObject.activeInHierarchy ? this : null;
			foreach (Transform c in children)
			{
				if (c.destroyed || c.name != path[i]) continue;
				Transform r = c.Walk(path, i + 1, activeOnly);
				if ((object)r != null) return r;
			}
			return null;
		}

		public Vector3 position
		{
			get { return (object)m_parent == null ? m_localPosition : m_parent.TransformPoint(m_localPosition); }
			set { m_localPosition = (object)m_parent == null ? value : m_parent.InverseTransformPoint(value); }
		}

		public Quaternion rotation
		{
			get { return (object)m_parent == null ? m_localRotation : m_parent.rotation * m_localRotation; }
			set { m_localRotation = (object)m_parent == null ? value : Quaternion.Inverse(m_parent.rotation) * value; }
		}

		public Vector3 lossyScale
		{
			// Multiplies the scales axis by axis and ignores rotation, while Unity's value takes
			// the rotations into account, so the two differ for a rotated child of a parent with
			// unequal scale.
			get { return (object)m_parent == null ? m_localScale : Vector3.Scale(m_parent.lossyScale, m_localScale); }
		}

		public Vector3 forward { get { return rotation * Vector3.forward; } }
		public Vector3 up { get { return rotation * Vector3.up; } }

		public Vector3 TransformPoint(Vector3 p)
		{
			Vector3 r = m_localRotation * Vector3.Scale(m_localScale, p) + m_localPosition;
			return (object)m_parent == null ? r : m_parent.TransformPoint(r);
		}

		public Vector3 InverseTransformPoint(Vector3 p)
		{
			if ((object)m_parent != null) p = m_parent.InverseTransformPoint(p);
			Vector3 r = Quaternion.Inverse(m_localRotation) * (p - m_localPosition);
			return new Vector3(Div(r.x, m_localScale.x), Div(r.y, m_localScale.y), Div(r.z, m_localScale.z));
		}

		public Vector3 InverseTransformDirection(Vector3 d) { return Quaternion.Inverse(rotation) * d; }
	}
}
