// Stand-in for the Unity engine: objects, game objects, components and transforms, kept in one plain scene list.
using System.Collections;
using System.Collections.Generic;
using System.Linq;

#pragma warning disable 660, 661

namespace UnityEngine
{
	public class Object
	{
		internal bool destroyed;

		public virtual string name { get; set; }

		internal virtual bool Dead { get { return destroyed; } }

		static bool IsNull(Object o) { return ReferenceEquals(o, null) || o.Dead; }

		// As in the engine, a destroyed object compares equal to null.
		public static bool operator ==(Object a, Object b) { return IsNull(a) || IsNull(b) ? IsNull(a) && IsNull(b) : ReferenceEquals(a, b); }
		public static bool operator !=(Object a, Object b) { return !(a == b); }

		public static Object Instantiate(Object original)
		{
			Component component = original as Component;
			GameObject copy = Engine.Copy(component != null ? component.gameObject : (GameObject)original);
			return component != null ? copy.components.First(c => c.GetType() == component.GetType()) : (Object)copy;
		}

		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
		{
			Object copy = Instantiate(original);
			Transform t = copy is Component ? ((Component)copy).transform : ((GameObject)copy).transform;
			t.position = position;
			t.rotation = rotation;
			return copy;
		}

		public static void Destroy(Object obj) { Destroy(obj, 0f); }
		public static void Destroy(Object obj, float t) { if (!ReferenceEquals(obj, null)) Engine.destroys.Add(new KeyValuePair<Object, double>(obj, Engine.time + t)); }
		public static void DestroyObject(Object obj) { Destroy(obj); }

		public static T FindObjectOfType<T>() where T : Component { return FindObjectsOfType<T>().FirstOrDefault(); }
		public static T[] FindObjectsOfType<T>() where T : Component { return Engine.Live().SelectMany(g => g.components.OfType<T>()).ToArray(); }
	}

	public class GameObject : Object
	{
		internal List<Component> components = new List<Component>();
		internal bool active = true;
		public string tag = "Untagged";
		public Transform transform;

		public GameObject(string name)
		{
			this.name = name;
			transform = new Transform();
			transform.gameObject = this;
			components.Add(transform);
			Engine.objects.Add(this);
		}

		public T AddComponent<T>() where T : Component, new()
		{
			T c = new T();
			c.gameObject = this;
			components.Add(c);
			if (Engine.loaded) Engine.Call(c, "Awake", null);
			return c;
		}

		public T GetComponent<T>() { return components.OfType<T>().FirstOrDefault(); }
		/// <summary>
		/// Only the flag changes here, while Unity also calls OnEnable or OnDisable on the object's
		/// scripts when it changes its active state.
		/// </summary>
		public void SetActive(bool value) { active = value; }
		public bool activeSelf { get { return active; } }
		internal bool activeInHierarchy { get { return active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); } }

		public static GameObject Find(string name) { return Engine.Live().FirstOrDefault(g => g.name == name); }
		public static GameObject FindGameObjectWithTag(string tag) { return Engine.Live().FirstOrDefault(g => g.tag == tag); }
		public static GameObject[] FindGameObjectsWithTag(string tag) { return Engine.Live().Where(g => g.tag == tag).ToArray(); }

		public void SendMessage(string methodName, object value = null)
		{
			foreach (Component c in components.ToArray()) Engine.Call(c, methodName, value);
		}
	}

	public class Component : Object
	{
		public GameObject gameObject { get; internal set; }
		public Transform transform { get { return gameObject.transform; } }
		public string tag { get { return gameObject.tag; } }
		public override string name { get { return gameObject.name; } set { gameObject.name = value; } }
		internal override bool Dead { get { return destroyed || gameObject.destroyed; } }

		public T GetComponent<T>() { return gameObject.GetComponent<T>(); }
		public Rigidbody rigidbody { get { return GetComponent<Rigidbody>(); } }
		public Animation animation { get { return GetComponent<Animation>(); } }
		public GUIText guiText { get { return GetComponent<GUIText>(); } }
		public GUITexture guiTexture { get { return GetComponent<GUITexture>(); } }

		// A copy for Instantiate, with all its fields; the engine then points them at the copied objects.
		internal virtual Component CopyTo(GameObject owner)
		{
			Component c = (Component)MemberwiseClone();
			c.gameObject = owner;
			return c;
		}
	}

	public class Behaviour : Component
	{
		public bool enabled = true;
	}

	public class MonoBehaviour : Behaviour
	{
		internal bool started;
		internal List<Engine.Routine> routines = new List<Engine.Routine>();

		public void StartCoroutine(IEnumerator routine)
		{
			Engine.Routine r = new Engine.Routine { body = routine };
			routines.Add(r);
			Engine.Resume(this, r);
		}

		internal override Component CopyTo(GameObject owner)
		{
			MonoBehaviour c = (MonoBehaviour)base.CopyTo(owner);
			c.started = false;
			c.routines = new List<Engine.Routine>();
			return c;
		}
	}

	public class Transform : Component, IEnumerable
	{
		internal List<Transform> children = new List<Transform>();
		Transform parentTransform;
		Vector3 euler;

		public Vector3 localPosition { get; set; }
		public Vector3 position
		{
			// World position here is only the parent's position plus localPosition, so a parent's
			// rotation and scale are ignored, unlike Unity, which applies the parent's whole
			// transform.
			get { return (object)parentTransform == null ? localPosition : parentTransform.position + localPosition; }
			set { localPosition = (object)parentTransform == null ? value : value - parentTransform.position; }
		}
		public Vector3 eulerAngles { get { return euler; } set { euler = value; } }
		public Quaternion rotation { get { return new Quaternion { eulerAngles = euler }; } set { euler = value.eulerAngles; } }

		// Setting the parent keeps the world position.
		public Transform parent
		{
			get { return parentTransform; }
			set
			{
				Vector3 p = position;
				if ((object)parentTransform != null) parentTransform.children.Remove(this);
				parentTransform = value;
				if ((object)value != null) value.children.Add(this);
				position = p;
			}
		}

		public IEnumerator GetEnumerator() { return children.ToList().GetEnumerator(); }

		internal override Component CopyTo(GameObject owner)
		{
			Transform t = (Transform)base.CopyTo(owner);
			t.children = new List<Transform>();
			t.parentTransform = null;
			return t;
		}
	}
}
