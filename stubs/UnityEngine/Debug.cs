// Stands in for UnityEngine.Debug: Log to standard output, LogError and LogWarning to standard error.
using System;

namespace UnityEngine
{
	public static class Debug
	{
		public static void Log(object message)
		{
			Console.WriteLine(Text(message));
		}

		public static void LogWarning(object message)
		{
			Console.Error.WriteLine(Text(message));
		}

		public static void LogError(object message)
		{
			Console.Error.WriteLine(Text(message));
		}

		static string Text(object message)
		{
			return message == null ? "Null" : message.ToString();
		}
	}
}
