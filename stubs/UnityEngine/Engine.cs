// Stands in for Unity's engine services: Time, Application, Debug, Resources, PlayerPrefs, WWW, coroutine waits, device and settings classes, attributes, Android Java calls.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Text;
using System.Text.Json;
using System.Threading.Tasks;

namespace UnityEngine
{
	public static class Time
	{
		internal static double now, realNow;
		internal static int frameCount;

		public static float time => (float)now;
		public static float deltaTime { get; internal set; }
		public static float timeScale { get; set; } = 1f;
		public static float realtimeSinceStartup => (float)realNow;
		public static float fixedDeltaTime { get; set; } = 0.02f;
	}

	public static class Application
	{
		public delegate void LogCallback(string condition, string stackTrace, LogType type);
		internal static LogCallback logCallback;

		public static string loadedLevelName => Host.loadedLevel;
		// Scenes load at the end of the frame, as in Unity.
		public static void LoadLevel(string name) => Host.QueueLoad(name, false, null);
		public static void LoadLevelAdditive(string name) => Host.QueueLoad(name, true, null);
		public static AsyncOperation LoadLevelAsync(string name)
		{
			AsyncOperation operation = new AsyncOperation();
			Host.QueueLoad(name, false, operation);
			return operation;
		}
		/// <summary>
		/// Only logs the address, where Unity opens it in the system browser.
		/// </summary>
		public static void OpenURL(string url) => Debug.Log("OpenURL: " + url);
		public static string dataPath => Host.DataFolder;
		public static string temporaryCachePath => Host.Folder("Cache");
		public static int targetFrameRate { get; set; } = -1;
		/// <summary>
		/// Always reports LinuxPlayer whatever the machine, where Unity reports the platform that
		/// is actually running.
		/// </summary>
		public static RuntimePlatform platform => RuntimePlatform.LinuxPlayer;
		public static bool isPlaying => true;
		public static void Quit() => Host.QuitRequested = true;
		public static void RegisterLogCallback(LogCallback handler) => logCallback = handler;
		public static SystemLanguage systemLanguage => CultureInfo.CurrentUICulture.TwoLetterISOLanguageName switch
		{
			"ko" => SystemLanguage.Korean,
			"zh" => SystemLanguage.Chinese,
			"ja" => SystemLanguage.Japanese,
			"th" => SystemLanguage.Thai,
			"id" => SystemLanguage.Indonesian,
			_ => SystemLanguage.English,
		};
	}

	public static class Debug
	{
		public static bool developerConsoleVisible { get; set; }
		/// <summary>
		/// Always true here; Unity returns true only in the editor and in development builds.
		/// </summary>
		public static bool isDebugBuild => true;
		public static void Log(object message) => Host.Log(LogType.Log, message?.ToString() ?? "Null");
		public static void LogWarning(object message, Object context = null) => Host.Log(LogType.Warning, message?.ToString() ?? "Null");
		public static void LogError(object message, Object context = null) => Host.Log(LogType.Error, message?.ToString() ?? "Null");
		public static void LogException(Exception exception, Object context = null) => Host.Log(LogType.Exception, exception.GetType().Name + ": " + exception.Message, exception.StackTrace ?? "");
		public static void Break() { }
	}

	public static class Resources
	{
		public static Object Load(string path) => Host.LoadAsset(path, typeof(Object));
		public static T Load<T>(string path) where T : Object => Host.LoadAsset(path, typeof(T)) as T;
		// Every asset of the type that a file in the data folder's path names.
		public static T[] LoadAll<T>(string path) where T : Object
		{
			string dir = Path.Combine(Host.DataFolder, path);
			return !Directory.Exists(dir) ? new T[0] : Directory.GetFiles(dir).Select(Path.GetFileNameWithoutExtension).Distinct()
				.Select(name => Load<T>(path + "/" + name)).Where(asset => asset != null).ToArray();
		}
		public static Object GetBuiltinResource(Type type, string path) => Host.LoadAsset(path, type);
		public static void UnloadAsset(Object assetToUnload)
		{
			foreach (var key in Host.assets.Where(a => ReferenceEquals(a.Value, assetToUnload)).Select(a => a.Key).ToList())
				Host.assets.Remove(key);
		}
		/// <summary>
		/// Unloads nothing and is done at once, unlike Unity, which frees assets that are no longer
		/// referenced.
		/// </summary>
		public static AsyncOperation UnloadUnusedAssets() => new AsyncOperation { isDone = true };
	}

	public class TextAsset : Object
	{
		public byte[] bytes { get; internal set; }
		public string text => Encoding.UTF8.GetString(bytes).TrimStart('\uFEFF');
	}

	public static class PlayerPrefs
	{
		internal static Dictionary<string, string> values;

		static Dictionary<string, string> Values => values ??= File.Exists(Host.PrefsFile)
			? JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(Host.PrefsFile)) : new Dictionary<string, string>();
		public static string GetString(string key) => Values.TryGetValue(key, out string value) ? value : "";
		public static void SetString(string key, string value)
		{
			Values[key] = value;
			// Writes the file on every set, where Unity writes it on Save or when the application
			// quits.
			Save();
		}
		public static void Save()
		{
			Directory.CreateDirectory(Path.GetDirectoryName(Host.PrefsFile));
			File.WriteAllText(Host.PrefsFile, JsonSerializer.Serialize(Values));
		}
	}

	public class YieldInstruction { }

	public sealed class WaitForSeconds : YieldInstruction
	{
		internal readonly float seconds;

		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}

	public sealed class WaitForEndOfFrame : YieldInstruction { }

	public sealed class WaitForFixedUpdate : YieldInstruction { }

	public sealed class Coroutine : YieldInstruction
	{
		internal MonoBehaviour owner;
		internal IEnumerator routine;
		internal string name;
		internal object wait;
		internal double resumeAt;
		internal int frame, tick;
		internal bool done;

		internal Coroutine() { }
	}

	public class AsyncOperation : YieldInstruction
	{
		public bool isDone { get; internal set; }
		/// <summary>
		/// Jumps from 0 to 1 with no values between, unlike Unity's progress, which rises as the
		/// load goes on.
		/// </summary>
		public float progress => isDone ? 1f : 0f;
	}

	// Real HTTP and file:// reads; a download is done by the next frame.
	public class WWW : IDisposable
	{
		static readonly HttpClient http = new HttpClient();
		readonly Task task;
		readonly int frame = Time.frameCount;
		byte[] data = new byte[0];
		string failure;

		public WWW(string url)
		{
			task = Task.Run(() =>
			{
				try
				{
					if (url.StartsWith("file://"))
						data = File.ReadAllBytes(new Uri(url).LocalPath);
					else
					{
						using HttpResponseMessage response = http.Send(new HttpRequestMessage(HttpMethod.Get, url));
						data = response.Content.ReadAsByteArrayAsync().Result;
						if (!response.IsSuccessStatusCode)
							failure = (int)response.StatusCode + " " + response.ReasonPhrase;
					}
				}
				catch (Exception e)
				{
					failure = e.GetBaseException().Message;
				}
			});
			Host.downloads.Add(task);
		}

		/// <summary>
		/// The version is ignored and nothing is cached, so every call downloads again, unlike
		/// Unity's cache.
		/// </summary>
		public static WWW LoadFromCacheOrDownload(string url, int version) => new WWW(url);
		public bool isDone => task.IsCompleted && Time.frameCount > frame;
		public string error => isDone ? failure : null;
		public byte[] bytes => isDone ? data : new byte[0];
		public string text => Encoding.UTF8.GetString(bytes).TrimStart('\uFEFF');
		/// <summary>
		/// A new blank 2x2 texture on each read, not the downloaded image that Unity decodes.
		/// </summary>
		public Texture2D texture => new Texture2D(2, 2);
		public Texture2D textureNonReadable => texture;
		public AssetBundle assetBundle => isDone && failure == null ? new AssetBundle() : null;
		public void Dispose() { }
	}

	// The project's bundles are not built here: an asset loads as Resources.Load would load it.
	public class AssetBundle : Object
	{
		public Object Load(string name) => Resources.Load(Path.ChangeExtension(name, null));
		public void Unload(bool unloadAllLoadedObjects) { }
	}

	public static class Caching
	{
		public static bool CleanCache() => true;
		public static bool IsVersionCached(string url, int version) => false;
	}

	// No Java side here: a call answers from the player's settings file ("<class>.<method>": value) where it
	// holds a value, else it fails as Unity does when the Java class is missing.
	public class AndroidJavaObject : IDisposable
	{
		internal static Dictionary<string, JsonElement> settings;
		readonly string className;

		internal AndroidJavaObject(string className) { this.className = className; }

		public void CallStatic(string methodName, params object[] args) => Answer(methodName);
		public T CallStatic<T>(string methodName, params object[] args) => Answer(methodName).Deserialize<T>();
		public void Dispose() { }

		JsonElement Answer(string methodName)
		{
			settings ??= File.Exists(Host.SettingsFile)
				? JsonSerializer.Deserialize<Dictionary<string, JsonElement>>(File.ReadAllText(Host.SettingsFile)) : new Dictionary<string, JsonElement>();
			if (Host.Settings.TryGetValue(className + "." + methodName, out object set))
				return JsonSerializer.SerializeToElement(set);
			if (settings.TryGetValue(className + "." + methodName, out JsonElement value))
				return value;
			throw new Exception("java.lang.ClassNotFoundException: " + className);
		}
	}

	public class AndroidJavaClass : AndroidJavaObject
	{
		public AndroidJavaClass(string className) : base(className) { }
	}

	public static class Screen
	{
		/// <summary>
		/// Fixed at 1280 by 720 here; Unity gives the current screen size.
		/// </summary>
		public static int width => 1280;
		public static int height => 720;
		public static int sleepTimeout { get; set; } = SleepTimeout.SystemSetting;
		public static bool autorotateToPortrait { get; set; }
		public static bool autorotateToPortraitUpsideDown { get; set; }
	}

	public static class SleepTimeout
	{
		public const int NeverSleep = -1;
		public const int SystemSetting = -2;
	}

	// No touches, keys or mouse buttons arrive here.
	public static class Input
	{
		public static int touchCount => 0;
		public static Touch GetTouch(int index) => new Touch();
		public static Vector3 mousePosition => Vector3.zero;
		public static bool GetMouseButton(int button) => false;
		// The player's tap is a press of the left button, released as it is given.
		public static bool GetMouseButtonUp(int button) => button == 0 && Host.Touched != null;
		public static bool GetKeyUp(KeyCode key) => false;
	}

	public struct Touch
	{
		public TouchPhase phase;
		public Vector2 position;
	}

	public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

	public enum KeyCode { None = 0, Escape = 27 }

	public static class SystemInfo
	{
		public static string deviceModel => "PC";
		/// <summary>
		/// The machine name here, not the per-device identifier that Unity gives.
		/// </summary>
		public static string deviceUniqueIdentifier => Environment.MachineName;
		public static bool supportsImageEffects => false;
	}

	public static class QualitySettings
	{
		static int level;

		public static bool softVegetation { get; set; }
		public static int vSyncCount { get; set; }
		public static int GetQualityLevel() => level;
		public static void SetQualityLevel(int index) => level = index;
	}

	public static class RenderSettings
	{
		public static Color ambientLight { get; set; }
		public static bool fog { get; set; }
		public static Color fogColor { get; set; }
		public static float fogDensity { get; set; }
		public static float fogStartDistance { get; set; }
		public static float fogEndDistance { get; set; }
		public static Material skybox { get; set; }
	}

	public static class Handheld
	{
		/// <summary>
		/// Plays nothing and returns false, where Unity plays the movie full screen on handheld
		/// devices.
		/// </summary>
		public static bool PlayFullScreenMovie(string path, Color bgColor, FullScreenMovieControlMode controlMode) => false;
	}

	public enum FullScreenMovieControlMode { Full, Minimal, CancelOnInput, Hidden }

	public enum RuntimePlatform { LinuxPlayer, IPhonePlayer, Android }

	public enum SystemLanguage { Chinese, English, Indonesian, Japanese, Korean, Thai }

	public enum LogType { Error, Assert, Warning, Log, Exception }

	public enum HideFlags { None = 0, HideAndDontSave = 13 }

	public abstract class PropertyAttribute : Attribute { }

	public class TooltipAttribute : PropertyAttribute
	{
		public readonly string tooltip;
		public TooltipAttribute(string tooltip) { this.tooltip = tooltip; }
	}

	public class RangeAttribute : PropertyAttribute
	{
		/// <summary>
		/// Discards min and max, which Unity keeps as public fields.
		/// </summary>
		public RangeAttribute(float min, float max) { }
	}

	public class SerializeField : Attribute { }

	public class HideInInspector : Attribute { }

	public class SelectionBaseAttribute : Attribute { }

	public class AddComponentMenu : Attribute
	{
		public AddComponentMenu(string menuName) { }
	}

	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true, Inherited = true)]
	public class RequireComponent : Attribute
	{
		internal readonly Type type;

		public RequireComponent(Type requiredComponent) { type = requiredComponent; }
	}
}
