// A plain stand-in for the Unity engine, not the engine: objects, components, transforms and the frame step.
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine {
	public class Object {
		public string name;
		internal bool m_Destroyed;

		static bool Alive(Object obj)
		{
			return !ReferenceEquals(obj, null) && !obj.m_Destroyed;
		}

		// A destroyed object compares equal to null.
		public static bool operator ==(Object a, Object b)
		{
			return Alive(a) || Alive(b) ? ReferenceEquals(a, b) : true;
		}

		public static bool operator !=(Object a, Object b)
		{
			return !(a == b);
		}

		public static Object Instantiate(Object original)
		{
			// Only a prefab made with the two-argument constructor can be copied here, by running
			// its build function again; any other object fails the cast or has no build function,
			// unlike Unity, which clones any object as it stands.
			GameObject copy = ((GameObject)original).m_Build();
			Engine.Wake();
			return copy;
		}

		public static void Destroy(Object obj, float t = 0)
		{
			// Anything but a GameObject fails the cast here, while Unity's Destroy also removes a
			// single component or an asset.
			Engine.m_Pending.Add(new KeyValuePair<GameObject, float>((GameObject)obj, Time.time + t));
		}
	}

	public class GameObject : Object {
		public string tag = "Untagged";
		public int layer;
		internal List<Component> m_Components = new List<Component>();
		internal System.Func<GameObject> m_Build;

		public GameObject(string name)
		{
			this.name = name;
			AddComponent<Transform>();
			Engine.Objects.Add(this);
		}

		// A prefab: an asset outside the scene that Instantiate builds anew.
		public GameObject(string name, System.Func<GameObject> build)
		{
			this.name = name;
			m_Build = build;
		}

		public Transform transform { get { return GetComponent<Transform>(); } }
		public Collider collider { get { return GetComponent<Collider>(); } }
		public Rigidbody rigidbody { get { return GetComponent<Rigidbody>(); } }

		public T AddComponent<T>() where T : Component, new()
		{
			T component = new T();
			component.m_GameObject = this;
			m_Components.Add(component);
			return component;
		}

		public T GetComponent<T>() where T : Component
		{
			return (T)m_Components.Find(component => component is T);
		}

		public T GetComponentInChildren<T>() where T : Component
		{
			T found = GetComponent<T>();
			foreach (Transform child in transform.m_Children)
				if (found == null)
					found = child.gameObject.GetComponentInChildren<T>();
			return found;
		}

		public void SendMessage(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver)
		{
			bool received = false;
			foreach (Component component in m_Components.ToArray())
				if (component is MonoBehaviour && ((MonoBehaviour)component).Call(methodName, value))
					received = true;
			if (!received && options == SendMessageOptions.RequireReceiver)
				Debug.Log("SendMessage " + methodName + " has no receiver!");
		}

		public void SendMessage(string methodName, SendMessageOptions options)
		{
			SendMessage(methodName, null, options);
		}

		public static GameObject FindGameObjectWithTag(string tag)
		{
			// A tag that no object carries gives null, as in Unity, but so does a tag that was
			// never defined, where Unity throws.
			return Engine.Objects.Find(gameObject => gameObject.tag == tag);
		}

		public static GameObject[] FindGameObjectsWithTag(string tag)
		{
			return Engine.Objects.FindAll(gameObject => gameObject.tag == tag).ToArray();
		}
	}

	public class Component : Object {
		internal GameObject m_GameObject;

		public GameObject gameObject { get { return m_GameObject; } }
		public Transform transform { get { return m_GameObject.transform; } }
		public Collider collider { get { return m_GameObject.collider; } }
		public Rigidbody rigidbody { get { return m_GameObject.rigidbody; } }
		public string tag { get { return m_GameObject.tag; } }

		public T GetComponent<T>() where T : Component
		{
			return m_GameObject.GetComponent<T>();
		}

		public T GetComponentInChildren<T>() where T : Component
		{
			return m_GameObject.GetComponentInChildren<T>();
		}

		public void SendMessage(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver)
		{
			m_GameObject.SendMessage(methodName, value, options);
		}

		public void SendMessage(string methodName, SendMessageOptions options)
		{
			m_GameObject.SendMessage(methodName, null, options);
		}
	}

	public class Behaviour : Component {
		public bool enabled = true;
	}

	public class MonoBehaviour : Behaviour {
		internal bool m_Awoken;
		internal bool m_Started;

		// Calls the behaviour's own method of that name, private or public, when it has one.
		internal bool Call(string methodName, object value)
		{
			MethodInfo method = GetType().GetMethod(methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
			if (method != null)
				method.Invoke(this, BindingFlags.DoNotWrapExceptions, null, method.GetParameters().Length == 0 ? null : new object[] { value }, null);
			return method != null;
		}
	}

	public class Transform : Component {
		Vector3 m_LocalPosition;
		Quaternion m_LocalRotation = Quaternion.identity;
		Transform m_Parent;
		internal List<Transform> m_Children = new List<Transform>();

		// The child keeps its local position and rotation, and follows the parent from then on.
		public Transform parent
		{
			get { return m_Parent; }
			set
			{
				// Unlike Unity, which keeps the world position, this setter does not leave the old
				// parent's child list, and a null parent throws instead of detaching.
				m_Parent = value;
				value.m_Children.Add(this);
			}
		}

		public Vector3 localPosition
		{
			get { return m_LocalPosition; }
			set { m_LocalPosition = value; }
		}

		public Vector3 position
		{
			get { return m_Parent == null ? m_LocalPosition : m_Parent.TransformPoint(m_LocalPosition); }
			set { m_LocalPosition = m_Parent == null ? value : Quaternion.Inverse(m_Parent.rotation) * (value - m_Parent.position); }
		}

		public Quaternion rotation
		{
			get { return m_Parent == null ? m_LocalRotation : m_Parent.rotation * m_LocalRotation; }
			set { m_LocalRotation = m_Parent == null ? value : Quaternion.Inverse(m_Parent.rotation) * value; }
		}

		public Vector3 localEulerAngles
		{
			set { m_LocalRotation = Quaternion.Euler(value); }
		}

		public Vector3 forward { get { return rotation * Vector3.forward; } }
		public Vector3 right { get { return rotation * Vector3.right; } }

		public void Rotate(float xAngle, float yAngle, float zAngle)
		{
			m_LocalRotation = m_LocalRotation * Quaternion.Euler(xAngle, yAngle, zAngle);
		}

		public void LookAt(Vector3 worldPosition)
		{
			rotation = Quaternion.LookRotation(worldPosition - position);
		}

		public Vector3 TransformPoint(Vector3 point)
		{
			return position + rotation * point;
		}
	}

	// Plays the scene's frames, as the engine's player loop does.
	public static class Engine {
		public static List<GameObject> Objects = new List<GameObject>();
		internal static List<KeyValuePair<GameObject, float>> m_Pending = new List<KeyValuePair<GameObject, float>>();
		static HashSet<KeyValuePair<Collider, Collider>> m_Touching = new HashSet<KeyValuePair<Collider, Collider>>();

		// Empties the scene and sets time, the random seed and the layer collisions back, as loading a scene anew.
		public static void Clear()
		{
			Objects.Clear();
			m_Pending.Clear();
			m_Touching.Clear();
			Time.time = 0;
			Random.m_Random = new System.Random(1);
			Physics.m_Ignored = new bool[32, 32];
		}

		internal static List<T> All<T>() where T : Component
		{
			List<T> all = new List<T>();
			foreach (GameObject gameObject in Objects)
				foreach (Component component in gameObject.m_Components)
					if (component is T)
						all.Add((T)component);
			return all;
		}

		// Awake for every behaviour not yet awoken: on loading a scene, and for what is added to it later.
		public static void Wake()
		{
			foreach (MonoBehaviour behaviour in All<MonoBehaviour>())
				if (!behaviour.m_Awoken)
				{
					behaviour.m_Awoken = true;
					behaviour.Call("Awake", null);
				}
		}

		public static void Step(float deltaTime)
		{
			Time.deltaTime = deltaTime;
			Time.time += deltaTime;
			Wake();
			List<MonoBehaviour> behaviours = All<MonoBehaviour>();
			foreach (MonoBehaviour behaviour in behaviours)
				if (behaviour.enabled && !behaviour.m_Started)
				{
					behaviour.m_Started = true;
					behaviour.Call("Start", null);
				}
			foreach (MonoBehaviour behaviour in behaviours)
				if (behaviour.enabled)
					behaviour.Call("Update", null);

			// A trigger hears of a character controller or a body on the first frame that it overlaps.
			List<Collider> colliders = All<Collider>();
			// Only the trigger is sent OnTriggerEnter here; Unity also sends it to the other
			// collider.
			foreach (Collider trigger in colliders.FindAll(collider => collider.isTrigger))
				foreach (Collider other in colliders)
				{
					KeyValuePair<Collider, Collider> pair = new KeyValuePair<Collider, Collider>(trigger, other);
					bool moving = other is CharacterController || other.rigidbody != null;
					if (!moving || trigger == other || !Physics.Overlap(trigger.bounds, other.bounds))
						m_Touching.Remove(pair);
					else if (m_Touching.Add(pair))
						trigger.SendMessage("OnTriggerEnter", other, SendMessageOptions.DontRequireReceiver);
				}
			foreach (Rigidbody body in All<Rigidbody>())
				body.Step();

			foreach (KeyValuePair<GameObject, float> pending in m_Pending.ToArray())
				if (pending.Value <= Time.time)
				{
					m_Pending.Remove(pending);
					Kill(pending.Key);
				}
		}

		static void Kill(GameObject gameObject)
		{
			gameObject.m_Destroyed = true;
			Objects.Remove(gameObject);
			foreach (Component component in gameObject.m_Components)
				component.m_Destroyed = true;
			foreach (Transform child in gameObject.transform.m_Children)
				Kill(child.gameObject);
		}

		// What the editor's scene view does to draw its markers.
		public static void DrawGizmos()
		{
			foreach (MonoBehaviour behaviour in All<MonoBehaviour>())
				behaviour.Call("OnDrawGizmos", null);
		}
	}
}
