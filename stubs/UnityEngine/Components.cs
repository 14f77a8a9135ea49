// Stand-in of the Unity 3 engine: renderers, colliders, cameras, sound and animation (no device draws or plays).
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public enum TextureFormat { RGB24 = 3 }
	public enum CollisionDetectionMode { Discrete }
	[Flags] public enum RigidbodyConstraints { None = 0, FreezePositionY = 4, FreezeRotation = 112 }
	public enum RigidbodyInterpolation { None }
	public enum ParticleSystemSimulationSpace { Local, World }

	public class Texture : Object
	{
		internal int w, h;

		public int width => w;
		public int height => h;
	}

	public class Texture2D : Texture
	{
		/// <summary>
		/// The format and mipmap arguments are ignored and no pixel storage is made in this stub,
		/// unlike Unity, whose Texture2D allocates pixels in the given format.
		/// </summary>
		public Texture2D(int width, int height, TextureFormat format, bool mipmap) { w = width; h = height; }

		/// <summary>Reads the size from the PNG or JPEG header; no pixels are decoded.</summary>
		public bool LoadImage(byte[] data)
		{
			var size = ImageSize.Read(data);
			if (size == null) return false;
			(w, h) = size.Value;
			return true;
		}
	}

	public class TextAsset : Object
	{
		internal string content;

		public string text => content;
	}

	public class Material : Object
	{
		public Color color = new Color(1, 1, 1, 1);
		public Texture mainTexture;
		public Vector2 mainTextureOffset;
		public Vector2 mainTextureScale = new Vector2(1, 1);

		/// <summary>
		/// Only _MainTex is honoured in this stub and other property names are ignored, unlike
		/// Unity, which sets the named texture property.
		/// </summary>
		public void SetTextureOffset(string propertyName, Vector2 offset) { if (propertyName == "_MainTex") mainTextureOffset = offset; }
		public void SetTextureScale(string propertyName, Vector2 scale) { if (propertyName == "_MainTex") mainTextureScale = scale; }

		internal Material Copy() => (Material)MemberwiseClone();
	}

	/// <summary>Draws nothing; its bounds are a unit box through the transform (a TextMesh's grows with its text).</summary>
	public class Renderer : Component
	{
		public bool enabled = true;
		private Material mat;

		public Material material
		{
			get => mat ??= new Material();
			set => mat = value == null ? null : value.Copy();
		}

		public Bounds bounds
		{
			get
			{
				var size = new Vector3(1, 1, 1);
				var text = gameObject.GetComponent<TextMesh>();
				if (text != null)
				{
					var lines = (text.text ?? string.Empty).Split('\n');
					size = new Vector3(lines.Max(l => l.Length), lines.Length, 1);
				}
				return Shapes.BoxBounds(transform, new Vector3(0, 0, 0), size);
			}
		}
	}

	public class TextMesh : Component
	{
		public string text = string.Empty;
	}

	public class ParticleSystem : Component
	{
		public ParticleSystemSimulationSpace simulationSpace;
	}

	public class Collider : Component
	{
		public bool enabled = true;
		public bool isTrigger;

		public Bounds bounds => Shapes.Of(this).Bounds;

		internal Rigidbody attachedRigidbody
		{
			get
			{
				for (var t = transform; t != null; t = t.parent)
				{
					var rb = t.gameObject.GetComponent<Rigidbody>();
					if (rb != null) return rb;
				}
				return null;
			}
		}
	}

	public class BoxCollider : Collider
	{
		public Vector3 center;
		public Vector3 size = new Vector3(1, 1, 1);
	}

	public class SphereCollider : Collider
	{
		public Vector3 center;
		public float radius = 0.5f;
	}

	/// <summary>Its axis is the local y axis.</summary>
	public class CapsuleCollider : Collider
	{
		public Vector3 center;
		public float radius = 0.5f;
		public float height = 2;
	}

	public class Collision { }

	public class Rigidbody : Component
	{
		public Vector3 velocity;
		public bool detectCollisions = true;
		public bool isKinematic;
		public bool useGravity = true;
		public bool freezeRotation;
		public float mass = 1;
		public float drag;
		public float angularDrag = 0.05f;
		public RigidbodyConstraints constraints;
		public RigidbodyInterpolation interpolation;
		public CollisionDetectionMode collisionDetectionMode;

		/// <summary>
		/// IsSleeping always returns false and WakeUp does nothing in this stub, unlike Unity,
		/// where a Rigidbody at rest can fall asleep.
		/// </summary>
		public bool IsSleeping() => false;
		public void WakeUp() { }
	}

	public class Camera : Behaviour
	{
		public bool orthographic;
		public float orthographicSize = 5;
		public float fieldOfView = 60;
		public float depth;
		public float farClipPlane = 1000;
		internal float nearClipPlane = 0.3f;
		public Rect rect = new Rect(0, 0, 1, 1);
		public Color backgroundColor;

		public static Camera main => allCameras.FirstOrDefault(c => c.gameObject.tag == "MainCamera");

		public static Camera[] allCameras =>
			World.objects.Where(o => o.active && !o.destroyed).SelectMany(o => o.GetComponents().OfType<Camera>()).Where(c => c.enabled && !c.destroyed).ToArray();

		private float PixelWidth => rect.width * Screen.width;
		private float PixelHeight => rect.height * Screen.height;

		public float aspect => PixelHeight == 0 ? 1 : PixelWidth / PixelHeight;

		/// <summary>Half the view's height at distance z in front of the camera.</summary>
		private float HalfHeight(float z) => orthographic ? orthographicSize : z * Mathf.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad);

		public Vector3 ScreenToWorldPoint(Vector3 position)
		{
			var (u, v) = Normalized(position);
			float hh = HalfHeight(position.z);
			var local = new Vector3(u * hh * aspect, v * hh, position.z);
			return transform.position + transform.TransformDirection(local);
		}

		public Vector3 WorldToScreenPoint(Vector3 position)
		{
			var local = transform.WorldRotation.Inverse * (position - transform.position);
			float hh = HalfHeight(local.z);
			float u = hh == 0 ? 0 : local.x / (hh * aspect), v = hh == 0 ? 0 : local.y / hh;
			return new Vector3((rect.x + (u + 1) / 2 * rect.width) * Screen.width, (rect.y + (v + 1) / 2 * rect.height) * Screen.height, local.z);
		}

		public Ray ScreenPointToRay(Vector3 position)
		{
			var near = ScreenToWorldPoint(new Vector3(position.x, position.y, nearClipPlane));
			if (orthographic) return new Ray(near, transform.TransformDirection(Vector3.forward));
			return new Ray(near, near - transform.position);
		}

		private (float, float) Normalized(Vector3 p) =>
			(((p.x / Screen.width) - rect.x) / rect.width * 2 - 1, ((p.y / Screen.height) - rect.y) / rect.height * 2 - 1);

		/// <summary>Whether the point is inside this camera's view (the host uses it to find where an object is seen).</summary>
		internal bool Sees(Vector3 world)
		{
			var s = WorldToScreenPoint(world);
			return s.z >= nearClipPlane && s.z <= farClipPlane
				&& s.x >= rect.x * Screen.width && s.x <= (rect.x + rect.width) * Screen.width
				&& s.y >= rect.y * Screen.height && s.y <= (rect.y + rect.height) * Screen.height;
		}
	}

	/// <summary>No sound device: Play marks the source playing and prints its object's name.</summary>
	public class AudioSource : Behaviour
	{
		public float volume = 1;
		public float pitch = 1;
		[NonSerialized] private bool playing;
		[NonSerialized] private float elapsed;
		[NonSerialized] private float startTime;

		/// <summary>
		/// In this stub isPlaying stays true until Pause or Stop, since there is no clip to run
		/// out; in Unity a non-looping source stops playing when its clip ends.
		/// </summary>
		public bool isPlaying => playing;

		public float time
		{
			get => playing ? elapsed + Time.time - startTime : elapsed;
			set { elapsed = value; startTime = Time.time; }
		}

		public void Play()
		{
			if (!playing) startTime = Time.time;
			playing = true;
			Host.Print("sound: " + name);
		}

		public void Pause()
		{
			if (playing) elapsed += Time.time - startTime;
			playing = false;
		}

		public void Stop()
		{
			playing = false;
			elapsed = 0;
		}
	}

	public class AnimationClip
	{
		internal float clipLength;

		public float length => clipLength;
	}

	[Serializable]
	public class AnimationState
	{
		public float time;
		public float speed = 1;
		internal AnimationClip clip;
		internal bool playing;
	}

	/// <summary>Plays named clips of given lengths; time runs by deltaTime times the state's speed.</summary>
	public class Animation : Behaviour
	{
		internal Dictionary<string, AnimationState> states = new Dictionary<string, AnimationState>();
		internal string defaultClip;

		public AnimationClip clip => defaultClip == null ? null : states[defaultClip].clip;

		public AnimationState this[string name] => states.TryGetValue(name, out var s) ? s : null;

		public bool isPlaying => states.Values.Any(s => s.playing);

		public bool Play() => defaultClip != null && Play(defaultClip);

		public bool Play(string animation)
		{
			if (!states.TryGetValue(animation, out var s)) return false;
			foreach (var other in states.Values) other.playing = false;
			s.playing = true;
			return true;
		}

		public void Stop()
		{
			foreach (var s in states.Values) { s.playing = false; s.time = 0; }
		}

		internal void Tick(float dt)
		{
			if (!enabled) return;
			foreach (var s in states.Values)
				if (s.playing)
				{
					s.time += dt * s.speed;
					if (s.time >= s.clip.clipLength) { s.playing = false; s.time = 0; }
				}
		}
	}

	internal static class ImageSize
	{
		/// <summary>Width and height from a PNG or JPEG header, or null for other data.</summary>
		internal static (int, int)? Read(byte[] d)
		{
			if (d == null) return null;
			if (d.Length >= 24 && d[0] == 0x89 && d[1] == (byte)'P' && d[2] == (byte)'N' && d[3] == (byte)'G')
				return (BigEndian(d, 16, 4), BigEndian(d, 20, 4));
			if (d.Length >= 4 && d[0] == 0xFF && d[1] == 0xD8)
				for (int i = 2; i + 9 < d.Length;)
				{
					if (d[i] != 0xFF) return null;
					int marker = d[i + 1];
					if (marker >= 0xC0 && marker <= 0xC3) return (BigEndian(d, i + 7, 2), BigEndian(d, i + 5, 2));
					i += 2 + BigEndian(d, i + 2, 2);
				}
			return null;
		}

		private static int BigEndian(byte[] d, int at, int n)
		{
			int v = 0;
			for (int i = 0; i < n; i++) v = (v << 8) | d[at + i];
			return v;
		}
	}
}
