// Stand-in for the Unity engine (no engine here): the scene's objects, their components and cloning.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine {
	public class Object {
		public string name;
		internal bool destroyed;

		public static void Destroy(Object obj, float t = 0) => Engine.destroys.Add((obj, Time.time + t));
		public static T[] FindObjectsOfType<T>() where T : Object => Engine.objects.Where(g => g.activeInHierarchy).SelectMany(g => g.components.OfType<T>()).ToArray();

		/// <summary>Clones the GameObject with its children as Unity's serialization does: new components with fresh
		/// private fields, public fields copied and pointed into the clone where they pointed into the original.</summary>
		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) {
			var map = new Dictionary<Object, Object>();
			GameObject clone = Clone(original as GameObject ?? ((Component)original).gameObject, null, map);
			foreach (var pair in map.Where(p => p.Key is Component))
				foreach (FieldInfo f in pair.Key.GetType().GetFields(BindingFlags.Public | BindingFlags.Instance)) {
					object value = f.GetValue(pair.Key);
					f.SetValue(pair.Value, value is Object o && map.TryGetValue(o, out Object inClone) ? inClone : value);
				}
			clone.active = true;
			clone.transform.position = position;
			clone.transform.rotation = rotation;
			return map[original];
		}

		static GameObject Clone(GameObject original, Transform parent, Dictionary<Object, Object> map) {
			var clone = new GameObject(original.name) { tag = original.tag, active = original.active };
			map[original] = clone;
			map[original.transform] = clone.transform;
			clone.transform.parent = parent;
			foreach (Component c in original.components.Where(c => !(c is Transform)))
				map[c] = clone.Add((Component)Activator.CreateInstance(c.GetType()));
			foreach (Transform child in original.transform.children) Clone(child.gameObject, clone.transform, map);
			return clone;
		}
	}

	public class GameObject : Object {
		internal List<Component> components = new List<Component>();
		public string tag = "Untagged";
		public bool active = true;

		public GameObject(string name) { this.name = name; Add(new Transform()); Engine.objects.Add(this); }
		public bool activeInHierarchy => active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);
		public Transform transform => (Transform)components[0];
		public Rigidbody rigidbody => GetComponent<Rigidbody>();
		public ParticleSystem particleSystem => GetComponent<ParticleSystem>();
		public T GetComponent<T>() where T : Component => components.OfType<T>().FirstOrDefault();
		public T GetComponentInChildren<T>() where T : Component => GetComponent<T>() ?? transform.children.Select(c => c.gameObject.GetComponentInChildren<T>()).FirstOrDefault(c => c != null);
		public T AddComponent<T>() where T : Component, new() => (T)Add(new T());
		internal Component Add(Component c) { c.gameObject = this; components.Add(c); return c; }
		public static GameObject Find(string name) => Engine.objects.FirstOrDefault(g => g.name == name && g.activeInHierarchy);

		/// <summary>Calls the method of that name, private or inherited, on each MonoBehaviour of this object.</summary>
		public void SendMessage(string methodName, object value = null) {
			foreach (MonoBehaviour b in components.OfType<MonoBehaviour>().ToArray()) Engine.Send(b, methodName, value);
		}
	}

	public class Component : Object {
		public GameObject gameObject { get; internal set; }
		public Transform transform => gameObject.transform;
		public Rigidbody rigidbody => gameObject.rigidbody;
		public T GetComponent<T>() where T : Component => gameObject.GetComponent<T>();
	}

	public class Behaviour : Component { }

	public class MonoBehaviour : Behaviour {
		internal bool awoken, started;
		public void Invoke(string methodName, float time) => Engine.invokes.Add((this, methodName, Time.time + time));
	}

	/// <summary>Keeps its place and turn relative to its parent, so children move and turn with it.</summary>
	public class Transform : Component {
		internal Transform parentTransform;
		internal List<Transform> children = new List<Transform>();
		public Vector3 localPosition;
		public Quaternion localRotation = Quaternion.identity;
		public Vector3 localScale = new Vector3(1, 1, 1);

		public Vector3 position {
			get => parentTransform == null ? localPosition : parentTransform.position + parentTransform.rotation * localPosition;
			set => localPosition = parentTransform == null ? value : Quaternion.Inverse(parentTransform.rotation) * (value - parentTransform.position);
		}
		public Quaternion rotation {
			get => parentTransform == null ? localRotation : parentTransform.rotation * localRotation;
			set => localRotation = Quaternion.Normalize(parentTransform == null ? value : Quaternion.Inverse(parentTransform.rotation) * value);
		}
		public Transform parent {
			get => parentTransform;
			set {
				Vector3 p = position;
				Quaternion r = rotation;
				parentTransform?.children.Remove(this);
				parentTransform = value;
				value?.children.Add(this);
				position = p;
				rotation = r;
			}
		}
	}
}
