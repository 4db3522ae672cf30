// Stand-in for the Unity engine's 2D physics: box and circle colliders, triggers and solid contacts, no forces.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public class Collider2D : Behaviour
	{
		public bool isTrigger;
		internal virtual Vector2 half { get { return Vector2.zero; } }
	}

	public class BoxCollider2D : Collider2D
	{
		public Vector2 size = new Vector2(1, 1);
		internal override Vector2 half { get { return size * .5f; } }
	}

	public class CircleCollider2D : Collider2D
	{
		public float radius = .5f;
		internal override Vector2 half { get { return new Vector2(radius, radius); } }
	}

	public class Rigidbody2D : Component
	{
		public bool isKinematic;
		public Vector2 force;
		public void AddForce(Vector2 f) { force += f; }
	}

	public class Collision2D
	{
		public Collider2D collider;
		public GameObject gameObject { get { return collider.gameObject; } }
		public Transform transform { get { return collider.transform; } }
	}

	/// <summary>
	/// Colliders touch when their boxes overlap, a circle against a box as a circle; a pair counts only when
	/// one of them has a Rigidbody2D. A moving non-kinematic body that runs into a solid it did not touch at
	/// the last step goes back, a circle off a box only out along the normal from the box's nearest point.
	/// Contact messages go only while both objects are active.
	/// </summary>
	internal static class Physics2D
	{
		static Dictionary<Collider2D, Vector3> last = new Dictionary<Collider2D, Vector3>();
		static HashSet<(Collider2D, Collider2D)> triggers = new HashSet<(Collider2D, Collider2D)>();
		static HashSet<(Collider2D, Collider2D)> contacts = new HashSet<(Collider2D, Collider2D)>();

		internal static void clear()
		{
			last.Clear();
			triggers.Clear();
			contacts.Clear();
		}

		static Vector3 nearest(Collider2D b, Vector3 pb, Vector3 p)
		{
			Vector2 h = b.half;
			return new Vector3(System.Math.Clamp(p.x, pb.x - h.x, pb.x + h.x), System.Math.Clamp(p.y, pb.y - h.y, pb.y + h.y), p.z);
		}

		static bool overlap(Collider2D a, Vector3 pa, Collider2D b, Vector3 pb)
		{
			if (a is BoxCollider2D && b is CircleCollider2D)
			{
				return overlap(b, pb, a, pa);
			}
			Vector2 ha = a.half, hb = b.half;
			if (a is CircleCollider2D && b is BoxCollider2D)
			{
				Vector3 d = pa - nearest(b, pb, pa);
				return d.x * d.x + d.y * d.y < ha.x * ha.x;
			}
			return pa.x - ha.x < pb.x + hb.x && pb.x - hb.x < pa.x + ha.x
				&& pa.y - ha.y < pb.y + hb.y && pb.y - hb.y < pa.y + ha.y;
		}

		static Vector3 start(Collider2D c)
		{
			Vector3 p;
			return last.TryGetValue(c, out p) ? p : c.transform.position;
		}

		/// <summary>Where body a, blocked by b, goes: a circle out of a box, a hair past touching so the next step starts clear; else back to from.</summary>
		static Vector3 blocked(Collider2D a, Collider2D b, Vector3 from)
		{
			Vector3 p = a.transform.position, d = p - nearest(b, b.transform.position, p);
			float length = (float)System.Math.Sqrt(d.x * d.x + d.y * d.y);
			return a is CircleCollider2D && b is BoxCollider2D && length > 0 ? p + d * (System.Math.Max(length, a.half.x + .001f) / length - 1) : from;
		}

		static void message(Collider2D a, Collider2D b, string name)
		{
			foreach ((Collider2D to, Collider2D other) in new[] { (a, b), (b, a) })
			{
				if (a.gameObject.activeInHierarchy && b.gameObject.activeInHierarchy)
				{
					Host.Send(to.gameObject, name, name.StartsWith("OnCollision") ? new Collision2D { collider = other } : (object)other);
				}
			}
		}

		internal static void step()
		{
			List<Collider2D> all = Host.objects.Where(x => x.activeInHierarchy)
				.SelectMany(x => x.components.OfType<Collider2D>()).Where(x => x.enabled).ToList();
			List<Collider2D> bodies = all.Where(x => x.GetComponent<Rigidbody2D>() != null).ToList();

			HashSet<(Collider2D, Collider2D)> touching = new HashSet<(Collider2D, Collider2D)>();
			foreach (Collider2D a in bodies)
			{
				Rigidbody2D body = a.GetComponent<Rigidbody2D>();
				Vector3 from = start(a);
				if (a.isTrigger || body.isKinematic || from == a.transform.position)
				{
					continue;
				}
				List<Collider2D> hit = all.Where(b => b != a && !b.isTrigger && b.gameObject != a.gameObject
					&& overlap(a, a.transform.position, b, b.transform.position) && !overlap(a, from, b, start(b))).ToList();
				if (hit.Count == 0)
				{
					continue;
				}
				foreach (Collider2D b in hit)
				{
					a.transform.position = blocked(a, b, from);
					if (!contacts.Contains((a, b)))
					{
						message(a, b, "OnCollisionEnter2D");
					}
					touching.Add((a, b));
					message(a, b, "OnCollisionStay2D");
				}
			}
			contacts = touching;

			HashSet<(Collider2D, Collider2D)> now = new HashSet<(Collider2D, Collider2D)>();
			foreach (Collider2D a in bodies)
			{
				foreach (Collider2D b in all)
				{
					if (b == a || b.gameObject == a.gameObject || !a.isTrigger && !b.isTrigger || now.Contains((b, a)))
					{
						continue;
					}
					if (a.gameObject.activeInHierarchy && b.gameObject.activeInHierarchy
						&& overlap(a, a.transform.position, b, b.transform.position))
					{
						now.Add((a, b));
					}
				}
			}
			foreach ((Collider2D a, Collider2D b) in now)
			{
				if (!triggers.Contains((a, b)) && !triggers.Contains((b, a)))
				{
					message(a, b, "OnTriggerEnter2D");
				}
				message(a, b, "OnTriggerStay2D");
			}
			foreach ((Collider2D a, Collider2D b) in triggers)
			{
				if (!now.Contains((a, b)) && !now.Contains((b, a)))
				{
					message(a, b, "OnTriggerExit2D");
				}
			}
			triggers = now;
			last = all.ToDictionary(x => x, x => x.transform.position);
		}
	}
}
