// Stand-in for the game engine (UnityEngine): its objects and the loop that runs their scripts.
// Only what src/ and the start call. The start (example/) builds the scenes and drives the frames
// through Engine; the scripts see the engine's own calls.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine {
	public class Object {
		public string name { get; set; }
		internal bool destroyed;

		// As in the engine, a destroyed object compares equal to null.
		public static bool operator ==(Object a, Object b) {
			bool aNull = ReferenceEquals(a, null) || a.destroyed, bNull = ReferenceEquals(b, null) || b.destroyed;
			return aNull || bNull ? aNull && bNull : ReferenceEquals(a, b);
		}
		public static bool operator !=(Object a, Object b) { return !(a == b); }
		public static implicit operator bool(Object o) { return o != null; }

		public static void Destroy(Object obj) { Engine.Destroy(obj); }
		public static void DestroyObject(Object obj) { Engine.Destroy(obj); }

		public static void DontDestroyOnLoad(Object obj) {
			GameObject go = obj as GameObject ?? (obj as Component)?.gameObject;
			go.persistent = true;
		}

		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) {
			// The rotation is ignored here. Unity applies it, while this stub copies the source's
			// angles instead.
			return Engine.Instantiate(original, position);
		}
	}

	public sealed class GameObject : Object {
		internal readonly List<Component> components = new List<Component>();
		internal bool persistent;
		internal readonly bool asset;

		public GameObject(string name) : this(name, false) { }

		internal GameObject(string name, bool asset) {
			this.name = name;
			this.asset = asset;
			AddComponent(typeof(Transform));
			if (!asset) {
				Engine.objects.Add(this);
			}
		}

		public bool activeSelf { get; private set; } = true;
		/// <summary>
		/// No OnEnable or OnDisable calls are made here, unlike Unity, which calls them on its
		/// components.
		/// </summary>
		public void SetActive(bool value) { activeSelf = value; }
		internal bool activeInHierarchy {
			get { return activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
		}

		public Transform transform { get { return (Transform)components[0]; } }
		public Renderer renderer { get { return GetComponent<Renderer>(); } }

		public T GetComponent<T>() where T : class { return components.OfType<T>().FirstOrDefault(); }
		public Component GetComponent(Type type) { return components.FirstOrDefault(type.IsInstanceOfType); }

		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

		public Component AddComponent(Type type) {
			foreach (RequireComponent required in type.GetCustomAttributes(typeof(RequireComponent), true)) {
				if (GetComponent(required.type) == null) {
					AddComponent(required.type);
				}
			}
			Component component = (Component)Activator.CreateInstance(type);
			component.gameObject = this;
			component.name = name;
			components.Add(component);
			if (!asset && !Engine.building) {
				Engine.Awake(component);
			}
			return component;
		}

		// Calls the method of that name on every component, private ones too, as the engine does.
		public void SendMessage(string methodName, object value = null) {
			bool received = false;
			foreach (Component component in components.ToList()) {
				received |= Engine.Call(component, methodName, value);
			}
			if (!received) {
				Debug.Log("SendMessage " + methodName + " has no receiver! (" + name + ")");
			}
		}

		public static GameObject Find(string name) {
			return Engine.objects.FirstOrDefault(o => o.name == name && o.activeInHierarchy);
		}
	}

	public class Component : Object {
		public GameObject gameObject { get; internal set; }
		public Transform transform { get { return gameObject.transform; } }
		public AudioSource audio { get { return GetComponent<AudioSource>(); } }
		public Renderer renderer { get { return GetComponent<Renderer>(); } }
		public T GetComponent<T>() where T : class { return gameObject.GetComponent<T>(); }
		public void SendMessage(string methodName, object value = null) { gameObject.SendMessage(methodName, value); }
	}

	public class Behaviour : Component {
		/// <summary>
		/// Changing enabled calls neither OnEnable nor OnDisable, unlike Unity.
		/// </summary>
		public bool enabled { get; set; } = true;
	}

	public class MonoBehaviour : Behaviour {
		internal bool awoken, started;

		public Coroutine StartCoroutine(IEnumerator routine) { return Engine.StartCoroutine(this, routine); }
		public static void print(object message) { Debug.Log(message); }
	}

	public class Transform : Component {
		internal readonly List<Transform> children = new List<Transform>();
		Transform parentTransform;

		public Vector3 position;
		public Vector3 localEulerAngles;

		public Transform parent {
			get { return parentTransform; }
			set {
				parentTransform?.children.Remove(this);
				parentTransform = value;
				value?.children.Add(this);
			}
		}
		public int childCount { get { return children.Count; } }
		public Transform GetChild(int index) { return children[index]; }
	}

	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
	public class RequireComponent : Attribute {
		public readonly Type type;
		public RequireComponent(Type type) { this.type = type; }
	}

	public class Coroutine {
		internal MonoBehaviour owner;
		internal IEnumerator routine;
		internal float waitLeft;
	}

	public class WaitForSeconds {
		internal readonly float seconds;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}

	// The host's side of the engine: scene loading, frames, pause and resume.
	public static class Engine {
		internal static readonly List<GameObject> objects = new List<GameObject>();
		static readonly List<Coroutine> coroutines = new List<Coroutine>();
		internal static bool building;
		internal static string pendingLevel;
		internal static readonly HashSet<KeyCode> keysDown = new HashSet<KeyCode>();

		// Builds the objects of the named scene, as its scene file would; set by the host.
		public static Action<string> SceneBuilder;
		public static string LoadedScene { get; private set; }
		public static bool Running { get; internal set; } = true;

		public static IEnumerable<GameObject> Objects { get { return objects.Where(o => o.activeInHierarchy).ToList(); } }

		// Destroys what is not kept, builds the scene, then wakes its objects.
		public static void LoadScene(string scene) {
			foreach (GameObject go in objects.ToList()) {
				if (go.transform.parent == null && !go.persistent) {
					Destroy(go);
				}
			}
			int first = objects.Count;
			building = true;
			try {
				SceneBuilder(scene);
			} finally {
				building = false;
			}
			LoadedScene = scene;
			foreach (GameObject go in objects.Skip(first).ToList()) {
				foreach (Component component in go.components.ToList()) {
					Awake(component);
				}
			}
		}

		// One frame: Starts, Updates, coroutines, then a scene that was asked for (true when it loaded one).
		public static bool Step(float deltaTime, params KeyCode[] keys) {
			Time.deltaTime = deltaTime;
			keysDown.UnionWith(keys);
			List<MonoBehaviour> live = Behaviours();
			foreach (MonoBehaviour behaviour in live.Where(b => !b.started)) {
				if (Usable(behaviour)) {
					behaviour.started = true;
					Call(behaviour, "Start", null);
				}
			}
			foreach (MonoBehaviour behaviour in live.Where(b => b.started)) {
				if (Usable(behaviour)) {
					Call(behaviour, "Update", null);
				}
			}
			foreach (Coroutine coroutine in coroutines.ToList()) {
				if (coroutine.owner == null) {
					coroutines.Remove(coroutine);
				} else if ((coroutine.waitLeft -= deltaTime) <= 0 && !(coroutine.routine.Current is WWW www && !www.isDone)) {
					Advance(coroutine);
				}
			}
			keysDown.Clear();
			if (pendingLevel != null) {
				string level = pendingLevel;
				pendingLevel = null;
				LoadScene(level);
				return true;
			}
			return false;
		}

		public static void Pause(bool paused) {
			Broadcast("OnApplicationPause", paused);
			Broadcast("OnApplicationFocus", !paused);
		}

		internal static void Quit() {
			Broadcast("OnApplicationQuit", null);
			Running = false;
		}

		static void Broadcast(string method, object value) {
			foreach (MonoBehaviour behaviour in Behaviours()) {
				if (behaviour.awoken && !behaviour.destroyed) {
					Call(behaviour, method, value);
				}
			}
		}

		static List<MonoBehaviour> Behaviours() {
			return Objects.SelectMany(o => o.components.OfType<MonoBehaviour>()).ToList();
		}

		static bool Usable(MonoBehaviour behaviour) {
			return behaviour.awoken && !behaviour.destroyed && behaviour.enabled && behaviour.gameObject.activeInHierarchy;
		}

		internal static void Awake(Component component) {
			if (component is MonoBehaviour behaviour && !behaviour.awoken && !behaviour.destroyed && behaviour.gameObject.activeInHierarchy) {
				behaviour.awoken = true;
				Call(behaviour, "Awake", null);
			}
		}

		// Calls a script's method by name, private ones and base classes' too; an exception is
		// logged and the game goes on, as in the engine.
		internal static bool Call(Component component, string method, object value) {
			for (Type type = component.GetType(); type != null; type = type.BaseType) {
				MethodInfo info = type.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
					.FirstOrDefault(m => m.Name == method && m.GetParameters().Length <= 1 && !m.IsAbstract);
				if (info != null) {
					try {
						object result = info.Invoke(component, info.GetParameters().Length == 1 ? new[] { value } : null);
						if (result is IEnumerator routine && component is MonoBehaviour owner) {
							StartCoroutine(owner, routine);
						}
					} catch (TargetInvocationException error) {
						Debug.Log("Exception in " + component.GetType().Name + "." + method + ": " + error.InnerException);
					}
					return true;
				}
			}
			return false;
		}

		internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine) {
			Coroutine coroutine = new Coroutine { owner = owner, routine = routine };
			coroutines.Add(coroutine);
			Advance(coroutine);
			return coroutine;
		}

		static void Advance(Coroutine coroutine) {
			if (coroutine.routine.MoveNext()) {
				coroutine.waitLeft = coroutine.routine.Current is WaitForSeconds wait ? wait.seconds : 0;
			} else {
				coroutines.Remove(coroutine);
			}
		}

		/// <summary>
		/// Destruction happens at once. Unity instead waits until the end of the current frame.
		/// </summary>
		internal static void Destroy(Object obj) {
			if (obj == null) {
				return;
			}
			if (obj is Component component) {
				component.gameObject.components.Remove(component);
				if (component is MonoBehaviour behaviour && behaviour.awoken) {
					Call(behaviour, "OnDestroy", null);
				}
				component.destroyed = true;
				return;
			}
			GameObject go = (GameObject)obj;
			foreach (Transform child in go.transform.children.ToList()) {
				Destroy(child.gameObject);
			}
			foreach (MonoBehaviour behaviour in go.components.OfType<MonoBehaviour>()) {
				if (behaviour.awoken) {
					Call(behaviour, "OnDestroy", null);
				}
			}
			go.components.ForEach(c => c.destroyed = true);
			go.destroyed = true;
			go.transform.parent = null;
			objects.Remove(go);
		}

		// A copy of an object with its components and their public fields, woken once they are set.
		internal static Object Instantiate(Object original, Vector3 position) {
			GameObject source = original as GameObject ?? ((Component)original).gameObject;
			building = true;
			GameObject copy = new GameObject(source.name + "(Clone)");
			// Only public fields are copied, and references are not redirected to the copy;
			// children are not cloned either. Unity copies serialized private fields and the whole
			// hierarchy, and it remaps internal references.
			foreach (Component component in source.components.Skip(1)) {
				Component clone = copy.GetComponent(component.GetType()) ?? copy.AddComponent(component.GetType());
				foreach (FieldInfo field in component.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public)) {
					field.SetValue(clone, field.GetValue(component));
				}
			}
			building = false;
			copy.transform.position = position;
			copy.transform.localEulerAngles = source.transform.localEulerAngles;
			copy.SetActive(source.activeSelf);
			copy.components.ForEach(Awake);
			return original is GameObject ? copy : copy.GetComponent(original.GetType());
		}

		// A prefab: an object that is not in the scene and only serves to be copied.
		public static GameObject NewPrefab(string name) {
			return new GameObject(name, true);
		}
	}
}
