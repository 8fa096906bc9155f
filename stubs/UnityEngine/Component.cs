// Stand-in for the Unity engine (Component, Behaviour, MonoBehaviour), written for this project.
using System.Collections;

namespace UnityEngine
{
	public class Component : Object
	{
		internal GameObject m_gameObject;
		internal bool m_awoken;
		internal bool m_live;
		internal bool m_started;

		public GameObject gameObject { get { return m_gameObject; } }
		public Transform transform { get { return m_gameObject.transform; } }

		public T GetComponent<T>() { return m_gameObject.GetComponent<T>(); }
		public T GetComponentInChildren<T>() { return m_gameObject.GetComponentInChildren<T>(); }
		public T[] GetComponentsInChildren<T>() { return m_gameObject.GetComponentsInChildren<T>(); }

		public T GetComponentInParent<T>()
		{
			for (Transform t = transform; (object)t != null; t = t.m_parent)
			{
				T c = t.gameObject.GetComponent<T>();
				if (c != null)
					return c;
			}
			return default(T);
		}
	}

	public class Behaviour : Component
	{
		internal bool m_enabled = true;

		public bool enabled
		{
			get { return m_enabled; }
			set
			{
				m_enabled = value;
				if (m_gameObject == null || !m_gameObject.m_inScene || !m_awoken || !m_gameObject.activeInHierarchy)
					return;
				if (value)
					PlayerLoop.Enable(this);
				else
					PlayerLoop.Disable(this, false);
			}
		}
	}

	public class MonoBehaviour : Behaviour
	{
		/// <summary>
		/// In this stub StartCoroutine returns nothing, unlike Unity, where it returns a Coroutine
		/// handle that StopCoroutine can take.
		/// </summary>
		public void StartCoroutine(IEnumerator routine)
		{
			if (!m_gameObject.m_inScene || !m_gameObject.activeInHierarchy)
			{
				Debug.LogError("Coroutine couldn't be started because the game object '" + name + "' is inactive!");
				return;
			}
			PlayerLoop.StartCoroutine(this, routine);
		}

		public void StopAllCoroutines()
		{
			PlayerLoop.StopCoroutines(this);
		}
	}
}
