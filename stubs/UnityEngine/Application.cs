// Stands in for UnityEngine.Application, SystemLanguage, Screen, SleepTimeout, SystemInfo and
// DeviceType, as on a phone: the device is Handheld, the language follows the LANG environment
// variable, Quit and OpenURL only print and record (the runner ends the program).
using System;
using System.Security.Cryptography;
using System.Text;

namespace UnityEngine
{
	public enum SystemLanguage
	{
		English,
		Korean,
		Unknown
	}

	public enum DeviceType
	{
		Unknown,
		Handheld,
		Console,
		Desktop
	}

	public static class Application
	{
		public static int targetFrameRate { get; set; }

		/// <summary>Stand-in only: set by Quit; the runner ends the program when it sees it.</summary>
		public static bool isQuitRequested;

		/// <summary>Stand-in only: the last URL given to OpenURL.</summary>
		public static string lastOpenedURL;

		public static SystemLanguage systemLanguage
		{
			get
			{
				string lang = Environment.GetEnvironmentVariable("LANG");
				if (lang != null && lang.StartsWith("ko", StringComparison.OrdinalIgnoreCase))
					return SystemLanguage.Korean;
				return SystemLanguage.English;
			}
		}

		public static void Quit()
		{
			Console.WriteLine("Application.Quit");
			isQuitRequested = true;
		}

		public static void OpenURL(string url)
		{
			Console.WriteLine("OpenURL " + url);
			lastOpenedURL = url;
		}
	}

	public static class SleepTimeout
	{
		public const int NeverSleep = -1;
	}

	public static class Screen
	{
		public static int width
		{
			get { return 1280; }
		}

		public static int height
		{
			get { return 720; }
		}

		public static int sleepTimeout { get; set; }
	}

	public static class SystemInfo
	{
		static string s_deviceId;

		public static DeviceType deviceType
		{
			get { return DeviceType.Handheld; }
		}

		/// <summary>A stable id of this machine (a hash of its name).</summary>
		public static string deviceUniqueIdentifier
		{
			get
			{
				if (s_deviceId == null)
				{
					byte[] hash = SHA256.HashData(Encoding.UTF8.GetBytes(Environment.MachineName));
					s_deviceId = Convert.ToHexString(hash, 0, 16).ToLowerInvariant();
				}
				return s_deviceId;
			}
		}
	}
}
