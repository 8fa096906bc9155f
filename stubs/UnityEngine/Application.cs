// Stand-in for the Unity engine (Application), written for this project.
using System.IO;

namespace UnityEngine
{
	public static class Application
	{
		static string s_persistentDataPath;

		// stand-in only: the setter
		public static string persistentDataPath
		{
			get
			{
				if (s_persistentDataPath == null)
					s_persistentDataPath = Path.Combine(Path.GetTempPath(), "ProgramSaves");
				Directory.CreateDirectory(s_persistentDataPath);
				return s_persistentDataPath;
			}
			set { s_persistentDataPath = value; }
		}

		public static bool isPlaying { get { return true; } }
	}
}
