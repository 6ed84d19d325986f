// Stand-in for Unity's physics: box colliders, raycasts, and rigid bodies that fall, bounce on the floor (y = 0) and come to rest (BookBuddy runs outside Unity; see README)
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Collider : Component
	{
		public bool enabled = true;
		public bool isTrigger;
		public virtual Bounds bounds { get { return new Bounds(transform.position, Vector3.zero); } }
	}

	public class BoxCollider : Collider
	{
		public Vector3 center = Vector3.zero;
		public Vector3 size = Vector3.one;
		public override Bounds bounds { get { return Geometry.WorldBox(transform, new Bounds(center, size)); } }
	}

	public struct RaycastHit
	{
		public Collider collider;
		public Vector3 point;
		public Vector3 normal;
		public float distance;
		public Transform transform { get { return collider == null ? null : collider.transform; } }
	}

	public struct ContactPoint
	{
		public Vector3 point;
		public Vector3 normal;
	}

	public class Collision
	{
		public Vector3 relativeVelocity;
		public ContactPoint[] contacts = new ContactPoint[0];
	}

	public static class Physics
	{
		internal static readonly Vector3 gravity = new Vector3(0, -9.81f, 0);

		public static bool Raycast(Ray ray, out RaycastHit hit, float distance, int layerMask)
		{
			hit = new RaycastHit();
			bool found = false;
			foreach (GameObject go in Engine.sceneObjects) {
				if (!go.activeInHierarchy || (layerMask & (1 << go.layer)) == 0) continue;
				foreach (Component c in go.components) {
					Collider col = c as Collider;
					if (col == null || !col.enabled || col.destroyed) continue;
					float d;
					// The ray is tested against the collider's axis-aligned world bounds, and an
					// origin inside them hits at distance 0. Unity tests the collider's own shape
					// and does not report a collider that contains the origin.
					if (!col.bounds.IntersectRay(ray, out d) || d > distance) continue;
					// nearest wins; on a tie the later-made object (drawn over the earlier one) wins
					if (!found || d <= hit.distance) {
						found = true;
						hit.collider = col;
						hit.distance = d;
						hit.point = ray.GetPoint(d);
						// The normal is the reversed ray direction, not the normal of the face
						// that was hit as in Unity.
						hit.normal = -ray.direction;
					}
				}
			}
			return found;
		}
	}

	public class Rigidbody : Component
	{
		public Vector3 velocity;
		public Vector3 angularVelocity;
		public float mass = 1f;
		public float drag;
		public float angularDrag = 0.05f;
		public bool useGravity = true;
		public bool isKinematic;
		[NotCloned] internal bool sleeping;
		[NotCloned] internal bool touching;
		[NotCloned] internal int restSteps;
		[NotCloned] internal float awakeTime;

		// a force acts for one fixed step; torque acts on a unit cube's inertia (mass / 6)
		public void AddForce(Vector3 force) { velocity += force * (Time.fixedDeltaTime / mass); WakeUp(); }
		public void AddTorque(Vector3 torque) { angularVelocity += torque * (Time.fixedDeltaTime * 6f / mass); WakeUp(); }

		public void Sleep() { sleeping = true; velocity = Vector3.zero; angularVelocity = Vector3.zero; restSteps = 0; }
		public bool IsSleeping() { return sleeping; }
		public void WakeUp() { if (sleeping) { sleeping = false; awakeTime = 0; } }
	}

	// The fixed step: gravity, drag, a floor at y = 0 with bounce and friction, sleep with a die showing one face.
	static class PhysicsWorld
	{
		const float Floor = 0f, Bounce = 0.35f, Friction = 0.9f, SpinFriction = 0.88f;
		const float RestSpeed = 0.15f, RestSpin = 0.3f, MaxAwake = 10f;

		internal static void Step(float dt)
		{
			List<Rigidbody> bodies = new List<Rigidbody>();
			foreach (Object o in Object.FindObjectsOfType(typeof(Rigidbody))) bodies.Add((Rigidbody)o);
			foreach (Rigidbody rb in bodies) {
				if (rb.isKinematic || rb.sleeping || rb.destroyed) continue;
				Move(rb, dt);
			}
		}

		static void Move(Rigidbody rb, float dt)
		{
			Transform t = rb.transform;
			rb.awakeTime += dt;
			if (rb.useGravity) rb.velocity += Physics.gravity * dt;
			rb.velocity *= Math.Max(0f, 1f - rb.drag * dt);
			rb.angularVelocity *= Math.Max(0f, 1f - rb.angularDrag * dt);
			t.position += rb.velocity * dt;
			float spin = rb.angularVelocity.magnitude;
			if (spin > 1e-5f) t.rotation = Quaternion.AngleAxis(spin * dt * Mathf.Rad2Deg, rb.angularVelocity) * t.rotation;

			// the floor
			Bounds b = BodyBounds(rb);
			bool onFloor = b.min.y <= Floor + 1e-3f;
			if (onFloor) {
				t.position += new Vector3(0, Floor - b.min.y, 0);
				Vector3 impact = rb.velocity;
				if (rb.velocity.y < 0) rb.velocity.y = -rb.velocity.y * Bounce;
				if (rb.velocity.y < 0.5f) rb.velocity.y = Math.Max(0f, rb.velocity.y);
				rb.velocity.x *= Friction;
				rb.velocity.z *= Friction;
				rb.angularVelocity *= SpinFriction;
				// OnCollisionEnter is sent only when a body that was not already touching lands
				// falling faster than 0.5, whereas Unity sends it for each new contact.
				if (!rb.touching && impact.y < -0.5f) {
					Collision hit = new Collision { relativeVelocity = -impact };
					Vector3 p = new Vector3(t.position.x, Floor, t.position.z);
					hit.contacts = new ContactPoint[] { new ContactPoint { point = p, normal = Vector3.up } };
					rb.gameObject.SendMessage("OnCollisionEnter", hit, SendMessageOptions.DontRequireReceiver);
				}
			}
			rb.touching = onFloor;

			if (onFloor && rb.velocity.magnitude < RestSpeed && rb.angularVelocity.magnitude < RestSpin) rb.restSteps++;
			else rb.restSteps = 0;
			// A body awake for more than 10 seconds is snapped to a face and put to sleep even
			// while still moving; Unity has no such limit.
			if (rb.restSteps >= 10 || rb.awakeTime > MaxAwake) {
				t.rotation = NearestSquare(t.rotation);
				t.position += new Vector3(0, Floor - BodyBounds(rb).min.y, 0);
				rb.Sleep();
			}
		}

		static Bounds BodyBounds(Rigidbody rb)
		{
			Collider c = rb.GetComponent<Collider>();
			if (c != null) return c.bounds;
			return Geometry.WorldBox(rb.transform, new Bounds(Vector3.zero, Vector3.one));
		}

		// The nearest of the 24 rotations that keep a cube's faces on the world axes:
		// the local axis closest to a world axis is laid on it, then the next closest; the third follows.
		static Quaternion NearestSquare(Quaternion q)
		{
			Vector3[] dir = { q * Vector3.right, q * Vector3.up, q * Vector3.forward };
			Vector3[] snapped = new Vector3[3];
			bool[] usedLocal = new bool[3], usedWorld = new bool[3];
			for (int round = 0; round < 2; round++) {
				int bi = 0, bj = 0;
				float best = -1f;
				for (int i = 0; i < 3; i++) {
					for (int j = 0; j < 3; j++) {
						if (usedLocal[i] || usedWorld[j] || Math.Abs(dir[i][j]) <= best) continue;
						best = Math.Abs(dir[i][j]);
						bi = i;
						bj = j;
					}
				}
				usedLocal[bi] = usedWorld[bj] = true;
				snapped[bi] = Vector3.zero;
				snapped[bi][bj] = Math.Sign(dir[bi][bj]);
			}
			if (!usedLocal[0]) snapped[0] = Vector3.Cross(snapped[1], snapped[2]);
			else if (!usedLocal[1]) snapped[1] = Vector3.Cross(snapped[2], snapped[0]);
			else snapped[2] = Vector3.Cross(snapped[0], snapped[1]);
			return Quaternion.LookRotation(snapped[2], snapped[1]);
		}
	}
}
