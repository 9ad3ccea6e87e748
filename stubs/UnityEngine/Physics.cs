// Stand-in for the Unity engine (not rebuilt): physics without dynamics. Colliders have world bounds;
// each fixed step moves rigidbodies by their velocity and sends trigger and collision messages when
// bounds start or stop overlapping. Raycast and OverlapSphere test those bounds.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Collider : Component
	{
		public bool enabled = true;
		public bool isTrigger;
		public Rigidbody attachedRigidbody
		{
			get { for (Transform t = transform; t != null; t = t.parent) if (t.go.rigidbody) return t.go.rigidbody; return null; }
		}
		protected virtual Bounds Local() { return new Bounds(Vector3.zero, Vector3.zero); }
		/// <summary>The world box around the collider's local box, turned with its transform.</summary>
		public Bounds bounds
		{
			get
			{
				Bounds l = Local();
				Quaternion r = transform.rotation;
				Vector3 c = transform.TransformPoint(l.center), e = Vector3.zero;
				foreach (Vector3 axis in new[] { Vector3.right * l.extents.x, Vector3.up * l.extents.y, Vector3.forward * l.extents.z })
				{
					Vector3 w = r * axis;
					e += new Vector3(Math.Abs(w.x), Math.Abs(w.y), Math.Abs(w.z));
				}
				return new Bounds(c, e * 2);
			}
		}
	}

	public class BoxCollider : Collider
	{
		public Vector3 center, size = Vector3.one;
		protected override Bounds Local() { return new Bounds(center, size); }
	}

	public class Mesh : Object
	{
		public Bounds bounds;
	}

	public class MeshCollider : Collider
	{
		public Mesh sharedMesh;
		protected override Bounds Local() { return sharedMesh ? sharedMesh.bounds : base.Local(); }
	}

	public class CharacterController : Collider
	{
		public float radius = 0.5f, height = 2;
		protected override Bounds Local() { return new Bounds(Vector3.zero, new Vector3(radius * 2, height, radius * 2)); }
		/// <summary>
		/// Unity's SimpleMove applies gravity, collides and returns whether the controller is
		/// grounded. This one only shifts the transform by the horizontal speed times deltaTime and
		/// always returns true.
		/// </summary>
		public bool SimpleMove(Vector3 speed)
		{
			transform.position += new Vector3(speed.x, 0, speed.z) * Time.deltaTime;
			return true;
		}
	}

	/// <summary>Holds what the vehicle scripts write to their wheels; wheels take no part in contacts.</summary>
	public class WheelCollider : Collider
	{
		public float motorTorque, brakeTorque, steerAngle, radius = 0.4f;
	}

	public class Rigidbody : Component
	{
		public Vector3 velocity, angularVelocity, centerOfMass;
	}

	public class Collision
	{
		public Vector3 relativeVelocity;
	}

	public struct RaycastHit
	{
		public Vector3 point;
		public float distance;
		public Collider collider;
	}

	public static class Physics
	{
		static HashSet<(Collider, Collider)> touching = new HashSet<(Collider, Collider)>();

		static List<Collider> All()
		{
			List<Collider> all = new List<Collider>();
			foreach (GameObject g in Engine.scene)
				if (g && g.activeInHierarchy)
					foreach (Component c in g.components)
						if (c is Collider col && col.enabled && !(c is WheelCollider)) all.Add(col);
			return all;
		}

		internal static void Reset() { touching.Clear(); }

		internal static void Step(float dt)
		{
			foreach (GameObject g in Engine.scene.ToArray())
			{
				Rigidbody rb = g ? g.rigidbody : null;
				// Velocity is the only motion applied. Angular velocity, gravity and drag, which
				// Unity's Rigidbody applies, play no part.
				if (rb && g.activeInHierarchy) g.transform.position += rb.velocity * dt;
			}
			List<Collider> all = All();
			Bounds[] box = all.ConvertAll(c => c.bounds).ToArray();
			Rigidbody[] body = all.ConvertAll(c => c.attachedRigidbody).ToArray();
			HashSet<(Collider, Collider)> now = new HashSet<(Collider, Collider)>();
			for (int i = 0; i < all.Count; i++)
				for (int j = i + 1; j < all.Count; j++)
				{
					Collider a = all[i], b = all[j];
					Rigidbody ra = body[i], rb = body[j];
					if (ra && ra == rb) continue;
					if (!ra && !rb && !(a is CharacterController) && !(b is CharacterController)) continue;
					if (box[i].Intersects(box[j])) now.Add((a, b));
				}
			foreach (var pair in now)
				if (!touching.Contains(pair)) Contact(pair.Item1, pair.Item2, true);
			// As in the engine, a collider deactivated or destroyed inside sends no exit.
			foreach (var pair in touching)
				if (!now.Contains(pair) && all.Contains(pair.Item1) && all.Contains(pair.Item2)) Contact(pair.Item1, pair.Item2, false);
			touching = now;
		}

		static void Contact(Collider a, Collider b, bool enter)
		{
			// Only OnTriggerEnter, OnTriggerExit and OnCollisionEnter are sent. Unity also sends
			// the Stay messages and OnCollisionExit.
			if (a.isTrigger || b.isTrigger)
			{
				string msg = enter ? "OnTriggerEnter" : "OnTriggerExit";
				Tell(a, msg, b);
				Tell(b, msg, a);
			}
			// A character controller's own moves send no collision messages.
			else if (enter && !(a is CharacterController) && !(b is CharacterController))
			{
				Vector3 va = a.attachedRigidbody ? a.attachedRigidbody.velocity : Vector3.zero;
				Vector3 vb = b.attachedRigidbody ? b.attachedRigidbody.velocity : Vector3.zero;
				Tell(a, "OnCollisionEnter", new Collision { relativeVelocity = vb - va });
				Tell(b, "OnCollisionEnter", new Collision { relativeVelocity = va - vb });
			}
		}

		static void Tell(Collider self, string msg, object arg)
		{
			self.gameObject.SendMessage(msg, arg);
			Rigidbody rb = self.attachedRigidbody;
			if (rb && rb.gameObject != self.gameObject) rb.gameObject.SendMessage(msg, arg);
		}

		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hit, float distance)
		{
			hit = new RaycastHit { distance = float.MaxValue };
			Vector3 dir = direction.normalized;
			foreach (Collider c in All())
			{
				Bounds b = c.bounds;
				if (b.Contains(origin)) continue;
				if (b.IntersectRay(origin, dir, out float d) && d <= distance && d < hit.distance)
					hit = new RaycastHit { point = origin + dir * d, distance = d, collider = c };
			}
			return hit.collider != null;
		}

		public static Collider[] OverlapSphere(Vector3 position, float radius)
		{
			return All().FindAll(c => c.bounds.SqrDistance(position) <= radius * radius).ToArray();
		}
	}
}
