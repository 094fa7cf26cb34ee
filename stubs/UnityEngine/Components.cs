// Stand-in for the Unity engine's built-in components (no engine, renderer or animation files here).
using System;
using System.Linq;

namespace UnityEngine {
	public class Rigidbody : Component {
		public Vector3 velocity;
		public bool isKinematic;
		public float mass = 1;
		public void AddForce(Vector3 force) => velocity += force / mass * Time.deltaTime;
	}

	/// <summary>A box about its object's position.</summary>
	public class Collider : Component {
		public Vector3 size = new Vector3(1, 1, 1);

		internal bool Overlaps(Collider other) {
			Vector3 d = transform.position - other.transform.position;
			for (int i = 0; i < 3; i++) if (Mathf.Abs(d[i]) >= (size[i] + other.size[i]) / 2) return false;
			return true;
		}

		/// <summary>How far along the ray it enters the box, or -1 when it misses.</summary>
		internal float Distance(Ray ray) {
			float near = 0, far = float.MaxValue;
			for (int i = 0; i < 3; i++) {
				float low = transform.position[i] - size[i] / 2, high = transform.position[i] + size[i] / 2;
				if (ray.direction[i] == 0) {
					if (ray.origin[i] < low || ray.origin[i] > high) return -1;
					continue;
				}
				float t1 = (low - ray.origin[i]) / ray.direction[i], t2 = (high - ray.origin[i]) / ray.direction[i];
				near = Math.Max(near, Math.Min(t1, t2));
				far = Math.Min(far, Math.Max(t1, t2));
			}
			return near <= far ? near : -1;
		}
	}

	/// <summary>A rectangle on the UI plane about its object's position.</summary>
	public class Collider2D : Component {
		public Vector3 size;
	}

	/// <summary>There is no renderer: playing shows nothing.</summary>
	public class ParticleSystem : Component {
		public float duration = 1;
		public void Play() { }
	}

	/// <summary>There are no clips: the scene gives the message that the clip of each value of the int parameter
	/// sends, and the clip length; each time that clip plays through, the message goes to this object.</summary>
	public class Animator : Behaviour {
		public string[] clipEvents = new string[0];
		public float clipLength = 1;
		int state;
		float clipTime;

		public int GetInteger(string name) => state;
		public void SetInteger(string name, int value) {
			if (value != state) clipTime = 0;
			state = value;
		}
		internal void Play(float seconds) {
			clipTime += seconds;
			if (clipTime < clipLength) return;
			clipTime -= clipLength;
			if (state < clipEvents.Length && clipEvents[state] != null) gameObject.SendMessage(clipEvents[state]);
		}
	}

	public class Terrain : Behaviour { }

	/// <summary>An 800×480 screen; a perspective camera sees 60 degrees high, an orthographic one a pixel a unit.</summary>
	public class Camera : Behaviour {
		public bool orthographic;
		const float halfHeight = 240, tanHalfView = 0.57735f;

		public static Camera main => Object.FindObjectsOfType<Camera>().FirstOrDefault(c => c.gameObject.tag == "MainCamera");

		public Ray ScreenPointToRay(Vector3 p) {
			Vector3 offset = new Vector3(p.x - 400, p.y - halfHeight, 0);
			if (orthographic) return new Ray(transform.position + transform.rotation * offset, transform.rotation * Vector3.forward);
			return new Ray(transform.position, transform.rotation * (offset * (tanHalfView / halfHeight) + Vector3.forward));
		}

		public Vector3 WorldToScreenPoint(Vector3 p) {
			Vector3 local = Quaternion.Inverse(transform.rotation) * (p - transform.position);
			float scale = halfHeight / tanHalfView / local.z;
			return new Vector3(400 + local.x * scale, halfHeight + local.y * scale, local.z);
		}
	}
}
