// Stand-in of the Unity 3 engine: the player loop (frames, lifecycle messages, coroutines, level loads) and cloning.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	/// <summary>
	/// Runs each frame in Unity's order: fixed steps with FixedUpdate and physics, then Start,
	/// Update, coroutines, animations, LateUpdate and OnGUI, and then destruction, a sweep and any
	/// pending level load; Cloner copies hierarchies for Instantiate.
	/// </summary>
	internal static class World
	{
		internal static readonly List<GameObject> objects = new List<GameObject>();
		internal static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
		internal static readonly List<Animation> animations = new List<Animation>();
		internal static readonly List<Object> pendingDestroy = new List<Object>();
		internal static readonly List<Routine> routines = new List<Routine>();
		internal static bool building;
		internal static bool prefabMode;
		internal static string pendingLevel;
		private static float fixedAccumulator;
		private static int frame;

		internal static void Register(Component c)
		{
			if (c is MonoBehaviour mb) behaviours.Add(mb);
			if (c is Animation a) animations.Add(a);
		}

		/// <summary>Awake (once), then OnEnable when enabled, for a behaviour on an active object.</summary>
		internal static void Wake(MonoBehaviour mb)
		{
			if (mb.destroyed || !mb.gameObject.active) return;
			if (!mb.awoken)
			{
				mb.awoken = true;
				Send(mb, "Awake");
			}
			if (mb.enabled && !mb.destroyed) Send(mb, "OnEnable");
		}

		internal static void WakeAll(IEnumerable<GameObject> gos)
		{
			foreach (var go in gos.ToList())
				foreach (var c in go.GetComponents().ToArray())
					if (c is MonoBehaviour mb && !mb.awoken) Wake(mb);
		}

		internal static void Send(MonoBehaviour mb, string message, object arg = null, bool hasArg = false) => Messages.Call(mb, message, arg, hasArg);

		private static bool Runs(MonoBehaviour mb) => !mb.destroyed && mb.awoken && mb.enabled && mb.gameObject.active;

		private static void Broadcast(string message, bool startedOnly = true)
		{
			foreach (var mb in behaviours.ToArray())
				if (Runs(mb) && (mb.started || !startedOnly) && Messages.Find(mb.GetType(), message).Length > 0)
					Send(mb, message);
		}

		internal static void Frame()
		{
			frame++;
			Time.BeginFrame();
			if (Time.timeScale > 0)
			{
				fixedAccumulator += Time.deltaTime;
				float frameDelta = Time.deltaTime;
				while (fixedAccumulator >= Time.fixedDeltaTime)
				{
					fixedAccumulator -= Time.fixedDeltaTime;
					Time.deltaTime = Time.fixedDeltaTime;
					Broadcast("FixedUpdate");
					Physics.Step(Time.fixedDeltaTime);
				}
				Time.deltaTime = frameDelta;
			}
			foreach (var mb in behaviours.ToArray())
				if (Runs(mb) && !mb.started)
				{
					mb.started = true;
					if (Messages.Find(mb.GetType(), "Start").Length > 0) Send(mb, "Start");
				}
			Broadcast("Update");
			StepCoroutines();
			foreach (var a in animations.ToArray())
				if (!a.destroyed && a.gameObject.active) a.Tick(Time.deltaTime);
			Broadcast("LateUpdate");
			Broadcast("OnGUI");
			EndFrame();
			Input.EndFrame();
		}

		private static void EndFrame()
		{
			while (pendingDestroy.Count > 0)
			{
				var list = pendingDestroy.ToArray();
				pendingDestroy.Clear();
				foreach (var o in list) DestroyNow(o);
			}
			Sweep();
			if (pendingLevel != null)
			{
				var level = pendingLevel;
				pendingLevel = null;
				LoadLevelNow(level);
			}
		}

		internal static void DestroyNow(Object o)
		{
			if (o.destroyed) return;
			if (o is GameObject go)
			{
				foreach (var child in go.transform.children.ToArray()) DestroyNow(child.gameObject);
				foreach (var c in go.GetComponents().ToArray()) DestroyComponent(c);
				go.destroyed = true;
				go.transform.parentTransform?.children.Remove(go.transform);
				StopCoroutines(go);
			}
			else if (o is Component c)
			{
				DestroyComponent(c);
				c.gameObject.GetComponents().Remove(c);
			}
			else o.destroyed = true;
		}

		private static void DestroyComponent(Component c)
		{
			if (c.destroyed) return;
			if (c is MonoBehaviour mb && mb.awoken && mb.enabled && mb.gameObject.active)
			{
				Send(mb, "OnDisable");
				Send(mb, "OnDestroy");
			}
			c.destroyed = true;
		}

		private static void Sweep()
		{
			objects.RemoveAll(o => o.destroyed);
			behaviours.RemoveAll(b => b.destroyed);
			animations.RemoveAll(a => a.destroyed);
			routines.RemoveAll(r => r.done);
		}

		internal static void LoadLevelNow(string level)
		{
			if (!Host.scenes.ContainsKey(level))
			{
				Host.Print("error: Level '" + level + "' (-1) couldn't be loaded because it has not been added to the build settings.");
				return;
			}
			foreach (var root in objects.Where(o => o.transform.parent == null && !o.kept).ToList()) DestroyNow(root);
			Sweep();
			Application.loadedLevelName = level;
			Application.loadedLevel = Host.sceneOrder.IndexOf(level);
			Time.LevelLoaded();
			var before = new HashSet<GameObject>(objects);
			building = true;
			try { Host.scenes[level](); }
			finally { building = false; }
			Host.Print("scene: " + level);
			WakeAll(objects.Where(o => !before.Contains(o)));
			if (Host.started)
				foreach (var mb in behaviours.ToArray())
					if (Runs(mb)) Send(mb, "OnLevelWasLoaded", Application.loadedLevel, true);
			Host.started = true;
		}

		internal sealed class Routine
		{
			internal MonoBehaviour owner;
			internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
			internal Coroutine handle = new Coroutine();
			internal float resumeAt;
			internal WWW www;
			internal Coroutine waitFor;
			internal bool done;
			internal int advancedIn;
		}

		internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
		{
			var r = new Routine { owner = owner };
			r.stack.Push(routine);
			Advance(r);
			if (!r.done) routines.Add(r);
			return r.handle;
		}

		internal static void StopCoroutines(GameObject go)
		{
			foreach (var r in routines.Where(r => !r.done && r.owner.gameObject == go).ToList()) Finish(r);
		}

		private static void Finish(Routine r)
		{
			r.done = true;
			r.handle.finished = true;
			while (r.stack.Count > 0)
			{
				try { (r.stack.Pop() as IDisposable)?.Dispose(); }
				catch (Exception e) { Host.Error("coroutine", e); }
			}
		}

		private static void StepCoroutines()
		{
			foreach (var r in routines.ToArray())
			{
				if (r.done || r.advancedIn == frame) continue;
				if (r.owner.destroyed || !r.owner.gameObject.active) { Finish(r); continue; }
				// A yielded WWW is waited on here, blocking the whole frame for up to 20 s, where
				// Unity checks it once each frame and lets the frame go on.
				if (r.www != null) { r.www.Wait(); r.www = null; }
				else if (r.waitFor != null) { if (!r.waitFor.finished) continue; r.waitFor = null; }
				else if (Time.time < r.resumeAt) continue;
				Advance(r);
			}
		}

		/// <summary>Runs the routine to its next yield, which it waits for from the next frame on; a yielded IEnumerator runs to its end first.</summary>
		private static void Advance(Routine r)
		{
			r.advancedIn = frame;
			while (r.stack.Count > 0)
			{
				var top = r.stack.Peek();
				bool more;
				try { more = top.MoveNext(); }
				catch (Exception e)
				{
					Host.Error(r.owner.GetType().Name + " coroutine", e);
					Finish(r);
					return;
				}
				if (!more)
				{
					(r.stack.Pop() as IDisposable)?.Dispose();
					continue;
				}
				switch (top.Current)
				{
					case IEnumerator nested:
						r.stack.Push(nested);
						continue;
					case WaitForSeconds wait:
						r.resumeAt = Time.time + wait.seconds;
						return;
					case WWW www:
						r.www = www;
						return;
					case Coroutine other:
						r.waitFor = other;
						return;
					default:
						r.resumeAt = 0;
						return;
				}
			}
			r.done = true;
			r.handle.finished = true;
		}
	}

	/// <summary>Instantiate: clones a hierarchy, copies the serialized fields and points references inside it at the clones.</summary>
	internal static class Cloner
	{
		internal static GameObject Clone(GameObject source, bool asPrefab)
		{
			var map = new Dictionary<Object, Object>();
			var pairs = new List<(Component, Component)>();
			var root = CloneTree(source, null, asPrefab, map, pairs);
			root.name = source.name + "(Clone)";
			foreach (var (from, to) in pairs) CopyFields(from, to, map);
			if (!asPrefab)
			{
				var all = new List<GameObject>();
				Collect(root, all);
				foreach (var go in all) foreach (var c in go.GetComponents()) World.Register(c);
				if (!World.building) World.WakeAll(all);
			}
			return root;
		}

		private static void Collect(GameObject go, List<GameObject> all)
		{
			all.Add(go);
			foreach (var child in go.transform.children) Collect(child.gameObject, all);
		}

		private static GameObject CloneTree(GameObject src, Transform parent, bool asPrefab, Dictionary<Object, Object> map, List<(Component, Component)> pairs)
		{
			var go = new GameObject(src.name, !asPrefab) { tag = src.tag, layer = src.layer };
			go.active = src.active;
			map[src] = go;
			var t = go.transform;
			t.SetParentRaw(parent);
			map[src.transform] = t;
			pairs.Add((src.transform, t));
			foreach (var c in src.GetComponents().Skip(1))
			{
				if (c.destroyed) continue;
				var copy = (Component)Activator.CreateInstance(c.GetType(), true);
				copy.owner = go;
				go.GetComponents().Add(copy);
				map[c] = copy;
				pairs.Add((c, copy));
			}
			foreach (var child in src.transform.children.ToArray())
				if (!child.destroyed) CloneTree(child.gameObject, t, asPrefab, map, pairs);
			return go;
		}

		private static void CopyFields(Component from, Component to, Dictionary<Object, Object> map)
		{
			for (var type = from.GetType(); type != typeof(Object); type = type.BaseType)
			{
				bool engine = type.Assembly == typeof(Object).Assembly;
				foreach (var f in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (f.IsNotSerialized || f.IsInitOnly) continue;
					if (!engine && !f.IsPublic && f.GetCustomAttribute<SerializeFieldAttribute>() == null) continue;
					f.SetValue(to, CopyValue(f.GetValue(from), map));
				}
			}
		}

		internal static object CopyValue(object v, Dictionary<Object, Object> map)
		{
			switch (v)
			{
				case null: return null;
				case Material m: return m.Copy();
				case GameObject _:
				case Component _:
					return map.TryGetValue((Object)v, out var mapped) ? mapped : v;
				case Object _:
				case string _:
					return v;
				case System.Array a:
					var copy = System.Array.CreateInstance(a.GetType().GetElementType(), a.Length);
					for (int i = 0; i < a.Length; i++) copy.SetValue(CopyValue(a.GetValue(i), map), i);
					return copy;
				case IDictionary d:
					// Dictionaries are copied entry by entry here, where Unity does not serialize
					// dictionary fields, so its clones get no entries from the source.
					var dict = (IDictionary)Activator.CreateInstance(v.GetType());
					foreach (DictionaryEntry e in d) dict[e.Key] = CopyValue(e.Value, map);
					return dict;
				case IList l when v.GetType().IsGenericType:
					var list = (IList)Activator.CreateInstance(v.GetType());
					foreach (var item in l) list.Add(CopyValue(item, map));
					return list;
			}
			var type = v.GetType();
			// Objects of non-serializable classes are shared with the clone here; Unity does not
			// serialize them and leaves the clone's field as its constructor set it.
			if (type.IsValueType || !type.IsSerializable || typeof(Delegate).IsAssignableFrom(type)) return v;
			var clone = typeof(object).GetMethod("MemberwiseClone", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(v, null);
			for (var t = type; t != null; t = t.BaseType)
				foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					if (!f.IsInitOnly) f.SetValue(clone, CopyValue(f.GetValue(v), map));
			return clone;
		}
	}
}
