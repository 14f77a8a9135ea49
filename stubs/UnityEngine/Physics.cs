// Stand-in of the Unity 3 engine: no physics engine; colliders are boxes, spheres and capsules placed by their transforms.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public struct RaycastHit
	{
		internal Collider hitCollider;
		internal float hitDistance;

		public Collider collider => hitCollider;

		/// <summary>The Rigidbody's object when the collider has one.</summary>
		public Transform transform => (hitCollider.attachedRigidbody ?? (Component)hitCollider).transform;
	}

	/// <summary>A collider in world space: a box, or a segment swept by a radius (sphere or capsule).</summary>
	internal struct Shapes
	{
		internal bool box;
		internal Vector3 min, max;
		internal Vector3 a, b;
		internal float radius;

		internal Bounds Bounds => Bounds.FromMinMax(min, max);

		internal static Bounds BoxBounds(Transform t, Vector3 center, Vector3 size)
		{
			var h = size * 0.5f;
			Vector3 lo = new Vector3(float.MaxValue, float.MaxValue, float.MaxValue), hi = lo * -1;
			for (int i = 0; i < 8; i++)
			{
				var corner = t.TransformPoint(center + new Vector3((i & 1) == 0 ? -h.x : h.x, (i & 2) == 0 ? -h.y : h.y, (i & 4) == 0 ? -h.z : h.z));
				lo = Vector3.Min(lo, corner);
				hi = Vector3.Max(hi, corner);
			}
			return Bounds.FromMinMax(lo, hi);
		}

		internal static Shapes Of(Collider c)
		{
			var t = c.transform;
			var s = t.LossyScale;
			float scale = Math.Max(Math.Abs(s.x), Math.Max(Math.Abs(s.y), Math.Abs(s.z)));
			switch (c)
			{
				case SphereCollider sphere:
					return Swept(t.TransformPoint(sphere.center), t.TransformPoint(sphere.center), sphere.radius * scale);
				case CapsuleCollider capsule:
					float r = capsule.radius * Math.Max(Math.Abs(s.x), Math.Abs(s.z));
					float half = Math.Max(0, capsule.height * Math.Abs(s.y) / 2 - r) / Math.Max(Math.Abs(s.y), 1e-6f);
					return Swept(t.TransformPoint(capsule.center + new Vector3(0, -half, 0)), t.TransformPoint(capsule.center + new Vector3(0, half, 0)), r);
				default:
					var box = c as BoxCollider;
					var b = BoxBounds(t, box?.center ?? new Vector3(0, 0, 0), box?.size ?? new Vector3(1, 1, 1));
					return new Shapes { box = true, min = b.min, max = b.max };
			}
		}

		private static Shapes Swept(Vector3 a, Vector3 b, float r)
		{
			var rr = new Vector3(r, r, r);
			return new Shapes { a = a, b = b, radius = r, min = Vector3.Min(a, b) - rr, max = Vector3.Max(a, b) + rr };
		}

		private static Vector3 Closest(Vector3 p, Vector3 a, Vector3 b)
		{
			var ab = b - a;
			float l = ab.sqrMagnitude;
			float t = l == 0 ? 0 : Math.Clamp(Vector3.Dot(p - a, ab) / l, 0, 1);
			return a + ab * t;
		}

		private static Vector3 Clamp(Vector3 p, Vector3 min, Vector3 max) =>
			new Vector3(Math.Clamp(p.x, min.x, max.x), Math.Clamp(p.y, min.y, max.y), Math.Clamp(p.z, min.z, max.z));

		private static bool BoxesMeet(Shapes x, Shapes y) =>
			x.min.x <= y.max.x && x.max.x >= y.min.x && x.min.y <= y.max.y && x.max.y >= y.min.y && x.min.z <= y.max.z && x.max.z >= y.min.z;

		internal static bool Overlap(Shapes x, Shapes y)
		{
			if (!BoxesMeet(x, y)) return false;
			if (x.box && y.box) return true;
			if (x.box) (x, y) = (y, x);
			float best = float.MaxValue;
			for (int i = 0; i <= 16; i++)
			{
				var p = x.a + (x.b - x.a) * (i / 16f);
				var q = y.box ? Clamp(p, y.min, y.max) : Closest(p, y.a, y.b);
				best = Math.Min(best, (p - q).sqrMagnitude);
			}
			float reach = x.radius + (y.box ? 0 : y.radius);
			return best <= reach * reach;
		}

		/// <summary>Distance along the ray to the shape, or -1.</summary>
		internal float Hit(Ray ray)
		{
			if (!box && a.x == b.x && a.y == b.y && a.z == b.z)
			{
				var oc = ray.origin - a;
				float bq = Vector3.Dot(oc, ray.direction), cq = oc.sqrMagnitude - radius * radius;
				float disc = bq * bq - cq;
				if (disc < 0) return -1;
				float t = -bq - (float)Math.Sqrt(disc);
				// An origin inside the sphere counts as a hit at distance 0, unlike Unity, whose
				// raycasts miss colliders that contain their origin.
				return t >= 0 ? t : (cq <= 0 ? 0 : -1);
			}
			// Because tmin starts at 0, an origin inside the box is a hit at distance 0, where
			// Unity would miss that collider.
			float tmin = 0, tmax = float.MaxValue;
			for (int i = 0; i < 3; i++)
			{
				float o = i == 0 ? ray.origin.x : i == 1 ? ray.origin.y : ray.origin.z;
				float d = i == 0 ? ray.direction.x : i == 1 ? ray.direction.y : ray.direction.z;
				float lo = i == 0 ? min.x : i == 1 ? min.y : min.z, hi = i == 0 ? max.x : i == 1 ? max.y : max.z;
				if (Math.Abs(d) < 1e-9f) { if (o < lo || o > hi) return -1; continue; }
				float t1 = (lo - o) / d, t2 = (hi - o) / d;
				tmin = Math.Max(tmin, Math.Min(t1, t2));
				tmax = Math.Min(tmax, Math.Max(t1, t2));
				if (tmin > tmax) return -1;
			}
			return tmin;
		}
	}

	public static class Physics
	{
		private static HashSet<(Collider, Collider)> touching = new HashSet<(Collider, Collider)>();
		private static readonly HashSet<(int, int)> ignored = new HashSet<(int, int)>();

		internal static void Reset()
		{
			touching.Clear();
			ignored.Clear();
		}

		public static void IgnoreLayerCollision(int layer1, int layer2, bool ignore)
		{
			if (ignore) { ignored.Add((layer1, layer2)); ignored.Add((layer2, layer1)); }
			else { ignored.Remove((layer1, layer2)); ignored.Remove((layer2, layer1)); }
		}

		private static IEnumerable<Collider> Live() =>
			World.objects.Where(o => o.active && !o.destroyed).SelectMany(o => o.GetComponents().OfType<Collider>())
				.Where(c => c.enabled && !c.destroyed && (c.attachedRigidbody?.detectCollisions ?? true));

		/// <summary>The nearest enabled collider on an active object along the ray.</summary>
		public static bool Raycast(Ray ray, out RaycastHit hitInfo)
		{
			hitInfo = default;
			float best = float.MaxValue;
			foreach (var c in Live())
			{
				if (c.gameObject.layer == 2) continue;
				float d = Shapes.Of(c).Hit(ray);
				if (d >= 0 && d < best) { best = d; hitInfo = new RaycastHit { hitCollider = c, hitDistance = d }; }
			}
			return hitInfo.hitCollider != null;
		}

		/// <summary>Moves bodies by their velocity, then sends trigger enter, stay and exit to both sides.</summary>
		internal static void Step(float dt)
		{
			var live = Live().ToList();
			// Only velocity moves a non-kinematic body, with no gravity, drag or collision
			// response. Unity adds gravity to bodies that use it and makes solid colliders push
			// each other.
			foreach (var rb in live.Select(c => c.attachedRigidbody).Where(r => r != null && !r.isKinematic).Distinct())
				rb.transform.position = rb.transform.position + rb.velocity * dt;
			var shapes = live.ToDictionary(c => c, Shapes.Of);
			var bodies = live.ToDictionary(c => c, c => c.attachedRigidbody);
			var now = new HashSet<(Collider, Collider)>();
			foreach (var trigger in live.Where(c => c.isTrigger))
				foreach (var other in live)
				{
					if (other == trigger || (other.isTrigger && other.GetHashCode() < trigger.GetHashCode())) continue;
					var rbA = bodies[trigger];
					var rbB = bodies[other];
					if ((rbA == null && rbB == null) || (rbA != null && (object)rbA == rbB)) continue;
					if (ignored.Contains((trigger.gameObject.layer, other.gameObject.layer))) continue;
					if (Shapes.Overlap(shapes[trigger], shapes[other])) now.Add((trigger, other));
				}
			var previous = touching;
			touching = now;
			foreach (var pair in now) Notify(pair, previous.Contains(pair) ? "OnTriggerStay" : "OnTriggerEnter");
			foreach (var pair in previous)
				if (!now.Contains(pair) && shapes.ContainsKey(pair.Item1) && shapes.ContainsKey(pair.Item2)) Notify(pair, "OnTriggerExit");
		}

		private static void Notify((Collider, Collider) pair, string message)
		{
			Tell(pair.Item1, pair.Item2, message);
			Tell(pair.Item2, pair.Item1, message);
		}

		private static void Tell(Collider self, Collider other, string message)
		{
			if (self.destroyed || other.destroyed) return;
			Messages.Send(self.gameObject, message, other, true);
			var rb = self.attachedRigidbody;
			if (rb != null && rb.gameObject != self.gameObject) Messages.Send(rb.gameObject, message, other, true);
		}
	}
}
