// Stand-in for the engine's scene components: an orthographic Camera, box colliders with
// Physics.Raycast and trigger messages, renderers (nothing drawn), audio (nothing heard: a source
// plays its clip's length in game time), and Gizmos (editor only, no effect).
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	/// <summary>
	/// Maps screen points orthographically, tests boxes for raycasts and trigger pairs, and times
	/// audio in game time.
	/// </summary>
	public class Camera : Behaviour
	{
		public bool orthographic = true;
		public float orthographicSize = 5f;

		/// <summary>The first enabled camera tagged MainCamera.</summary>
		public static Camera main => (Camera)Engine.LiveComponents(typeof(Camera), false).FirstOrDefault(c => ((Camera)c).enabledFlag && c.gameObject.tag == "MainCamera");

		float HalfHeight => orthographicSize;
		float HalfWidth => orthographicSize * Screen.width / Screen.height;

		/// <summary>World to screen pixels (bottom-left origin); z is the distance in front of the camera.</summary>
		public Vector3 WorldToScreenPoint(Vector3 p)
		{
			// Camera rotation and the orthographic flag are ignored here, unlike Unity, which
			// projects through the camera's rotation and uses perspective when orthographic is
			// false.
			Vector3 c = transform.position;
			return new Vector3((p.x - c.x) / HalfWidth * Screen.width / 2f + Screen.width / 2f, (p.y - c.y) / HalfHeight * Screen.height / 2f + Screen.height / 2f, p.z - c.z);
		}
		public Vector3 ScreenToWorldPoint(Vector3 p)
		{
			Vector3 c = transform.position;
			return new Vector3(c.x + (p.x - Screen.width / 2f) / (Screen.width / 2f) * HalfWidth, c.y + (p.y - Screen.height / 2f) / (Screen.height / 2f) * HalfHeight, c.z + p.z);
		}
		public Vector3 ViewportToWorldPoint(Vector3 p) => ScreenToWorldPoint(new Vector3(p.x * Screen.width, p.y * Screen.height, p.z));
	}

	public struct Ray
	{
		public Vector3 origin, direction;
		public Ray(Vector3 origin, Vector3 direction) { this.origin = origin; this.direction = direction.normalized; }
	}

	public struct RaycastHit
	{
		public Collider collider { get; internal set; }
		public Vector3 point { get; internal set; }
		public float distance { get; internal set; }
		public Transform transform => collider?.transform;
	}

	public struct Bounds
	{
		public Vector3 center, extents;
		public Vector3 min => center - extents;
		public Vector3 max => center + extents;
		public bool Intersects(Bounds b) => min.x <= b.max.x && max.x >= b.min.x && min.y <= b.max.y && max.y >= b.min.y && min.z <= b.max.z && max.z >= b.min.z;
	}

	public class Collider : Component
	{
		public bool enabled = true;
		public bool isTrigger;
		public virtual Bounds bounds => new Bounds { center = transform.position, extents = Vector3.zero };
	}

	public class BoxCollider : Collider
	{
		public Vector3 center;
		public Vector3 size = Vector3.one;
		public override Bounds bounds
		{
			get
			{
				Vector3 scale = transform.lossyScale;
				Vector3 s = Vector3.Scale(size, scale);
				// Rotation is ignored, unlike Unity, whose bounds enclose the rotated box.
				return new Bounds { center = transform.position + Vector3.Scale(center, scale), extents = new Vector3(Math.Abs(s.x), Math.Abs(s.y), Math.Abs(s.z)) / 2f };
			}
		}
	}

	public static class Physics
	{
		static IEnumerable<Collider> Enabled() => Engine.LiveComponents(typeof(Collider), false).Cast<Collider>().Where(c => c.enabled);

		/// <summary>The nearest enabled collider that the ray crosses (slab test on its box).</summary>
		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo)
		{
			hitInfo = default(RaycastHit);
			float best = float.PositiveInfinity;
			foreach (Collider c in Enabled())
			{
				Bounds b = c.bounds;
				float near = float.NegativeInfinity, far = float.PositiveInfinity;
				bool miss = false;
				for (int axis = 0; axis < 3 && !miss; axis++)
				{
					float o = origin[axis], d = direction[axis], lo = b.min[axis], hi = b.max[axis];
					if (Math.Abs(d) < 1e-8f) { miss = o < lo || o > hi; continue; }
					float t1 = (lo - o) / d, t2 = (hi - o) / d;
					near = Math.Max(near, Math.Min(t1, t2));
					far = Math.Min(far, Math.Max(t1, t2));
				}
				if (miss || far < Math.Max(near, 0f)) continue;
				// An origin inside the box hits it at distance 0, unlike Unity, which skips
				// colliders containing the ray's origin.
				float dist = Math.Max(near, 0f);
				if (dist < best) { best = dist; hitInfo = new RaycastHit { collider = c, distance = dist, point = origin + direction * dist }; }
			}
			return hitInfo.collider != null;
		}
		public static bool Raycast(Ray ray, out RaycastHit hitInfo) => Raycast(ray.origin, ray.direction, out hitInfo);

		/// <summary>OnTriggerEnter/Stay/Exit for overlapping pairs where one collider is a trigger.</summary>
		internal static void RunTriggers(HashSet<long> previous)
		{
			var colliders = Enabled().ToList();
			var now = new HashSet<long>();
			var byId = colliders.ToDictionary(c => (long)c.GetInstanceID());
			for (int i = 0; i < colliders.Count; i++)
				for (int j = i + 1; j < colliders.Count; j++)
				{
					Collider a = colliders[i], b = colliders[j];
					// Needs no Rigidbody, and Send messages only active, enabled scripts, unlike
					// Unity, which needs a Rigidbody on one side and messages disabled scripts
					// too.
					if (!(a.isTrigger || b.isTrigger) || a.gameObject == b.gameObject || !a.bounds.Intersects(b.bounds)) continue;
					long key = Key(a, b);
					now.Add(key);
					Send(a, b, previous.Contains(key) ? "OnTriggerStay" : "OnTriggerEnter");
				}
			foreach (long key in previous.Where(k => !now.Contains(k)).ToList())
				if (byId.TryGetValue(key >> 32, out Collider a) && byId.TryGetValue(key & 0xffffffff, out Collider b)) Send(a, b, "OnTriggerExit");
			previous.Clear();
			previous.UnionWith(now);
		}

		static long Key(Collider a, Collider b) => ((long)a.GetInstanceID() << 32) | (uint)b.GetInstanceID();

		static void Send(Collider a, Collider b, string message)
		{
			foreach (MonoBehaviour m in a.gameObject.GetComponents<MonoBehaviour>()) if (m.isActiveAndEnabled) Engine.Message(m, message, new object[] { b });
			foreach (MonoBehaviour m in b.gameObject.GetComponents<MonoBehaviour>()) if (m.isActiveAndEnabled) Engine.Message(m, message, new object[] { a });
		}
	}

	public class Renderer : Component
	{
		public bool enabled = true;
		public Material material = new Material();
	}

	public class MeshRenderer : Renderer { }

	public class AudioListener : Behaviour
	{
		public static float volume = 1f;
		public static bool pause;
	}

	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public float volume = 1f;
		public bool loop;
		public bool mute;
		public float dopplerLevel = 1f, spatialBlend, minDistance = 1f;
		float mStartedAt = -1f;

		public bool isPlaying => mStartedAt >= 0f && (loop || Time.time - mStartedAt < (clip != null ? clip.length : 0f));
		public void Play() { mStartedAt = Time.time; }
		public void Stop() { mStartedAt = -1f; }
		public void PlayOneShot(AudioClip oneShot) { }
	}

	public static class Gizmos
	{
		public static void DrawIcon(Vector3 center, string name, bool allowScaling) { }
	}
}
