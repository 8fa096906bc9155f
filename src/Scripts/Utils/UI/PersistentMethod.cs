/*
 * Snapshots the persistent listeners of a button's click event as target and method-name pairs,
 * then calls them by reflection without the event firing. PersistentMethodList builds one entry
 * per listener and, by default, empties itself after InvokeAll.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;

namespace Utils.UI
{
	public class PersistentMethod
	{
		System.Object m_target;
		string m_methodName;

		public PersistentMethod(Button.ButtonClickedEvent clickEvent, int index, System.Object target = null)
		{
			// A non-null target replaces the serialized target of every listener.
			m_target = target ?? clickEvent.GetPersistentTarget(index);
			m_methodName = clickEvent.GetPersistentMethodName(index);
		}

		public void Invoke()
		{
			if ((m_target == null) || string.IsNullOrEmpty(m_methodName))
			{
				return;
			}

			Type type = m_target.GetType();
			// Looks up a public method by name only and calls it with no arguments, so any
			// argument stored with the listener is not passed.
			MethodInfo meth = type.GetMethod(m_methodName);
			if (meth != null)
			{
				meth.Invoke(m_target, new object[0]);
			}
		}
	}

	public class PersistentMethodList
	{
		List<PersistentMethod> m_list;
		Button.ButtonClickedEvent m_originalEvent;

		public PersistentMethodList()
		{
			m_list = new List<PersistentMethod>();
		}

		public PersistentMethodList(Button.ButtonClickedEvent clickEvent, System.Object target = null)
		{
			m_list = new List<PersistentMethod>();

			m_originalEvent = clickEvent;
			for (int i=0; i<clickEvent.GetPersistentEventCount(); i++)
			{
				m_list.Add(new PersistentMethod(clickEvent, i, target));
			}
		}

		public Button.ButtonClickedEvent RestoreButtonClickEvent()
		{
			// Returns the event exactly as given; it is null after the parameterless constructor.
			return m_originalEvent;
		}

		public void Clear()
		{
			m_list.Clear();
		}

		public void InvokeAll(bool clear = true)
		{
			for (int i = 0; i < m_list.Count; ++i)
			{
				m_list[i].Invoke();
			}

			if (clear)
				Clear();
		}
	}
}
