// Plain stand-in for Unity's physics types. There is no simulation: nothing integrates
// positions, no gravity, no collision response, joints and cloth are data only.
// Rigidbody keeps its values and AddForce changes velocity by the ForceMode rule;
// Physics.Raycast/RaycastAll test rays against the enabled BoxColliders of active objects as
// world axis-aligned boxes (a rotated box counts as the box around it).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public enum ForceMode { Force, Acceleration, Impulse, VelocityChange }
	public enum ForceMode2D { Force, Impulse }
	public enum CollisionDetectionMode { Discrete, Continuous, ContinuousDynamic }
	[Flags] public enum CollisionFlags { None = 0, Sides = 1, Above = 2, Below = 4 }

	public class PhysicMaterial : Object { }

	public class Collider : Component
	{
		public bool enabled = true;
		public bool isTrigger;
		public PhysicMaterial material;

		// World box; a collider without a shape is the point at its transform.
		internal virtual void GetBounds(out Vector3 min, out Vector3 max) { min = max = transform.position; }

		public Vector3 ClosestPointOnBounds(Vector3 p)
		{
			GetBounds(out Vector3 min, out Vector3 max);
			return new Vector3(Mathf.Clamp(p.x, min.x, max.x), Mathf.Clamp(p.y, min.y, max.y), Mathf.Clamp(p.z, min.z, max.z));
		}
	}

	public class BoxCollider : Collider
	{
		internal Vector3 center = Vector3.zero;
		public Vector3 size = Vector3.one;

		internal override void GetBounds(out Vector3 min, out Vector3 max)
		{
			Vector3 c = transform.TransformPoint(center), h = Vector3.Scale(size, transform.lossyScale) * 0.5f;
			Quaternion r = transform.rotation;
			Vector3 ex = r * new Vector3(h.x, 0, 0), ey = r * new Vector3(0, h.y, 0), ez = r * new Vector3(0, 0, h.z);
			Vector3 e = new Vector3(Math.Abs(ex.x) + Math.Abs(ey.x) + Math.Abs(ez.x), Math.Abs(ex.y) + Math.Abs(ey.y) + Math.Abs(ez.y), Math.Abs(ex.z) + Math.Abs(ey.z) + Math.Abs(ez.z));
			min = c - e; max = c + e;
		}
	}

	public class CharacterController : Collider
	{
		// No obstacles are checked: the transform moves by the full motion.
		public CollisionFlags Move(Vector3 motion) { transform.position = transform.position + motion; return CollisionFlags.None; }
	}

	public class Rigidbody : Component
	{
		public Vector3 velocity;
		public float mass = 1f, drag, angularDrag = 0.05f;
		public bool useGravity = true, isKinematic;
		public CollisionDetectionMode collisionDetectionMode;

		public Vector3 position { get => transform.position; set => transform.position = value; }
		public Quaternion rotation { get => transform.rotation; set => transform.rotation = value; }
		public void MoveRotation(Quaternion rot) { transform.rotation = rot; }

		public void AddForce(Vector3 force) { AddForce(force, ForceMode.Force); }

		// A kinematic body takes no forces.
		public void AddForce(Vector3 force, ForceMode mode)
		{
			if (isKinematic) return;
			switch (mode)
			{
				case ForceMode.Force: velocity = velocity + force * (Time.fixedDeltaTime / mass); break;
				case ForceMode.Acceleration: velocity = velocity + force * Time.fixedDeltaTime; break;
				case ForceMode.Impulse: velocity = velocity + force / mass; break;
				default: velocity = velocity + force; break;
			}
		}
	}

	public class Rigidbody2D : Component
	{
		public Vector2 velocity;
		public float mass = 1f;

		public void AddForce(Vector2 force, ForceMode2D mode)
		{
			float k = mode == ForceMode2D.Force ? Time.fixedDeltaTime / mass : 1f / mass;
			velocity = new Vector2(velocity.x + force.x * k, velocity.y + force.y * k);
		}
	}

	public class Joint : Component
	{
		public Rigidbody connectedBody;
		public Vector3 anchor, connectedAnchor;
		public bool autoConfigureConnectedAnchor = true, enableCollision;
		public float breakForce = Mathf.Infinity, breakTorque = Mathf.Infinity;
	}

	public class SpringJoint : Joint
	{
		public float spring, damper, minDistance, maxDistance;
	}

	public class Cloth : Component
	{
		public bool enabled = true;
		public void SetEnabledFading(bool enabled, float interpolationTime = 0.5f) { this.enabled = enabled; }
		// Nothing is simulated, so no transform motion is pending.
		public void ClearTransformMotion() { }
	}

	// Stand-in only constructor: the host builds one for OnCollisionEnter.
	public class Collision
	{
		public Collision(Collider collider) { this.collider = collider; }
		public Collider collider { get; }
		public GameObject gameObject => collider.gameObject;
	}

	public struct RaycastHit
	{
		public Vector3 point, normal;
		public float distance;
		public Collider collider;
	}

	public static class Physics
	{
		public static bool Raycast(Vector3 origin, Vector3 direction, float maxDistance = Mathf.Infinity) =>
			Cast(origin, direction, maxDistance).Count > 0;

		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance = Mathf.Infinity)
		{
			List<RaycastHit> hits = Cast(origin, direction, maxDistance);
			hitInfo = hits.Count > 0 ? hits[0] : default;
			return hits.Count > 0;
		}

		public static RaycastHit[] RaycastAll(Vector3 origin, Vector3 direction, float maxDistance = Mathf.Infinity) =>
			Cast(origin, direction, maxDistance).ToArray();

		// Slab test of each box; boxes the ray starts inside are skipped. Sorted nearest first.
		static List<RaycastHit> Cast(Vector3 origin, Vector3 direction, float maxDistance)
		{
			List<RaycastHit> hits = new List<RaycastHit>();
			Vector3 d = direction.normalized;
			if (d == Vector3.zero) return hits;
			float[] o = { origin.x, origin.y, origin.z }, dir = { d.x, d.y, d.z };
			foreach (BoxCollider box in (BoxCollider[])Object.FindObjectsOfType(typeof(BoxCollider)))
			{
				if (!box.enabled) continue;
				box.GetBounds(out Vector3 bmin, out Vector3 bmax);
				float[] lo = { bmin.x, bmin.y, bmin.z }, hi = { bmax.x, bmax.y, bmax.z };
				float tEnter = float.NegativeInfinity, tExit = float.PositiveInfinity;
				int axis = -1;
				bool miss = false;
				for (int i = 0; i < 3 && !miss; i++)
				{
					if (Math.Abs(dir[i]) < 1e-8f) { miss = o[i] < lo[i] || o[i] > hi[i]; continue; }
					float t1 = (lo[i] - o[i]) / dir[i], t2 = (hi[i] - o[i]) / dir[i];
					if (t1 > t2) (t1, t2) = (t2, t1);
					if (t1 > tEnter) { tEnter = t1; axis = i; }
					tExit = Math.Min(tExit, t2);
					miss = tEnter > tExit;
				}
				if (miss || axis < 0 || tEnter < 0 || tEnter > maxDistance) continue;
				float[] n = new float[3];
				n[axis] = dir[axis] > 0 ? -1 : 1;
				hits.Add(new RaycastHit { point = origin + d * tEnter, normal = new Vector3(n[0], n[1], n[2]), distance = tEnter, collider = box });
			}
			hits.Sort((a, b) => a.distance.CompareTo(b.distance));
			return hits;
		}
	}
}
