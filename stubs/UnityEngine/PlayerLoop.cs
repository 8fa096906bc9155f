// Stand-in for the Unity engine (the frame loop, messages and coroutines), written for this project.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.ExceptionServices;

namespace UnityEngine
{
	// stand-in only: the host drives frames, pause and quit through this class
	public static class PlayerLoop
	{
		sealed class Routine
		{
			public MonoBehaviour owner;
			public readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
			public YieldInstruction waiting;
			public int frame;
			public bool stopped;
		}

		internal static readonly List<GameObject> s_objects = new List<GameObject>();
		internal static readonly List<Object> s_pendingDestroys = new List<Object>();
		internal static bool s_buildingPrefab;
		static readonly List<Routine> s_routines = new List<Routine>();
		static readonly Dictionary<(Type, string), MethodInfo> s_methods = new Dictionary<(Type, string), MethodInfo>();

		internal static event Action<float, float> tweenStep;
		internal static event Action resetting;

		public static void RunFrames(int count, float deltaTime)
		{
			for (int i = 0; i < count; i++)
			{
				// Each frame sets deltaTime equal to unscaledDeltaTime; Unity scales deltaTime by
				// Time.timeScale.
				Time.deltaTime = Time.unscaledDeltaTime = deltaTime;
				Time.frameCount++;
				foreach (Component c in LiveComponents())
				{
					if (c.m_live && !c.m_started)
					{
						c.m_started = true;
						Send(c, "Start");
					}
				}
				foreach (Component c in LiveComponents())
				{
					if (c.m_live && c.m_started)
						Send(c, "Update");
				}
				// No FixedUpdate or LateUpdate is sent in this stub; Unity calls LateUpdate after
				// coroutines resume.
				foreach (Routine r in s_routines.ToArray())
				{
					if (!r.stopped && r.frame != Time.frameCount && !(r.waiting is WaitForEndOfFrame) && (r.waiting == null || !r.waiting.keepWaiting))
						Step(r);
				}
				if (tweenStep != null)
					tweenStep(deltaTime, deltaTime);
				// OnGUI runs once per frame here; Unity may call it several times per frame, once
				// per GUI event.
				foreach (Component c in LiveComponents())
				{
					if (c.m_live)
						Send(c, "OnGUI");
				}
				foreach (Routine r in s_routines.ToArray())
				{
					if (!r.stopped && r.waiting is WaitForEndOfFrame)
						Step(r);
				}
				while (s_pendingDestroys.Count > 0)
				{
					Object[] list = s_pendingDestroys.ToArray();
					s_pendingDestroys.Clear();
					foreach (Object o in list)
						Object.DestroyImmediate(o);
				}
			}
		}

		public static void Reset()
		{
			foreach (GameObject go in s_objects.ToArray())
			{
				if ((object)go.transform.parent == null)
					go.DestroyNow();
			}
			s_objects.Clear();
			s_pendingDestroys.Clear();
			s_routines.Clear();
			Resources.s_cache.Clear();
			if (resetting != null)
				resetting();
			GL.recorded.Clear();
			Time.deltaTime = Time.unscaledDeltaTime = 0f;
			Time.frameCount = 0;
			Screen.Reset();
		}

		public static void Quit()
		{
			foreach (Component c in LiveComponents())
				Send(c, "OnApplicationQuit");
		}

		public static void Pause(bool paused)
		{
			foreach (Component c in LiveComponents())
				Send(c, "OnApplicationPause", paused);
		}

		static List<Component> LiveComponents()
		{
			var list = new List<Component>();
			foreach (GameObject go in s_objects.ToArray())
			{
				if (!go.m_destroyed && go.activeInHierarchy)
				{
					foreach (Component c in go.m_components)
					{
						if (c.m_awoken && !c.m_destroyed)
							list.Add(c);
					}
				}
			}
			return list;
		}

		// Calls the most-derived declaration of a message, public or not.
		internal static void Send(Component c, string message, object arg = null)
		{
			Type type = c.GetType();
			if (!s_methods.TryGetValue((type, message), out MethodInfo method))
			{
				Type[] args = arg == null ? Type.EmptyTypes : new[] { arg.GetType() };
				for (Type t = type; method == null && t != typeof(Component); t = t.BaseType)
					method = t.GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, args, null);
				s_methods[(type, message)] = method;
			}
			if (method == null)
				return;
			try
			{
				method.Invoke(c, arg == null ? null : new[] { arg });
			}
			catch (TargetInvocationException e)
			{
				// The exception propagates to the caller, so a throwing Update stops the rest of
				// the frame; Unity logs message exceptions and keeps going with other objects.
				ExceptionDispatchInfo.Capture(e.InnerException).Throw();
			}
		}

		// Awake once, then OnEnable when the component is enabled.
		internal static void Enable(Component c)
		{
			if (!c.m_awoken)
			{
				c.m_awoken = true;
				Send(c, "Awake");
				if (c.m_destroyed || !c.m_gameObject.activeInHierarchy)
					return;
			}
			Behaviour b = c as Behaviour;
			if (c.m_live || (object)b != null && !b.m_enabled)
				return;
			c.m_live = true;
			Send(c, "OnEnable");
		}

		internal static void Disable(Component c, bool stopCoroutines)
		{
			if (stopCoroutines && c is MonoBehaviour)
				StopCoroutines((MonoBehaviour)c);
			if (!c.m_live)
				return;
			c.m_live = false;
			Send(c, "OnDisable");
		}

		internal static void StartCoroutine(MonoBehaviour owner, IEnumerator routine)
		{
			var r = new Routine { owner = owner };
			r.stack.Push(routine);
			s_routines.Add(r);
			Step(r);
		}

		internal static void StopCoroutines(MonoBehaviour owner)
		{
			foreach (Routine r in s_routines.ToArray())
			{
				if (r.owner == (object)owner)
				{
					r.stopped = true;
					s_routines.Remove(r);
				}
			}
		}

		static void Step(Routine r)
		{
			r.waiting = null;
			while (r.stack.Count > 0)
			{
				IEnumerator top = r.stack.Peek();
				bool more;
				try
				{
					more = top.MoveNext();
				}
				catch
				{
					s_routines.Remove(r);
					throw;
				}
				if (r.stopped)
					return;
				if (!more)
				{
					r.stack.Pop();
					continue;
				}
				if (top.Current is IEnumerator nested)
				{
					r.stack.Push(nested);
					continue;
				}
				r.waiting = top.Current as YieldInstruction;
				r.frame = Time.frameCount;
				return;
			}
			s_routines.Remove(r);
		}
	}
}
