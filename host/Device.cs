using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using UnityEngine;

namespace Runner
{
	/// <summary>The phone: runs frames and turns the start program's commands into touches, keys, tilt and typing.</summary>
	public class Device
	{
		private List<string> popups = new List<string>();
		private readonly Action<string> print;

		public Device(Action<string> print) { this.print = print; }

		/// <summary>Runs one command line; false once the game should end.</summary>
		public bool Run(string line)
		{
			var words = line.Trim().Split(' ', 2, StringSplitOptions.RemoveEmptyEntries);
			if (words.Length == 0) return !Host.QuitRequested;
			string rest = words.Length > 1 ? words[1] : string.Empty;
			string[] args = rest.Split(' ', StringSplitOptions.RemoveEmptyEntries);
			switch (words[0])
			{
				case "wait": Wait(Number(args, 0)); break;
				case "tap": Tap(rest); break;
				case "swipe": Swipe(Number(args, 0), Number(args, 1), args.Length > 2 ? args[2] : null); break;
				case "tilt": Host.Acceleration = new Vector3(Number(args, 0), Number(args, 1), 0); Step(); break;
				case "key": Key(rest); break;
				case "type": Host.Type(rest); Step(); break;
				case "away": Host.Pause(true); Step(); Host.Pause(false); Step(); break;
				case "show": Show(); break;
				case "quit": return false;
				default: print("unknown command: " + words[0]); break;
			}
			return !Host.QuitRequested;
		}

		private static float Number(string[] args, int i) =>
			args.Length > i && float.TryParse(args[i], NumberStyles.Float, CultureInfo.InvariantCulture, out var v) ? v : 0;

		public void Step()
		{
			Host.Frame();
			var now = OpenPopups();
			foreach (var p in popups.Except(now)) print("popup closed: " + p);
			foreach (var p in now.Except(popups)) print("popup opened: " + p);
			popups = now;
		}

		public void Wait(float seconds)
		{
			for (int i = 0; i < Math.Round(seconds * 60) && !Host.QuitRequested; i++) Step();
		}

		private static List<string> OpenPopups() =>
			Host.Objects.Where(o => o.active && o.tag == "Popup" && o.transform.parent == null).Select(o => o.name.Replace("(Clone)", "")).ToList();

		/// <summary>Where on screen the named object's collider is seen, by the highest camera that sees it.</summary>
		public Vector3? Find(string name)
		{
			foreach (var go in Host.Objects)
			{
				if (!go.active || !(Path(go) + "/").EndsWith("/" + name + "/")) continue;
				var collider = go.GetComponent<Collider>();
				if (collider == null || !collider.enabled) continue;
				var cam = Host.CameraSeeing(collider.bounds.center);
				if (cam != null) return cam.WorldToScreenPoint(collider.bounds.center);
			}
			return null;
		}

		private static string Path(GameObject go) => go.transform.parent == null ? go.name : Path(go.transform.parent.gameObject) + "/" + go.name;

		/// <summary>Touches the named object where it is seen, or the screen point "X Y" in pixels.</summary>
		public bool Tap(string name)
		{
			var xy = name.Split(' ');
			var at = xy.Length == 2 && float.TryParse(xy[0], NumberStyles.Float, CultureInfo.InvariantCulture, out var x)
				&& float.TryParse(xy[1], NumberStyles.Float, CultureInfo.InvariantCulture, out var y) ? new Vector3(x, y, 0) : Find(name);
			if (at == null)
			{
				print("nothing to tap: " + name);
				return false;
			}
			var point = new Vector2(at.Value.x, at.Value.y);
			Host.Touches(Host.MakeTouch(0, point, TouchPhase.Began));
			Step();
			Host.Touches(Host.MakeTouch(0, point, TouchPhase.Ended));
			Step();
			Host.Touches();
			Step();
			return true;
		}

		/// <summary>Drags one finger by dx, dy pixels over a few frames, from the screen's middle or from the named object.</summary>
		public void Swipe(float dx, float dy, string from = null)
		{
			var at = from == null ? new Vector3(UnityEngine.Screen.width / 2f, UnityEngine.Screen.height / 2f, 0) : Find(from);
			if (at == null)
			{
				print("nothing to swipe: " + from);
				return;
			}
			const int steps = 6;
			var start = new Vector2(at.Value.x, at.Value.y);
			for (int i = 0; i <= steps; i++)
			{
				var p = new Vector2(start.x + dx * i / steps, start.y + dy * i / steps);
				Host.Touches(Host.MakeTouch(0, p, i == 0 ? TouchPhase.Began : TouchPhase.Moved));
				Step();
			}
			Host.Touches(Host.MakeTouch(0, new Vector2(start.x + dx, start.y + dy), TouchPhase.Ended));
			Step();
			Host.Touches();
			Step();
		}

		public void Key(string name)
		{
			if (!Enum.TryParse<KeyCode>(name.Trim(), true, out var key))
			{
				print("unknown key: " + name);
				return;
			}
			Host.Key(key, true);
			Step();
			Host.Key(key, false);
		}

		/// <summary>Prints the scene, the open popups, the visible texts (a line of sibling texts, such as the news ticker's words,
		/// when one of them is in view) and what a tap can reach.</summary>
		public void Show()
		{
			print("scene: " + Application.loadedLevelName);
			print("popups: " + string.Join(", ", OpenPopups()));
			foreach (var group in Host.Objects.Select(o => o.GetComponent<TextMesh>())
				.Where(t => t != null && t.text.Length > 0 && t.gameObject.active && t.GetComponent<Renderer>().enabled)
				.GroupBy(t => t.transform.parent).Where(g => g.Any(t => Host.IsVisible(t.GetComponent<Renderer>()))))
				print("text: " + string.Join(" ", group.Select(t => t.text.Replace("\n", " / "))));
			var taps = new List<string>();
			foreach (var go in Host.Objects)
			{
				var collider = go.GetComponent<Collider>();
				if (!go.active || collider == null || !collider.enabled || collider.isTrigger) continue;
				var cam = Host.CameraSeeing(collider.bounds.center);
				if (cam == null || !cam.orthographic) continue;
				var at = cam.WorldToScreenPoint(collider.bounds.center);
				foreach (var c in Camera.allCameras.OrderByDescending(c => c.depth))
					if (Physics.Raycast(c.ScreenPointToRay(at), out var hit))
					{
						if (hit.collider == collider && !taps.Contains(go.name)) taps.Add(go.name);
						break;
					}
			}
			print("taps: " + string.Join(", ", taps));
		}
	}
}
