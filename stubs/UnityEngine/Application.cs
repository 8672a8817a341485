// Stands in for UnityEngine.Application, Time, Debug, Screen and SystemInfo.
using System;

namespace UnityEngine
{
	public static class Application
	{
		public static string streamingAssetsPath { get { return Engine.s_StreamingAssetsPath; } }
		public static string persistentDataPath { get { return Engine.s_PersistentDataPath; } }
		/// <summary>
		/// Always reachable by local network here, while Unity reports the actual connection.
		/// </summary>
		public static NetworkReachability internetReachability { get { return NetworkReachability.ReachableViaLocalAreaNetwork; } }
		/// <summary>
		/// URLs are only recorded and Quit only sets a flag, while Unity opens the URL and exits.
		/// </summary>
		public static void OpenURL(string url) { Engine.OpenedURLs.Add(url); }
		public static void Quit() { Engine.QuitRequested = true; }
	}

	public enum NetworkReachability { NotReachable = 0, ReachableViaLocalAreaNetwork = 2 }
	public enum LogType { Error = 0, Warning = 2, Log = 3, Exception = 4 }

	public static class Time
	{
		internal static double s_Time, s_Realtime, s_FixedAcc;
		internal static float s_DeltaTime, s_TimeScale = 1f, s_FixedDeltaTime = 0.02f;
		internal static int s_FrameCount;
		internal static bool s_InFixed;

		internal static void Reset()
		{
			s_Time = s_Realtime = s_FixedAcc = 0;
			s_DeltaTime = 0f; s_TimeScale = 1f; s_FixedDeltaTime = 0.02f; s_FrameCount = 0; s_InFixed = false;
		}
		internal static void BeginFrame()
		{
			s_FrameCount++;
			s_Realtime += Engine.FrameTime;
			s_DeltaTime = Engine.FrameTime * s_TimeScale;
			s_Time += s_DeltaTime;
			s_FixedAcc += s_DeltaTime;
		}
		// true while another fixed step is due this frame (then Time.deltaTime is the fixed one)
		internal static bool NextFixedStep()
		{
			if (s_FixedDeltaTime <= 0f || s_FixedAcc + 1e-6 < s_FixedDeltaTime) { s_InFixed = false; return false; }
			s_FixedAcc -= s_FixedDeltaTime;
			s_InFixed = true;
			return true;
		}

		public static float deltaTime { get { return s_InFixed ? s_FixedDeltaTime : s_DeltaTime; } }
		public static float fixedDeltaTime { get { return s_FixedDeltaTime; } set { s_FixedDeltaTime = value; } }
		public static float realtimeSinceStartup { get { return (float)s_Realtime; } }
		public static int frameCount { get { return s_FrameCount; } }
		public static float timeScale { get { return s_TimeScale; } set { s_TimeScale = Math.Max(0f, value); } }
	}

	public static class Debug
	{
		public static void Log(object message) { Engine.RaiseLog(LogType.Log, Str(message)); }
		public static void LogWarning(object message) { Engine.RaiseLog(LogType.Warning, Str(message)); }
		public static void LogError(object message) { Engine.RaiseLog(LogType.Error, Str(message)); }
		public static void LogException(Exception e) { Engine.RaiseLog(LogType.Exception, e.ToString()); }
		static string Str(object m) { return m == null ? "Null" : m.ToString(); }
	}

	public struct Resolution
	{
		public int width, height;
	}

	public static class Screen
	{
		/// <summary>
		/// A fixed 720 by 1280 here, while Unity reports the real display.
		/// </summary>
		public static int width { get { return 720; } }
		public static int height { get { return 1280; } }
		public static Resolution currentResolution { get { return new Resolution { width = 720, height = 1280 }; } }
		public static int sleepTimeout { get; set; }
	}

	public static class SleepTimeout
	{
		public const int NeverSleep = -1;
	}

	public static class SystemInfo
	{
		/// <summary>
		/// Fixed values here, while Unity reports the device's own.
		/// </summary>
		public static string deviceUniqueIdentifier { get { return "0f3e5d7c9b1a2f4e6d8c0b2a4f6e8d0c"; } }
		public static int systemMemorySize { get { return 1024; } }
	}
}
