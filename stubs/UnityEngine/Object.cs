// Stands in for Unity's object model: Object, GameObject, Component, Behaviour, MonoBehaviour and Transform.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public class Object
	{
		static int lastId;
		int id = ++lastId;
		string objectName = "";
		internal bool destroyed;

		public string name
		{
			get => this is Component c ? c.gameObject.objectName : objectName;
			set { if (this is Component c) c.gameObject.objectName = value; else objectName = value; }
		}
		public HideFlags hideFlags { get; set; }
		public int GetInstanceID() => id;

		// Unity's rule: an object that has been destroyed compares equal to null.
		public static bool operator ==(Object x, Object y)
		{
			bool xNull = x is null || x.destroyed, yNull = y is null || y.destroyed;
			return xNull || yNull ? xNull && yNull : ReferenceEquals(x, y);
		}
		public static bool operator !=(Object x, Object y) => !(x == y);
		public static implicit operator bool(Object o) => o != null;
		public override bool Equals(object other) => other is null ? destroyed : other is Object o && this == o;
		public override int GetHashCode() => id;
		public override string ToString() => name + " (" + GetType().FullName + ")";

		public static Object Instantiate(Object original) => Host.Clone(original);
		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) => Host.Clone(original, position, rotation);
		public static void Destroy(Object obj, float t = 0f) => Host.DestroyLater(obj, t);
		public static void DestroyObject(Object obj, float t = 0f) => Host.DestroyLater(obj, t);
		/// <summary>
		/// This stub ignores allowDestroyingAssets and destroys assets like anything else, whereas
		/// Unity refuses to destroy an asset unless the flag is true.
		/// </summary>
		public static void DestroyImmediate(Object obj, bool allowDestroyingAssets = false) => Host.DestroyNow(obj);
		public static void DontDestroyOnLoad(Object target)
		{
			Transform t = target is GameObject go ? go.transform : (target as Component)?.transform;
			if (t is not null)
				t.root.gameObject.keep = true;
		}
		public static T FindObjectOfType<T>() where T : Object => FindObjectsOfType<T>().FirstOrDefault();
		public static Object FindObjectOfType(Type type) => FindObjectsOfType(type).FirstOrDefault();
		public static T[] FindObjectsOfType<T>() where T : Object => FindObjectsOfType(typeof(T)).Cast<T>().ToArray();
		/// <summary>
		/// Only components are searched here, so asking for GameObject gives an empty array,
		/// whereas Unity returns the active GameObjects.
		/// </summary>
		public static Object[] FindObjectsOfType(Type type) =>
			Host.objects.Where(g => g.activeInHierarchy).SelectMany(g => g.components).Where(type.IsInstanceOfType).ToArray();

		internal Object CloneAsset()
		{
			Object copy = (Object)MemberwiseClone();
			copy.destroyed = false;
			copy.id = ++lastId;
			return copy;
		}
	}

	public sealed class GameObject : Object
	{
		internal readonly List<Component> components = new List<Component>();
		internal bool active = true, asset, keep;

		public GameObject() : this("New Game Object") { }
		public GameObject(string name)
		{
			this.name = name;
			transform = new Transform();
			transform.gameObject = this;
			components.Add(transform);
			Host.objects.Add(this);
		}

		public Transform transform { get; }
		public GameObject gameObject => this;
		/// <summary>
		/// This stub accepts any string, whereas Unity throws when the tag has not been defined in
		/// the project.
		/// </summary>
		public string tag { get; set; } = "Untagged";
		/// <summary>
		/// This stub stores any int, whereas Unity rejects a layer outside 0 to 31.
		/// </summary>
		public int layer { get; set; }
		public bool activeSelf => active;
		public bool activeInHierarchy => active && !asset && !destroyed && (transform.parent is null || transform.parent.gameObject.activeInHierarchy);
		public Animation animation => GetComponent<Animation>();
		public Renderer renderer => GetComponent<Renderer>();
		public NetworkView networkView => GetComponent<NetworkView>();

		public void SetActive(bool value)
		{
			if (active == value)
				return;
			bool was = activeInHierarchy;
			active = value;
			Host.ActiveChanged(this, was);
		}

		public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));
		public Component AddComponent(Type componentType)
		{
			foreach (RequireComponent require in componentType.GetCustomAttributes(typeof(RequireComponent), true))
				if ((object)GetComponent(require.type) == null)
					AddComponent(require.type);
			Component c = (Component)Activator.CreateInstance(componentType, true);
			c.gameObject = this;
			components.Add(c);
			if (c is MonoBehaviour mb && activeInHierarchy)
				Host.Wake(mb);
			return c;
		}

		public T GetComponent<T>() => (T)(object)GetComponent(typeof(T));
		public Component GetComponent(Type type) => components.FirstOrDefault(type.IsInstanceOfType);
		public T[] GetComponents<T>() => components.OfType<T>().ToArray();
		public T GetComponentInChildren<T>(bool includeInactive = false) => GetComponentsInChildren<T>(includeInactive).FirstOrDefault();
		public Component GetComponentInChildren(Type type) => Tree(false).SelectMany(g => g.components).FirstOrDefault(type.IsInstanceOfType);
		public T[] GetComponentsInChildren<T>(bool includeInactive = false) => Tree(includeInactive).SelectMany(g => g.components).OfType<T>().ToArray();
		public T GetComponentInParent<T>()
		{
			for (Transform t = transform; t is not null; t = t.parent)
				foreach (T c in t.gameObject.components.OfType<T>())
					return c;
			return default;
		}

		// This object and those below it, parents first; inactive ones only when asked.
		internal IEnumerable<GameObject> Tree(bool includeInactive)
		{
			if (!includeInactive && !activeInHierarchy)
				yield break;
			yield return this;
			foreach (Transform child in transform.children.ToArray())
				foreach (GameObject g in child.gameObject.Tree(includeInactive))
					yield return g;
		}

		public void SendMessage(string methodName, object value = null)
		{
			foreach (MonoBehaviour mb in components.OfType<MonoBehaviour>().ToArray())
				Host.Send(mb, methodName, value == null ? new object[0] : new[] { value });
		}
		public void BroadcastMessage(string methodName, object value = null)
		{
			foreach (GameObject g in Tree(true).ToArray())
				g.SendMessage(methodName, value);
		}

		public static GameObject Find(string name)
		{
			if (!name.Contains('/'))
				return Host.objects.FirstOrDefault(g => g.name == name && g.activeInHierarchy);
			GameObject found = Host.Find(name.TrimStart('/'));
			return found != null && found.activeInHierarchy ? found : null;
		}
		/// <summary>
		/// A tag that is not defined gives null in this stub, unlike Unity, which throws.
		/// </summary>
		public static GameObject FindGameObjectWithTag(string tag) => Host.objects.FirstOrDefault(g => g.tag == tag && g.activeInHierarchy);
		public static GameObject FindWithTag(string tag) => FindGameObjectWithTag(tag);
	}

	public class Component : Object
	{
		public GameObject gameObject { get; internal set; }
		public Transform transform => gameObject.transform;
		public Collider collider => GetComponent<Collider>();
		public Rigidbody rigidbody => GetComponent<Rigidbody>();
		public Renderer renderer => GetComponent<Renderer>();
		public AudioSource audio => GetComponent<AudioSource>();
		public Animation animation => GetComponent<Animation>();
		public Camera camera => GetComponent<Camera>();
		public NetworkView networkView => GetComponent<NetworkView>();

		public T GetComponent<T>() => gameObject.GetComponent<T>();
		public Component GetComponent(Type type) => gameObject.GetComponent(type);
		public T[] GetComponents<T>() => gameObject.GetComponents<T>();
		public T GetComponentInChildren<T>() => gameObject.GetComponentInChildren<T>();
		public Component GetComponentInChildren(Type type) => gameObject.GetComponentInChildren(type);
		public T[] GetComponentsInChildren<T>(bool includeInactive = false) => gameObject.GetComponentsInChildren<T>(includeInactive);
		public T GetComponentInParent<T>() => gameObject.GetComponentInParent<T>();
	}

	public class Behaviour : Component
	{
		bool isEnabled = true;

		public bool enabled
		{
			get => isEnabled;
			set
			{
				if (isEnabled == value)
					return;
				isEnabled = value;
				if (this is MonoBehaviour mb && mb.awoken && !destroyed && gameObject.activeInHierarchy)
					Host.Send(mb, value ? "OnEnable" : "OnDisable");
			}
		}
		public bool isActiveAndEnabled => isEnabled && gameObject.activeInHierarchy;
	}

	public class MonoBehaviour : Behaviour
	{
		internal bool awoken, started;

		public Coroutine StartCoroutine(IEnumerator routine) => Host.StartCoroutine(this, routine, null);
		public Coroutine StartCoroutine(string methodName, object value = null) =>
			Host.StartCoroutine(this, (IEnumerator)Host.Send(this, methodName, value == null ? new object[0] : new[] { value }, false), methodName);
		public void StopCoroutine(Coroutine routine) => Host.StopCoroutines(c => c == routine);
		public void StopCoroutine(IEnumerator routine) => Host.StopCoroutines(c => c.owner == this && c.routine == routine);
		public void StopCoroutine(string methodName) => Host.StopCoroutines(c => c.owner == this && c.name == methodName);
		public void StopAllCoroutines() => Host.StopCoroutines(c => c.owner == this);

		public void Invoke(string methodName, float time) => Host.invokes.Add(new Host.Invocation { owner = this, name = methodName, at = Time.now + time, repeat = -1 });
		public void InvokeRepeating(string methodName, float time, float repeatRate) =>
			Host.invokes.Add(new Host.Invocation { owner = this, name = methodName, at = Time.now + time, repeat = repeatRate });
		public void CancelInvoke() => Host.invokes.RemoveAll(i => i.owner == this);
		public void CancelInvoke(string methodName) => Host.invokes.RemoveAll(i => i.owner == this && i.name == methodName);
		public bool IsInvoking(string methodName) => Host.invokes.Exists(i => i.owner == this && i.name == methodName);
	}

	public class Transform : Component
	{
		internal readonly List<Transform> children = new List<Transform>();
		Transform parentTransform;

		public Vector3 localPosition { get; set; }
		public Quaternion localRotation { get; set; } = Quaternion.identity;
		public Vector3 localScale { get; set; } = Vector3.one;

		public Transform parent
		{
			get => parentTransform;
			set => SetParent(value);
		}
		public Transform root => parentTransform is null ? this : parentTransform.root;
		public int childCount => children.Count;
		public Transform GetChild(int index) => children[index];

		public Vector3 position
		{
			get => parentTransform is null ? localPosition : parentTransform.TransformPoint(localPosition);
			set => localPosition = parentTransform is null ? value : parentTransform.InverseTransformPoint(value);
		}
		public Quaternion rotation
		{
			get => parentTransform is null ? localRotation : parentTransform.rotation * localRotation;
			set => localRotation = parentTransform is null ? value : Quaternion.Inverse(parentTransform.rotation) * value;
		}
		// Turns by the Euler angles about the object's own axes.
		public void Rotate(Vector3 eulers) => localRotation = localRotation * Quaternion.Euler(eulers);
		internal Vector3 lossyScale => parentTransform is null ? localScale : Vector3.Scale(parentTransform.lossyScale, localScale);
		public Vector3 forward => rotation * Vector3.forward;
		public Vector3 right => rotation * Vector3.right;
		public Vector3 up => rotation * Vector3.up;

		public Vector3 TransformPoint(Vector3 point)
		{
			Vector3 p = localPosition + localRotation * Vector3.Scale(localScale, point);
			return parentTransform is null ? p : parentTransform.TransformPoint(p);
		}
		public Vector3 InverseTransformPoint(Vector3 point)
		{
			Vector3 p = Quaternion.Inverse(localRotation) * ((parentTransform is null ? point : parentTransform.InverseTransformPoint(point)) - localPosition);
			return Vector3.Scale(p, new Vector3(Inverse(localScale.x), Inverse(localScale.y), Inverse(localScale.z)));
		}
		static float Inverse(float f) => f == 0f ? 0f : 1f / f;

		public void SetParent(Transform parent, bool worldPositionStays = true)
		{
			bool was = gameObject.activeInHierarchy;
			Vector3 p = position, s = lossyScale;
			Quaternion r = rotation;
			parentTransform?.children.Remove(this);
			parentTransform = parent;
			parent?.children.Add(this);
			if (worldPositionStays)
			{
				position = p;
				rotation = r;
				Vector3 ps = parent is null ? Vector3.one : parent.lossyScale;
				localScale = new Vector3(s.x * Inverse(ps.x), s.y * Inverse(ps.y), s.z * Inverse(ps.z));
			}
			Host.ActiveChanged(gameObject, was);
		}

		// A path of child names separated by '/', inactive children included.
		public Transform Find(string name)
		{
			Transform t = this;
			foreach (string part in name.Split('/'))
				if ((t = t.children.FirstOrDefault(c => c.name == part)) is null)
					return null;
			return t;
		}
		public Transform FindChild(string name) => Find(name);
	}
}
