// A plain stand-in for the Unity engine, not the engine: box colliders, character controllers, bodies, rays and the camera's view.
using System.Collections.Generic;

namespace UnityEngine {
	public static class Physics {
		public static Vector3 gravity = new Vector3(0, -9.81f, 0);
		internal static bool[,] m_Ignored = new bool[32, 32];

		public static void IgnoreLayerCollision(int layer1, int layer2, bool ignore)
		{
			m_Ignored[layer1, layer2] = m_Ignored[layer2, layer1] = ignore;
		}

		// Boxes that only touch, or meet by less than a thousandth, do not overlap.
		internal static bool Overlap(Bounds a, Bounds b)
		{
			for (int i = 0; i < 3; i++)
				if (a.min[i] >= b.max[i] - 0.001f || a.max[i] <= b.min[i] + 0.001f)
					return false;
			return true;
		}

		// The first solid collider that the mover meets at the bounds given, and did not meet before.
		internal static Collider Blocking(Collider mover, Bounds at, Bounds before)
		{
			foreach (Collider other in Engine.All<Collider>())
				if (other != mover && !other.isTrigger && !m_Ignored[mover.gameObject.layer, other.gameObject.layer]
				    && Overlap(at, other.bounds) && !Overlap(before, other.bounds))
					return other;
			return null;
		}

		// The nearest solid collider on a layer of the mask along the ray; one that holds the origin is passed through.
		static bool Cast(Vector3 origin, Vector3 direction, float maxDistance, int layerMask, out RaycastHit hit)
		{
			hit = new RaycastHit();
			hit.distance = maxDistance;
			foreach (Collider collider in Engine.All<Collider>())
			{
				Bounds box = collider.bounds;
				if (collider.isTrigger || (layerMask & 1 << collider.gameObject.layer) == 0 || box.Contains(origin))
					continue;
				float near = 0;
				float far = hit.distance;
				int axis = 0;
				for (int i = 0; i < 3; i++)
				{
					if (direction[i] == 0)
					{
						if (origin[i] < box.min[i] || origin[i] > box.max[i])
							far = -1;
						continue;
					}
					float toMin = (box.min[i] - origin[i]) / direction[i];
					float toMax = (box.max[i] - origin[i]) / direction[i];
					if (Mathf.Min(toMin, toMax) > near)
					{
						near = Mathf.Min(toMin, toMax);
						axis = i;
					}
					far = Mathf.Min(far, Mathf.Max(toMin, toMax));
				}
				if (near <= far)
				{
					hit.distance = near;
					hit.point = origin + direction * near;
					hit.normal = Vector3.zero;
					hit.normal[axis] = -Mathf.Sign(direction[axis]);
					hit.collider = collider;
				}
			}
			return hit.collider != null;
		}

		public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance)
		{
			return Cast(ray.origin, ray.direction, maxDistance, ~0, out hitInfo);
		}

		public static bool Linecast(Vector3 start, Vector3 end, int layerMask)
		{
			RaycastHit hit;
			return Cast(start, (end - start).normalized, (end - start).magnitude, layerMask, out hit);
		}

		public static Collider[] OverlapSphere(Vector3 position, float radius)
		{
			List<Collider> touched = new List<Collider>();
			foreach (Collider collider in Engine.All<Collider>())
			{
				Bounds box = collider.bounds;
				Vector3 nearest = position;
				for (int i = 0; i < 3; i++)
					nearest[i] = Mathf.Clamp(position[i], box.min[i], box.max[i]);
				if ((nearest - position).magnitude <= radius)
					touched.Add(collider);
			}
			return touched.ToArray();
		}
	}

	public abstract class Collider : Component {
		public bool isTrigger;
		public Vector3 center;

		internal abstract Vector3 Size { get; }

		public Bounds bounds { get { return new Bounds(transform.TransformPoint(center), Size); } }
	}

	public class BoxCollider : Collider {
		public Vector3 size = Vector3.one;

		internal override Vector3 Size { get { return size; } }
	}

	public class CharacterController : Collider {
		public float height = 2;
		public float radius = 0.5f;
		public float stepOffset = 0.3f;
		public bool isGrounded;

		internal override Vector3 Size { get { return new Vector3(radius * 2, height, radius * 2); } }

		// Moves sideways, stepping onto what is no higher than stepOffset and held back by the rest, then up or down.
		public void Move(Vector3 motion)
		{
			Bounds before = bounds;
			Vector3 sideways = new Vector3(motion.x, 0, motion.z);
			transform.position += sideways;
			Collider obstacle = Physics.Blocking(this, bounds, before);
			if (obstacle != null && obstacle.bounds.max.y - bounds.min.y <= stepOffset)
				transform.position += new Vector3(0, obstacle.bounds.max.y - bounds.min.y, 0);
			else if (obstacle != null)
				transform.position -= sideways;

			before = bounds;
			transform.position += new Vector3(0, motion.y, 0);
			obstacle = Physics.Blocking(this, bounds, before);
			if (obstacle != null && motion.y < 0)
				transform.position += new Vector3(0, obstacle.bounds.max.y - bounds.min.y, 0);
			else if (obstacle != null)
				transform.position -= new Vector3(0, motion.y, 0);

			Bounds below = bounds;
			below.center.y -= 0.01f;
			isGrounded = Physics.Blocking(this, below, bounds) != null;
		}
	}

	public class Rigidbody : Component {
		public Vector3 velocity;

		// A force held for one physics step of 0.02 s on a body of mass 1.
		public void AddForce(float x, float y, float z)
		{
			velocity += new Vector3(x, y, z) * 0.02f;
		}

		// Falls under gravity, one axis at a time, and comes to rest on what stops it.
		internal void Step()
		{
			velocity += Physics.gravity * Time.deltaTime;
			for (int i = 0; i < 3; i++)
			{
				Bounds before = collider.bounds;
				Vector3 step = Vector3.zero;
				step[i] = velocity[i] * Time.deltaTime;
				transform.position += step;
				if (Physics.Blocking(collider, collider.bounds, before) != null)
				{
					transform.position -= step;
					velocity = Vector3.zero;
				}
			}
		}
	}

	public class Camera : Behaviour {
		public float fieldOfView = 60;
		public float aspect = 16f / 9;
		public float nearClipPlane = 0.3f;
		public float farClipPlane = 1000;

		public static Camera main { get { return GameObject.FindGameObjectWithTag("MainCamera").GetComponent<Camera>(); } }

		public Ray ViewportPointToRay(Vector3 position)
		{
			float tan = Mathf.Tan(fieldOfView * Mathf.Deg2Rad / 2);
			return new Ray(transform.position, transform.rotation * new Vector3((position.x * 2 - 1) * tan * aspect, (position.y * 2 - 1) * tan, 1));
		}
	}

	public static class GeometryUtility {
		// Left, right, bottom, top, near and far, each facing into the view.
		public static Plane[] CalculateFrustumPlanes(Camera camera)
		{
			Transform view = camera.transform;
			float tan = Mathf.Tan(camera.fieldOfView * Mathf.Deg2Rad / 2);
			return new Plane[] {
				new Plane(view.rotation * new Vector3(1, 0, tan * camera.aspect), view.position),
				new Plane(view.rotation * new Vector3(-1, 0, tan * camera.aspect), view.position),
				new Plane(view.rotation * new Vector3(0, 1, tan), view.position),
				new Plane(view.rotation * new Vector3(0, -1, tan), view.position),
				new Plane(view.forward, view.position + view.forward * camera.nearClipPlane),
				new Plane(-view.forward, view.position + view.forward * camera.farClipPlane)
			};
		}

		// False only when the box lies wholly behind one plane: even its corner farthest along the normal.
		public static bool TestPlanesAABB(Plane[] planes, Bounds bounds)
		{
			foreach (Plane plane in planes)
			{
				Vector3 sign = new Vector3(Mathf.Sign(plane.normal.x), Mathf.Sign(plane.normal.y), Mathf.Sign(plane.normal.z));
				if (plane.GetDistanceToPoint(bounds.center + Vector3.Scale(bounds.extents, sign)) < 0)
					return false;
			}
			return true;
		}
	}
}
