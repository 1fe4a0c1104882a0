// Stand-in for the engine's 2D physics: bodies move under gravity and forces at each fixed step,
// circles and axis-aligned boxes meet, a new overlap sends OnTriggerEnter2D or OnCollisionEnter2D
// to both objects, and a solid hit bounces the body back along the normal. Layers set to ignore
// each other never meet. Joints are data only.
using System.Collections.Generic;

namespace UnityEngine
{
	public class PhysicsMaterial2D : Object
	{
		public float bounciness;
		/// <summary>
		/// Friction is never applied in this stub's contact response, so bodies slide freely,
		/// unlike Unity, which uses it to slow sliding contacts.
		/// </summary>
		public float friction = 0.4f;
	}

	public class Rigidbody2D : Component
	{
		public Vector2 velocity;
		public float angularVelocity;
		public bool isKinematic;
		public float mass = 1;
		public float gravityScale = 1;
		[System.NonSerialized] internal Vector2 force;
		[System.NonSerialized] internal float torque;

		/// <summary>A force over the next fixed step: the velocity grows by force * step / mass.</summary>
		public void AddForce (Vector2 _force)
		{
			force += _force;
		}

		public void AddTorque (float _torque)
		{
			torque += _torque;
		}
	}

	public abstract class Collider2D : Behaviour
	{
		static int count;
		[System.NonSerialized] internal readonly int id = ++count;

		public bool isTrigger;
		public Vector2 offset;
		public PhysicsMaterial2D sharedMaterial;

		internal Vector2 Center { get { return transform.TransformPoint (offset); } }

		internal Vector2 Scale {
			get {
				Vector3 s = transform.lossyScale;
				return new Vector2 (Mathf.Abs (s.x), Mathf.Abs (s.y));
			}
		}

		internal abstract Vector2 HalfSize { get; }

		public Bounds bounds { get { return new Bounds (Center, HalfSize * 2); } }

		internal Rigidbody2D Body { get { return GetComponent<Rigidbody2D> (); } }
	}

	public class CircleCollider2D : Collider2D
	{
		public float radius = 0.5f;

		internal float WorldRadius { get { return radius * Mathf.Max (Scale.x, Scale.y); } }

		internal override Vector2 HalfSize { get { return new Vector2 (WorldRadius, WorldRadius); } }
	}

	public class BoxCollider2D : Collider2D
	{
		public Vector2 size = Vector2.one;

		/// <summary>
		/// The box stays axis-aligned here and ignores the object's rotation, unlike Unity, whose
		/// box colliders turn with the transform.
		/// </summary>
		internal override Vector2 HalfSize { get { return new Vector2 (size.x * Scale.x, size.y * Scale.y) * 0.5f; } }
	}

	/// <summary>
	/// Joints here hold anchors only and never constrain a body, unlike Unity, which keeps jointed
	/// bodies together.
	/// </summary>
	public abstract class Joint2D : Behaviour
	{
		public Vector2 anchor;
		public Vector2 connectedAnchor;
	}

	public class HingeJoint2D : Joint2D
	{
	}

	public class SpringJoint2D : Joint2D
	{
	}

	public struct ContactPoint2D
	{
		public Vector2 point;
		/// <summary>Points from the other object towards the one receiving the message.</summary>
		public Vector2 normal;
	}

	public class Collision2D
	{
		public GameObject gameObject;
		public Collider2D collider;
		public Vector2 relativeVelocity;
		public ContactPoint2D[] contacts;
	}

	public static class Physics2D
	{
		public static Vector2 gravity = new Vector2 (0, -9.81f);
		const float touching = 0.01f, maxMove = 0.1f;
		static HashSet<long> contacts = new HashSet<long> ();
		/// <summary>For each layer, the layers it does not meet (the project's layer collision setting).</summary>
		static int[] ignoredLayers = new int[32];

		internal static void Reset ()
		{
			gravity = new Vector2 (0, -9.81f);
			contacts.Clear ();
			ignoredLayers = new int[32];
		}

		public static void IgnoreLayerCollision (int _layer1, int _layer2, bool _ignore = true)
		{
			if (_ignore) {
				ignoredLayers [_layer1] |= 1 << _layer2;
				ignoredLayers [_layer2] |= 1 << _layer1;
			} else {
				ignoredLayers [_layer1] &= ~(1 << _layer2);
				ignoredLayers [_layer2] &= ~(1 << _layer1);
			}
		}

		struct Contact
		{
			public float depth;
			public Vector2 normal, point;
		}

		/// <summary>How far a overlaps b, with the normal pointing from b towards a.</summary>
		static Contact Test (Collider2D _a, Collider2D _b)
		{
			Contact contact = new Contact ();
			Vector2 ca = _a.Center, cb = _b.Center;
			CircleCollider2D circleA = _a as CircleCollider2D, circleB = _b as CircleCollider2D;
			if (circleA != null && circleB != null) {
				Vector2 d = ca - cb;
				float distance = d.magnitude;
				contact.normal = distance > 0 ? d / distance : new Vector2 (0, 1);
				contact.depth = circleA.WorldRadius + circleB.WorldRadius - distance;
				contact.point = cb + contact.normal * circleB.WorldRadius;
			} else if (circleA != null) {
				contact = CircleBox (ca, circleA.WorldRadius, cb, _b.HalfSize);
			} else if (circleB != null) {
				contact = CircleBox (cb, circleB.WorldRadius, ca, _a.HalfSize);
				contact.normal = -contact.normal;
			} else {
				Vector2 d = ca - cb, h = _a.HalfSize + _b.HalfSize;
				float ox = h.x - Mathf.Abs (d.x), oy = h.y - Mathf.Abs (d.y);
				contact.depth = Mathf.Min (ox, oy);
				contact.normal = ox < oy ? new Vector2 (Mathf.Sign (d.x), 0) : new Vector2 (0, Mathf.Sign (d.y));
				contact.point = (ca + cb) * 0.5f;
			}
			return contact;
		}

		static Contact CircleBox (Vector2 _center, float _radius, Vector2 _box, Vector2 _half)
		{
			Contact contact = new Contact ();
			Vector2 closest = new Vector2 (Mathf.Clamp (_center.x, _box.x - _half.x, _box.x + _half.x), Mathf.Clamp (_center.y, _box.y - _half.y, _box.y + _half.y));
			Vector2 d = _center - closest;
			float distance = d.magnitude;
			if (distance > 0) {
				contact.normal = d / distance;
				contact.depth = _radius - distance;
			} else {
				Vector2 inside = _center - _box;
				float ox = _half.x - Mathf.Abs (inside.x), oy = _half.y - Mathf.Abs (inside.y);
				contact.normal = ox < oy ? new Vector2 (Mathf.Sign (inside.x), 0) : new Vector2 (0, Mathf.Sign (inside.y));
				contact.depth = _radius + Mathf.Min (ox, oy);
			}
			contact.point = closest;
			return contact;
		}

		static long Key (Collider2D _a, Collider2D _b)
		{
			return _a.id < _b.id ? (long)_a.id << 32 | (uint)_b.id : (long)_b.id << 32 | (uint)_a.id;
		}

		static void Collect (List<Rigidbody2D> _bodies, List<Collider2D> _colliders)
		{
			foreach (GameObject go in Host.objects) {
				if (!go.activeInHierarchy) {
					continue;
				}
				foreach (Component component in go.components) {
					// Kinematic bodies are skipped, so they never move in this stub, unlike Unity,
					// which moves a kinematic body by its velocity; their colliders still act as
					// static obstacles.
					if (component is Rigidbody2D && !((Rigidbody2D)component).isKinematic) {
						_bodies.Add ((Rigidbody2D)component);
					} else if (component is Collider2D && ((Collider2D)component).enabled) {
						_colliders.Add ((Collider2D)component);
					}
				}
			}
		}

		internal static void Step (float _dt)
		{
			List<Rigidbody2D> bodies = new List<Rigidbody2D> ();
			List<Collider2D> colliders = new List<Collider2D> ();
			Collect (bodies, colliders);
			HashSet<long> now = new HashSet<long> ();
			List<System.Action> messages = new List<System.Action> ();
			foreach (Rigidbody2D body in bodies) {
				body.velocity += (gravity * body.gravityScale + body.force / body.mass) * _dt;
				body.angularVelocity += body.torque / (body.mass * 0.125f) * _dt * Mathf.Rad2Deg;
				body.force = Vector2.zero;
				body.torque = 0;
				List<Collider2D> own = colliders.FindAll (c => c.gameObject == body.gameObject);
				int steps = System.Math.Max (1, Mathf.CeilToInt (body.velocity.magnitude * _dt / maxMove));
				for (int s = 0; s < steps; s++) {
					body.transform.position += (Vector3)(body.velocity * (_dt / steps));
					foreach (Collider2D mine in own) {
						foreach (Collider2D other in colliders) {
							if (other.gameObject != body.gameObject && (ignoredLayers [mine.gameObject.layer] & 1 << other.gameObject.layer) == 0) {
								Meet (body, mine, other, now, messages);
							}
						}
					}
				}
				body.transform.rotation = body.transform.rotation * Quaternion.Euler (0, 0, body.angularVelocity * _dt);
			}
			// Only enter messages are ever sent: a pair that stops touching silently drops out of
			// the set, unlike Unity, which also sends Stay and Exit messages.
			contacts = now;
			foreach (System.Action message in messages) {
				message ();
			}
		}

		static void Meet (Rigidbody2D _body, Collider2D _mine, Collider2D _other, HashSet<long> _now, List<System.Action> _messages)
		{
			Contact contact = Test (_mine, _other);
			if (contact.depth <= -touching) {
				return;
			}
			long key = Key (_mine, _other);
			bool solid = !_mine.isTrigger && !_other.isTrigger;
			if (solid && contact.depth <= 0) {
				// Touching keeps a contact that has begun; a solid contact begins where the two overlap.
				if (contacts.Contains (key)) {
					_now.Add (key);
				}
				return;
			}
			bool entered = !contacts.Contains (key) && _now.Add (key);
			_now.Add (key);
			if (!solid) {
				if (entered) {
					_messages.Add (() => {
						Send (_mine.gameObject, "OnTriggerEnter2D", _other);
						Send (_other.gameObject, "OnTriggerEnter2D", _mine);
					});
				}
				return;
			}
			Rigidbody2D otherBody = _other.Body;
			Vector2 relative = _body.velocity - (otherBody == null ? Vector2.zero : otherBody.velocity);
			// Only this body is pushed out and bounced, whatever the other's mass, unlike Unity,
			// which shares the impulse between two dynamic bodies by their masses.
			_body.transform.position += (Vector3)(contact.normal * contact.depth);
			float into = Vector2.Dot (_body.velocity, contact.normal);
			if (into < 0) {
				float bounciness = _mine.sharedMaterial == null ? 0 : _mine.sharedMaterial.bounciness;
				_body.velocity -= contact.normal * (into * (1 + bounciness));
			}
			if (entered) {
				Collision2D toMine = new Collision2D { gameObject = _other.gameObject, collider = _other, relativeVelocity = relative, contacts = new[] { new ContactPoint2D { point = contact.point, normal = contact.normal } } };
				Collision2D toOther = new Collision2D { gameObject = _mine.gameObject, collider = _mine, relativeVelocity = relative, contacts = new[] { new ContactPoint2D { point = contact.point, normal = -contact.normal } } };
				_messages.Add (() => {
					Send (_mine.gameObject, "OnCollisionEnter2D", toMine);
					Send (_other.gameObject, "OnCollisionEnter2D", toOther);
				});
			}
		}

		static void Send (GameObject _go, string _message, object _argument)
		{
			foreach (Component component in _go.components.ToArray ()) {
				if (component is MonoBehaviour && _go.activeInHierarchy) {
					((MonoBehaviour)component).Send (_message, _argument);
				}
			}
		}

		/// <summary>Colliders on the masked layers that a circle overlaps, up to the results' length.</summary>
		public static int OverlapCircleNonAlloc (Vector2 _point, float _radius, Collider2D[] _results, int _layerMask = -1)
		{
			int found = 0;
			foreach (GameObject go in Host.objects) {
				if (!go.activeInHierarchy || (1 << go.layer & _layerMask) == 0) {
					continue;
				}
				foreach (Collider2D collider in go.GetComponents<Collider2D> ()) {
					if (found < _results.Length && collider.enabled && Overlaps (_point, _radius, collider)) {
						_results [found++] = collider;
					}
				}
			}
			return found;
		}

		static bool Overlaps (Vector2 _point, float _radius, Collider2D _collider)
		{
			CircleCollider2D circle = _collider as CircleCollider2D;
			if (circle != null) {
				return (_point - circle.Center).magnitude < _radius + circle.WorldRadius;
			}
			return CircleBox (_point, _radius, _collider.Center, _collider.HalfSize).depth > 0;
		}
	}
}
