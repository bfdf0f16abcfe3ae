// Stands in for the Unity engine (not Unity's code): 2D box colliders, trigger messages, line casts
// and rigid bodies that move straight to where they are told. Boxes are axis-aligned.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public abstract class Collider2D : Behaviour
	{
		public bool isTrigger;

		internal abstract Vector2 Min { get; }
		internal abstract Vector2 Max { get; }
	}

	public class BoxCollider2D : Collider2D
	{
		public Vector2 size = new Vector2(1f, 1f);
		public Vector2 offset;

		internal override Vector2 Min { get { return (Vector2)transform.position + offset - size / 2f; } }
		internal override Vector2 Max { get { return (Vector2)transform.position + offset + size / 2f; } }
	}

	public class Rigidbody2D : Component
	{
		public Vector2 position { get { return transform.position; } }

		public void MovePosition(Vector2 position) { transform.position = new Vector3(position.x, position.y, transform.position.z); }
	}

	public struct RaycastHit2D
	{
		public Collider2D collider;
		public Transform transform;
	}

	public static class Physics2D
	{
		internal static HashSet<KeyValuePair<Collider2D, Collider2D>> touching = new HashSet<KeyValuePair<Collider2D, Collider2D>>();

		/// <summary>The first enabled collider on the mask's layers that the segment crosses, or none.</summary>
		public static RaycastHit2D Linecast(Vector2 start, Vector2 end, int layerMask)
		{
			RaycastHit2D hit = new RaycastHit2D();
			float nearest = float.MaxValue;
			foreach (Collider2D collider in Engine.Enabled<Collider2D>())
			{
				if ((layerMask & (1 << collider.gameObject.layer)) == 0) continue;
				float t = Crossing(start, end, collider.Min, collider.Max);
				if (t < nearest)
				{
					nearest = t;
					hit.collider = collider;
					hit.transform = collider.transform;
				}
			}
			return hit;
		}

		/// <summary>Where along the segment, from 0 to 1, it enters the box; MaxValue when it misses.</summary>
		static float Crossing(Vector2 start, Vector2 end, Vector2 min, Vector2 max)
		{
			float enter = 0f, leave = 1f;
			float[] s = { start.x, start.y }, d = { end.x - start.x, end.y - start.y }, lo = { min.x, min.y }, hi = { max.x, max.y };
			for (int axis = 0; axis < 2; axis++)
			{
				if (d[axis] == 0f)
				{
					if (s[axis] < lo[axis] || s[axis] > hi[axis]) return float.MaxValue;
					continue;
				}
				float t1 = (lo[axis] - s[axis]) / d[axis], t2 = (hi[axis] - s[axis]) / d[axis];
				enter = Math.Max(enter, Math.Min(t1, t2));
				leave = Math.Min(leave, Math.Max(t1, t2));
			}
			return enter <= leave ? enter : float.MaxValue;
		}

		/// <summary>Sends OnTriggerEnter2D / OnTriggerExit2D for overlapping pairs of which one is a trigger.</summary>
		internal static void UpdateTriggers()
		{
			List<Collider2D> colliders = Engine.Enabled<Collider2D>();
			HashSet<KeyValuePair<Collider2D, Collider2D>> now = new HashSet<KeyValuePair<Collider2D, Collider2D>>();
			for (int i = 0; i < colliders.Count; i++)
			{
				for (int j = i + 1; j < colliders.Count; j++)
				{
					Collider2D a = colliders[i], b = colliders[j];
					if ((a.isTrigger || b.isTrigger) && a.gameObject != b.gameObject && Overlap(a, b))
					{
						now.Add(new KeyValuePair<Collider2D, Collider2D>(a, b));
					}
				}
			}
			foreach (KeyValuePair<Collider2D, Collider2D> pair in now)
			{
				if (!touching.Contains(pair)) Notify(pair, "OnTriggerEnter2D");
			}
			foreach (KeyValuePair<Collider2D, Collider2D> pair in touching)
			{
				if (!now.Contains(pair)) Notify(pair, "OnTriggerExit2D");
			}
			touching = now;
		}

		/// <summary>A destroyed object leaves the triggers it was in, as Unity reports.</summary>
		internal static void Forget(GameObject go)
		{
			foreach (KeyValuePair<Collider2D, Collider2D> pair in new List<KeyValuePair<Collider2D, Collider2D>>(touching))
			{
				if (pair.Key.gameObject != go && pair.Value.gameObject != go) continue;
				touching.Remove(pair);
				Notify(pair, "OnTriggerExit2D");
			}
		}

		static bool Overlap(Collider2D a, Collider2D b)
		{
			Vector2 aMin = a.Min, aMax = a.Max, bMin = b.Min, bMax = b.Max;
			return aMin.x < bMax.x && bMin.x < aMax.x && aMin.y < bMax.y && bMin.y < aMax.y;
		}

		static void Notify(KeyValuePair<Collider2D, Collider2D> pair, string message)
		{
			if (pair.Key.gameObject != null) Engine.Send(pair.Key.gameObject, message, pair.Value);
			if (pair.Value.gameObject != null) Engine.Send(pair.Value.gameObject, message, pair.Key);
		}
	}
}
