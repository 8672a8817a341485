// Stands in for UnityEngine.Application, Time, Debug, Screen and SystemInfo.
using System;

namespace UnityEngine
{
	public static class Application
	{
		public static string dataPath { get { return Engine.s_DataPath; } }
		public static string streamingAssetsPath { get { return Engine.s_StreamingAssetsPath; } }
		public static string persistentDataPath { get { return Engine.s_PersistentDataPath; } }
		public static string temporaryCachePath { get { return Engine.s_PersistentDataPath; } }
		public static NetworkReachability internetReachability { get { return NetworkReachability.ReachableViaLocalAreaNetwork; } }
		public static RuntimePlatform platform { get { return RuntimePlatform.Android; } }
		public static bool isPlaying { get { return Engine.s_Playing; } }
		public static bool isEditor { get { return false; } }
		public static bool isMobilePlatform { get { return true; } }
		public static int targetFrameRate { get; set; }
		public static bool runInBackground { get; set; }
		public static void OpenURL(string url) { Engine.OpenedURLs.Add(url); }
		public static void Quit() { Engine.QuitRequested = true; }
	}

	public enum NetworkReachability { NotReachable = 0, ReachableViaCarrierDataNetwork = 1, ReachableViaLocalAreaNetwork = 2 }
	public enum RuntimePlatform { OSXEditor = 0, OSXPlayer = 1, WindowsPlayer = 2, WindowsEditor = 7, IPhonePlayer = 8, Android = 11 }
	public enum LogType { Error = 0, Assert = 1, Warning = 2, Log = 3, Exception = 4 }

	public static class Time
	{
		internal static double s_Time, s_Realtime, s_FixedTime, s_FixedAcc;
		internal static float s_DeltaTime, s_TimeScale = 1f, s_FixedDeltaTime = 0.02f;
		internal static int s_FrameCount;
		internal static bool s_InFixed;

		internal static void Reset()
		{
			s_Time = s_Realtime = s_FixedTime = s_FixedAcc = 0;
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
		// true while another fixed step is due this frame (then Time.time/deltaTime are the fixed ones)
		internal static bool NextFixedStep()
		{
			if (s_FixedDeltaTime <= 0f || s_FixedAcc + 1e-6 < s_FixedDeltaTime) { s_InFixed = false; return false; }
			s_FixedAcc -= s_FixedDeltaTime;
			s_FixedTime += s_FixedDeltaTime;
			s_InFixed = true;
			return true;
		}

		public static float time { get { return (float)(s_InFixed ? s_FixedTime : s_Time); } }
		public static float timeSinceLevelLoad { get { return time; } }
		public static float fixedTime { get { return (float)s_FixedTime; } }
		public static float deltaTime { get { return s_InFixed ? s_FixedDeltaTime : s_DeltaTime; } }
		public static float smoothDeltaTime { get { return deltaTime; } }
		public static float unscaledDeltaTime { get { return s_FrameCount == 0 ? 0f : Engine.FrameTime; } }
		public static float unscaledTime { get { return (float)s_Realtime; } }
		public static float fixedDeltaTime { get { return s_FixedDeltaTime; } set { s_FixedDeltaTime = value; } }
		public static float realtimeSinceStartup { get { return (float)s_Realtime; } }
		public static int frameCount { get { return s_FrameCount; } }
		public static float timeScale { get { return s_TimeScale; } set { s_TimeScale = Math.Max(0f, value); } }
	}

	public static class Debug
	{
		public static void Log(object message) { Engine.RaiseLog(LogType.Log, Str(message)); }
		public static void Log(object message, Object context) { Log(message); }
		public static void LogWarning(object message) { Engine.RaiseLog(LogType.Warning, Str(message)); }
		public static void LogWarning(object message, Object context) { LogWarning(message); }
		public static void LogError(object message) { Engine.RaiseLog(LogType.Error, Str(message)); }
		public static void LogError(object message, Object context) { LogError(message); }
		public static void LogException(Exception e) { Engine.RaiseLog(LogType.Exception, e.ToString()); }
		public static void DrawLine(Vector3 start, Vector3 end) { }
		public static void DrawLine(Vector3 start, Vector3 end, Color color) { }
		public static void Break() { }
		public static bool isDebugBuild { get { return true; } }
		static string Str(object m) { return m == null ? "Null" : m.ToString(); }
	}

	public struct Resolution
	{
		public int width, height, refreshRate;
	}

	public static class Screen
	{
		public static int width { get { return 720; } }
		public static int height { get { return 1280; } }
		public static float dpi { get { return 320f; } }
		public static Resolution currentResolution { get { return new Resolution { width = 720, height = 1280, refreshRate = 60 }; } }
		public static int sleepTimeout { get; set; }
	}

	public static class SleepTimeout
	{
		public const int NeverSleep = -1;
		public const int SystemSetting = -2;
	}

	public static class SystemInfo
	{
		public static string deviceUniqueIdentifier { get { return "0f3e5d7c9b1a2f4e6d8c0b2a4f6e8d0c"; } }
		public static int systemMemorySize { get { return 1024; } }
		public static string deviceModel { get { return "Android Phone"; } }
		public static string operatingSystem { get { return "Android OS 4.4.2 / API-19"; } }
	}
}
