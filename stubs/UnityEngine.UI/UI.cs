// Stand-in for the Unity engine (UI widgets: Image, Button, Toggle, ToggleGroup, ScrollRect, CanvasScaler, layout), written for this project.
using System;
using System.Collections.Generic;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
	public class Image : UIBehaviour
	{
		public Sprite sprite { get; set; }
		public Color color { get; set; } = Color.white;
		public float fillAmount { get; set; } = 1f;
	}

	public class Button : UIBehaviour
	{
		[Serializable]
		public class ButtonClickedEvent
		{
			[Serializable]
			class Call
			{
				[SerializeField] public Object target;
				[SerializeField] public string methodName;
			}

			[SerializeField] List<Call> m_calls = new List<Call>();

			public int GetPersistentEventCount() { return m_calls.Count; }
			public Object GetPersistentTarget(int index) { return m_calls[index].target; }
			public string GetPersistentMethodName(int index) { return m_calls[index].methodName; }

			// stand-in only: what a scene would have set up in the inspector
			public void AddPersistentListener(Object target, string methodName) { m_calls.Add(new Call { target = target, methodName = methodName }); }
		}

		public bool interactable { get; set; } = true;
		public ButtonClickedEvent onClick { get; set; } = new ButtonClickedEvent();
	}

	public class Toggle : UIBehaviour
	{
		bool m_isOn;

		// stand-in only: the toggle's group, which a scene sets up in the inspector
		public ToggleGroup group { get; set; }

		public bool isOn
		{
			get { return m_isOn; }
			set
			{
				m_isOn = value;
				if (value && group != null)
					group.NotifyToggleOn(this);
			}
		}
	}

	public class ToggleGroup : UIBehaviour
	{
		public void SetAllTogglesOff()
		{
			foreach (Toggle t in GetComponentsInChildren<Toggle>())
			{
				if (t.group == this)
					t.isOn = false;
			}
		}

		public void NotifyToggleOn(Toggle toggle)
		{
			foreach (Toggle t in GetComponentsInChildren<Toggle>())
			{
				if (t != toggle && t.group == this)
					t.isOn = false;
			}
		}
	}

	public class ScrollRect : UIBehaviour
	{
		public Vector2 normalizedPosition { get; set; }
	}

	public class CanvasScaler : UIBehaviour
	{
	}

	public static class LayoutRebuilder
	{
		// no layout engine
		public static void ForceRebuildLayoutImmediate(RectTransform layoutRoot) { }
		public static void MarkLayoutForRebuild(RectTransform rect) { }
	}

	public interface ILayoutController
	{
		void SetLayoutHorizontal();
		void SetLayoutVertical();
	}

	public interface ILayoutSelfController : ILayoutController
	{
	}
}
