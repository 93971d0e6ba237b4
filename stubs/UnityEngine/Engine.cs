// Stand-in for the Unity player loop: the host calls Reset, LoadScene and Frame; each frame runs
// Start, FixedUpdate every 0.02 s with the physics step, Update, coroutines and OnPostRender,
// by reflection as Unity does, then the due Destroy calls and a scene load asked for by
// Application.LoadLevel.
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.ExceptionServices;

namespace UnityEngine {
	public static class Engine {
		/// <summary>
		/// Builds the named scene's objects; set by the host, which holds the scenes.
		/// </summary>
		public static Action<string> sceneBuilder;
		internal static List<GameObject> objects = new List<GameObject>();
		private static List<KeyValuePair<Object, float>> destroyQueue = new List<KeyValuePair<Object, float>>();
		private static Dictionary<string, MethodInfo> methods = new Dictionary<string, MethodInfo>();
		private static string pendingScene;
		private static double fixedTime;

		/// <summary>
		/// Starts a new run: every object goes, kept ones too, and time, settings and saved data
		/// are read afresh.
		/// </summary>
		public static void Reset() {
			foreach (GameObject gameObject in objects.ToArray()) DestroyNow(gameObject);
			destroyQueue.Clear();
			pendingScene = null;
			fixedTime = 0;
			Time.Reset();
			Random.InitState(0);
			Physics.Reset();
			PlayerPrefs.Unload();
			Resources.Clear();
			AudioListener.volume = 1f;
			Debug.unityLogger.logEnabled = true;
			Ads.AdNetwork.videoReady = true;
		}

		/// <summary>
		/// Removes every object not kept by DontDestroyOnLoad, then builds the named scene.
		/// </summary>
		public static void LoadScene(string name) {
			pendingScene = null;
			foreach (GameObject gameObject in objects.ToArray()) {
				if (gameObject.transform.parent == null && !gameObject.kept) DestroyNow(gameObject);
			}
			sceneBuilder(name);
		}

		internal static void RequestLoad(string name) { pendingScene = name; }

		public static void Run(float seconds) {
			float end = Time.time + seconds - 0.0001f;
			while (Time.time < end) Frame();
		}

		public static void Frame() {
			Time.Advance();
			foreach (MonoBehaviour behaviour in Object.FindObjectsOfType<MonoBehaviour>()) {
				if (!behaviour.started && Live(behaviour)) {
					behaviour.started = true;
					Call(behaviour, "Start");
				}
			}
			for (fixedTime += Time.deltaTime; fixedTime >= Time.fixedDeltaTime - 0.0001; fixedTime -= Time.fixedDeltaTime) {
				foreach (MonoBehaviour behaviour in Object.FindObjectsOfType<MonoBehaviour>()) {
					if (behaviour.started && Live(behaviour)) Call(behaviour, "FixedUpdate");
				}
				Physics.Step(Time.fixedDeltaTime);
			}
			foreach (MonoBehaviour behaviour in Object.FindObjectsOfType<MonoBehaviour>()) {
				if (behaviour.started && Live(behaviour)) Call(behaviour, "Update");
			}
			foreach (MonoBehaviour behaviour in Object.FindObjectsOfType<MonoBehaviour>()) {
				foreach (Coroutine coroutine in behaviour.coroutines.ToArray()) {
					if (Live(behaviour) && !coroutine.done && coroutine.ready) coroutine.Step();
				}
				behaviour.coroutines.RemoveAll(coroutine => coroutine.done);
			}
			foreach (MonoBehaviour behaviour in Object.FindObjectsOfType<MonoBehaviour>()) {
				if (Live(behaviour) && behaviour.GetComponent<Camera>() != null) Call(behaviour, "OnPostRender");
			}
			foreach (KeyValuePair<Object, float> entry in destroyQueue.ToArray()) {
				if (entry.Value <= Time.time + 0.0001f) {
					destroyQueue.Remove(entry);
					DestroyNow(entry.Key);
				}
			}
			if (pendingScene != null) LoadScene(pendingScene);
		}

		private static bool Live(MonoBehaviour behaviour) {
			return !behaviour.destroyed && behaviour.gameObject.activeInHierarchy;
		}

		/// <summary>
		/// Calls Awake once on each behaviour of the object and its children that is now active.
		/// </summary>
		internal static void Awake(GameObject gameObject) {
			if (!gameObject.activeInHierarchy) return;
			foreach (Component component in gameObject.components.ToArray()) {
				MonoBehaviour behaviour = component as MonoBehaviour;
				if ((object)behaviour != null && !behaviour.awoken) {
					behaviour.awoken = true;
					Call(behaviour, "Awake");
				}
			}
			foreach (Transform child in gameObject.transform) Awake(child.gameObject);
		}

		/// <summary>
		/// Sends a message such as OnCollisionEnter to every behaviour on the object.
		/// </summary>
		internal static void Send(GameObject gameObject, string method, object argument) {
			foreach (MonoBehaviour behaviour in gameObject.GetComponents<MonoBehaviour>()) {
				if (Live(behaviour)) Call(behaviour, method, argument);
			}
		}

		private static void Call(MonoBehaviour behaviour, string name, params object[] arguments) {
			string key = behaviour.GetType().FullName + "." + name;
			MethodInfo method;
			if (!methods.TryGetValue(key, out method)) {
				method = behaviour.GetType().GetMethod(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
				methods[key] = method;
			}
			if (method == null) return;
			try {
				method.Invoke(behaviour, method.GetParameters().Length == 0 ? null : arguments);
			} catch (TargetInvocationException e) {
				ExceptionDispatchInfo.Capture(e.InnerException).Throw();
			}
		}

		internal static void Destroy(Object obj, float delay) {
			destroyQueue.Add(new KeyValuePair<Object, float>(obj, Time.time + delay));
		}

		private static void DestroyNow(Object target) {
			if (target.destroyed) return;
			GameObject gameObject = target as GameObject;
			if ((object)gameObject == null) {
				target.destroyed = true;
				((Component)target).gameObject.components.Remove((Component)target);
				return;
			}
			foreach (Transform child in gameObject.transform) DestroyNow(child.gameObject);
			gameObject.transform.parent = null;
			gameObject.destroyed = true;
			foreach (Component component in gameObject.components) component.destroyed = true;
			objects.Remove(gameObject);
		}

		/// <summary>
		/// Takes an object and its children out of the scene, as an asset that Resources hands out.
		/// </summary>
		internal static void RemoveFromScene(GameObject gameObject) {
			objects.Remove(gameObject);
			foreach (Transform child in gameObject.transform) RemoveFromScene(child.gameObject);
		}

		/// <summary>
		/// Copies the hierarchy and each component's fields; references into the copied hierarchy
		/// are pointed at the copies, as Unity does.
		/// </summary>
		internal static GameObject Clone(GameObject original) {
			Dictionary<Object, Object> copies = new Dictionary<Object, Object>();
			GameObject copy = Copy(original, null, copies);
			copy.name = original.name + "(Clone)";
			foreach (Object component in copies.Values) {
				if (!(component is MonoBehaviour)) continue;
				for (Type type = component.GetType(); type != typeof(MonoBehaviour); type = type.BaseType) {
					foreach (FieldInfo field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)) {
						object value = field.GetValue(component);
						Object[] array = value as Object[];
						Object target;
						if (value is Object && copies.TryGetValue((Object)value, out target)) {
							field.SetValue(component, target);
						} else if (array != null) {
							array = (Object[])array.Clone();
							for (int i = 0; i < array.Length; i++) {
								if ((object)array[i] != null && copies.TryGetValue(array[i], out target)) array[i] = target;
							}
							field.SetValue(component, array);
						}
					}
				}
			}
			return copy;
		}

		private static GameObject Copy(GameObject original, Transform parent, Dictionary<Object, Object> copies) {
			GameObject copy = new GameObject(original.name);
			copy.tag = original.tag;
			copy.active = original.active;
			copy.transform.parent = parent;
			copy.transform.localPosition = original.transform.localPosition;
			copy.transform.localScale = original.transform.localScale;
			copy.transform.rotation = original.transform.rotation;
			copies[original] = copy;
			copies[original.transform] = copy.transform;
			foreach (Component component in original.components) {
				if (component is Transform) continue;
				Component clone = (Component)component.Clone();
				clone.gameObject = copy;
				copy.components.Add(clone);
				copies[component] = clone;
			}
			foreach (Transform child in original.transform) Copy(child.gameObject, copy.transform, copies);
			return copy;
		}
	}
}
