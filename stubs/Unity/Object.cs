// Stand-in for the Unity engine (UnityEngine), not Unity itself: the objects, components and
// transforms that the game's scripts use, with only the members that they call. Nothing is
// rendered; the player loop that the host drives is in Engine.cs.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public class Object
	{
		public string name;
		internal bool destroyed;

		// As in Unity, a destroyed object compares equal to null.
		public static bool operator ==(Object a, Object b)
		{
			bool aNull = (object)a == null || a.destroyed;
			bool bNull = (object)b == null || b.destroyed;
			return aNull || bNull ? aNull && bNull : (object)a == (object)b;
		}

		public static bool operator !=(Object a, Object b)
		{
			return !(a == b);
		}

		public override bool Equals(object other)
		{
			return this == other as Object;
		}

		public override int GetHashCode()
		{
			return base.GetHashCode();
		}

		public static void Destroy(Object obj)
		{
			if (obj == null)
				return;
			GameObject go = obj as GameObject;
			if (go != null)
			{
				go.transform.SetParent(null);
				Engine.Remove(go);
				return;
			}
			// A component is taken off its object and marked destroyed at once in this stub,
			// whereas Unity delays destruction until after the current frame's update loop.
			Component component = (Component)obj;
			component.gameObject.components.Remove(component);
			component.destroyed = true;
		}

		/// <summary>
		/// This stub keeps a child by walking up to its root and marking the root, whereas Unity
		/// accepts only root objects and, for a child, logs a warning and keeps nothing.
		/// </summary>
		public static void DontDestroyOnLoad(Object target)
		{
			GameObject go = target as GameObject ?? ((Component)target).gameObject;
			while (go.transform.parent != null)
				go = go.transform.parent.gameObject;
			go.keep = true;
		}

		public static Object FindObjectOfType(Type type)
		{
			foreach (GameObject go in Engine.objects)
				if (go.activeInHierarchy)
				{
					Component found = go.GetComponent(type);
					if (found != null)
						return found;
				}
			return null;
		}

		// Clones the whole object with its children and components; references inside the clone
		// that pointed at the original's parts point at the clone's own.
		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
		{
			GameObject source = original as GameObject ?? ((Component)original).gameObject;
			Dictionary<Object, Object> map = new Dictionary<Object, Object>();
			GameObject copy = Clone(source, map);
			copy.name = source.name + "(Clone)";
			foreach (Object part in map.Values)
				if (part is Component && !(part is Transform))
					for (Type type = part.GetType(); type != typeof(Component); type = type.BaseType)
						foreach (FieldInfo field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
						{
							Object value = field.GetValue(part) as Object;
							if ((object)value != null && map.ContainsKey(value))
								field.SetValue(part, map[value]);
						}
			// Only the position is applied here: the rotation argument is ignored, unlike Unity,
			// which also sets the clone's rotation.
			copy.transform.position = position;
			return map[original];
		}

		static GameObject Clone(GameObject source, Dictionary<Object, Object> map)
		{
			GameObject copy = new GameObject(source.name);
			copy.layer = source.layer;
			copy.tag = source.tag;
			copy.active = source.active;
			copy.transform.localPosition = source.transform.localPosition;
			copy.transform.localScale = source.transform.localScale;
			map[source] = copy;
			map[source.transform] = copy.transform;
			foreach (Component component in source.components)
				if (!(component is Transform))
				{
					Component clone = (Component)component.MemberwiseClone();
					clone.gameObject = copy;
					MonoBehaviour behaviour = clone as MonoBehaviour;
					if (behaviour != null)
						behaviour.awoken = behaviour.started = behaviour.onEnabled = false;
					copy.components.Add(clone);
					map[component] = clone;
				}
			foreach (Transform child in source.transform)
				Clone(child.gameObject, map).transform.SetParent(copy.transform, false);
			return copy;
		}
	}

	public sealed class GameObject : Object
	{
		public int layer;
		public string tag = "Untagged";
		public Transform transform;
		internal bool active = true;
		internal bool keep;
		internal bool prefab;
		internal List<Component> components = new List<Component>();

		public GameObject(string name)
		{
			this.name = name;
			transform = new Transform();
			transform.gameObject = this;
			components.Add(transform);
			Engine.objects.Add(this);
		}

		public bool activeSelf
		{
			get { return active; }
		}

		public bool activeInHierarchy
		{
			get { return active && !destroyed && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
		}

		public void SetActive(bool value)
		{
			if (active == value)
				return;
			active = value;
			if (value)
				Engine.Wake(this);
			else
				Engine.Sleep(this);
		}

		public T GetComponent<T>()
		{
			return (T)(object)GetComponent(typeof(T));
		}

		public Component GetComponent(Type type)
		{
			foreach (Component component in components)
				if (type.IsInstanceOfType(component))
					return component;
			return null;
		}

		/// <summary>
		/// This stub only creates and attaches the component, whereas Unity runs a new
		/// MonoBehaviour's Awake and OnEnable before AddComponent returns when the object is
		/// active.
		/// </summary>
		public T AddComponent<T>() where T : Component, new()
		{
			T component = new T();
			component.gameObject = this;
			components.Add(component);
			return component;
		}

		public Collider collider
		{
			get { return GetComponent<Collider>(); }
		}

		public Renderer renderer
		{
			get { return GetComponent<Renderer>(); }
		}

		public static GameObject[] FindGameObjectsWithTag(string tag)
		{
			return Engine.objects.FindAll(go => go.tag == tag && go.activeInHierarchy).ToArray();
		}
	}

	public class Component : Object
	{
		public GameObject gameObject;

		public Transform transform
		{
			get { return gameObject.transform; }
		}

		public T GetComponent<T>()
		{
			return gameObject.GetComponent<T>();
		}

		public Component GetComponent(Type type)
		{
			return gameObject.GetComponent(type);
		}

		public Camera camera
		{
			get { return GetComponent<Camera>(); }
		}

		public Collider collider
		{
			get { return GetComponent<Collider>(); }
		}

		public Renderer renderer
		{
			get { return GetComponent<Renderer>(); }
		}

		public AudioSource audio
		{
			get { return GetComponent<AudioSource>(); }
		}
	}

	public class Behaviour : Component
	{
		public bool enabled = true;
	}

	public class MonoBehaviour : Behaviour
	{
		internal bool awoken;
		internal bool started;
		internal bool onEnabled;

		public Coroutine StartCoroutine(IEnumerator routine)
		{
			return Engine.StartCoroutine(this, routine);
		}
	}

	// Positions ignore rotation and the parents' scale: the scenes here neither rotate nor scale a
	// parent of something placed by position.
	public class Transform : Component, IEnumerable
	{
		public Vector3 localPosition;
		public Vector3 localScale = new Vector3(1, 1, 1);
		Transform parentTransform;
		internal List<Transform> children = new List<Transform>();

		public Transform parent
		{
			get { return parentTransform; }
		}

		public Vector3 position
		{
			get { return parent == null ? localPosition : parent.position + localPosition; }
			set { localPosition = parent == null ? value : value - parent.position; }
		}

		internal Vector3 lossyScale
		{
			get
			{
				Vector3 scale = parent == null ? new Vector3(1, 1, 1) : parent.lossyScale;
				return new Vector3(scale.x * localScale.x, scale.y * localScale.y, scale.z * localScale.z);
			}
		}

		public void SetParent(Transform newParent)
		{
			SetParent(newParent, true);
		}

		public void SetParent(Transform newParent, bool worldPositionStays)
		{
			Vector3 world = position;
			if (parent != null)
				parent.children.Remove(this);
			parentTransform = newParent;
			if (newParent != null)
				newParent.children.Add(this);
			if (worldPositionStays)
				position = world;
		}

		public Transform GetChild(int index)
		{
			return children[index];
		}

		public IEnumerator GetEnumerator()
		{
			return new List<Transform>(children).GetEnumerator();
		}
	}
}
