// Stand-in for the Unity engine, not the engine: only the members this project calls.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	[Flags]
	public enum RigidbodyConstraints
	{
		FreezePositionX = 2,
		FreezePositionY = 4,
		FreezePositionZ = 8,
		FreezeRotation = 112,
		FreezeAll = 126
	}

	public class Rigidbody : Component
	{
		public Vector3 velocity;
		public RigidbodyConstraints constraints;
		public float drag;

		internal List<Collider> contacts = new List<Collider>();
	}

	/// <summary>
	/// A box: size and center are in the object's own space; bounds leave its rotation out.
	/// </summary>
	public class Collider : Component
	{
		public Vector3 center;
		public Vector3 size = new Vector3(1, 1, 1);
		/// <summary>
		/// Never read: the engine's contact check sends OnCollisionEnter and OnCollisionExit for
		/// triggers too, where Unity sends OnTriggerEnter and OnTriggerExit.
		/// </summary>
		public bool isTrigger;

		public Bounds bounds { get { return new Bounds(transform.position + center, size); } }
	}

	public struct Bounds
	{
		public Vector3 center;
		public Vector3 extents;

		public Bounds(Vector3 center, Vector3 size)
		{
			this.center = center;
			extents = size / 2;
		}
	}

	public struct Ray
	{
		public Vector3 origin;
		public Vector3 direction;

		public Ray(Vector3 origin, Vector3 direction)
		{
			this.origin = origin;
			this.direction = Vector3.Normalize(direction);
		}
	}

	public struct RaycastHit
	{
		public Transform transform;
		public Vector3 normal;
		public float distance;
	}

	public class Collision
	{
		public GameObject gameObject;
	}

	public struct LayerMask
	{
	}

	public static class Physics
	{
		/// <summary>
		/// The nearest box of an active collider that the ray enters; a box it starts in is not hit.
		/// </summary>
		public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance)
		{
			hitInfo = new RaycastHit { distance = float.MaxValue };
			foreach(Collider box in Engine.Active<Collider>())
			{
				RaycastHit hit;
				if(Enter(box, ray, maxDistance, out hit) && hit.distance < hitInfo.distance)
				{
					hitInfo = hit;
				}
			}

			return hitInfo.transform != null;
		}

		public static bool Linecast(Vector3 start, Vector3 end, out RaycastHit hitInfo)
		{
			return Raycast(new Ray(start, end - start), out hitInfo, Vector3.Distance(start, end));
		}

		internal static bool Touch(Bounds a, Bounds b)
		{
			for(int axis = 0; axis < 3; axis++)
			{
				if(Math.Abs(a.center[axis] - b.center[axis]) > a.extents[axis] + b.extents[axis])
				{
					return false;
				}
			}

			return true;
		}

		private static bool Enter(Collider box, Ray ray, float maxDistance, out RaycastHit hit)
		{
			hit = new RaycastHit { transform = box.transform };
			Quaternion inverse = Quaternion.Inverse(box.transform.rotation);
			Vector3 start = inverse * (ray.origin - box.transform.position) - box.center;
			Vector3 direction = inverse * ray.direction;
			float far = maxDistance;
			int entryAxis = -1;
			for(int axis = 0; axis < 3; axis++)
			{
				float extent = box.size[axis] / 2;
				if(Math.Abs(direction[axis]) < 1e-7f)
				{
					if(Math.Abs(start[axis]) > extent)
					{
						return false;
					}

					continue;
				}

				float near = (-Math.Sign(direction[axis]) * extent - start[axis]) / direction[axis];
				far = Math.Min(far, (Math.Sign(direction[axis]) * extent - start[axis]) / direction[axis]);
				if(near > hit.distance)
				{
					hit.distance = near;
					entryAxis = axis;
				}
			}

			if(entryAxis < 0 || hit.distance > far)
			{
				return false;
			}

			Vector3 normal = Vector3.zero - new Vector3(entryAxis == 0 ? 1 : 0, entryAxis == 1 ? 1 : 0, entryAxis == 2 ? 1 : 0) * Math.Sign(direction[entryAxis]);
			hit.normal = box.transform.rotation * normal;
			return true;
		}
	}
}
