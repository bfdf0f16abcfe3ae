// Stands in for the Unity engine (not Unity's code): objects, GameObjects, components and their
// messages. A destroyed object compares equal to null, as in Unity.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Object
	{
		static int nextInstanceId;
		readonly int instanceId = ++nextInstanceId;
		string objectName = "";
		internal bool destroyed;

		public virtual string name { get { return objectName; } set { objectName = value; } }

		public int GetInstanceID() { return instanceId; }

		public static bool operator ==(Object a, Object b)
		{
			bool aNull = (object)a == null || a.destroyed;
			bool bNull = (object)b == null || b.destroyed;
			if (aNull || bNull) return aNull && bNull;
			return ReferenceEquals(a, b);
		}

		public static bool operator !=(Object a, Object b) { return !(a == b); }

		/// <summary>Copies a GameObject with its children and components into the running scene.</summary>
		public static Object Instantiate(Object original)
		{
			// Casts straight to GameObject, so passing a component throws in this stub, whereas
			// Unity clones that component's GameObject and returns the matching component of the
			// copy.
			GameObject copy = Engine.Clone((GameObject)original);
			Engine.Activate(copy);
			return copy;
		}

		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
		{
			GameObject copy = Engine.Clone((GameObject)original);
			copy.transform.position = position;
			copy.transform.rotation = rotation;
			Engine.Activate(copy);
			return copy;
		}

		/// <summary>Destroys the object at the end of the frame.</summary>
		public static void Destroy(Object obj) { Engine.destroyQueue.Add(obj); }

		public static T FindObjectOfType<T>() where T : Object
		{
			foreach (GameObject go in Engine.objects)
			{
				if (!go.activeInHierarchy) continue;
				T found = go.GetComponent<T>();
				if (found != null) return found;
			}
			return null;
		}
	}

	public class GameObject : Object
	{
		internal readonly List<Component> components = new List<Component>();
		internal bool inScene;
		public string tag = "Untagged";
		public int layer;
		public bool activeSelf { get; private set; }

		public Transform transform { get { return (Transform)components[0]; } }
		public GameObject gameObject { get { return this; } }

		public GameObject() : this("New Game Object") { }

		/// <summary>Naming typeof(RectTransform) among the components gives the object a RectTransform.</summary>
		public GameObject(string name, params Type[] componentTypes)
		{
			this.name = name;
			activeSelf = true;
			Transform t = Array.IndexOf(componentTypes, typeof(RectTransform)) >= 0 ? new RectTransform() : new Transform();
			t.gameObject = this;
			components.Add(t);
			Engine.objects.Add(this);
			inScene = true;
			foreach (Type type in componentTypes)
			{
				if (type != typeof(RectTransform)) AddComponent(type);
			}
		}

		public bool activeInHierarchy
		{
			get { return activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
		}

		public void SetActive(bool value)
		{
			bool wasActive = activeInHierarchy;
			activeSelf = value;
			// Only a change from inactive calls into the engine. Switching an active object off
			// sends no OnDisable in this stub, while Unity sends OnDisable to its behaviours.
			if (!wasActive) Engine.Activate(this);
		}

		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

		public Component AddComponent(Type type)
		{
			foreach (RequireComponent required in type.GetCustomAttributes(typeof(RequireComponent), true))
			{
				if (!required.type.IsAbstract && GetComponent(required.type) == null) AddComponent(required.type);
			}
			Component component = (Component)Activator.CreateInstance(type, true);
			component.gameObject = this;
			components.Add(component);
			if (inScene && !Engine.loading && activeInHierarchy) Engine.Awaken(component);
			return component;
		}

		internal Component GetComponent(Type type)
		{
			foreach (Component c in components)
			{
				if (type.IsInstanceOfType(c)) return c;
			}
			return null;
		}

		public T GetComponent<T>() { return (T)(object)GetComponent(typeof(T)); }

		/// <summary>The object's own component first, then those of its active children, depth first.</summary>
		public T GetComponentInChildren<T>()
		{
			object own = GetComponent(typeof(T));
			if (own != null) return (T)own;
			for (int i = 0; i < transform.childCount; i++)
			{
				GameObject child = transform.GetChild(i).gameObject;
				if (!child.activeInHierarchy) continue;
				T found = child.GetComponentInChildren<T>();
				if (found != null) return found;
			}
			return default(T);
		}

		public static GameObject[] FindGameObjectsWithTag(string tag)
		{
			// A tag that is not defined just gives an empty array in this stub, unlike Unity,
			// which throws.
			return Engine.objects.FindAll(go => go.tag == tag && go.activeInHierarchy).ToArray();
		}
	}

	public class Component : Object
	{
		public GameObject gameObject { get; internal set; }
		public Transform transform { get { return gameObject.transform; } }
		public string tag { get { return gameObject.tag; } set { gameObject.tag = value; } }
		public override string name { get { return gameObject.name; } set { gameObject.name = value; } }

		public T GetComponent<T>() { return gameObject.GetComponent<T>(); }
		public T GetComponentInChildren<T>() { return gameObject.GetComponentInChildren<T>(); }

		/// <summary>Calls the named method on every MonoBehaviour of this GameObject.</summary>
		public void SendMessage(string methodName, object value) { Engine.Send(gameObject, methodName, value); }
	}

	public class Behaviour : Component
	{
		public bool enabled = true;
	}

	public class MonoBehaviour : Behaviour
	{
		internal bool awoken;
		internal bool started;

		public Coroutine StartCoroutine(IEnumerator routine) { return Engine.StartCoroutine(this, routine); }

		public Coroutine StartCoroutine(string methodName, object value)
		{
			return StartCoroutine((IEnumerator)Engine.Invoke(this, Engine.FindMethod(GetType(), methodName), value));
		}
	}

	public enum Space
	{
		World,
		Self
	}

	public class Transform : Component
	{
		internal Vector3 localPositionValue;
		internal float localAngle;
		internal readonly List<Transform> children = new List<Transform>();
		public Vector3 localScale = Vector3.one;

		public Transform parent { get; private set; }
		public int childCount { get { return children.Count; } }
		public Transform GetChild(int index) { return children[index]; }

		float worldAngle { get { return parent == null ? localAngle : parent.worldAngle + localAngle; } }

		public Vector3 position
		{
			// Only the parents' z angles and positions are applied and parent localScale is
			// ignored, whereas Unity scales a child's local position by its parents' scale.
			get { return parent == null ? localPositionValue : parent.position + Quaternion.Rotate(parent.worldAngle, localPositionValue); }
			set { localPositionValue = parent == null ? value : Quaternion.Rotate(-parent.worldAngle, value - parent.position); }
		}

		public Quaternion rotation
		{
			get { return new Quaternion { angle = worldAngle }; }
			set { localAngle = value.angle - (parent == null ? 0f : parent.worldAngle); }
		}

		public Quaternion localRotation
		{
			get { return new Quaternion { angle = localAngle }; }
			set { localAngle = value.angle; }
		}

		public Vector3 eulerAngles
		{
			get { return rotation.eulerAngles; }
			set { rotation = new Quaternion { angle = value.z }; }
		}

		public Vector3 localEulerAngles
		{
			get { return localRotation.eulerAngles; }
			set { localAngle = value.z; }
		}

		public void SetParent(Transform newParent) { SetParent(newParent, true); }

		public void SetParent(Transform newParent, bool worldPositionStays)
		{
			Vector3 worldPosition = position;
			float angle = worldAngle;
			if (parent != null) parent.children.Remove(this);
			parent = newParent;
			if (parent != null) parent.children.Add(this);
			if (worldPositionStays)
			{
				position = worldPosition;
				rotation = new Quaternion { angle = angle };
			}
		}

		/// <summary>Moves in the object's own frame, as Unity's default Space.Self.</summary>
		public void Translate(Vector3 translation) { Translate(translation, Space.Self); }

		public void Translate(Vector3 translation, Space relativeTo) { position = position + (relativeTo == Space.World ? translation : Quaternion.Rotate(worldAngle, translation)); }

		/// <summary>Finds a descendant by a path of names such as "a/b", inactive ones included.</summary>
		public Transform Find(string path)
		{
			Transform current = this;
			foreach (string part in path.Split('/'))
			{
				current = current.children.Find(child => child.gameObject.name == part);
				if (current == null) return null;
			}
			return current;
		}

		public Transform FindChild(string path) { return Find(path); }
	}

	public class RectTransform : Transform
	{
		public Vector2 sizeDelta;

		public Vector2 anchoredPosition
		{
			get { return localPositionValue; }
			set { localPositionValue = new Vector3(value.x, value.y, localPositionValue.z); }
		}
	}
}
