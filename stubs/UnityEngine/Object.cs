// Stand-in of the Unity 3 engine: objects, game objects, components, transforms and messages.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public enum SendMessageOptions { RequireReceiver, DontRequireReceiver }

	public class Object
	{
		[NonSerialized] internal bool destroyed;
		[NonSerialized] private string objectName = string.Empty;

		public virtual string name { get => objectName; set => objectName = value; }

		internal static bool IsNull(Object o) => (object)o == null || o.destroyed;

		public static bool operator ==(Object x, Object y)
		{
			bool xn = IsNull(x), yn = IsNull(y);
			if (xn || yn) return xn && yn;
			return ReferenceEquals(x, y);
		}

		public static bool operator !=(Object x, Object y) => !(x == y);

		public static implicit operator bool(Object exists) => !IsNull(exists);

		/// <summary>
		/// This is plain reference equality, so a destroyed object's Equals(null) is false here,
		/// while Unity's Equals treats a destroyed object as equal to null, just as == does.
		/// </summary>
		public override bool Equals(object other) => base.Equals(other);
		public override int GetHashCode() => base.GetHashCode();

		/// <summary>Clones a game object (or a component's object) with its children and components.</summary>
		public static Object Instantiate(Object original)
		{
			var go = original as GameObject ?? ((Component)original).gameObject;
			var clone = Cloner.Clone(go, World.prefabMode);
			if (original is Component c) return clone.GetComponents()[go.GetComponents().IndexOf(c)];
			return clone;
		}

		/// <summary>Takes effect at the end of the frame.</summary>
		public static void Destroy(Object obj)
		{
			if (!IsNull(obj)) World.pendingDestroy.Add(obj);
		}

		public static void DontDestroyOnLoad(Object target)
		{
			var go = target as GameObject ?? (target as Component)?.gameObject;
			if (go == null) return;
			while (go.transform.parent != null) go = go.transform.parent.gameObject;
			go.kept = true;
		}
	}

	public class GameObject : Object
	{
		[NonSerialized] internal readonly List<Component> components = new List<Component>();
		[NonSerialized] internal bool inScene;
		[NonSerialized] internal bool kept;
		[NonSerialized] private bool isActive = true;
		[NonSerialized] private string objectTag = "Untagged";
		[NonSerialized] private int objectLayer;

		public GameObject(string name) : this(name, !World.prefabMode) { }

		internal GameObject(string name, bool inScene)
		{
			this.name = name;
			this.inScene = inScene;
			components.Add(new Transform { owner = this });
			if (inScene) World.objects.Add(this);
		}

		internal List<Component> GetComponents() => components;

		public GameObject gameObject => this;
		public Transform transform => (Transform)components[0];
		/// <summary>
		/// Any string is stored, unlike Unity, which throws for a tag not defined in the tag
		/// manager.
		/// </summary>
		public string tag { get => objectTag; set => objectTag = value; }
		public int layer { get => objectLayer; set => objectLayer = value; }

		public Renderer renderer => GetComponent<Renderer>();
		public Collider collider => GetComponent<Collider>();
		public AudioSource audio => GetComponent<AudioSource>();
		public Animation animation => GetComponent<Animation>();

		public bool active
		{
			get => isActive;
			set
			{
				if (isActive == value) return;
				isActive = value;
				foreach (var c in components.ToArray())
					if (c is MonoBehaviour mb)
					{
						if (value) World.Wake(mb);
						else if (mb.enabled && mb.awoken) World.Send(mb, "OnDisable");
					}
				if (!value) World.StopCoroutines(this);
			}
		}

		public void SetActiveRecursively(bool state)
		{
			active = state;
			foreach (var child in transform.children.ToArray()) child.gameObject.SetActiveRecursively(state);
		}

		public Component AddComponent(Type componentType)
		{
			var c = (Component)Activator.CreateInstance(componentType, true);
			Attach(c);
			if (c is MonoBehaviour mb && inScene && !World.building) World.Wake(mb);
			return c;
		}

		public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

		internal void Attach(Component c)
		{
			c.owner = this;
			components.Add(c);
			if (inScene) World.Register(c);
		}

		public Component GetComponent(Type type)
		{
			foreach (var c in components)
				if (!c.destroyed && type.IsInstanceOfType(c)) return c;
			return null;
		}

		public T GetComponent<T>() where T : Component => (T)GetComponent(typeof(T));

		public Component[] GetComponentsInChildren(Type type)
		{
			var found = new List<Component>();
			Collect(type, found);
			var result = (Component[])System.Array.CreateInstance(type, found.Count);
			found.CopyTo(result);
			return result;
		}

		public T[] GetComponentsInChildren<T>() where T : Component => (T[])GetComponentsInChildren(typeof(T));

		private void Collect(Type type, List<Component> found)
		{
			if (isActive)
				foreach (var c in components)
					if (!c.destroyed && type.IsInstanceOfType(c)) found.Add(c);
			foreach (var child in transform.children) child.gameObject.Collect(type, found);
		}

		/// <summary>
		/// The options argument is ignored, so a message no script receives passes silently even
		/// with RequireReceiver, where Unity logs an error.
		/// </summary>
		public void SendMessage(string methodName, SendMessageOptions options) => Messages.Send(this, methodName, null, false);

		/// <summary>
		/// The options argument is ignored here too, so a missing receiver is never reported.
		/// </summary>
		public void SendMessage(string methodName, object value, SendMessageOptions options) => Messages.Send(this, methodName, value, true);

		/// <summary>
		/// The options argument is ignored, as with SendMessage, whereas Unity logs an error for
		/// RequireReceiver when nothing receives the message.
		/// </summary>
		public void BroadcastMessage(string methodName, SendMessageOptions options)
		{
			if (!isActive) return;
			Messages.Send(this, methodName, null, false);
			foreach (var child in transform.children.ToArray()) child.gameObject.BroadcastMessage(methodName, options);
		}

		/// <summary>
		/// Only an exact object name matches, while Unity also accepts a path containing '/' to
		/// reach a child through the hierarchy.
		/// </summary>
		public static GameObject Find(string name) => World.objects.FirstOrDefault(o => o.isActive && !o.destroyed && o.name == name);

		/// <summary>
		/// An unknown tag gives null here, unlike Unity, which throws for a tag not defined in the
		/// tag manager.
		/// </summary>
		public static GameObject FindWithTag(string tag) => World.objects.FirstOrDefault(o => o.isActive && !o.destroyed && o.objectTag == tag);

		public static GameObject[] FindGameObjectsWithTag(string tag) => World.objects.Where(o => o.isActive && !o.destroyed && o.objectTag == tag).ToArray();
	}

	public class Component : Object
	{
		[NonSerialized] internal GameObject owner;

		public GameObject gameObject => owner;
		public Transform transform => owner.transform;
		public override string name { get => owner.name; set => owner.name = value; }
		public string tag { get => owner.tag; set => owner.tag = value; }

		public Renderer renderer => owner.renderer;
		public Collider collider => owner.collider;
		public Rigidbody rigidbody => owner.GetComponent<Rigidbody>();

		public Component GetComponent(Type type) => owner.GetComponent(type);
		public T GetComponent<T>() where T : Component => owner.GetComponent<T>();

		public Component GetComponentInChildren(Type t)
		{
			var all = owner.GetComponentsInChildren(t);
			return all.Length > 0 ? all[0] : null;
		}
	}

	public class Behaviour : Component
	{
		[SerializeField] private bool isEnabled = true;

		public bool enabled
		{
			get => isEnabled;
			set
			{
				if (isEnabled == value) return;
				isEnabled = value;
				if (this is MonoBehaviour mb && mb.awoken && owner.active && !destroyed)
					World.Send(mb, value ? "OnEnable" : "OnDisable");
			}
		}
	}

	/// <summary>Marks a private field that Instantiate copies (only the engine stand-in uses it).</summary>
	[AttributeUsage(AttributeTargets.Field)]
	internal sealed class SerializeFieldAttribute : Attribute { }

	public sealed class Coroutine
	{
		internal bool finished;
	}

	public class MonoBehaviour : Behaviour
	{
		[NonSerialized] internal bool awoken;
		[NonSerialized] internal bool started;

		public Coroutine StartCoroutine(IEnumerator routine) => World.StartCoroutine(this, routine);

		public Coroutine StartCoroutine_Auto(IEnumerator routine) => World.StartCoroutine(this, routine);
	}

	public sealed class WaitForSeconds
	{
		internal readonly float seconds;

		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}

	public class Transform : Component, IEnumerable
	{
		[NonSerialized] internal Transform parentTransform;
		[NonSerialized] internal readonly List<Transform> children = new List<Transform>();
		internal Vector3 localPos;
		internal Vector3 localEuler;
		internal Vector3 scale = new Vector3(1, 1, 1);

		public Transform parent
		{
			get => parentTransform;
			set
			{
				var pos = position;
				var rot = WorldRotation;
				var lossy = LossyScale;
				SetParentRaw(value);
				position = pos;
				localEuler = ((parentTransform?.WorldRotation.Inverse ?? Rotation.identity) * rot).eulerAngles;
				var ps = parentTransform?.LossyScale ?? new Vector3(1, 1, 1);
				scale = new Vector3(Div(lossy.x, ps.x), Div(lossy.y, ps.y), Div(lossy.z, ps.z));
			}
		}

		private static float Div(float a, float b) => b == 0 ? a : a / b;

		internal void SetParentRaw(Transform value)
		{
			parentTransform?.children.Remove(this);
			parentTransform = value;
			value?.children.Add(this);
		}

		public Vector3 localPosition { get => localPos; set => localPos = value; }
		public Vector3 localEulerAngles { get => localEuler; set => localEuler = value; }
		public Vector3 localScale { get => scale; set => scale = value; }

		internal Rotation WorldRotation => (parentTransform?.WorldRotation ?? Rotation.identity) * Rotation.Euler(localEuler);

		internal Vector3 LossyScale => parentTransform == null ? scale : Vector3.Scale(parentTransform.LossyScale, scale);

		public Vector3 position
		{
			get => parentTransform == null ? localPos : parentTransform.TransformPoint(localPos);
			set => localPos = parentTransform == null ? value : parentTransform.InverseTransformPoint(value);
		}

		public Vector3 eulerAngles
		{
			get => WorldRotation.eulerAngles;
			set => localEuler = ((parentTransform?.WorldRotation.Inverse ?? Rotation.identity) * Rotation.Euler(value)).eulerAngles;
		}

		internal Vector3 TransformPoint(Vector3 p)
		{
			var local = localPos + Rotation.Euler(localEuler) * Vector3.Scale(scale, p);
			return parentTransform == null ? local : parentTransform.TransformPoint(local);
		}

		internal Vector3 InverseTransformPoint(Vector3 world)
		{
			var p = parentTransform == null ? world : parentTransform.InverseTransformPoint(world);
			var r = Rotation.Euler(localEuler).Inverse * (p - localPos);
			return new Vector3(Div(r.x, scale.x), Div(r.y, scale.y), Div(r.z, scale.z));
		}

		internal Vector3 TransformDirection(Vector3 d) => WorldRotation * d;

		public void Translate(Vector3 translation) => position = position + TransformDirection(translation);

		public Transform Find(string name)
		{
			var t = this;
			foreach (var part in name.Split('/'))
			{
				t = t.children.FirstOrDefault(c => !c.destroyed && c.name == part);
				if (t == null) return null;
			}
			return t;
		}

		public IEnumerator GetEnumerator() => children.Where(c => !c.destroyed).ToList().GetEnumerator();
	}

	/// <summary>Finds and calls script messages by reflection, public or not.</summary>
	internal static class Messages
	{
		private static readonly Dictionary<(Type, string), MethodInfo[]> cache = new Dictionary<(Type, string), MethodInfo[]>();

		internal static MethodInfo[] Find(Type type, string name)
		{
			if (cache.TryGetValue((type, name), out var found)) return found;
			var list = new List<MethodInfo>();
			for (var t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
				foreach (var m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					if (m.Name == name && m.GetParameters().Length <= 1 && !m.IsGenericMethodDefinition && !list.Any(o => o.GetBaseDefinition() == m.GetBaseDefinition()))
						list.Add(m);
			return cache[(type, name)] = list.ToArray();
		}

		/// <summary>Calls the method on the behaviour; an IEnumerator result starts as a coroutine.</summary>
		internal static bool Call(MonoBehaviour mb, string name, object value, bool hasValue)
		{
			var methods = Find(mb.GetType(), name);
			if (methods.Length == 0) return false;
			MethodInfo pick = null;
			foreach (var m in methods)
			{
				var ps = m.GetParameters();
				if (hasValue && ps.Length == 1 && (value == null || ps[0].ParameterType.IsInstanceOfType(value))) { pick = m; break; }
				if (!hasValue && ps.Length == 0) { pick = m; break; }
			}
			pick ??= methods.FirstOrDefault(m => m.GetParameters().Length == 0) ?? methods[0];
			var args = pick.GetParameters().Length == 0 ? null : new[] { hasValue ? value : null };
			try
			{
				var result = pick.Invoke(mb, args);
				if (result is IEnumerator routine) World.StartCoroutine(mb, routine);
			}
			catch (TargetInvocationException e)
			{
				Host.Error(mb.GetType().Name + "." + name, e.InnerException ?? e);
			}
			return true;
		}

		internal static void Send(GameObject go, string name, object value, bool hasValue)
		{
			foreach (var c in go.GetComponents().ToArray())
				if (c is MonoBehaviour mb && !mb.destroyed) Call(mb, name, value, hasValue);
		}
	}
}
