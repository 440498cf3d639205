// Stand-in for the Unity engine (a host program, not rebuilt): the object tree and the frame loop
// that the game's scripts run in. Objects live in the loaded scene; components get Awake when
// their object first becomes active, Start before their first Update, then Update every frame.
// Like Unity, the engine reaches Awake, Start, Update and animation-event methods by name, private
// ones too. `Engine` is the host's side: scenes, frames and reset; the scripts never call it.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public class Object
	{
		private string objectName;
		internal bool destroyed;

		public virtual string name
		{
			get { return objectName; }
			set { objectName = value; }
		}

		public static implicit operator bool(Object o)
		{
			return !ReferenceEquals(o, null) && !o.destroyed;
		}

		public static bool operator ==(Object a, Object b)
		{
			bool aLive = a, bLive = b;
			if (!aLive || !bLive) return aLive == bLive;
			return ReferenceEquals(a, b);
		}

		public static bool operator !=(Object a, Object b)
		{
			return !(a == b);
		}

		public override bool Equals(object other)
		{
			return other is Object o && this == o;
		}

		public override int GetHashCode()
		{
			return base.GetHashCode();
		}

		public override string ToString()
		{
			return name + " (" + GetType().FullName + ")";
		}

		/// <summary>
		/// Clones a GameObject with its children and components; references inside the copied tree
		/// point at the copies, as in Unity.
		/// </summary>
		public static T Instantiate<T>(T original) where T : Object
		{
			GameObject source = original as GameObject ?? (original as Component).gameObject;
			var map = new Dictionary<Object, Object>();
			GameObject clone = Engine.CloneTree(source, null, map);
			clone.name = source.name + "(Clone)";
			foreach (Object copy in map.Values)
			{
				if (copy is Component c) Engine.Remap(c, map);
			}
			Engine.Activated(clone);
			return (T)map[original];
		}

		public static void DontDestroyOnLoad(Object target)
		{
			GameObject go = target as GameObject ?? (target as Component).gameObject;
			go.transform.root.gameObject.keepOnLoad = true;
		}

		internal Object ShallowCopy()
		{
			return (Object)MemberwiseClone();
		}
	}

	public sealed class GameObject : Object
	{
		internal readonly List<Component> components = new List<Component>();
		internal bool activeSelf = true;
		internal bool keepOnLoad;
		internal bool isPrefab;
		private readonly Transform objectTransform;

		public GameObject(string name = "GameObject")
		{
			this.name = name;
			objectTransform = new Transform();
			objectTransform.gameObject = this;
			components.Add(objectTransform);
			Engine.roots.Add(this);
		}

		public Transform transform
		{
			get { return objectTransform; }
		}

		public bool activeInHierarchy
		{
			get
			{
				if (destroyed || !activeSelf) return false;
				if (transform.parent != null) return transform.parent.gameObject.activeInHierarchy;
				return !isPrefab;
			}
		}

		public void SetActive(bool value)
		{
			if (activeSelf == value) return;
			bool was = activeInHierarchy;
			activeSelf = value;
			if (!was && activeInHierarchy) Engine.Activated(this);
		}

		public T GetComponent<T>()
		{
			foreach (Component c in components)
			{
				if (c is T t) return t;
			}
			return default(T);
		}

		public T[] GetComponents<T>()
		{
			return components.OfType<T>().ToArray();
		}

		public T AddComponent<T>() where T : Component, new()
		{
			return (T)AddComponent(typeof(T));
		}

		public Component AddComponent(Type type)
		{
			var c = (Component)Activator.CreateInstance(type);
			c.gameObject = this;
			components.Add(c);
			if (activeInHierarchy) Engine.Activated(this);
			return c;
		}

		/// <summary>
		/// Finds an active object by name or by path ("Canvas/StartObject/OverPanel").
		/// </summary>
		public static GameObject Find(string name)
		{
			return Engine.Find(name, false);
		}
	}

	public class Component : Object
	{
		public GameObject gameObject;

		public Transform transform
		{
			get { return gameObject.transform; }
		}

		public override string name
		{
			get { return gameObject.name; }
			set { gameObject.name = value; }
		}

		public T GetComponent<T>()
		{
			return gameObject.GetComponent<T>();
		}
	}

	public class Behaviour : Component
	{
		public bool enabled = true;
	}

	public class Coroutine
	{
		internal MonoBehaviour owner;
		internal IEnumerator routine;
	}

	public class MonoBehaviour : Behaviour
	{
		internal bool awoken;
		internal bool started;

		public Coroutine StartCoroutine(IEnumerator routine)
		{
			var co = new Coroutine { owner = this, routine = routine };
			// Runs up to its first yield at once, as in Unity.
			if (Engine.Resume(co)) Engine.coroutines.Add(co);
			return co;
		}
	}

	public class Transform : Component, IEnumerable
	{
		internal readonly List<Transform> children = new List<Transform>();
		private Transform parentTransform;
		public Vector3 localPosition;
		public Vector3 localScale = Vector3.one;

		public Transform parent
		{
			get { return parentTransform; }
		}

		public Transform root
		{
			get { return parentTransform == null ? this : parentTransform.root; }
		}

		public Vector3 position
		{
			get { return parentTransform == null ? localPosition : parentTransform.position + localPosition; }
			set { localPosition = parentTransform == null ? value : value - parentTransform.position; }
		}

		public void SetParent(Transform newParent)
		{
			Vector3 world = position;
			if (parentTransform != null) parentTransform.children.Remove(this);
			else Engine.roots.Remove(gameObject);
			parentTransform = newParent;
			if (newParent != null) newParent.children.Add(this);
			else Engine.roots.Add(gameObject);
			position = world;
		}

		public Transform GetChild(int index)
		{
			return children[index];
		}

		/// <summary>
		/// A child by name (or a path of names), active or not.
		/// </summary>
		public Transform Find(string path)
		{
			Transform t = this;
			foreach (string part in path.Split('/'))
			{
				t = t.children.FirstOrDefault(c => c.gameObject.name == part);
				if (t == null) return null;
			}
			return t;
		}

		public IEnumerator GetEnumerator()
		{
			return children.ToList().GetEnumerator();
		}
	}

	/// <summary>
	/// The host's side of the engine stand-in: scene registry, frame loop, lookups and reset.
	/// </summary>
	public static class Engine
	{
		/// <summary>Seconds of game time a frame takes.</summary>
		public const float FrameStep = 0.02f;

		internal static readonly List<GameObject> roots = new List<GameObject>();
		internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
		internal static readonly List<Func<bool>> tickers = new List<Func<bool>>();
		private static readonly Dictionary<int, Action> scenes = new Dictionary<int, Action>();
		private static readonly List<MonoBehaviour> startQueue = new List<MonoBehaviour>();
		private static int pendingScene = -1;
		private static bool loading;

		/// <summary>Exceptions the scripts threw in engine callbacks (logged, as Unity does).</summary>
		public static readonly List<Exception> Errors = new List<Exception>();

		public static int LoadedScene { get; private set; } = -1;

		public static void RegisterScene(int index, Action build)
		{
			scenes[index] = build;
		}

		/// <summary>
		/// Takes an object out of the scene: a prefab, seen only through Instantiate.
		/// </summary>
		public static GameObject Prefab(GameObject go)
		{
			go.isPrefab = true;
			roots.Remove(go);
			return go;
		}

		/// <summary>
		/// Puts the whole engine and every stand-in back to their start: no scene, time 0.
		/// </summary>
		public static void Reset()
		{
			foreach (GameObject go in roots.ToList()) Destroy(go);
			roots.Clear();
			coroutines.Clear();
			tickers.Clear();
			startQueue.Clear();
			scenes.Clear();
			Errors.Clear();
			pendingScene = -1;
			LoadedScene = -1;
			Time.Reset();
			PlayerPrefs.Reset();
			Random.InitState(0);
			Application.platform = RuntimePlatform.Android;
			Social.Active = null;
			Polymer.PolyBaseApi.Reset();
			UnityEngine.Purchasing.UnityPurchasing.Reset();
			GooglePlayGames.PlayGamesPlatform.Reset();
			Facebook.Unity.FB.Reset();
			GameAnalyticsSDK.GameAnalytics.Reset();
		}

		internal static void LoadScene(int index)
		{
			pendingScene = index;
		}

		/// <summary>
		/// Runs frames for the given seconds of game time at FrameStep a frame.
		/// </summary>
		public static void Run(float seconds)
		{
			int frames = Math.Max(1, (int)Math.Round(seconds / FrameStep));
			for (int i = 0; i < frames; i++) Frame();
		}

		/// <summary>
		/// One frame: pending Starts, Update, coroutines and tweens, then a pending scene load.
		/// </summary>
		public static void Frame()
		{
			Time.Advance(FrameStep);
			RunStarts();
			foreach (MonoBehaviour b in Behaviours(roots).ToList())
			{
				if (b.started && b.enabled && b.gameObject.activeInHierarchy) Call(b, "Update");
			}
			foreach (Coroutine co in coroutines.ToList())
			{
				if (!co.owner.gameObject.activeInHierarchy)
				{
					coroutines.Remove(co);
					continue;
				}
				if (co.routine.Current is CustomYieldInstruction wait && wait.keepWaiting) continue;
				if (!Resume(co)) coroutines.Remove(co);
			}
			tickers.RemoveAll(t => !t());
			if (pendingScene >= 0) DoLoad();
		}

		private static void RunStarts()
		{
			while (startQueue.Count > 0)
			{
				MonoBehaviour b = startQueue[0];
				startQueue.RemoveAt(0);
				if (b.started || !b.gameObject.activeInHierarchy) continue;
				b.started = true;
				Call(b, "Start");
			}
		}

		private static void DoLoad()
		{
			int index = pendingScene;
			pendingScene = -1;
			foreach (GameObject go in roots.ToList())
			{
				if (!go.keepOnLoad)
				{
					Destroy(go);
					roots.Remove(go);
				}
			}
			Debug.Log("Loading scene " + index);
			loading = true;
			try
			{
				scenes[index]();
			}
			finally
			{
				loading = false;
			}
			LoadedScene = index;
			foreach (GameObject go in roots.ToList()) Activated(go);
		}

		private static void Destroy(GameObject go)
		{
			go.destroyed = true;
			foreach (Component c in go.components) c.destroyed = true;
			foreach (Transform child in go.transform.children) Destroy(child.gameObject);
			coroutines.RemoveAll(co => co.owner.gameObject == go);
		}

		/// <summary>
		/// Awake for every behaviour under go that is active and not yet awake; Start queued.
		/// </summary>
		internal static void Activated(GameObject go)
		{
			if (loading || !go.activeInHierarchy) return;
			foreach (MonoBehaviour b in Behaviours(new[] { go }).ToList())
			{
				if (b.awoken || !b.gameObject.activeInHierarchy) continue;
				b.awoken = true;
				Call(b, "Awake");
				startQueue.Add(b);
			}
		}

		/// <summary>
		/// The behaviours under the given objects, depth first, active or not.
		/// </summary>
		internal static IEnumerable<MonoBehaviour> Behaviours(IEnumerable<GameObject> objects)
		{
			foreach (GameObject go in objects.ToList())
			{
				foreach (MonoBehaviour b in go.components.OfType<MonoBehaviour>().ToList()) yield return b;
				foreach (MonoBehaviour b in Behaviours(go.transform.children.Select(t => t.gameObject))) yield return b;
			}
		}

		internal static bool Resume(Coroutine co)
		{
			try
			{
				return co.routine.MoveNext();
			}
			catch (Exception e)
			{
				Report(e);
				return false;
			}
		}

		/// <summary>
		/// Calls a method by name on a component, private ones too, as Unity does for its messages
		/// and animation events. Exceptions are logged and kept in Errors.
		/// </summary>
		public static bool Call(Component target, string method, params object[] args)
		{
			MethodInfo m = FindMethod(target.GetType(), method, args.Length);
			if (m == null) return false;
			try
			{
				m.Invoke(target, args);
			}
			catch (TargetInvocationException e)
			{
				Report(e.InnerException);
			}
			return true;
		}

		public static MethodInfo FindMethod(Type type, string method, int argCount)
		{
			var key = (type, method, argCount);
			if (!methods.TryGetValue(key, out MethodInfo found))
			{
				found = methods[key] = LookUp(type, method, argCount);
			}
			return found;
		}

		private static readonly Dictionary<(Type, string, int), MethodInfo> methods = new Dictionary<(Type, string, int), MethodInfo>();

		private static MethodInfo LookUp(Type type, string method, int argCount)
		{
			for (Type t = type; t != null; t = t.BaseType)
			{
				MethodInfo m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
					.FirstOrDefault(x => x.Name == method && x.GetParameters().Length == argCount);
				if (m != null) return m;
			}
			return null;
		}

		private static void Report(Exception e)
		{
			Errors.Add(e);
			Debug.LogError(e.GetType().Name + ": " + e.Message + "\n" + e.StackTrace);
		}

		/// <summary>
		/// An object by name or path in the loaded scene; a path matches at any depth.
		/// </summary>
		public static GameObject Find(string path, bool includeInactive)
		{
			string[] parts = path.Trim('/').Split('/');
			foreach (GameObject go in All(roots))
			{
				if (!includeInactive && !go.activeInHierarchy) continue;
				Transform t = go.transform;
				int i = parts.Length - 1;
				while (i >= 0 && t != null && t.gameObject.name == parts[i])
				{
					t = t.parent;
					i--;
				}
				if (i < 0) return go;
			}
			return null;
		}

		/// <summary>
		/// Every object under the given ones, depth first.
		/// </summary>
		public static IEnumerable<GameObject> All(IEnumerable<GameObject> objects)
		{
			foreach (GameObject go in objects.ToList())
			{
				yield return go;
				foreach (GameObject child in All(go.transform.children.Select(t => t.gameObject))) yield return child;
			}
		}

		/// <summary>The root objects of the loaded scene, kept ones included.</summary>
		public static IEnumerable<GameObject> Roots
		{
			get { return roots.ToList(); }
		}

		internal static GameObject CloneTree(GameObject source, Transform parent, Dictionary<Object, Object> map)
		{
			var clone = new GameObject(source.name);
			clone.activeSelf = source.activeSelf;
			map[source] = clone;
			map[source.transform] = clone.transform;
			clone.transform.localScale = source.transform.localScale;
			if (parent != null) clone.transform.SetParent(parent);
			clone.transform.localPosition = source.transform.localPosition;
			foreach (Component c in source.components)
			{
				if (c is Transform) continue;
				var copy = (Component)c.ShallowCopy();
				copy.gameObject = clone;
				if (copy is MonoBehaviour b)
				{
					b.awoken = false;
					b.started = false;
				}
				clone.components.Add(copy);
				map[c] = copy;
			}
			foreach (Transform child in source.transform.children)
			{
				CloneTree(child.gameObject, clone.transform, map);
			}
			return clone;
		}

		/// <summary>
		/// Points a copied component's fields at the copies of the objects they referred to.
		/// </summary>
		internal static void Remap(Component c, Dictionary<Object, Object> map)
		{
			for (Type t = c.GetType(); t != typeof(Component); t = t.BaseType)
			{
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					object value = f.GetValue(c);
					if (value is Object o && map.TryGetValue(o, out Object copy))
					{
						f.SetValue(c, copy);
					}
					else if (value is Object[] array)
					{
						var arrayCopy = (Object[])array.Clone();
						for (int i = 0; i < arrayCopy.Length; i++)
						{
							if (arrayCopy[i] != null && map.TryGetValue(arrayCopy[i], out Object item)) arrayCopy[i] = item;
						}
						f.SetValue(c, arrayCopy);
					}
				}
			}
		}
	}
}
