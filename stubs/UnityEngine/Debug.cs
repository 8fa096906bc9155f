// Stand-in for the Unity engine (Debug: log to the console), written for this project.
using System;

namespace UnityEngine
{
	public static class Debug
	{
		public static void Log(object message) { Console.WriteLine(message); }
		public static void LogWarning(object message) { Console.WriteLine("Warning: " + message); }
		public static void LogError(object message) { Console.WriteLine("Error: " + message); }
		public static void LogErrorFormat(string format, params object[] args) { LogError(string.Format(format, args)); }
	}
}
