// Stand-in for Unity's engine core (objects, hierarchy, MonoBehaviour lifecycle), so that the game runs headless on .NET.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine {
	public class Object {
		internal bool destroyed;
		public virtual string name { get; set; }

		public static bool operator ==(Object a, Object b) {
			bool aNull = (object)a == null || a.destroyed, bNull = (object)b == null || b.destroyed;
			if (aNull || bNull) return aNull && bNull;
			return ReferenceEquals(a, b);
		}
		public static bool operator !=(Object a, Object b) => !(a == b);
		public static implicit operator bool(Object o) => o != null;
		public override bool Equals(object o) => ReferenceEquals(this, o);
		public override int GetHashCode() => base.GetHashCode();
		public override string ToString() => name + " (" + GetType().Name + ")";

		public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation, Transform parent) where T : Object =>
			Runtime.Clone(original, true, position, rotation, parent);
		public static T Instantiate<T>(T original) where T : Object => Runtime.Clone(original, false, default, default, null);

		/// <summary>
		/// Destruction is immediate here, whereas Unity defers it to the end of the frame.
		/// </summary>
		public static void Destroy(Object o) {
			if (o == null) return;
			if (o is GameObject go) {
				go.transform.parent?.children.Remove(go.transform);
				Runtime.DestroyTree(go);
			} else if (o is Component c && !(o is Transform)) {
				c.gameObject.components.Remove(c);
				c.destroyed = true;
			} else if (!(o is Component)) o.destroyed = true;
		}
	}

	public class GameObject : Object {
		internal readonly List<Component> components = new List<Component>();
		public Transform transform { get; internal set; }
		public bool activeSelf { get; private set; } = true;
		public GameObject gameObject => this;

		public GameObject(string name = "New Game Object") : this(name, true) { }
		internal GameObject(string name, bool withTransform) {
			this.name = name;
			if (withTransform) { transform = new RectTransform { gameObject = this }; components.Add(transform); }
			Runtime.objects.Add(this);
		}

		public bool activeInHierarchy => !destroyed && activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

		public void SetActive(bool value) {
			activeSelf = value;
			if (value) Runtime.Awaken(this);
		}

		public T GetComponent<T>() {
			foreach (var c in components) if (c is T t) return t;
			return default;
		}

		public T AddComponent<T>() where T : Component, new() {
			var c = new T { gameObject = this };
			components.Add(c);
			if (c is MonoBehaviour m && activeInHierarchy) Runtime.AwakeOne(m);
			return c;
		}

		public static GameObject Find(string name) {
			// The name is matched whole, with none of the "a/b" paths that Unity allows.
			foreach (var go in Runtime.objects) if (go.name == name && go.activeInHierarchy) return go;
			return null;
		}
	}

	public class Component : Object {
		public GameObject gameObject { get; internal set; }
		public Transform transform => gameObject.transform;
		public override string name {
			get => gameObject != null ? gameObject.name : base.name;
			set { if (gameObject != null) gameObject.name = value; else base.name = value; }
		}
		public T GetComponent<T>() => gameObject.GetComponent<T>();

		// Copy for Instantiate; subclasses reset what must not be shared with the original.
		internal virtual Component CloneFor(GameObject owner) {
			// Every field is copied, private ones too, whereas Unity's Instantiate copies only
			// serialized fields.
			var c = (Component)MemberwiseClone();
			c.gameObject = owner;
			c.destroyed = false;
			return c;
		}
	}

	public class Behaviour : Component {
		public bool enabled = true;
	}

	public class MonoBehaviour : Behaviour {
		internal bool awoken, started;
		static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();

		internal void Call(string method) {
			if (!methods.TryGetValue((GetType(), method), out var mi)) {
				for (var t = GetType(); t != typeof(MonoBehaviour) && mi == null; t = t.BaseType)
					mi = t.GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
				methods[(GetType(), method)] = mi;
			}
			mi?.Invoke(this, BindingFlags.DoNotWrapExceptions, null, null, null);
		}

		internal override Component CloneFor(GameObject owner) {
			var m = (MonoBehaviour)base.CloneFor(owner);
			m.awoken = m.started = false;
			return m;
		}
	}

	public class Transform : Component {
		internal List<Transform> children = new List<Transform>();
		Transform _parent;
		public Vector3 localPosition { get; set; }
		public Quaternion localRotation { get; set; } = Quaternion.identity;
		public Vector3 localScale { get; set; } = Vector3.one;

		public Vector3 position {
			// Parent rotation and scale are ignored here, unlike Unity.
			get => _parent == null ? localPosition : _parent.position + localPosition;
			set => localPosition = _parent == null ? value : value - _parent.position;
		}
		public Quaternion rotation { get => localRotation; set => localRotation = value; }
		public Transform parent { get => _parent; set => SetParent(value); }

		public void SetParent(Transform p) {
			var world = position;
			Attach(p);
			position = world;
			if (gameObject.activeInHierarchy) Runtime.Awaken(gameObject);
		}
		internal void Attach(Transform p) {
			_parent?.children.Remove(this);
			_parent = p;
			p?.children.Add(this);
		}

		public int childCount => children.Count;
		public Transform GetChild(int index) => children[index];
		public Transform Find(string name) {
			Transform t = this;
			foreach (var part in name.Split('/')) {
				t = t.children.Find(c => c.gameObject.name == part);
				if (t == null) return null;
			}
			return t;
		}

		internal override Component CloneFor(GameObject owner) {
			var t = (Transform)base.CloneFor(owner);
			t.children = new List<Transform>();
			t._parent = null;
			return t;
		}
	}

	public class RectTransform : Transform {
		public Vector2 anchoredPosition { get; set; }
	}

	// Host-side runner: the frame loop that Unity's player would drive.
	public static class Runtime {
		internal static readonly List<GameObject> objects = new List<GameObject>();
		internal static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();

		public static void Frame() {
			Time.time += Time.deltaTime;
			Input.BeginFrame();
			try {
				behaviours.RemoveAll(m => m.destroyed);
				var snapshot = behaviours.ToArray();
				// Only Awake, Start, Update and LateUpdate are called. OnEnable, OnDisable and
				// OnDestroy never run here, unlike Unity.
				foreach (var m in snapshot) if (!m.started && Live(m)) { m.started = true; m.Call("Start"); }
				foreach (var m in snapshot) if (m.started && Live(m)) m.Call("Update");
				foreach (var m in snapshot) if (m.started && Live(m)) m.Call("LateUpdate");
			} finally {
				Input.EndFrame();
			}
		}

		public static void Reset() {
			foreach (var go in objects.ToArray()) if (go.transform.parent == null) Object.Destroy(go);
			objects.Clear();
			behaviours.Clear();
			Input.Clear();
			Application.quitRequested = false;
			Time.time = 0f;
			EventSystems.EventSystem.current = null;
		}

		static bool Live(MonoBehaviour m) => !m.destroyed && m.enabled && m.gameObject.activeInHierarchy;

		internal static void AwakeOne(MonoBehaviour m) {
			m.awoken = true;
			behaviours.Add(m);
			m.Call("Awake");
		}

		// Awake every not yet awoken behaviour in the active part of go's subtree.
		internal static void Awaken(GameObject go) {
			if (!go.activeInHierarchy) return;
			foreach (var c in go.components.ToArray())
				if (c is MonoBehaviour m && !m.awoken && !m.destroyed && go.activeInHierarchy) AwakeOne(m);
			foreach (var child in go.transform.children.ToArray()) Awaken(child.gameObject);
		}

		internal static void DestroyTree(GameObject go) {
			foreach (var child in go.transform.children.ToArray()) DestroyTree(child.gameObject);
			foreach (var c in go.components) c.destroyed = true;
			go.destroyed = true;
			objects.Remove(go);
		}

		internal static T Clone<T>(T original, bool place, Vector3 position, Quaternion rotation, Transform parent) where T : Object {
			if (original == null) throw new ArgumentException("The Object you want to instantiate is null.");
			var srcGo = original is Component oc ? oc.gameObject : original as GameObject;
			if (srcGo == null) throw new ArgumentException("Only GameObjects and components can be instantiated.");
			var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
			var copy = CloneTree(srcGo, map);
			copy.name = srcGo.name + "(Clone)";
			if (place) {
				copy.transform.Attach(parent);
				copy.transform.position = position;
				copy.transform.localRotation = rotation;
			}
			foreach (var o in map.Values) if (o is MonoBehaviour m) Repoint(m, map);
			Awaken(copy);
			return (T)map[original];
		}

		static GameObject CloneTree(GameObject src, Dictionary<object, object> map) {
			var go = new GameObject(src.name, false);
			if (!src.activeSelf) go.SetActive(false);
			map[src] = go;
			foreach (var c in src.components) {
				var cc = c.CloneFor(go);
				map[c] = cc;
				go.components.Add(cc);
				if (c == src.transform) go.transform = (Transform)cc;
			}
			foreach (var child in src.transform.children) CloneTree(child.gameObject, map).transform.Attach(go.transform);
			return go;
		}

		// Fields of a cloned behaviour that point into the original hierarchy now point to the copies.
		static void Repoint(MonoBehaviour m, Dictionary<object, object> map) {
			for (var t = m.GetType(); t != typeof(MonoBehaviour); t = t.BaseType)
				foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)) {
					var v = f.GetValue(m);
					if (v is Object && map.TryGetValue(v, out var copy)) f.SetValue(m, copy);
					else if (v is Object[] arr) {
						var a = (Object[])arr.Clone();
						for (int i = 0; i < a.Length; i++) if ((object)a[i] != null && map.TryGetValue(a[i], out var ci)) a[i] = (Object)ci;
						f.SetValue(m, a);
					}
				}
		}
	}
}
