// Stand-in for Unity's physics (the engine is a host these machines lack). There is no collision
// detection: the host declares contacts, and the engine sends the collision and trigger messages
// for them, moves bodies by their velocity and stops what goes into a touched surface, or on the
// touch sends it back as far as the materials' bounciness asks. Friction takes away velocity along a
// touched surface: the pair's dynamicFriction (combined by frictionCombine) times the velocity that
// the surface took away in that step, never past zero. A body with detectCollisions off makes no
// solid contacts.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public enum ForceMode { Force, Acceleration, Impulse, VelocityChange }

	[System.Flags]
	public enum RigidbodyConstraints
	{
		None = 0, FreezePositionX = 2, FreezePositionY = 4, FreezePositionZ = 8,
		FreezeRotationX = 16, FreezeRotationY = 32, FreezeRotationZ = 64,
		FreezePosition = 14, FreezeRotation = 112, FreezeAll = 126
	}

	public enum PhysicMaterialCombine { Average, Minimum, Multiply, Maximum }

	public class PhysicMaterial : Object
	{
		public float bounciness, staticFriction, dynamicFriction;
		public PhysicMaterialCombine frictionCombine;
	}

	public class Rigidbody : Component
	{
		public Vector3 velocity, angularVelocity;
		public float mass = 1, drag, sleepThreshold = 0.005f;
		public bool isKinematic, useGravity = true, detectCollisions = true;
		public RigidbodyConstraints constraints;
		bool sleeping;

		public Vector3 position { get { return transform.position; } set { transform.position = value; } }
		public void Sleep() { sleeping = true; velocity = Vector3.zero; }
		public void WakeUp() { sleeping = false; }
		public bool IsSleeping() { return sleeping; }

		public void AddForce(Vector3 force, ForceMode mode = ForceMode.Force)
		{
			if (isKinematic) return;
			sleeping = false;
			switch (mode)
			{
				case ForceMode.Force: velocity += force / mass * Time.fixedDeltaTime; break;
				case ForceMode.Acceleration: velocity += force * Time.fixedDeltaTime; break;
				case ForceMode.Impulse: velocity += force / mass; break;
				default: velocity += force; break;
			}
		}

		public void AddForce(float x, float y, float z, ForceMode mode = ForceMode.Force) { AddForce(new Vector3(x, y, z), mode); }

		internal void Integrate(float dt, IEnumerable<(Vector3, float, float)> surfaces)
		{
			if (isKinematic || sleeping) return;
			velocity *= Mathf.Clamp01(1 - drag * dt);
			foreach ((Vector3 n, float bounciness, float friction) in surfaces)
			{
				float into = Vector3.Dot(velocity, n);
				if (into >= 0) continue;
				velocity -= n * into * (1 + bounciness);
				Vector3 along = velocity - n * Vector3.Dot(velocity, n);
				float speed = along.magnitude;
				if (speed > 0) velocity -= along * Mathf.Min(1, friction * -into / speed);
			}
			if ((constraints & RigidbodyConstraints.FreezePositionX) != 0) velocity.x = 0;
			if ((constraints & RigidbodyConstraints.FreezePositionY) != 0) velocity.y = 0;
			if ((constraints & RigidbodyConstraints.FreezePositionZ) != 0) velocity.z = 0;
			position += velocity * dt;
		}
	}

	public class Collider : Component
	{
		bool on = true;
		public bool isTrigger;
		public PhysicMaterial material;
		public bool enabled { get { return on; } set { on = value; } }

		public Rigidbody attachedRigidbody
		{
			get
			{
				for (Transform t = transform; t != null; t = t.parent)
					if (t.GetComponent<Rigidbody>() is Rigidbody r) return r;
				return null;
			}
		}
	}

	public class BoxCollider : Collider
	{
		public Vector3 center, size = Vector3.one;
	}

	public class MeshCollider : Collider
	{
		public bool convex;
	}

	public struct ContactPoint
	{
		public Vector3 point, normal;
	}

	public class Collision
	{
		public Collider collider { get; internal set; }
		public Rigidbody rigidbody { get { return collider.attachedRigidbody; } }
		public Transform transform { get { return gameObject.transform; } }
		public GameObject gameObject { get { return rigidbody != null ? rigidbody.gameObject : collider.gameObject; } }
		public Vector3 relativeVelocity { get; internal set; }
		public ContactPoint[] contacts { get; internal set; }
	}

	public static class Physics
	{
		class Contact { public Collider a, b; public Vector3 normal; public bool entered, leaving, impact = true; }
		static readonly List<Contact> contacts = new List<Contact>();

		internal static void Clear() { contacts.Clear(); }

		static Contact Find(Collider a, Collider b) { return contacts.FirstOrDefault(c => c.a == a && c.b == b || c.a == b && c.b == a); }

		// Declares that a touches b; normal is as a sees it, pointing from b toward a. The messages
		// follow at the next fixed step, and so does the impact: the velocity going into the surface
		// comes back times the average bounciness of the two materials (none counts as 0). While
		// the contact lasts that velocity is only taken away, so a resting body stays at rest.
		public static void Touch(Collider a, Collider b, Vector3 normal)
		{
			Contact c = Find(a, b);
			if (c == null) contacts.Add(new Contact { a = a, b = b, normal = normal.normalized });
			else { c.leaving = false; c.impact = true; c.normal = c.a == a ? normal.normalized : -normal.normalized; }
		}

		public static void Leave(Collider a, Collider b)
		{
			Contact c = Find(a, b);
			if (c != null) c.leaving = true;
		}

		static bool Live(Collider c) { return c && c.enabled && c.gameObject.activeInHierarchy; }

		internal static void Step(float dt)
		{
			contacts.RemoveAll(c => !Live(c.a) || !Live(c.b));
			foreach (Contact c in contacts.ToArray())
			{
				bool trigger = c.a.isTrigger || c.b.isTrigger;
				// A body with detectCollisions off makes no solid contact; it begins anew once that is on.
				if (!trigger && !Solid(c)) { c.entered = false; if (c.leaving) contacts.Remove(c); continue; }
				string phase = c.leaving ? "Exit" : c.entered ? "Stay" : "Enter";
				if (c.leaving) contacts.Remove(c);
				c.entered = true;
				if (trigger)
				{
					Deliver(c.a, "OnTrigger" + phase, c.b);
					Deliver(c.b, "OnTrigger" + phase, c.a);
				}
				else
				{
					Deliver(c.a, "OnCollision" + phase, Hit(c.a, c.b, c.normal));
					Deliver(c.b, "OnCollision" + phase, Hit(c.b, c.a, -c.normal));
				}
			}
			foreach (Rigidbody body in Engine.Objects.ToArray().Where(o => o.activeInHierarchy).SelectMany(o => o.GetComponents<Rigidbody>()))
				body.Integrate(dt, contacts.Where(c => !c.leaving && Solid(c))
					.Select(c => (c.a.attachedRigidbody == body && Stops(c.b, body) ? c.normal : c.b.attachedRigidbody == body && Stops(c.a, body) ? -c.normal : Vector3.zero,
						c.impact ? (Bounciness(c.a) + Bounciness(c.b)) / 2 : 0, Friction(c.a.material, c.b.material))));
			foreach (Contact c in contacts) c.impact = false;
		}

		static bool Solid(Contact c) { return !c.a.isTrigger && !c.b.isTrigger && Detects(c.a) && Detects(c.b); }
		static float Bounciness(Collider c) { return c.material ? c.material.bounciness : 0; }

		// Of two combine modes, the one later in Average, Minimum, Multiply, Maximum wins; no material counts as 0.
		static float Friction(PhysicMaterial a, PhysicMaterial b)
		{
			float x = a ? a.dynamicFriction : 0, y = b ? b.dynamicFriction : 0;
			switch ((PhysicMaterialCombine)System.Math.Max((int)(a ? a.frictionCombine : 0), (int)(b ? b.frictionCombine : 0)))
			{
				case PhysicMaterialCombine.Minimum: return Mathf.Min(x, y);
				case PhysicMaterialCombine.Multiply: return x * y;
				case PhysicMaterialCombine.Maximum: return Mathf.Max(x, y);
				default: return (x + y) / 2;
			}
		}

		static bool Detects(Collider c) { Rigidbody r = c.attachedRigidbody; return r == null || r.detectCollisions; }

		// A lighter moving body gives way: it does not stop a heavier one (a minecart under the hero).
		static bool Stops(Collider other, Rigidbody body)
		{
			Rigidbody r = other.attachedRigidbody;
			return r == null || r.isKinematic || r.mass >= body.mass;
		}

		static Collision Hit(Collider self, Collider other, Vector3 normal)
		{
			Vector3 mine = self.attachedRigidbody != null ? self.attachedRigidbody.velocity : Vector3.zero;
			Vector3 theirs = other.attachedRigidbody != null ? other.attachedRigidbody.velocity : Vector3.zero;
			return new Collision { collider = other, relativeVelocity = theirs - mine,
				contacts = new[] { new ContactPoint { point = self.transform.position, normal = normal } } };
		}

		// The message goes to the collider's object and to its rigidbody's object, as in Unity.
		static void Deliver(Collider self, string message, object arg)
		{
			if (!self) return;
			self.gameObject.SendMessage(message, arg, SendMessageOptions.DontRequireReceiver);
			Rigidbody body = self.attachedRigidbody;
			if (body != null && body.gameObject != self.gameObject) body.gameObject.SendMessage(message, arg, SendMessageOptions.DontRequireReceiver);
		}
	}
}
