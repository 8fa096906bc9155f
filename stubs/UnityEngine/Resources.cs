// Stand-in for the Unity engine (Resources: text files, placeholders and blank prefabs), written for this project.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Reflection;

namespace UnityEngine
{
	public static class Resources
	{
		internal static readonly Dictionary<(string, Type), Object> s_cache = new Dictionary<(string, Type), Object>();

		public static T Load<T>(string path) where T : Object
		{
			if (typeof(T) == typeof(TextAsset))
				return (T)(Object)LoadText(path);
			if (s_cache.TryGetValue((path, typeof(T)), out Object cached))
				return (T)cached;
			string last = path.Substring(path.LastIndexOf('/') + 1);
			Object result;
			// Unlike Unity, which returns null for a missing path, any GameObject or Component
			// request gives a new blank object, cached per path and type, whose fields Fill gives
			// empty collections and placeholder children.
			if (typeof(T) == typeof(GameObject) || typeof(Component).IsAssignableFrom(typeof(T)))
			{
				SetBuilding(true);
				try
				{
					var go = new GameObject(last);
					result = go;
					if (typeof(T) != typeof(GameObject))
					{
						result = go.AddComponent(typeof(T));
						Fill(go, 1);
					}
				}
				finally
				{
					SetBuilding(false);
				}
			}
			else
			{
				result = (Object)Activator.CreateInstance(typeof(T), true);
				result.name = path;
			}
			s_cache[(path, typeof(T))] = result;
			return (T)result;
		}

		static void SetBuilding(bool value) { PlayerLoop.s_buildingPrefab = value; }

		static TextAsset LoadText(string path)
		{
			string file = Path.Combine(AppContext.BaseDirectory, "Resources", path);
			string dir = Path.GetDirectoryName(file);
			if (!Directory.Exists(dir))
				return null;
			foreach (string f in Directory.GetFiles(dir, Path.GetFileName(file) + ".*"))
			{
				if (Path.GetFileNameWithoutExtension(f) == Path.GetFileName(file))
					return new TextAsset { m_name = Path.GetFileName(file), text = File.ReadAllText(f) };
			}
			return null;
		}

		// Gives each serialized GameObject/Component reference of the game's components a new child carrying that type.
		static void Fill(GameObject go, int depth)
		{
			foreach (Component c in go.m_components.ToArray())
			{
				for (Type t = c.GetType(); t.Assembly != typeof(Object).Assembly; t = t.BaseType)
				{
					foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					{
						if (!Object.IsSerialized(f) || f.GetValue(c) != null)
							continue;
						Type ft = f.FieldType;
						if (ft.IsArray)
							f.SetValue(c, Array.CreateInstance(ft.GetElementType(), 0));
						else if (ft.IsGenericType && ft.GetGenericTypeDefinition() == typeof(List<>))
							f.SetValue(c, (IList)Activator.CreateInstance(ft));
						else if (ft == typeof(GameObject) || typeof(Component).IsAssignableFrom(ft) && !ft.IsAbstract)
						{
							var child = new GameObject(f.Name);
							child.transform.SetParent(go.transform, false);
							if (ft == typeof(GameObject))
								f.SetValue(c, child);
							else
							{
								f.SetValue(c, child.AddComponent(ft));
								if (depth < 3)
									Fill(child, depth + 1);
							}
						}
					}
				}
			}
		}
	}
}
