// Stand-in for the Unity engine (Transform: hierarchy and local/world placement), written for this project.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Transform : Component, IEnumerable
	{
		internal Transform m_parent;
		internal readonly List<Transform> m_children = new List<Transform>();
		// x and y are kept relative to the anchor reference point of a RectTransform
		internal Vector3 m_position;
		internal Quaternion m_localRotation = Quaternion.identity;
		internal Vector3 m_localScale = Vector3.one;

		internal Transform() { }

		internal virtual Vector3 AnchorReference() { return Vector3.zero; }

		public Vector3 localPosition
		{
			get { return m_position + AnchorReference(); }
			set { m_position = value - AnchorReference(); }
		}

		public Quaternion localRotation { get { return m_localRotation; } set { m_localRotation = value; } }
		public Vector3 localScale { get { return m_localScale; } set { m_localScale = value; } }

		public Vector3 position
		{
			get { return (object)m_parent == null ? localPosition : m_parent.TransformPoint(localPosition); }
			set { localPosition = (object)m_parent == null ? value : m_parent.InverseTransformPoint(value); }
		}

		public Quaternion rotation
		{
			get { return (object)m_parent == null ? m_localRotation : m_parent.rotation * m_localRotation; }
			set { m_localRotation = (object)m_parent == null ? value : m_parent.rotation.inverse * value; }
		}

		/// <summary>
		/// This is internal in this stub, while Unity makes lossyScale public and read-only; the
		/// same holds for InverseTransformPoint below.
		/// </summary>
		internal Vector3 lossyScale
		{
			get { return (object)m_parent == null ? m_localScale : Mul(m_parent.lossyScale, m_localScale); }
		}

		static Vector3 Mul(Vector3 a, Vector3 b) { return new Vector3(a.x * b.x, a.y * b.y, a.z * b.z); }
		static float Div(float a, float b) { return b == 0f ? 0f : a / b; }
		static Vector3 Div(Vector3 a, Vector3 b) { return new Vector3(Div(a.x, b.x), Div(a.y, b.y), Div(a.z, b.z)); }

		public Vector3 TransformPoint(Vector3 p)
		{
			Vector3 v = m_localRotation * Mul(m_localScale, p) + localPosition;
			return (object)m_parent == null ? v : m_parent.TransformPoint(v);
		}

		internal Vector3 InverseTransformPoint(Vector3 p)
		{
			if ((object)m_parent != null)
				p = m_parent.InverseTransformPoint(p);
			return Div(m_localRotation.inverse * (p - localPosition), m_localScale);
		}

		public Transform parent { get { return m_parent; } set { SetParent(value); } }
		public IEnumerator GetEnumerator() { return m_children.ToArray().GetEnumerator(); }

		public void SetParent(Transform parent) { SetParent(parent, true); }

		public void SetParent(Transform parent, bool worldPositionStays)
		{
			if ((object)parent == m_parent)
				return;
			Vector3 pos = position, scale = lossyScale;
			Quaternion rot = rotation;
			var all = new List<GameObject>();
			gameObject.Collect(all);
			GameObject.ChangeActivity(all, GameObject.Snapshot(all), () =>
			{
				if ((object)m_parent != null)
					m_parent.m_children.Remove(this);
				m_parent = parent;
				if ((object)parent != null)
					parent.m_children.Add(this);
				if (worldPositionStays)
				{
					rotation = rot;
					m_localScale = (object)parent == null ? scale : Div(scale, parent.lossyScale);
					position = pos;
				}
			});
			((RectTransform)this).CheckSize();
		}

		public void SetAsFirstSibling()
		{
			if ((object)m_parent == null)
				return;
			m_parent.m_children.Remove(this);
			m_parent.m_children.Insert(0, this);
		}

		public void SetAsLastSibling()
		{
			if ((object)m_parent == null)
				return;
			m_parent.m_children.Remove(this);
			m_parent.m_children.Add(this);
		}
	}
}
