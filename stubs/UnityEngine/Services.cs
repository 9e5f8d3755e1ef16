// Stand-in for UnityEngine's static services: Time, Screen, Application, Debug, SystemInfo, Handheld, AudioListener, QualitySettings.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
	public static class Time
	{
		public static float time { get; private set; }
		public static float unscaledTime { get; private set; }
		public static int frameCount { get; private set; }
		public static float timeScale { get; set; } = 1f;
		public static float fixedDeltaTime { get; set; } = 0.02f;
		public static float fixedTime { get { return time; } }
		public static float unscaledDeltaTime { get; private set; }
		public static float deltaTime { get { return inFixedStep ? fixedDeltaTime * timeScale : unscaledDeltaTime * timeScale; } }
		/// <summary>
		/// Plain deltaTime, unlike Unity, which smooths it over recent frames.
		/// </summary>
		public static float smoothDeltaTime { get { return deltaTime; } }
		public static float timeSinceLevelLoad { get { return time - levelLoadTime; } }
		public static float realtimeSinceStartup { get { return unscaledTime; } }
		internal static float levelLoadTime;
		internal static bool inFixedStep;

		internal static void Advance(float step)
		{
			frameCount++;
			unscaledDeltaTime = step;
			unscaledTime += step;
			time += step * timeScale;
		}
	}

	public enum ScreenOrientation { Unknown, Portrait, PortraitUpsideDown, LandscapeLeft, LandscapeRight, AutoRotation, Landscape = LandscapeLeft }

	public static class Screen
	{
		public static int width { get; set; } = 720;
		public static int height { get; set; } = 1280;
		/// <summary>
		/// A fixed 320, unlike Unity, which reports the device's screen density.
		/// </summary>
		public static float dpi { get { return 320f; } }
		public static ScreenOrientation orientation { get; set; } = ScreenOrientation.Portrait;
		public static bool autorotateToPortrait { get; set; }
		public static bool autorotateToPortraitUpsideDown { get; set; }
		public static bool autorotateToLandscapeLeft { get; set; }
		public static bool autorotateToLandscapeRight { get; set; }
		public static int sleepTimeout { get; set; }
	}

	public enum RuntimePlatform { OSXEditor, OSXPlayer, WindowsPlayer, WindowsEditor = 7, IPhonePlayer, Android = 11, LinuxPlayer = 13, tvOS = 31 }

	public enum SystemLanguage
	{
		Afrikaans, Arabic, Basque, Belarusian, Bulgarian, Catalan, Chinese, Czech, Danish, Dutch, English, Estonian, Faroese,
		Finnish, French, German, Greek, Hebrew, Hugarian, Icelandic, Indonesian, Italian, Japanese, Korean, Latvian, Lithuanian,
		Norwegian, Polish, Portuguese, Romanian, Russian, SerboCroatian, Slovak, Slovenian, Spanish, Swedish, Thai, Turkish,
		Ukrainian, Vietnamese, ChineseSimplified, ChineseTraditional, Unknown, Hungarian = 18
	}

	public static class Application
	{
		public static bool isPlaying { get { return true; } }
		public static bool isEditor { get { return false; } }
		public static bool isMobilePlatform { get { return true; } }
		/// <summary>
		/// Always Android, unlike Unity, which reports the platform it runs on.
		/// </summary>
		public static RuntimePlatform platform { get { return RuntimePlatform.Android; } }
		public static int targetFrameRate { get; set; } = -1;
		public static bool runInBackground { get; set; }
		public static string version { get; set; } = "1.0";
		public static string dataPath { get { return AppContext.BaseDirectory; } }
		public static string temporaryCachePath { get { return Path.GetTempPath(); } }
		public static bool isShowingSplashScreen { get { return false; } }

		static string dataFolder;
		/// <summary>The host sets it (the start's --data folder); by default a folder under the user's home.</summary>
		public static string persistentDataPath
		{
			get
			{
				if (dataFolder == null)
					SetPersistentDataPath(Environment.GetEnvironmentVariable("GAME_DATA")
						?? Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".survival-flyer"));
				return dataFolder;
			}
		}
		public static void SetPersistentDataPath(string folder)
		{
			Directory.CreateDirectory(folder);
			dataFolder = folder;
			SystemInfo.deviceId = null;
			PlayerPrefs.Reload();
		}

		/// <summary>The system's language; the host may set it.</summary>
		public static SystemLanguage systemLanguage { get; set; } = SystemLanguage.English;
		/// <summary>
		/// Always a local network, unlike Unity, which reports the device's actual connection.
		/// </summary>
		public static NetworkReachability internetReachability { get { return NetworkReachability.ReachableViaLocalAreaNetwork; } }

		public static int loadedLevel { get { return Engine.currentSceneIndex; } }
		public static string loadedLevelName { get { return Engine.currentScene; } }
		public static void LoadLevel(string name) { Engine.LoadScene(name); }
		public static void LoadLevel(int index) { Engine.LoadScene(Engine.sceneOrder[index]); }
		public static AsyncOperation LoadLevelAsync(string name)
		{
			var op = new AsyncOperation();
			Engine.sceneLoaded += Done;
			Engine.LoadScene(name);
			void Done(string loaded) { op.isDone = true; Engine.sceneLoaded -= Done; }
			return op;
		}

		public static void Quit() { Engine.Quit(); }

		/// <summary>Opens nothing: the URL is recorded and printed.</summary>
		public static void OpenURL(string url) { Engine.Record("OpenURL", url); }

		/// <summary>
		/// Writes a blank PNG of the screen size, unlike Unity, which saves the rendered frame.
		/// </summary>
		public static void CaptureScreenshot(string filename) { Texture2D.WriteBlankPng(Path.Combine(persistentDataPath, filename), Screen.width, Screen.height); }
	}

	public enum NetworkReachability { NotReachable, ReachableViaCarrierDataNetwork, ReachableViaLocalAreaNetwork }

	public enum LogType { Error, Assert, Warning, Log, Exception }

	public static class Debug
	{
		public static bool isDebugBuild { get { return false; } }
		/// <summary>Set false to silence the log (tests).</summary>
		public static bool enabled = true;
		static void Write(string level, object message)
		{
			if (enabled) Console.Error.WriteLine(level + message);
		}
		public static void Log(object message) { Write("", message); }
		public static void Log(object message, Object context) { Write("", message); }
		public static void LogFormat(string format, params object[] args) { Write("", string.Format(format, args)); }
		public static void LogWarning(object message) { Write("Warning: ", message); }
		public static void LogWarning(object message, Object context) { Write("Warning: ", message); }
		public static void LogWarningFormat(string format, params object[] args) { Write("Warning: ", string.Format(format, args)); }
		public static void LogError(object message) { Write("Error: ", message); }
		public static void LogError(object message, Object context) { Write("Error: ", message); }
		public static void LogErrorFormat(string format, params object[] args) { Write("Error: ", string.Format(format, args)); }
		public static void LogException(Exception exception) { Write("Exception: ", exception); }
		public static void Assert(bool condition) { if (!condition) Write("Assert: ", "failed"); }
		public static void Assert(bool condition, object message) { if (!condition) Write("Assert: ", message); }
		public static void DrawLine(Vector3 start, Vector3 end) { }
		public static void DrawLine(Vector3 start, Vector3 end, Color color) { }
		public static void DrawRay(Vector3 start, Vector3 dir) { }
		public static void Break() { }
	}

	public static class SystemInfo
	{
		internal static string deviceId;
		/// <summary>Made once per data folder and kept there, as a device keeps its id.</summary>
		public static string deviceUniqueIdentifier
		{
			get
			{
				if (deviceId == null)
				{
					string file = Path.Combine(Application.persistentDataPath, "device-id");
					if (!File.Exists(file)) File.WriteAllText(file, Guid.NewGuid().ToString("N"));
					deviceId = File.ReadAllText(file).Trim();
				}
				return deviceId;
			}
		}
		public static string deviceModel { get { return "stand-in device"; } }
		public static string deviceName { get { return Environment.MachineName; } }
		public static string operatingSystem { get { return Environment.OSVersion.ToString(); } }
		/// <summary>
		/// A fixed 4096, unlike Unity, which reports the device's memory.
		/// </summary>
		public static int systemMemorySize { get { return 4096; } }
	}

	public enum AndroidActivityIndicatorStyle { DontShow = -1, Large, InversedLarge, Small, InversedSmall }

	public static class Handheld
	{
		/// <summary>
		/// Records the call instead of vibrating the device as Unity does.
		/// </summary>
		public static void Vibrate() { Engine.Record("Handheld", "Vibrate"); }
		public static void SetActivityIndicatorStyle(AndroidActivityIndicatorStyle style) { }
		public static void StartActivityIndicator() { }
		public static void StopActivityIndicator() { }
	}

	public static class AudioListener
	{
		public static bool pause { get; set; }
		public static float volume { get; set; } = 1f;
	}

	public static class QualitySettings
	{
		public static int vSyncCount { get; set; }
	}
}
