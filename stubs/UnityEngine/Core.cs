// Stand-in for Unity's Time, Debug and Application: a simulated clock that HeadlessPlayer advances, log
// messages written to the console and handed to Application.logMessageReceived, and the player's paths
// and names; no crash reporter, no platform services.
using System;
using System.IO;

namespace UnityEngine
{
	public static class Time
	{
		static readonly System.Diagnostics.Stopwatch s_Clock = System.Diagnostics.Stopwatch.StartNew();
		internal static double s_Time, s_UnscaledTime;
		public static float time => (float)s_Time;
		public static float deltaTime { get; private set; }
		public static float unscaledTime => (float)s_UnscaledTime;
		public static float unscaledDeltaTime { get; private set; }
		public static float timeScale { get; set; } = 1f;
		public static float fixedDeltaTime { get; set; } = 0.02f;
		public static int frameCount { get; private set; }
		public static float realtimeSinceStartup => (float)s_Clock.Elapsed.TotalSeconds;

		/// <summary>
		/// The host's step is taken whole. Unity caps a frame's deltaTime at Time.maximumDeltaTime,
		/// but here a step of 2 gives a deltaTime of 2 at timeScale 1.
		/// </summary>
		internal static void Advance(float step)
		{
			frameCount++;
			unscaledDeltaTime = step;
			s_UnscaledTime += step;
			deltaTime = step * timeScale;
			s_Time += (double)step * timeScale;
		}
	}

	public enum LogType { Error, Assert, Warning, Log, Exception }

	public static class Debug
	{
		static readonly object s_Lock = new object();

		static void Write(LogType type, string text, string stack)
		{
			lock (s_Lock)
			{
				string prefix = type == LogType.Log ? "" : type == LogType.Warning ? "[Warning] " : type == LogType.Exception ? "[Exception] " : "[Error] ";
				Console.WriteLine(prefix + text);
			}
			Application.RaiseLog(text, stack ?? "", type);
		}
		static string Str(object message) => message == null ? "Null" : message.ToString();

		public static void Log(object message) => Write(LogType.Log, Str(message), null);
		public static void LogWarning(object message) => Write(LogType.Warning, Str(message), null);
		public static void LogError(object message) => Write(LogType.Error, Str(message), null);
		public static void LogException(Exception exception)
		{
			lock (s_Lock) Console.WriteLine("[Exception] " + exception);
			Application.RaiseLog(exception.GetType().Name + ": " + exception.Message, exception.StackTrace ?? "", LogType.Exception);
		}
		public static void LogException(Exception exception, Object context) => LogException(exception);
	}

	public enum RuntimePlatform { OSXPlayer = 1, WindowsPlayer = 2, LinuxPlayer = 13 }

	public static class Application
	{
		public delegate void LogCallback(string condition, string stackTrace, LogType type);
		public static event LogCallback logMessageReceived;
		internal static void RaiseLog(string condition, string stackTrace, LogType type)
		{
			logMessageReceived?.Invoke(condition, stackTrace, type);
		}

		// GAME_DATA_PATH points the player at the game's data folder (the one holding Resources/)
		public static string dataPath
		{
			get
			{
				string env = Environment.GetEnvironmentVariable("GAME_DATA_PATH");
				return string.IsNullOrEmpty(env) ? Path.Combine(Directory.GetCurrentDirectory(), "Assets").Replace('\\', '/') : env.Replace('\\', '/');
			}
		}
		public static string persistentDataPath
		{
			get
			{
				// Unity's Windows player uses the LocalLow folder. This stub uses the Local
				// application-data folder, or the temp folder when that path is empty, and it
				// creates the directory on every read.
				string root = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData);
				if (string.IsNullOrEmpty(root)) root = Path.GetTempPath();
				string p = Path.Combine(root, companyName, productName);
				Directory.CreateDirectory(p);
				return p.Replace('\\', '/');
			}
		}
		public static string productName { get; set; } = "Game";
		public static string companyName { get; set; } = "DefaultCompany";
		public static string version { get; set; } = "1.0";
		public static RuntimePlatform platform => OperatingSystem.IsWindows() ? RuntimePlatform.WindowsPlayer : OperatingSystem.IsMacOS() ? RuntimePlatform.OSXPlayer : RuntimePlatform.LinuxPlayer;
		public static int targetFrameRate { get; set; } = -1;
		public static void Quit() { HeadlessPlayer.QuitRequested = true; }
		// no browser on a headless host: the request is logged
		public static void OpenURL(string url) => Debug.Log("OpenURL: " + url);
	}
}
