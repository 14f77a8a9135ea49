// Stand-in of the Unity 3 engine: time, application, device input, storage, resources and the web.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;

namespace UnityEngine
{
	/// <summary>
	/// Engine classes for time, the application, the screen, input, preferences, resources, GUI,
	/// the on-screen keyboard and web requests, all driven by the host rather than by a device.
	/// </summary>
	public enum RuntimePlatform { IPhonePlayer = 8, Android = 11 }
	public enum NetworkReachability { NotReachable, ReachableViaCarrierDataNetwork, ReachableViaLocalAreaNetwork }
	public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }
	public enum iPhoneKeyboardType { Default }

	public enum KeyCode
	{
		None = 0, Return = 13, Escape = 27, Space = 32,
		Alpha1 = 49, Alpha2 = 50, Alpha3 = 51, P = 112,
		Keypad1 = 257, Keypad2 = 258, Keypad3 = 259,
		UpArrow = 273, DownArrow = 274, RightArrow = 275, LeftArrow = 276,
	}

	public static class Time
	{
		private const float frame = 1f / 60;
		private static double realtime;
		private static float levelLoadTime;

		public static float timeScale = 1;
		public static float deltaTime;
		public static float fixedDeltaTime = 0.02f;
		public static float maximumDeltaTime = 1f / 3;
		public static float realtimeSinceStartup => (float)realtime;
		public static float timeSinceLevelLoad => time - levelLoadTime;
		internal static float time;

		/// <summary>
		/// Each frame adds a fixed 1/60 s, so realtimeSinceStartup and deltaTime follow the frame
		/// count, unlike Unity, where they follow the clock.
		/// </summary>
		internal static void BeginFrame()
		{
			realtime += frame;
			deltaTime = Math.Min(frame, maximumDeltaTime) * timeScale;
			time += deltaTime;
		}

		internal static void LevelLoaded() => levelLoadTime = time;

		internal static void Reset()
		{
			realtime = 0; time = 0; levelLoadTime = 0; deltaTime = 0;
			timeScale = 1; fixedDeltaTime = 0.02f; maximumDeltaTime = 1f / 3;
		}
	}

	public static class Application
	{
		public static int targetFrameRate;
		public static int loadedLevel { get; internal set; }
		public static string loadedLevelName { get; internal set; } = string.Empty;
		public static RuntimePlatform platform => Host.platform;
		public static NetworkReachability internetReachability => Host.reachability;

		/// <summary>Takes effect at the end of the frame.</summary>
		public static void LoadLevel(string name) => World.pendingLevel = name;

		/// <summary>
		/// Only prints the address, where Unity opens it.
		/// </summary>
		public static void OpenURL(string url) => Host.Print("open url: " + url);

		public static void Quit()
		{
			Host.quit = true;
			Host.Print("quit");
		}
	}

	public static class Screen
	{
		public static int width => Host.screenWidth;
		public static int height => Host.screenHeight;
		public static float dpi => Host.screenDpi;
	}

	public struct Touch
	{
		internal int id;
		internal Vector2 pos;
		internal TouchPhase touchPhase;

		public int fingerId => id;
		public Vector2 position => pos;
		public TouchPhase phase => touchPhase;
	}

	/// <summary>The device stand-in: the host sets touches, keys, the mouse and the accelerometer.</summary>
	public static class Input
	{
		internal static Touch[] current = new Touch[0];
		internal static readonly HashSet<KeyCode> held = new HashSet<KeyCode>();
		internal static readonly HashSet<KeyCode> down = new HashSet<KeyCode>();
		internal static Vector3 mouse;
		internal static bool mouseButton;

		public static int touchCount => current.Length;
		public static Touch[] touches => current.ToArray();
		public static Touch GetTouch(int index) => current[index];
		public static Vector3 mousePosition => mouse;
		public static Vector3 acceleration { get; internal set; }
		/// <summary>
		/// Only button 0 is ever pressed in this stub, while Unity also reports the other buttons.
		/// </summary>
		public static bool GetMouseButton(int button) => button == 0 && mouseButton;
		public static bool GetKey(KeyCode key) => held.Contains(key);
		public static bool GetKeyDown(KeyCode key) => down.Contains(key);

		/// <summary>
		/// Any other axis name gives 0 here, where Unity reports an error for an axis that is not
		/// set up.
		/// </summary>
		public static float GetAxis(string axisName)
		{
			switch (axisName)
			{
				case "Horizontal Keyboard": return (GetKey(KeyCode.RightArrow) ? 1 : 0) - (GetKey(KeyCode.LeftArrow) ? 1 : 0);
				case "Vertical Keyboard": return (GetKey(KeyCode.UpArrow) ? 1 : 0) - (GetKey(KeyCode.DownArrow) ? 1 : 0);
				default: return 0;
			}
		}

		public static bool GetButton(string buttonName)
		{
			switch (buttonName)
			{
				case "Horizontal Keyboard": return GetKey(KeyCode.RightArrow) || GetKey(KeyCode.LeftArrow);
				case "Vertical Keyboard": return GetKey(KeyCode.UpArrow) || GetKey(KeyCode.DownArrow);
				default: return false;
			}
		}

		internal static void EndFrame() => down.Clear();
	}

	/// <summary>Kept in a file (one "type key = value" line each), read at start and written on every Set.</summary>
	public static class PlayerPrefs
	{
		private static readonly Dictionary<string, object> values = new Dictionary<string, object>();
		private static string file;

		internal static void Open(string path)
		{
			file = path;
			values.Clear();
			if (path == null || !File.Exists(path)) return;
			foreach (var line in File.ReadAllLines(path))
			{
				int space = line.IndexOf(' '), eq = line.IndexOf(" = ", StringComparison.Ordinal);
				if (space < 0 || eq < space) continue;
				string type = line.Substring(0, space), key = line.Substring(space + 1, eq - space - 1), text = line.Substring(eq + 3);
				values[key] = type == "int" ? int.Parse(text, CultureInfo.InvariantCulture)
					: type == "float" ? (object)float.Parse(text, CultureInfo.InvariantCulture)
					: text.Replace("\\n", "\n").Replace("\\\\", "\\");
			}
		}

		private static void Save()
		{
			if (file == null) return;
			File.WriteAllLines(file, values.Select(p => (p.Value is int ? "int" : p.Value is float ? "float" : "string") + " " + p.Key + " = "
				+ (p.Value is string s ? s.Replace("\\", "\\\\").Replace("\n", "\\n") : Convert.ToString(p.Value, CultureInfo.InvariantCulture))));
		}

		public static int GetInt(string key) => values.TryGetValue(key, out var v) && v is int i ? i : 0;
		public static float GetFloat(string key) => values.TryGetValue(key, out var v) && v is float f ? f : 0f;
		public static string GetString(string key) => values.TryGetValue(key, out var v) && v is string s ? s : string.Empty;
		public static void SetInt(string key, int value) { values[key] = value; Save(); }
		public static void SetFloat(string key, float value) { values[key] = value; Save(); }
		public static void SetString(string key, string value) { values[key] = value ?? string.Empty; Save(); }
	}

	public static class Resources
	{
		private static readonly Dictionary<string, Object> loaded = new Dictionary<string, Object>();

		internal static void Clear() => loaded.Clear();

		/// <summary>Text from the resources folder, the host's prefab stand-ins, and blank placeholder textures.</summary>
		public static Object Load(string path, Type systemTypeInstance)
		{
			var key = systemTypeInstance.Name + ":" + path;
			if (loaded.TryGetValue(key, out var found)) return found;
			Object result = null;
			if (systemTypeInstance == typeof(TextAsset))
			{
				foreach (var ext in new[] { ".xml", ".txt" })
				{
					var file = Path.Combine(Host.resourcesFolder, path + ext);
					if (File.Exists(file)) { result = new TextAsset { name = Path.GetFileName(path), content = File.ReadAllText(file) }; break; }
				}
			}
			else if (systemTypeInstance == typeof(GameObject))
			{
				if (Host.prefabs.TryGetValue(path, out var build))
				{
					World.prefabMode = true;
					try { result = build(); }
					finally { World.prefabMode = false; }
					result.name = path.Split('/').Last();
				}
			}
			else if (typeof(Texture).IsAssignableFrom(systemTypeInstance))
				result = new Texture2D(64, 64, TextureFormat.RGB24, false) { name = path };
			if (result != null) loaded[key] = result;
			return result;
		}

		/// <summary>
		/// Does nothing, where Unity frees assets nothing references.
		/// </summary>
		public static void UnloadUnusedAssets() { }
	}

	public static class LayerMask
	{
		public static string LayerToName(int layer) => Host.layers.TryGetValue(layer, out var n) ? n : string.Empty;
	}

	public static class Debug
	{
		public static void Log(object message) => Host.Print(Convert.ToString(message, CultureInfo.InvariantCulture));
	}

	/// <summary>GUI draws nothing; a text field takes the characters the host types.</summary>
	public static class GUI
	{
		internal static string typed = string.Empty;

		public static string TextField(Rect position, string text, int maxLength, string style)
		{
			text += typed;
			typed = string.Empty;
			return text.Length > maxLength ? text.Substring(0, maxLength) : text;
		}

		public static void Label(Rect position, string text) { }
		public static void SetNextControlName(string name) { }
		public static void FocusControl(string name) { }
	}

	/// <summary>The on-screen keyboard: text takes the host's typed characters; Return finishes it.</summary>
	public class iPhoneKeyboard
	{
		internal static iPhoneKeyboard open;

		public static bool hideInput;
		public string text = string.Empty;
		public bool active { get; internal set; }
		public bool done { get; internal set; }

		/// <summary>
		/// Only the text argument is used; the type, autocorrection, multiline, secure, alert and
		/// placeholder arguments are ignored.
		/// </summary>
		public static iPhoneKeyboard Open(string text, iPhoneKeyboardType keyboardType, bool autocorrection, bool multiline, bool secure, bool alert, string textPlaceholder)
		{
			if (open != null) open.active = false;
			open = new iPhoneKeyboard { text = text ?? string.Empty, active = true };
			return open;
		}
	}

	public static class iPhoneSettings
	{
		public static bool screenCanDarken;
	}

	/// <summary>HTTP GET in the background; a coroutine that yields it resumes once it is done.</summary>
	public class WWW : IDisposable
	{
		private static readonly HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(15) };
		private readonly Task task;
		private byte[] data;
		private string failure;
		private Texture2D image;

		public WWW(string url)
		{
			task = Fetch(url);
		}

		private async Task Fetch(string url)
		{
			try
			{
				using var response = await client.GetAsync(url).ConfigureAwait(false);
				data = await response.Content.ReadAsByteArrayAsync().ConfigureAwait(false);
				if (!response.IsSuccessStatusCode) failure = (int)response.StatusCode + " " + response.ReasonPhrase;
			}
			catch (Exception e)
			{
				failure = e.InnerException?.Message ?? e.Message;
				data = new byte[0];
			}
		}

		internal void Wait()
		{
			try { task.Wait(TimeSpan.FromSeconds(20)); }
			catch (AggregateException) { }
		}

		public bool isDone => task.IsCompleted;
		public string error => isDone ? failure : null;
		public byte[] bytes => isDone ? data : new byte[0];
		public string text => isDone ? System.Text.Encoding.UTF8.GetString(data) : string.Empty;

		public Texture2D texture
		{
			get
			{
				if (!isDone || image != null) return image;
				var size = ImageSize.Read(data);
				if (size != null) image = new Texture2D(size.Value.Item1, size.Value.Item2, TextureFormat.RGB24, false);
				return image;
			}
		}

		public static string EscapeURL(string s) => Uri.EscapeDataString(s);

		public void Dispose() { }
	}
}
