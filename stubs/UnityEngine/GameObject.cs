// Stand-in for the Unity engine (GameObject: components, activity, messages on change), written for this project.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public sealed class GameObject : Object
	{
		internal readonly List<Component> m_components = new List<Component>();
		internal readonly RectTransform rectTransform;
		internal bool m_activeSelf = true;
		internal bool m_inScene;
		bool m_dying;

		public GameObject(string name) : this(name, !PlayerLoop.s_buildingPrefab)
		{
			if (m_inScene)
				PlayerLoop.s_objects.Add(this);
		}

		internal GameObject(string name, bool inScene)
		{
			m_name = name;
			m_inScene = inScene;
			// Every object here gets a RectTransform as its transform, while in Unity a new
			// GameObject gets a plain Transform.
			rectTransform = new RectTransform();
			rectTransform.m_gameObject = this;
			m_components.Add(rectTransform);
			rectTransform.m_lastSize = rectTransform.rect.size;
		}

		public Transform transform { get { return rectTransform; } }
		public bool activeSelf { get { return m_activeSelf; } }
		public bool activeInHierarchy { get { return m_activeSelf && ((object)rectTransform.m_parent == null || rectTransform.m_parent.m_gameObject.activeInHierarchy); } }

		public void SetActive(bool value)
		{
			if (value == m_activeSelf)
				return;
			var all = new List<GameObject>();
			Collect(all);
			ChangeActivity(all, Snapshot(all), () => m_activeSelf = value);
		}

		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

		public Component AddComponent(Type type)
		{
			foreach (RequireComponent r in type.GetCustomAttributes(typeof(RequireComponent), true))
			{
				if (GetComponent(r.m_type) == null)
					AddComponent(r.m_type);
			}
			if (typeof(Transform).IsAssignableFrom(type))
				return rectTransform;
			var c = (Component)Activator.CreateInstance(type, true);
			c.m_gameObject = this;
			m_components.Add(c);
			if (m_inScene && activeInHierarchy)
				PlayerLoop.Enable(c);
			if (c is Canvas)
				rectTransform.CheckSize();
			return c;
		}

		internal Component GetComponent(Type type)
		{
			foreach (Component c in m_components)
			{
				if (!c.m_destroyed && type.IsInstanceOfType(c))
					return c;
			}
			return null;
		}

		public T GetComponent<T>()
		{
			foreach (Component c in m_components)
			{
				if (!c.m_destroyed && c is T t)
					return t;
			}
			return default(T);
		}

		public T GetComponentInChildren<T>()
		{
			T[] all = GetComponentsInChildren<T>();
			return all.Length > 0 ? all[0] : default(T);
		}

		public T[] GetComponentsInChildren<T>()
		{
			var result = new List<T>();
			if (activeInHierarchy)
				CollectComponents(result);
			return result.ToArray();
		}

		void CollectComponents<T>(List<T> result)
		{
			foreach (Component c in m_components)
			{
				if (!c.m_destroyed && c is T t)
					result.Add(t);
			}
			foreach (Transform child in rectTransform.m_children)
			{
				if (child.m_gameObject.m_activeSelf)
					child.m_gameObject.CollectComponents(result);
			}
		}

		internal void Collect(List<GameObject> all)
		{
			all.Add(this);
			foreach (Transform child in rectTransform.m_children)
				child.m_gameObject.Collect(all);
		}

		internal static bool[] Snapshot(List<GameObject> all)
		{
			var was = new bool[all.Count];
			for (int i = 0; i < all.Count; i++)
				was[i] = all[i].m_inScene && all[i].activeInHierarchy;
			return was;
		}

		// Sends Awake/OnEnable or OnDisable to the objects whose activity the change flips (was == null: all were inactive).
		internal static void ChangeActivity(List<GameObject> all, bool[] was, Action change)
		{
			if (change != null)
				change();
			for (int i = 0; i < all.Count; i++)
			{
				GameObject go = all[i];
				bool now = go.m_inScene && !go.m_destroyed && go.activeInHierarchy;
				if (now == (was != null && was[i]))
					continue;
				foreach (Component c in go.m_components.ToArray())
				{
					if (c.m_destroyed)
						continue;
					if (now && go.activeInHierarchy)
						PlayerLoop.Enable(c);
					else if (!now)
						PlayerLoop.Disable(c, true);
				}
			}
		}

		internal void RemoveComponent(Component c)
		{
			if (m_inScene)
			{
				PlayerLoop.Disable(c, true);
				if (c.m_awoken)
					PlayerLoop.Send(c, "OnDestroy");
			}
			c.m_destroyed = true;
			m_components.Remove(c);
		}

		internal void DestroyNow()
		{
			if (m_destroyed || m_dying)
				return;
			m_dying = true;
			var all = new List<GameObject>();
			Collect(all);
			foreach (GameObject go in all)
			{
				foreach (Component c in go.m_components.ToArray())
				{
					if (go.m_inScene)
						PlayerLoop.Disable(c, true);
				}
			}
			foreach (GameObject go in all)
			{
				foreach (Component c in go.m_components.ToArray())
				{
					if (go.m_inScene && c.m_awoken && !c.m_destroyed)
						PlayerLoop.Send(c, "OnDestroy");
				}
			}
			if ((object)rectTransform.m_parent != null)
				rectTransform.m_parent.m_children.Remove(rectTransform);
			rectTransform.m_parent = null;
			foreach (GameObject go in all)
			{
				go.m_destroyed = true;
				foreach (Component c in go.m_components)
					c.m_destroyed = true;
				PlayerLoop.s_objects.Remove(go);
			}
		}
	}
}
