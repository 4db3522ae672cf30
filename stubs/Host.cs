// Stand-in for the Unity engine: the host's part (scene builders, prefabs, the frame loop, input, logs) beside Unity's names.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	/// <summary>
	/// Drives the imitation engine from the outside. Registered builders make each scene. Each
	/// Frame advances a fixed clock, then runs posted actions, Start, physics, Update, due Invokes,
	/// coroutines, queued destroys and any scene change, in that order. Exceptions thrown by
	/// messages go into errors rather than stopping the loop.
	/// </summary>
	public static class Host
	{
		internal class Timer
		{
			internal MonoBehaviour owner;
			internal string method;
			internal double due;
		}

		public const float frameTime = 1 / 60f;
		public static readonly List<GameObject> objects = new List<GameObject>();
		public static readonly List<string> log = new List<string>();
		public static readonly List<Exception> errors = new List<Exception>();
		public static string SceneName { get; private set; }
		public static bool quit;
		public static int frame;
		public static double time;

		internal static readonly List<Timer> invokes = new List<Timer>();
		internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
		static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
		internal static readonly Dictionary<string, Object> resources = new Dictionary<string, Object>();
		static readonly List<GameObject> destroys = new List<GameObject>();
		static List<Action> posted = new List<Action>();
		static List<GameObject> pending;
		internal static string nextScene;

		// ---- the host's API ----

		public static void AddScene(string name, Action build) { scenes[name] = build; }

		/// <summary>Builds a prefab outside any scene and registers it under its Resources name.</summary>
		public static GameObject AddPrefab(string name, Func<GameObject> make)
		{
			List<GameObject> outer = pending;
			pending = new List<GameObject>();
			GameObject go = Asset(make());
			pending = outer;
			resources[name] = go;
			return go;
		}

		/// <summary>Takes an object built in a scene builder out of the scene: a template that never runs.</summary>
		public static GameObject Asset(GameObject go)
		{
			List<GameObject> all = new List<GameObject>();
			gather(go.transform, all);
			foreach (GameObject g in all)
			{
				g.asset = true;
				objects.Remove(g);
				if (pending != null)
				{
					pending.Remove(g);
				}
			}
			return go;
		}

		public static void Load(string name)
		{
			nextScene = null;
			List<MonoBehaviour> old = behaviours().Where(x => x.awoken).ToList();
			HashSet<MonoBehaviour> enabled = new HashSet<MonoBehaviour>(old.Where(x => x.isActiveAndEnabled));
			foreach (GameObject go in objects)
			{
				go.destroyed = true;
			}
			objects.Clear();
			invokes.Clear();
			coroutines.Clear();
			destroys.Clear();
			Physics2D.clear();
			foreach (MonoBehaviour mb in old)
			{
				if (enabled.Contains(mb))
				{
					send(mb, "OnDisable");
				}
				send(mb, "OnDestroy");
			}
			SceneName = name;
			pending = new List<GameObject>();
			scenes[name]();
			List<GameObject> made = pending;
			pending = null;
			foreach (GameObject go in made)
			{
				if (go.activeInHierarchy)
				{
					wake(go);
				}
			}
		}

		public static void Frame()
		{
			frame++;
			// Time advances exactly 1/60 s per Frame, however much real time passes, unlike Unity,
			// where Time.time follows the real duration of each frame.
			time = frame / 60.0;
			Input.next();
			List<Action> now = posted;
			posted = new List<Action>();
			foreach (Action a in now)
			{
				guard(a);
			}
			bool any = true;
			while (any)
			{
				any = false;
				foreach (MonoBehaviour mb in behaviours())
				{
					if (mb.awoken && !mb.started && mb.isActiveAndEnabled)
					{
						mb.started = true;
						any = true;
						send(mb, "Start");
					}
				}
			}
			Physics2D.step();
			foreach (MonoBehaviour mb in behaviours())
			{
				if (mb.started && mb.isActiveAndEnabled)
				{
					send(mb, "Update");
				}
			}
			foreach (Timer t in invokes.Where(x => x.due <= time + 1e-9).ToList())
			{
				if (invokes.Remove(t) && !t.owner.gameObject.destroyed)
				{
					send(t.owner, t.method);
				}
			}
			foreach (Coroutine c in coroutines.ToList())
			{
				if (!c.done && c.frame < frame && c.due <= time + 1e-9)
				{
					step(c);
				}
			}
			coroutines.RemoveAll(x => x.done);
			List<GameObject> gone = destroys.ToList();
			destroys.Clear();
			foreach (GameObject go in gone)
			{
				remove(go);
			}
			if (nextScene != null)
			{
				Load(nextScene);
			}
		}

		public static void Run(float seconds)
		{
			int n = (int)Math.Round(seconds * 60);
			for (int i = 0; i < n && !quit; i++)
			{
				Frame();
			}
		}

		/// <summary>The keys held from the next frame on.</summary>
		public static void Keys(params KeyCode[] keys) { Input.nextKeys = new HashSet<KeyCode>(keys); }

		/// <summary>The mouse (and first touch) from the next frame on: held or not, at this screen point.</summary>
		public static void Mouse(bool held, Vector3 screen)
		{
			Input.nextMouse = held;
			Input.nextPosition = screen;
		}

		public static void Log(string line) { log.Add(line); }

		/// <summary>Runs a at the start of the next frame.</summary>
		public static void Post(Action a) { posted.Add(a); }

		public static void Broadcast(string method, params object[] args)
		{
			foreach (MonoBehaviour mb in behaviours())
			{
				if (mb.awoken && mb.gameObject.activeInHierarchy)
				{
					send(mb, method, args);
				}
			}
		}

		public static void Send(GameObject go, string method, params object[] args)
		{
			foreach (MonoBehaviour mb in go.components.OfType<MonoBehaviour>().ToList())
			{
				send(mb, method, args);
			}
		}

		/// <summary>A fresh engine for a test: no scene, no timers, input, logs or saved prefs.</summary>
		public static void Reset()
		{
			objects.Clear();
			invokes.Clear();
			coroutines.Clear();
			destroys.Clear();
			posted.Clear();
			log.Clear();
			errors.Clear();
			Physics2D.clear();
			Input.reset();
			PlayerPrefs.path = null;
			PlayerPrefs.DeleteAll();
			SceneName = null;
			nextScene = null;
			quit = false;
			frame = 0;
			time = 0;
		}

		// ---- the engine's inside ----

		static List<MonoBehaviour> behaviours()
		{
			List<MonoBehaviour> list = new List<MonoBehaviour>();
			foreach (GameObject go in objects.ToList())
			{
				list.AddRange(go.components.OfType<MonoBehaviour>());
			}
			return list;
		}

		internal static void created(GameObject go)
		{
			objects.Add(go);
			if (pending != null)
			{
				pending.Add(go);
			}
		}

		internal static void added(Component c)
		{
			MonoBehaviour mb = c as MonoBehaviour;
			if (mb != null && pending == null && !c.gameObject.asset && c.gameObject.activeInHierarchy)
			{
				wake(mb);
			}
		}

		static void wake(GameObject go)
		{
			foreach (MonoBehaviour mb in go.components.OfType<MonoBehaviour>().ToList())
			{
				wake(mb);
			}
		}

		/// <summary>Awake the first time, then OnEnable while the behaviour is enabled on an active object.</summary>
		static void wake(MonoBehaviour mb)
		{
			if (!mb.awoken)
			{
				mb.awoken = true;
				send(mb, "Awake");
			}
			if (mb.enabled && mb.gameObject.activeInHierarchy)
			{
				send(mb, "OnEnable");
			}
		}

		internal static void activeChanged(GameObject go, bool now)
		{
			if (go.asset || pending != null)
			{
				return;
			}
			if (now)
			{
				wake(go);
			}
			else
			{
				foreach (MonoBehaviour mb in go.components.OfType<MonoBehaviour>().ToList())
				{
					if (mb.awoken && mb.enabled)
					{
						send(mb, "OnDisable");
					}
				}
				coroutines.RemoveAll(x => x.owner.gameObject == (object)go);
			}
			foreach (Transform c in go.transform.children.ToList())
			{
				if (c.gameObject.active)
				{
					activeChanged(c.gameObject, now);
				}
			}
		}

		internal static GameObject clone(GameObject original, Vector3? position)
		{
			Dictionary<object, object> map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
			List<GameObject> outer = pending;
			pending = new List<GameObject>();
			GameObject root = copy(original, map, null);
			List<GameObject> made = pending;
			pending = outer;
			foreach (Component c in map.Values.OfType<Component>())
			{
				for (Type t = c.GetType(); t != typeof(Component); t = t.BaseType)
				{
					foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					{
						object v = f.GetValue(c);
						// Only direct field values are remapped, so references held inside a list
						// or array still point at the original's objects, unlike Unity's
						// Instantiate, which also remaps serialized lists and arrays into the
						// clone.
						if (v != null && map.ContainsKey(v))
						{
							f.SetValue(c, map[v]);
						}
					}
				}
			}
			if (position.HasValue)
			{
				root.transform.position = position.Value;
			}
			if (outer != null)
			{
				outer.AddRange(made);
			}
			else
			{
				foreach (GameObject go in made)
				{
					if (go.activeInHierarchy && !go.destroyed)
					{
						wake(go);
					}
				}
			}
			return root;
		}

		static GameObject copy(GameObject original, Dictionary<object, object> map, Transform parent)
		{
			GameObject go = new GameObject(original.name);
			map[original] = go;
			map[original.transform] = go.transform;
			go.tag = original.tag;
			go.active = original.active;
			go.transform.parent = parent;
			go.transform.position = original.transform.position;
			go.transform.localScale = original.transform.localScale;
			go.transform.eulerAngles = original.transform.eulerAngles;
			foreach (Component c in original.components.Skip(1))
			{
				Component n = c.copy();
				n.go = go;
				go.components.Add(n);
				map[c] = n;
			}
			foreach (Transform t in original.transform.children)
			{
				copy(t.gameObject, map, go.transform);
			}
			return go;
		}

		internal static void destroy(Object obj)
		{
			GameObject go = obj as GameObject;
			if (go != null && !go.destroyed && !destroys.Contains(go))
			{
				destroys.Add(go);
			}
		}

		static void remove(GameObject go)
		{
			if (go.destroyed)
			{
				return;
			}
			List<GameObject> all = new List<GameObject>();
			gather(go.transform, all);
			bool wasActive = go.activeInHierarchy;
			foreach (GameObject g in all)
			{
				g.destroyed = true;
				objects.Remove(g);
			}
			go.transform.parent = null;
			invokes.RemoveAll(x => all.Contains(x.owner.gameObject));
			coroutines.RemoveAll(x => all.Contains(x.owner.gameObject));
			foreach (GameObject g in all)
			{
				foreach (MonoBehaviour mb in g.components.OfType<MonoBehaviour>().ToList())
				{
					if (mb.awoken && wasActive && g.active && mb.enabled)
					{
						send(mb, "OnDisable");
					}
					if (mb.awoken)
					{
						send(mb, "OnDestroy");
					}
				}
			}
		}

		static void gather(Transform t, List<GameObject> all)
		{
			all.Add(t.gameObject);
			foreach (Transform c in t.children)
			{
				gather(c, all);
			}
		}

		internal static void step(Coroutine c)
		{
			bool more = false;
			try
			{
				more = c.routine.MoveNext();
			}
			catch (Exception e)
			{
				error(e);
			}
			if (!more)
			{
				c.done = true;
				return;
			}
			c.frame = frame;
			WaitForSeconds w = c.routine.Current as WaitForSeconds;
			// Only WaitForSeconds delays a coroutine here. Any other yielded value, a Coroutine
			// included, resumes it on the next frame, unlike Unity, which waits for a yielded
			// Coroutine to finish.
			c.due = w != null ? time + w.seconds : 0;
		}

		static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();

		static MethodInfo find(Type type, string name)
		{
			MethodInfo m;
			if (!methods.TryGetValue((type, name), out m))
			{
				for (Type t = type; m == null && t != typeof(MonoBehaviour) && t != null; t = t.BaseType)
				{
					m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
						.FirstOrDefault(x => x.Name == name);
				}
				methods[(type, name)] = m;
			}
			return m;
		}

		/// <summary>Calls a message on one behaviour, if it has a method of that name.</summary>
		internal static void send(MonoBehaviour mb, string name, params object[] args)
		{
			MethodInfo m = find(mb.GetType(), name);
			if (m == null || mb.gameObject.destroyed && name != "OnDestroy" && name != "OnDisable")
			{
				return;
			}
			int n = m.GetParameters().Length;
			object[] a = new object[n];
			Array.Copy(args, a, Math.Min(n, args.Length));
			try
			{
				object r = m.Invoke(mb, a);
				if (r is IEnumerator)
				{
					mb.StartCoroutine((IEnumerator)r);
				}
			}
			catch (Exception e)
			{
				error(e is TargetInvocationException ? e.InnerException : e);
			}
		}

		static void guard(Action a)
		{
			try
			{
				a();
			}
			catch (Exception e)
			{
				error(e);
			}
		}

		static void error(Exception e)
		{
			errors.Add(e);
			Console.Error.WriteLine(e);
		}
	}
}
