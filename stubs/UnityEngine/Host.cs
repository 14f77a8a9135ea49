// Stand-in of the Unity 3 engine: what the Unity player gives the start program (scenes, prefabs, settings, the device, frames).
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public static class Host
	{
		internal static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
		internal static readonly List<string> sceneOrder = new List<string>();
		internal static readonly Dictionary<string, Func<GameObject>> prefabs = new Dictionary<string, Func<GameObject>>();
		internal static readonly Dictionary<int, string> layers = new Dictionary<int, string>();
		internal static string resourcesFolder = "Resources";
		internal static int screenWidth = 640, screenHeight = 960;
		internal static float screenDpi = 326;
		internal static RuntimePlatform platform = RuntimePlatform.Android;
		internal static NetworkReachability reachability = NetworkReachability.ReachableViaLocalAreaNetwork;
		internal static bool quit;
		internal static bool started;

		/// <summary>Where printed events go (standard output by default).</summary>
		public static Action<string> Output = Console.WriteLine;

		internal static void Print(string line) => Output(line);

		internal static void Error(string where, Exception e) => Print("error: " + where + ": " + e.GetType().Name + ": " + e.Message + " " + e.StackTrace?.Split('\n').FirstOrDefault()?.Trim());

		/// <summary>Scenes take build indices in the order they are registered.</summary>
		public static void RegisterScene(string name, Action build)
		{
			if (!scenes.ContainsKey(name)) sceneOrder.Add(name);
			scenes[name] = build;
		}

		/// <summary>A prefab stand-in for Resources.Load; built once, kept out of the scene, never woken.</summary>
		public static void RegisterPrefab(string path, Func<GameObject> build) => prefabs[path] = build;

		/// <summary>Builds an unregistered prefab (a scene's prefab field).</summary>
		public static GameObject MakePrefab(Func<GameObject> build)
		{
			bool was = World.prefabMode;
			World.prefabMode = true;
			try { return build(); }
			finally { World.prefabMode = was; }
		}

		public static void DefineLayer(int layer, string name) => layers[layer] = name;

		public static void AddClip(Animation animation, string name, float length)
		{
			animation.states[name] = new AnimationState { clip = new AnimationClip { clipLength = length } };
			animation.defaultClip ??= name;
		}

		public static string ResourcesFolder { get => resourcesFolder; set { resourcesFolder = value; Resources.Clear(); } }
		public static string PlayerPrefsFile { set => PlayerPrefs.Open(value); }
		public static RuntimePlatform Platform { get => platform; set => platform = value; }
		public static NetworkReachability Reachability { get => reachability; set => reachability = value; }
		public static bool QuitRequested => quit;

		public static void SetScreen(int width, int height, float dpi)
		{
			screenWidth = width;
			screenHeight = height;
			screenDpi = dpi;
		}

		/// <summary>Every object in the scene, in creation order.</summary>
		public static IEnumerable<GameObject> Objects => World.objects.Where(o => !o.destroyed).ToList();

		public static bool IsVisible(Renderer r) => r.enabled && r.gameObject.active && Camera.allCameras.Any(c => c.Sees(r.bounds.center));

		/// <summary>The highest camera in whose view the point lies, or null.</summary>
		public static Camera CameraSeeing(Vector3 world) => Camera.allCameras.OrderByDescending(c => c.depth).FirstOrDefault(c => c.Sees(world));

		/// <summary>Loads the first scene at once.</summary>
		public static void Start(string scene) => World.LoadLevelNow(scene);

		public static void Frame() => World.Frame();

		/// <summary>The program ends: OnApplicationQuit goes to every behaviour, as Unity's player sends it.</summary>
		public static void Quit() => SendAll("OnApplicationQuit");

		/// <summary>The app goes to the background (true) or comes back (false): OnApplicationPause goes to every behaviour.</summary>
		public static void Pause(bool paused) => SendAll("OnApplicationPause", paused, true);

		private static void SendAll(string message, object arg = null, bool hasArg = false)
		{
			foreach (var mb in World.behaviours.ToArray())
				if (!mb.destroyed && mb.gameObject.active) World.Send(mb, message, arg, hasArg);
		}

		public static void Touches(params Touch[] touches) => Input.current = touches;

		public static Touch MakeTouch(int fingerId, Vector2 position, TouchPhase phase) => new Touch { id = fingerId, pos = position, touchPhase = phase };

		/// <summary>Holds or releases a key; a press shows in GetKeyDown for the frame that follows.</summary>
		public static void Key(KeyCode key, bool pressed)
		{
			if (pressed && Input.held.Add(key)) Input.down.Add(key);
			if (!pressed) Input.held.Remove(key);
			if (pressed && key == KeyCode.Return && iPhoneKeyboard.open != null && iPhoneKeyboard.open.active)
			{
				iPhoneKeyboard.open.done = true;
				iPhoneKeyboard.open.active = false;
			}
		}

		public static Vector3 Acceleration { set => Input.acceleration = value; }

		/// <summary>Keyboard characters: to the open on-screen keyboard and to the next GUI text field.</summary>
		public static void Type(string text)
		{
			if (iPhoneKeyboard.open != null && iPhoneKeyboard.open.active) iPhoneKeyboard.open.text += text;
			GUI.typed += text;
		}

		/// <summary>Destroys everything and forgets every stand-in and setting, for a fresh start in the same process.</summary>
		public static void Reset()
		{
			foreach (var o in World.objects.ToList()) World.DestroyNow(o);
			World.objects.Clear();
			World.behaviours.Clear();
			World.animations.Clear();
			World.routines.Clear();
			World.pendingDestroy.Clear();
			World.pendingLevel = null;
			World.building = World.prefabMode = false;
			scenes.Clear();
			sceneOrder.Clear();
			prefabs.Clear();
			layers.Clear();
			Resources.Clear();
			Physics.Reset();
			Time.Reset();
			Input.current = new Touch[0];
			Input.held.Clear();
			Input.down.Clear();
			iPhoneKeyboard.open = null;
			GUI.typed = string.Empty;
			Random.generator = new System.Random(1);
			PlayerPrefs.Open(null);
			quit = started = false;
			platform = RuntimePlatform.Android;
			reachability = NetworkReachability.ReachableViaLocalAreaNetwork;
			screenWidth = 640; screenHeight = 960; screenDpi = 326;
		}
	}
}
