// Stand-in for Unity's physics, plain: each fixed step moves bodies by gravity and velocity and
// spins them by angular velocity; every collider is a sphere of 0.5 x the largest scale. Two
// colliders that start to overlap send OnTriggerEnter (either a trigger) or OnCollisionEnter with
// an elastic exchange of momentum along the line of centres, when one of them has a Rigidbody.
using System.Collections.Generic;

namespace UnityEngine {
	public static class Physics {
		public static Vector3 gravity = new Vector3(0f, -9.81f, 0f);
		private static HashSet<KeyValuePair<Collider, Collider>> contacts = new HashSet<KeyValuePair<Collider, Collider>>();

		internal static void Reset() {
			gravity = new Vector3(0f, -9.81f, 0f);
			contacts.Clear();
		}

		public static Collider[] OverlapSphere(Vector3 position, float radius) {
			List<Collider> found = new List<Collider>();
			foreach (Collider collider in Object.FindObjectsOfType<Collider>()) {
				if (Vector3.Distance(collider.transform.position, position) < radius + collider.radius) found.Add(collider);
			}
			return found.ToArray();
		}

		internal static void Step(float dt) {
			foreach (Rigidbody body in Object.FindObjectsOfType<Rigidbody>()) {
				if (body.isKinematic) continue;
				if (body.useGravity) body.velocity += gravity * dt;
				body.transform.position += body.velocity * dt;
				float spin = body.angularVelocity.magnitude * dt * 57.29578f;
				if (spin > 0f) body.transform.rotation = Quaternion.AngleAxis(spin, body.angularVelocity) * body.transform.rotation;
			}
			Collider[] colliders = Object.FindObjectsOfType<Collider>();
			HashSet<KeyValuePair<Collider, Collider>> touching = new HashSet<KeyValuePair<Collider, Collider>>();
			for (int i = 0; i < colliders.Length; i++) {
				for (int j = i + 1; j < colliders.Length; j++) {
					Collider a = colliders[i];
					Collider b = colliders[j];
					if (a.destroyed || b.destroyed || Vector3.Distance(a.transform.position, b.transform.position) >= a.radius + b.radius) continue;
					KeyValuePair<Collider, Collider> pair = new KeyValuePair<Collider, Collider>(a, b);
					touching.Add(pair);
					Rigidbody bodyA = a.GetComponent<Rigidbody>();
					Rigidbody bodyB = b.GetComponent<Rigidbody>();
					if (contacts.Contains(pair) || (bodyA == null && bodyB == null)) continue;
					if (a.isTrigger || b.isTrigger) {
						Engine.Send(a.gameObject, "OnTriggerEnter", b);
						Engine.Send(b.gameObject, "OnTriggerEnter", a);
					} else {
						Bounce(a, b, bodyA, bodyB);
						Engine.Send(a.gameObject, "OnCollisionEnter", new Collision(b));
						Engine.Send(b.gameObject, "OnCollisionEnter", new Collision(a));
					}
				}
			}
			contacts = touching;
		}

		/// <summary>
		/// Elastic exchange along the line of centres; a kinematic or body-less side does not move.
		/// </summary>
		private static void Bounce(Collider a, Collider b, Rigidbody bodyA, Rigidbody bodyB) {
			bool moveA = bodyA != null && !bodyA.isKinematic;
			bool moveB = bodyB != null && !bodyB.isKinematic;
			Vector3 normal = (b.transform.position - a.transform.position).normalized;
			float ua = moveA ? Vector3.Dot(bodyA.velocity, normal) : 0f;
			float ub = moveB ? Vector3.Dot(bodyB.velocity, normal) : 0f;
			if (ua - ub <= 0f) return;
			float va = 2f * ub - ua;
			float vb = 2f * ua - ub;
			if (moveA && moveB) {
				float mass = bodyA.mass + bodyB.mass;
				va = ((bodyA.mass - bodyB.mass) * ua + 2f * bodyB.mass * ub) / mass;
				vb = ((bodyB.mass - bodyA.mass) * ub + 2f * bodyA.mass * ua) / mass;
			}
			if (moveA) bodyA.velocity += normal * (va - ua);
			if (moveB) bodyB.velocity += normal * (vb - ub);
		}
	}

	public class Rigidbody : Component {
		public Vector3 velocity;
		public Vector3 angularVelocity;
		public float mass = 1f;
		public bool useGravity = true;
		public bool isKinematic;

		/// <summary>
		/// A torque over one fixed step, the body's mass standing for its inertia.
		/// </summary>
		public void AddTorque(Vector3 torque) { angularVelocity += torque * Time.fixedDeltaTime / mass; }

		/// <summary>
		/// A force over one fixed step away from the explosion, falling off to nothing at its radius;
		/// the upwards modifier moves the explosion's centre down.
		/// </summary>
		public void AddExplosionForce(float explosionForce, Vector3 explosionPosition, float explosionRadius, float upwardsModifier = 0f) {
			Vector3 away = transform.position - (explosionPosition - Vector3.up * upwardsModifier);
			float distance = Vector3.Distance(transform.position, explosionPosition);
			if (distance > explosionRadius) return;
			velocity += away.normalized * (explosionForce * (1f - distance / explosionRadius) * Time.fixedDeltaTime / mass);
		}
	}

	public class Collider : Component {
		public bool isTrigger;

		internal float radius {
			get { Vector3 scale = transform.localScale; return 0.5f * System.Math.Max(scale.x, System.Math.Max(scale.y, scale.z)); }
		}
	}

	public class Collision {
		public Collision(Collider collider) { this.collider = collider; }

		public Collider collider { get; private set; }
	}
}
