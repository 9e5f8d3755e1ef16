// Stand-in for Unity's 2D physics: velocity moves bodies; overlapping circle/box colliders (a box turned with its object against a circle) send OnTriggerEnter2D / OnCollisionEnter2D once per contact.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public enum RigidbodyType2D { Dynamic, Kinematic, Static }
	public enum ForceMode2D { Force, Impulse }
	public enum RigidbodyInterpolation2D { None, Interpolate, Extrapolate }
	public enum CollisionDetectionMode2D { Discrete, Continuous }

	public class Rigidbody2D : Component
	{
		public Vector2 velocity;
		public float angularVelocity;
		public float mass = 1f;
		public float gravityScale = 1f;
		public float drag, angularDrag;
		public bool isKinematic;
		public bool simulated = true;
		public bool fixedAngle, freezeRotation;
		public RigidbodyInterpolation2D interpolation;
		public CollisionDetectionMode2D collisionDetectionMode;
		/// <summary>
		/// Setting Static stores the body as kinematic, so the getter then gives Kinematic, unlike
		/// Unity, which keeps Static.
		/// </summary>
		public RigidbodyType2D bodyType { get { return isKinematic ? RigidbodyType2D.Kinematic : RigidbodyType2D.Dynamic; } set { isKinematic = value != RigidbodyType2D.Dynamic; } }

		public Vector2 position { get { return transform.position; } set { transform.position = new Vector3(value.x, value.y, transform.position.z); } }
		public float rotation
		{
			get { return transform.eulerAngles.z; }
			set { transform.rotation = Quaternion.Euler(0f, 0f, value); }
		}
		public void MovePosition(Vector2 p) { position = p; }
		public void MoveRotation(float angle) { rotation = angle; }
		public void AddForce(Vector2 force) { AddForce(force, ForceMode2D.Force); }
		public void AddForce(Vector2 force, ForceMode2D mode)
		{
			if (isKinematic) return;
			velocity += mode == ForceMode2D.Impulse ? force / mass : force / mass * Time.fixedDeltaTime;
		}
		public void AddTorque(float torque) { }
		public void WakeUp() { }
		public void Sleep() { }
		public bool IsSleeping() { return false; }
		public bool IsAwake() { return true; }
	}

	public class Collider2D : Behaviour
	{
		public bool isTrigger;
		public Vector2 offset;
		public Rigidbody2D attachedRigidbody { get { return GetComponentInParent<Rigidbody2D>(); } }
		public Vector2 WorldCenter { get { return transform.TransformPoint(offset); } }
		public bool OverlapPoint(Vector2 point) { return Physics2D.Overlaps(this, point, 0f); }
		public bool IsTouching(Collider2D other) { return Physics2D.Overlap(this, other); }
	}

	public class CircleCollider2D : Collider2D
	{
		public float radius = 0.5f;
		internal float WorldRadius { get { var s = transform.lossyScale; return radius * Mathf.Max(Mathf.Abs(s.x), Mathf.Abs(s.y)); } }
	}

	public class BoxCollider2D : Collider2D
	{
		public Vector2 size = Vector2.one;
		internal Vector2 WorldHalf { get { var s = transform.lossyScale; return new Vector2(Mathf.Abs(size.x * s.x), Mathf.Abs(size.y * s.y)) / 2f; } }
	}

	public class PolygonCollider2D : BoxCollider2D { }
	public class EdgeCollider2D : BoxCollider2D { }

	[Serializable]
	public struct JointMotor2D
	{
		public float motorSpeed;
		public float maxMotorTorque;
	}

	[Serializable]
	public struct JointAngleLimits2D
	{
		public float min, max;
	}

	public class Joint2D : Behaviour
	{
		public Rigidbody2D connectedBody;
		public bool enableCollision;
	}

	public class HingeJoint2D : Joint2D
	{
		public JointMotor2D motor;
		public bool useMotor;
		public bool useLimits;
		public JointAngleLimits2D limits;
		public Vector2 anchor, connectedAnchor;
	}

	public class Collision2D
	{
		public Collider2D collider { get; internal set; }
		public Collider2D otherCollider { get; internal set; }
		public GameObject gameObject { get { return collider.gameObject; } }
		public Transform transform { get { return collider.transform; } }
		public Rigidbody2D rigidbody { get { return collider.attachedRigidbody; } }
		public Vector2 relativeVelocity { get; internal set; }
	}

	public struct RaycastHit2D
	{
		public Collider2D collider { get; internal set; }
		public Vector2 point { get; internal set; }
		public float distance { get; internal set; }
		public Transform transform { get { return collider == null ? null : collider.transform; } }
		public Rigidbody2D rigidbody { get { return collider == null ? null : collider.attachedRigidbody; } }
		public static implicit operator bool(RaycastHit2D hit) { return hit.collider != null; }
	}

	public struct LayerMask
	{
		public int value;
		public static implicit operator int(LayerMask m) { return m.value; }
		public static implicit operator LayerMask(int v) { return new LayerMask { value = v }; }
		public static int NameToLayer(string name) { return 0; }
		/// <summary>
		/// Both give fixed values whatever names are passed, unlike Unity, which looks up the
		/// project's layers and gives -1 from NameToLayer for an unknown name.
		/// </summary>
		public static int GetMask(params string[] names) { return -1; }
	}

	public static class Physics2D
	{
		public static Vector2 gravity = new Vector2(0f, -9.81f);
		static readonly HashSet<(Collider2D, Collider2D)> contacts = new HashSet<(Collider2D, Collider2D)>();

		static List<Collider2D> ActiveColliders()
		{
			var list = new List<Collider2D>();
			foreach (var go in Engine.LiveObjects())
				if (go.activeInHierarchy)
					foreach (var c in go.components)
						if (c is Collider2D col && col.enabled && !col.destroyed) list.Add(col);
			return list;
		}

		internal static void Step(float dt)
		{
			foreach (var go in Engine.LiveObjects())
			{
				if (!go.activeInHierarchy) continue;
				var rb = go.GetComponent<Rigidbody2D>();
				if (rb == null || !rb.simulated) continue;
				// Only velocity moves a body here: gravity, gravityScale and drag are never
				// applied, unlike Unity.
				if (rb.velocity != Vector2.zero) rb.position += rb.velocity * dt;
				if (rb.angularVelocity != 0f) rb.rotation += rb.angularVelocity * dt;
			}
			var cols = ActiveColliders();
			var now = new HashSet<(Collider2D, Collider2D)>();
			var entered = new List<(Collider2D, Collider2D)>();
			for (int i = 0; i < cols.Count; i++)
				for (int j = i + 1; j < cols.Count; j++)
				{
					var a = cols[i]; var b = cols[j];
					var ra = a.attachedRigidbody; var rb = b.attachedRigidbody;
					if (ra == null && rb == null || ra == rb) continue;
					if (!Overlap(a, b)) continue;
					var key = a.GetInstanceID() < b.GetInstanceID() ? (a, b) : (b, a);
					now.Add(key);
					if (!contacts.Contains(key)) entered.Add(key);
				}
			contacts.Clear();
			foreach (var k in now) contacts.Add(k);
			// Only enter messages are sent, never the Stay or Exit ones Unity sends, and bodies
			// pass through each other instead of being pushed apart.
			foreach (var (a, b) in entered) Notify(a, b);
		}

		static void Notify(Collider2D a, Collider2D b)
		{
			if (a.destroyed || b.destroyed) return;
			if (a.isTrigger || b.isTrigger)
			{
				Send(a, "OnTriggerEnter2D", b);
				Send(b, "OnTriggerEnter2D", a);
			}
			else
			{
				// relativeVelocity stays zero in this stub, unlike Unity, which fills it in.
				Send(a, "OnCollisionEnter2D", new Collision2D { collider = b, otherCollider = a });
				Send(b, "OnCollisionEnter2D", new Collision2D { collider = a, otherCollider = b });
			}
		}

		static void Send(Collider2D self, string message, object arg)
		{
			if (self.destroyed || !self.gameObject.activeInHierarchy) return;
			self.gameObject.SendMessage(message, arg, SendMessageOptions.DontRequireReceiver);
			var rb = self.attachedRigidbody;
			if (rb != null && rb.gameObject != self.gameObject) rb.gameObject.SendMessage(message, arg, SendMessageOptions.DontRequireReceiver);
		}

		internal static bool Overlap(Collider2D a, Collider2D b)
		{
			if (a is CircleCollider2D ca) return Overlaps(b, a.WorldCenter, ca.WorldRadius);
			if (b is CircleCollider2D cb) return Overlaps(a, b.WorldCenter, cb.WorldRadius);
			var ba = (BoxCollider2D)a; var bb = (BoxCollider2D)b;
			var d = a.WorldCenter - b.WorldCenter;
			var h = ba.WorldHalf + bb.WorldHalf;
			// Two boxes are compared as axis-aligned, ignoring rotation, and polygon or edge
			// colliders count as boxes of their size, unlike Unity, which uses their real shapes.
			return Mathf.Abs(d.x) <= h.x && Mathf.Abs(d.y) <= h.y;
		}

		/// <summary>Does the collider touch a circle (a point when radius is 0)?</summary>
		internal static bool Overlaps(Collider2D c, Vector2 center, float radius)
		{
			if (c is CircleCollider2D circle)
			{
				float r = circle.WorldRadius + radius;
				return (c.WorldCenter - center).sqrMagnitude <= r * r;
			}
			var box = (BoxCollider2D)c;
			var half = box.WorldHalf;
			// In the box's own frame, so a box turns with its object.
			var local = (Vector2)(Quaternion.Inverse(c.transform.rotation) * (Vector3)(center - c.WorldCenter));
			var nearest = new Vector2(Mathf.Clamp(local.x, -half.x, half.x), Mathf.Clamp(local.y, -half.y, half.y));
			return (nearest - local).sqrMagnitude <= radius * radius;
		}

		public static Collider2D[] OverlapCircleAll(Vector2 point, float radius) { return OverlapCircleAll(point, radius, -1); }
		public static Collider2D[] OverlapCircleAll(Vector2 point, float radius, int layerMask)
		{
			return ActiveColliders().Where(c => (layerMask & (1 << c.gameObject.layer)) != 0 && Overlaps(c, point, radius)).ToArray();
		}
		public static Collider2D OverlapPoint(Vector2 point) { return OverlapCircleAll(point, 0f).FirstOrDefault(); }

		/// <summary>Marches along the ray in small steps and returns the first collider touched.</summary>
		public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction) { return Raycast(origin, direction, 1000f, -1); }
		public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance) { return Raycast(origin, direction, distance, -1); }
		public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance, int layerMask)
		{
			var dir = direction.normalized;
			var cols = ActiveColliders().Where(c => (layerMask & (1 << c.gameObject.layer)) != 0).ToList();
			const float step = 0.02f;
			// Hits are found only at sample points 0.02 apart up to 1000 units, so thin colliders
			// can be missed and point and distance can be off by up to a step, unlike Unity's
			// exact cast.
			for (float d = 0f; d <= Mathf.Min(distance, 1000f); d += step)
			{
				var p = origin + dir * d;
				foreach (var c in cols)
					if (Overlaps(c, p, 0f)) return new RaycastHit2D { collider = c, point = p, distance = d };
			}
			return new RaycastHit2D();
		}
	}

	// 3D types the code names (no 3D physics runs).
	public class Collider : Behaviour { public bool isTrigger; }
	public class Rigidbody : Component { public Vector3 velocity; public bool isKinematic; }
}
