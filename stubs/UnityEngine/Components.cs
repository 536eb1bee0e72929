// Stand-in for the Unity engine: the plain components the game uses, physics queries against
// boxes, and a navmesh where the whole ground is walkable. No rendering, sound or real physics.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Rigidbody : Component { }
	public class Canvas : Component { }
	public class AudioClip : Object { }
	public class AudioSource : Component { public void Stop() { } }
	public class Renderer : Component { public Material[] materials; }

	public class Material : Object
	{
		Dictionary<string, Vector2> offsets = new Dictionary<string, Vector2>();
		public Vector2 GetTextureOffset(string name) { return offsets.GetValueOrDefault(name); }
		public void SetTextureOffset(string name, Vector2 offset) { offsets[name] = offset; }
	}

	public class Collider : Component { public bool isTrigger; }

	public class BoxCollider : Collider
	{
		public Vector3 center { get; set; }
		public Vector3 size { get; set; } = new Vector3(1, 1, 1);

		internal bool Overlaps(BoxCollider o)
		{
			Vector3 d = transform.position + center - o.transform.position - o.center, s = (size + o.size) / 2;
			return Math.Abs(d.x) < s.x && Math.Abs(d.y) < s.y && Math.Abs(d.z) < s.z;
		}
	}

	public struct Ray
	{
		Vector3 dir;
		public Vector3 origin;
		public Vector3 direction { get { return dir; } set { dir = value.normalized; } }
		public Ray(Vector3 origin, Vector3 direction) { this.origin = origin; dir = direction.normalized; }
	}

	public struct RaycastHit
	{
		public Transform transform;
		public float distance;
	}

	public static class Physics
	{
		// Boxes are axis-aligned: their transform's position plus center, and size.
		public static RaycastHit[] RaycastAll(Ray ray, float maxDistance)
		{
			List<RaycastHit> hits = new List<RaycastHit>();
			foreach (BoxCollider b in Object.FindObjectsOfType<BoxCollider>())
			{
				Vector3 c = b.transform.position + b.center;
				float[] o = { ray.origin.x - c.x, ray.origin.y - c.y, ray.origin.z - c.z }, d = { ray.direction.x, ray.direction.y, ray.direction.z }, h = { b.size.x / 2, b.size.y / 2, b.size.z / 2 };
				float near = 0, far = maxDistance;
				for (int i = 0; i < 3 && near <= far; i++)
				{
					if (d[i] == 0) { if (Math.Abs(o[i]) > h[i]) far = -1; continue; }
					float t1 = (-h[i] - o[i]) / d[i], t2 = (h[i] - o[i]) / d[i];
					near = Math.Max(near, Math.Min(t1, t2));
					far = Math.Min(far, Math.Max(t1, t2));
				}
				if (near <= far) hits.Add(new RaycastHit { transform = b.transform, distance = near });
			}
			return hits.ToArray();
		}
	}

	public struct NavMeshHit { public Vector3 position; }
	public class NavMeshPath { }

	public static class NavMesh
	{
		public const int AllAreas = -1;
		public static bool SamplePosition(Vector3 sourcePosition, out NavMeshHit hit, float maxDistance, int areaMask)
		{
			hit = new NavMeshHit { position = sourcePosition };
			return true;
		}
	}

	// Walks straight toward its destination at its speed and stops within stoppingDistance.
	public class NavMeshAgent : Component
	{
		Vector3 dest;
		public float speed = 3.5f, stoppingDistance;
		public bool pathPending { get { return false; } }
		public bool hasPath { get; private set; }
		public Vector3 velocity { get; private set; }
		public float remainingDistance { get { return hasPath ? (dest - transform.position).magnitude : 0; } }
		public Vector3 destination { get { return dest; } set { dest = value; hasPath = true; } }
		public bool SetDestination(Vector3 target) { destination = target; return true; }

		internal void Walk()
		{
			float left = remainingDistance - stoppingDistance;
			Vector3 step = left > 0 ? (dest - transform.position).normalized * Math.Min(speed * Time.deltaTime, left) : Vector3.zero;
			transform.position += step;
			velocity = Time.deltaTime > 0 ? step / Time.deltaTime : Vector3.zero;
		}
	}
}

namespace UnityEngine.UI
{
	public class Text : Component { public string text; }
}
