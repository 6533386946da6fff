// Stand-in for the Unity engine's API (namespace UnityEngine): application, time, screen, input
// and log, read from EngineHost (Engine.cs).
using System;
using System.Globalization;
using System.IO;

namespace UnityEngine
{
	public enum RuntimePlatform { OSXEditor, LinuxPlayer }
	public enum SystemLanguage { Arabic, English, Unknown }
	public enum KeyCode { None, Return, Escape, Space }

	public static class Application
	{
		/// <summary>
		/// Always LinuxPlayer in this stub, unlike Unity, which reports the platform it runs on.
		/// </summary>
		public static RuntimePlatform platform { get { return RuntimePlatform.LinuxPlayer; } }
		public static string persistentDataPath { get { return Directory.CreateDirectory(EngineHost.PersistentDataPath).FullName; } }
		public static string loadedLevelName { get { return EngineHost.loadedLevelName; } }
		public static SystemLanguage systemLanguage
		{
			get
			{
				string language = CultureInfo.CurrentCulture.TwoLetterISOLanguageName;
				return language == "ar" ? SystemLanguage.Arabic : language == "en" ? SystemLanguage.English : SystemLanguage.Unknown;
			}
		}
		public static AsyncOperation LoadLevelAsync(string levelName) { return EngineHost.LoadLevelAsync(levelName); }
	}

	public class AsyncOperation
	{
		public bool isDone { get; internal set; }
	}

	public class WaitForSeconds
	{
		internal float seconds;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}

	/// <summary>A frame is 1/30 s; deltaTime and time are scaled by timeScale.</summary>
	public static class Time
	{
		public static float deltaTime { get { return (float)EngineHost.deltaTime; } }
		public static float time { get { return (float)EngineHost.time; } }
		public static float timeScale { get { return EngineHost.timeScale; } set { EngineHost.timeScale = value; } }
	}

	public static class Screen
	{
		public static int width { get { return 640; } }
		public static int height { get { return 960; } }
	}

	public static class Input
	{
		/// <summary>
		/// Here both checks read one set; in Unity GetKeyDown holds only for the frame a key goes
		/// down, GetKey while it is held.
		/// </summary>
		public static bool GetKeyDown(KeyCode key) { return EngineHost.keys.Contains(key); }
		public static bool GetKey(KeyCode key) { return EngineHost.keys.Contains(key); }
		public static bool anyKeyDown { get { return EngineHost.keys.Count > 0 || EngineHost.click != null; } }
	}

	public static class Debug
	{
		public static void Log(object message) { Console.WriteLine(message); }
	}
}
