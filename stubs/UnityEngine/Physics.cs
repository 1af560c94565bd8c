// Stand-in for Unity's 2D physics, plain: boxes, bodies with gravity and drag that rest on the floor,
// trigger messages and Linecast. No physics engine.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public enum ForceMode2D
	{
		Force,
		Impulse
	}

	public class Collider2D : Behaviour
	{
		public bool isTrigger;
	}

	public class BoxCollider2D : Collider2D
	{
		public Vector2 size;

		internal bool Overlaps(BoxCollider2D other)
		{
			Vector3 d = transform.position - other.transform.position;
			return Mathf.Abs(d.x) < (size.x + other.size.x) / 2 && Mathf.Abs(d.y) < (size.y + other.size.y) / 2;
		}

		internal bool Crosses(Vector2 start, Vector2 end)
		{
			Vector2 c = transform.position;
			float t0 = 0f, t1 = 1f;
			void Clip(float from, float delta, float low, float high)
			{
				if (delta == 0f)
				{
					t1 = from < low || from > high ? -1f : t1;
					return;
				}
				float a = (low - from) / delta, b = (high - from) / delta;
				t0 = Math.Max(t0, Math.Min(a, b));
				t1 = Math.Min(t1, Math.Max(a, b));
			}
			Clip(start.x, end.x - start.x, c.x - size.x / 2, c.x + size.x / 2);
			Clip(start.y, end.y - start.y, c.y - size.y / 2, c.y + size.y / 2);
			return t0 <= t1;
		}
	}

	public class Rigidbody2D : Component
	{
		public Vector2 velocity;
		public float mass = 1f;
		public float gravityScale = 1f;
		public float drag;

		public void AddForce(Vector2 force, ForceMode2D mode = ForceMode2D.Force)
		{
			velocity += force * ((mode == ForceMode2D.Impulse ? 1f : Time.fixedDeltaTime) / mass);
		}
	}

	public static class Physics2D
	{
		public static Vector2 gravity = new Vector2(0f, -9.81f);
		private static HashSet<(BoxCollider2D, BoxCollider2D)> touching = new HashSet<(BoxCollider2D, BoxCollider2D)>();

		/// <summary>
		/// This stub returns a bool, unlike Unity, whose Linecast returns a RaycastHit2D.
		/// </summary>
		public static bool Linecast(Vector2 start, Vector2 end, int layerMask)
		{
			return Boxes().Any(b => (layerMask & 1 << b.gameObject.layer) != 0 && b.Crosses(start, end));
		}

		// One fixed step: moves the bodies, sets falling ones on the floor, then sends the triggers that begin.
		internal static void Step()
		{
			float dt = Time.fixedDeltaTime;
			BoxCollider2D[] boxes = Boxes();
			foreach (Rigidbody2D body in Object.FindObjectsOfType<Rigidbody2D>())
			{
				body.velocity = (body.velocity + gravity * (body.gravityScale * dt)) * (1f / (1f + dt * body.drag));
				body.transform.position += (Vector3)(body.velocity * dt);
				BoxCollider2D box = body.GetComponent<BoxCollider2D>();
				if (box == null || !box.enabled || box.isTrigger || body.velocity.y > 0f)
				{
					continue;
				}
				foreach (BoxCollider2D floor in boxes.Where(f => !f.isTrigger && f.GetComponent<Rigidbody2D>() == null && box.Overlaps(f)))
				{
					Vector3 p = body.transform.position;
					body.transform.position = new Vector3(p.x, floor.transform.position.y + (floor.size.y + box.size.y) / 2, p.z);
					body.velocity = new Vector2(body.velocity.x, 0f);
				}
			}
			HashSet<(BoxCollider2D, BoxCollider2D)> now = new HashSet<(BoxCollider2D, BoxCollider2D)>();
			for (int i = 0; i < boxes.Length; i++)
			{
				for (int j = i + 1; j < boxes.Length; j++)
				{
					BoxCollider2D a = boxes[i], b = boxes[j];
					if ((a.isTrigger || b.isTrigger) && (a.GetComponent<Rigidbody2D>() != null || b.GetComponent<Rigidbody2D>() != null) && a.Overlaps(b))
					{
						now.Add((a, b));
					}
				}
			}
			// Only trigger entries are sent here; unlike Unity, this stub never sends
			// OnTriggerStay2D or OnTriggerExit2D.
			foreach ((BoxCollider2D a, BoxCollider2D b) in now.Except(touching).ToList())
			{
				a.gameObject.SendMessage("OnTriggerEnter2D", b);
				b.gameObject.SendMessage("OnTriggerEnter2D", a);
			}
			touching = now;
		}

		private static BoxCollider2D[] Boxes() => Object.FindObjectsOfType<BoxCollider2D>().Where(b => b.enabled).ToArray();
	}
}
