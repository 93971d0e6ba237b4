// Stand-in for the Unity engine's object model (Object, GameObject, Component, Transform,
// MonoBehaviour, coroutines): only the members that the game's scripts call, done plainly.
// Unity is not on these machines; nothing here is drawn.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine {
	public class Object {
		internal bool destroyed;
		private string objectName;

		public virtual string name { get { return objectName; } set { objectName = value; } }

		// Unity's rule: a destroyed object compares equal to null.
		public static bool operator ==(Object a, Object b) {
			bool aNull = (object)a == null || a.destroyed;
			bool bNull = (object)b == null || b.destroyed;
			return aNull || bNull ? aNull && bNull : (object)a == (object)b;
		}

		public static bool operator !=(Object a, Object b) { return !(a == b); }

		public static implicit operator bool(Object exists) { return exists != null; }

		public override bool Equals(object other) { return ReferenceEquals(this, other); }

		public override int GetHashCode() { return base.GetHashCode(); }

		internal virtual Object Clone() { return (Object)MemberwiseClone(); }

		/// <summary>
		/// Only a GameObject can be copied here: a component passed as original fails the cast,
		/// while Unity clones the component's GameObject and returns the matching component on the
		/// copy.
		/// </summary>
		public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object {
			GameObject copy = Engine.Clone((GameObject)(Object)original);
			copy.transform.position = position;
			copy.transform.rotation = rotation;
			Engine.Awake(copy);
			return (T)(Object)copy;
		}

		public static void Destroy(Object obj, float t = 0f) { Engine.Destroy(obj, t); }

		public static void DontDestroyOnLoad(Object target) {
			GameObject gameObject = target as GameObject;
			(gameObject ?? ((Component)target).gameObject).transform.root.gameObject.kept = true;
		}

		public static T[] FindObjectsOfType<T>() where T : Component {
			List<T> found = new List<T>();
			foreach (GameObject gameObject in Engine.objects.ToArray()) {
				if (gameObject.activeInHierarchy) found.AddRange(gameObject.GetComponents<T>());
			}
			return found.ToArray();
		}
	}

	public sealed class GameObject : Object {
		internal List<Component> components = new List<Component>();
		internal bool active = true;
		internal bool kept;
		public string tag = "Untagged";

		public GameObject(string name = "New Game Object") {
			this.name = name;
			transform = new Transform();
			transform.gameObject = this;
			components.Add(transform);
			Engine.objects.Add(this);
		}

		public Transform transform { get; private set; }
		public GameObject gameObject { get { return this; } }
		public bool activeSelf { get { return active; } }
		public bool activeInHierarchy {
			get { return active && !destroyed && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
		}

		public void SetActive(bool value) {
			active = value;
			Engine.Awake(this);
		}

		public T AddComponent<T>() where T : Component, new() {
			T component = new T();
			component.gameObject = this;
			components.Add(component);
			Engine.Awake(this);
			return component;
		}

		public T GetComponent<T>() where T : Component {
			foreach (Component component in components) {
				if (component is T) return (T)component;
			}
			return null;
		}

		public Component GetComponent(string type) {
			foreach (Component component in components) {
				if (component.GetType().Name == type) return component;
			}
			return null;
		}

		public T[] GetComponents<T>() where T : Component {
			List<T> found = new List<T>();
			foreach (Component component in components) {
				if (component is T) found.Add((T)component);
			}
			return found.ToArray();
		}

		/// <summary>
		/// Finds an active object by name or path; a leading "/" starts the path at a root object.
		/// </summary>
		public static GameObject Find(string name) {
			string[] parts = name.TrimStart('/').Split(new[] { '/' }, 2);
			foreach (GameObject gameObject in Engine.objects.ToArray()) {
				if (gameObject.name != parts[0] || (name.StartsWith("/") && gameObject.transform.parent != null)) continue;
				Transform found = parts.Length > 1 ? gameObject.transform.Find(parts[1]) : gameObject.transform;
				if (found != null && found.gameObject.activeInHierarchy) return found.gameObject;
			}
			return null;
		}

		/// <summary>
		/// An undefined tag gives an empty array here, unlike Unity, which throws.
		/// </summary>
		public static GameObject[] FindGameObjectsWithTag(string tag) {
			return Engine.objects.FindAll(gameObject => gameObject.tag == tag && gameObject.activeInHierarchy).ToArray();
		}
	}

	public class Component : Object {
		public GameObject gameObject { get; internal set; }
		public Transform transform { get { return gameObject.transform; } }
		public override string name { get { return gameObject.name; } set { gameObject.name = value; } }

		public T GetComponent<T>() where T : Component { return gameObject.GetComponent<T>(); }

		public T[] GetComponents<T>() where T : Component { return gameObject.GetComponents<T>(); }
	}

	/// <summary>
	/// Plain hierarchy: the world position is the parent's position plus localPosition; scale and
	/// rotation are the object's own.
	/// </summary>
	public class Transform : Component, IEnumerable {
		internal List<Transform> children = new List<Transform>();
		private Transform parentTransform;
		public Vector3 localPosition;
		public Vector3 localScale = Vector3.one;
		public Quaternion rotation = Quaternion.identity;

		public Vector3 position {
			get { return parentTransform == null ? localPosition : parentTransform.position + localPosition; }
			set { localPosition = parentTransform == null ? value : value - parentTransform.position; }
		}

		public Transform parent {
			get { return parentTransform; }
			set {
				Vector3 worldPosition = position;
				if (parentTransform != null) parentTransform.children.Remove(this);
				parentTransform = value;
				if (value != null) value.children.Add(this);
				position = worldPosition;
			}
		}

		public Transform root { get { return parentTransform == null ? this : parentTransform.root; } }
		public Vector3 eulerAngles { get { return rotation.eulerAngles; } }
		public Vector3 up { get { return rotation * Vector3.up; } }

		public void Rotate(Vector3 eulers) { rotation = rotation * Quaternion.Euler(eulers.x, eulers.y, eulers.z); }

		/// <summary>
		/// Finds a descendant by a "a/b" path, active or not.
		/// </summary>
		public Transform Find(string path) {
			Transform current = this;
			foreach (string part in path.Split('/')) {
				current = current.children.Find(child => child.name == part);
				if (current == null) return null;
			}
			return current;
		}

		public IEnumerator GetEnumerator() { return children.ToArray().GetEnumerator(); }
	}

	public class MonoBehaviour : Component {
		internal bool awoken;
		internal bool started;
		internal List<Coroutine> coroutines = new List<Coroutine>();

		internal override Object Clone() {
			MonoBehaviour copy = (MonoBehaviour)base.Clone();
			copy.awoken = false;
			copy.started = false;
			copy.coroutines = new List<Coroutine>();
			return copy;
		}

		public Coroutine StartCoroutine(IEnumerator routine) {
			Coroutine coroutine = new Coroutine(routine);
			coroutines.Add(coroutine);
			coroutine.Step();
			return coroutine;
		}

		public Coroutine StartCoroutine(string methodName) {
			MethodInfo method = GetType().GetMethod(methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
			return StartCoroutine((IEnumerator)method.Invoke(this, null));
		}
	}

	/// <summary>
	/// Resumes on a later frame: after null at once, after WaitForSeconds once that much game time
	/// has passed, after a WWW once its request is done.
	/// </summary>
	public sealed class Coroutine {
		private IEnumerator routine;
		private int frame;
		private float resumeTime;
		private WWW www;
		internal bool done;

		internal Coroutine(IEnumerator routine) { this.routine = routine; }

		internal bool ready { get { return Time.frameCount > frame && (www != null ? www.isDone : Time.time >= resumeTime); } }

		internal void Step() {
			if (!routine.MoveNext()) {
				done = true;
				return;
			}
			WaitForSeconds wait = routine.Current as WaitForSeconds;
			frame = Time.frameCount;
			resumeTime = Time.time + (wait != null ? wait.seconds : 0f) - 0.0001f;
			www = routine.Current as WWW;
		}
	}

	public class YieldInstruction {
	}

	public sealed class WaitForSeconds : YieldInstruction {
		internal float seconds;

		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}
}
