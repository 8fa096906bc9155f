// Stand-in for the Unity engine (Object: destroy, instantiate, find), written for this project.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public class Object
	{
		internal string m_name;
		internal bool m_destroyed;
		internal bool m_destroyPending;

		public string name
		{
			get { Component c = this as Component; return (object)c != null ? c.gameObject.m_name : m_name; }
			internal set { Component c = this as Component; if ((object)c != null) c.gameObject.m_name = value; else m_name = value; }
		}

		public static bool operator ==(Object x, Object y)
		{
			bool xn = (object)x == null || x.m_destroyed, yn = (object)y == null || y.m_destroyed;
			return xn || yn ? xn && yn : ReferenceEquals(x, y);
		}

		public static bool operator !=(Object x, Object y) { return !(x == y); }

		public override string ToString() { return name + " (" + GetType().Name + ")"; }

		public static void Destroy(Object obj)
		{
			if ((object)obj == null || obj.m_destroyed || obj.m_destroyPending)
				return;
			obj.m_destroyPending = true;
			PlayerLoop.s_pendingDestroys.Add(obj);
		}

		public static void DestroyImmediate(Object obj)
		{
			if ((object)obj == null || obj.m_destroyed)
				return;
			GameObject go = obj as GameObject;
			Component c = obj as Component;
			if ((object)go != null)
				go.DestroyNow();
			else if ((object)c != null)
			{
				// A Transform is silently left in place; Unity also refuses to destroy a
				// Transform, but logs an error.
				if (!(c is Transform))
					c.gameObject.RemoveComponent(c);
			}
			else
				obj.m_destroyed = true;
		}

		public static T FindObjectOfType<T>() where T : Object
		{
			foreach (GameObject go in PlayerLoop.s_objects)
			{
				if (go.m_destroyed || !go.activeInHierarchy)
					continue;
				foreach (Component c in go.m_components)
				{
					T t = c as T;
					if (!c.m_destroyed && (object)t != null)
						return t;
				}
			}
			return null;
		}

		public static T Instantiate<T>(T original) where T : Object
		{
			Component comp = original as Component;
			GameObject src = (object)comp != null ? comp.gameObject : original as GameObject;
			if ((object)src == null)
			{
				// A non-scene object gets a shallow MemberwiseClone here, so reference fields such
				// as lists are shared with the original; Unity copies serialized data instead.
				Object copy = (Object)original.MemberwiseClone();
				copy.m_name += "(Clone)";
				return (T)copy;
			}
			var map = new Dictionary<Object, Object>();
			GameObject clone = CloneTree(src, map);
			clone.m_name = src.m_name + "(Clone)";
			foreach (KeyValuePair<Object, Object> pair in map)
			{
				if (pair.Key is Component && !(pair.Key is Transform))
					CopyFields(pair.Key, pair.Value, pair.Key.GetType(), map);
			}
			var all = new List<GameObject>();
			clone.Collect(all);
			foreach (GameObject go in all)
			{
				go.m_inScene = true;
				go.rectTransform.m_lastSize = go.rectTransform.rect.size;
				PlayerLoop.s_objects.Add(go);
			}
			GameObject.ChangeActivity(all, null, null);
			return (T)map[original];
		}

		static GameObject CloneTree(GameObject src, Dictionary<Object, Object> map)
		{
			var go = new GameObject(src.m_name, false);
			go.m_activeSelf = src.m_activeSelf;
			map[src] = go;
			map[src.transform] = go.transform;
			go.rectTransform.CopyFrom(src.rectTransform);
			foreach (Component c in src.m_components)
			{
				if (c is Transform)
					continue;
				var nc = (Component)Activator.CreateInstance(c.GetType(), true);
				nc.m_gameObject = go;
				go.m_components.Add(nc);
				map[c] = nc;
			}
			foreach (Transform child in src.transform.m_children)
			{
				GameObject cc = CloneTree(child.gameObject, map);
				cc.transform.m_parent = go.transform;
				go.transform.m_children.Add(cc.transform);
			}
			return go;
		}

		// Engine stand-in types copy all their state; game types copy what Unity serializes.
		internal static bool IsSerialized(FieldInfo f)
		{
			if (f.IsStatic || f.IsInitOnly || f.IsDefined(typeof(NonSerializedAttribute), false) || typeof(Delegate).IsAssignableFrom(f.FieldType))
				return false;
			return f.DeclaringType.Assembly == typeof(Object).Assembly || f.IsPublic || f.IsDefined(typeof(SerializeField), false);
		}

		static void CopyFields(object from, object to, Type type, Dictionary<Object, Object> map)
		{
			for (Type t = type; t != typeof(Component) && t != typeof(object); t = t.BaseType)
			{
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					object v;
					if (IsSerialized(f) && (v = CopyValue(f.GetValue(from), map, 0)) != s_skip)
						f.SetValue(to, v);
				}
			}
		}

		static readonly object s_skip = new object();

		static object CopyValue(object v, Dictionary<Object, Object> map, int depth)
		{
			// A null field of a Serializable class stays null in the clone here; Unity's
			// serializer would give the clone a new default instance.
			if (v == null || v is string)
				return v;
			Object o = v as Object;
			if ((object)o != null)
				return map.TryGetValue(o, out Object mapped) ? mapped : o;
			Type t = v.GetType();
			Array array = v as Array;
			if (array != null)
			{
				Array na = Array.CreateInstance(t.GetElementType(), array.Length);
				for (int i = 0; i < array.Length; i++)
				{
					object e = CopyValue(array.GetValue(i), map, depth + 1);
					if (e == s_skip)
						return s_skip;
					na.SetValue(e, i);
				}
				return na;
			}
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
			{
				var list = (IList)Activator.CreateInstance(t);
				foreach (object e in (IList)v)
				{
					object ne = CopyValue(e, map, depth + 1);
					if (ne == s_skip)
						return s_skip;
					list.Add(ne);
				}
				return list;
			}
			if (t.IsPrimitive || t.IsEnum)
				return v;
			// Nesting deeper than 8 is left uncopied here; Unity's serialization depth limit is
			// 10.
			if (depth > 8 || t.Namespace != null && t.Namespace.StartsWith("System") || !t.IsValueType && !t.IsDefined(typeof(SerializableAttribute), false))
				return s_skip;
			object copy = t.IsValueType ? v : Activator.CreateInstance(t, true);
			CopyFields(v, copy, t, map);
			return copy;
		}
	}
}
