// Stand-in for the Unity engine (RectTransform: anchors, offsets, size, rect), written for this project.
namespace UnityEngine
{
	public sealed class RectTransform : Transform
	{
		// pivot is fixed at the centre
		Vector2 m_anchorMin = new Vector2(0.5f, 0.5f);
		Vector2 m_anchorMax = new Vector2(0.5f, 0.5f);
		Vector2 m_sizeDelta = new Vector2(100f, 100f);
		internal Vector2 m_lastSize;

		internal RectTransform() { }

		Vector2 parentSize { get { return ((RectTransform)m_parent).rect.size; } }

		internal override Vector3 AnchorReference()
		{
			if ((object)m_parent == null)
				return Vector3.zero;
			Vector2 p = parentSize;
			return new Vector3(p.x * ((m_anchorMin.x + m_anchorMax.x) * 0.5f - 0.5f), p.y * ((m_anchorMin.y + m_anchorMax.y) * 0.5f - 0.5f), 0f);
		}

		/// <summary>
		/// A root object with a Canvas takes the full screen size here, whatever the Canvas
		/// scaleFactor; in Unity a screen-space canvas's rect is the screen size divided by its
		/// scale factor.
		/// </summary>
		public Rect rect
		{
			get
			{
				Vector2 size = m_sizeDelta;
				if ((object)m_parent != null)
				{
					Vector2 p = parentSize;
					size += new Vector2(p.x * (m_anchorMax.x - m_anchorMin.x), p.y * (m_anchorMax.y - m_anchorMin.y));
				}
				else if (gameObject.GetComponent<Canvas>() != null)
					size = new Vector2(Screen.width, Screen.height);
				return new Rect(-size.x * 0.5f, -size.y * 0.5f, size.x, size.y);
			}
		}

		public Vector2 anchorMin { get { return m_anchorMin; } set { m_anchorMin = value; CheckSize(); } }
		public Vector2 anchorMax { get { return m_anchorMax; } set { m_anchorMax = value; CheckSize(); } }
		public Vector2 sizeDelta { get { return m_sizeDelta; } set { m_sizeDelta = value; CheckSize(); } }
		public Vector2 anchoredPosition { get { return m_position; } set { m_position = new Vector3(value.x, value.y, m_position.z); } }

		public Vector2 offsetMin
		{
			get { return anchoredPosition - m_sizeDelta * 0.5f; }
			set
			{
				Vector2 d = value - offsetMin;
				m_sizeDelta -= d;
				anchoredPosition += d * 0.5f;
				CheckSize();
			}
		}

		public Vector2 offsetMax
		{
			get { return anchoredPosition + m_sizeDelta * 0.5f; }
			set
			{
				Vector2 d = value - offsetMax;
				m_sizeDelta += d;
				anchoredPosition += d * 0.5f;
				CheckSize();
			}
		}

		// Sends OnRectTransformDimensionsChange here and below when the computed size changed.
		internal void CheckSize()
		{
			Vector2 size = rect.size;
			if (size.x == m_lastSize.x && size.y == m_lastSize.y)
				return;
			m_lastSize = size;
			if (gameObject.m_inScene)
			{
				foreach (Component c in gameObject.m_components.ToArray())
				{
					if (c.m_live)
						PlayerLoop.Send(c, "OnRectTransformDimensionsChange");
				}
			}
			foreach (Transform child in m_children.ToArray())
				((RectTransform)child).CheckSize();
		}

		internal void CopyFrom(RectTransform src)
		{
			m_position = src.m_position;
			m_localRotation = src.m_localRotation;
			m_localScale = src.m_localScale;
			m_anchorMin = src.m_anchorMin;
			m_anchorMax = src.m_anchorMax;
			m_sizeDelta = src.m_sizeDelta;
		}
	}
}
