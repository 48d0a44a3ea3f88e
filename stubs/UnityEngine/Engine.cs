// Stand-in for the Unity engine (a host program that cannot be had here): the frame loop that
// calls the scripts (lifecycle messages, Invoke, coroutines, physics contacts, scene loading) and
// the hand-in of the player's input. The host program (host/) and the tests drive it.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
	public static class Engine
	{
		public const float FrameTime = 1f / 60f;

		class Invocation
		{
			public MonoBehaviour owner;
			public string method;
			public float due, repeat;
		}

		static readonly List<GameObject> objects = new List<GameObject>();
		static readonly List<KeyValuePair<string, Action>> scenes = new List<KeyValuePair<string, Action>>();
		static readonly Dictionary<string, MethodInfo> methods = new Dictionary<string, MethodInfo>();
		static List<Invocation> invokes = new List<Invocation>();
		static List<Coroutine> coroutines = new List<Coroutine>();
		static List<KeyValuePair<Object, float>> destroys = new List<KeyValuePair<Object, float>>();
		static HashSet<KeyCode> pendingKeys = new HashSet<KeyCode>();
		static Touch[] pendingTouches = new Touch[0];
		static bool loading, inEndOfFrame;
		static int pendingScene = -1;

		internal static HashSet<KeyCode> keys = new HashSet<KeyCode>();
		internal static Touch[] touches = new Touch[0];
		internal static TouchScreenKeyboard keyboard;
		internal static int activeScene = -1;

		// Set by Application.Quit.
		public static bool HasQuit { get; internal set; }

		// Exceptions thrown by scripts: printed and kept, and the frame goes on, as in Unity.
		public static readonly List<Exception> Errors = new List<Exception>();

		public static void AddScene(string name, Action build)
		{
			scenes.Add(new KeyValuePair<string, Action>(name, build));
		}

		internal static int SceneIndex(string name)
		{
			return scenes.FindIndex(s => s.Key == name);
		}

		internal static string SceneName(int index)
		{
			return index >= 0 && index < scenes.Count ? scenes[index].Key : string.Empty;
		}

		// Destroys every object and forgets all engine state, as a fresh start of the game.
		public static void Reset()
		{
			foreach (GameObject go in objects.ToArray())
			{
				DestroyNow(go);
			}
			invokes.Clear();
			coroutines.Clear();
			destroys.Clear();
			pendingKeys.Clear();
			keys.Clear();
			pendingTouches = touches = new Touch[0];
			keyboard = null;
			activeScene = pendingScene = -1;
			Time.Reset();
			HasQuit = false;
			Errors.Clear();
			Physics2D.ignored.Clear();
			PlayerPrefs.Load();
			PluginStandIns.Reset();
		}

		// Builds a scene at once (the first scene of a start).
		public static void LoadScene(string name)
		{
			Load(SceneIndex(name));
		}

		internal static void RequestLoad(int index)
		{
			if (index < 0 || index >= scenes.Count)
			{
				Debug.LogError("Scene " + index + " couldn't be loaded: it is not in the build settings");
				return;
			}
			pendingScene = index;
		}

		static void Load(int index)
		{
			foreach (GameObject go in objects.ToArray())
			{
				if (go.transform.parent is null && !go.dontDestroy)
				{
					DestroyNow(go);
				}
			}
			activeScene = index;
			int first = objects.Count;
			loading = true;
			try
			{
				scenes[index].Value();
			}
			finally
			{
				loading = false;
			}
			// Unity sets a scene's fields first: Awake and OnEnable run once the whole scene stands.
			foreach (GameObject go in objects.Skip(first).ToArray())
			{
				if (go.transform.parent is null)
				{
					Activated(go);
				}
			}
		}

		public static void Wait(float seconds)
		{
			int frames = (int)Math.Round(seconds / FrameTime);
			for (int i = 0; i < frames && !HasQuit; i++)
			{
				Frame();
			}
		}

		// One frame: Start, FixedUpdate, physics, Update, Invoke, coroutines, LateUpdate, end of
		// frame, destroys and a requested scene load.
		public static void Frame()
		{
			Time.Advance();
			keys = pendingKeys;
			pendingKeys = new HashSet<KeyCode>();
			touches = pendingTouches;
			pendingTouches = new Touch[0];

			// Scripts that come alive during the frame start on the next one.
			List<Behaviour> live = Live();
			foreach (Behaviour b in live)
			{
				if (b.awoken && !b.started && b.isActiveAndEnabled)
				{
					b.started = true;
					Send(b, "Start");
				}
			}
			Call(live, "FixedUpdate");
			foreach (GameObject go in objects.ToArray())
			{
				if (go.activeInHierarchy)
				{
					foreach (Component c in go.components.ToArray())
					{
						c.Step(Time.deltaTime);
					}
				}
			}
			Call(live, "Update");

			foreach (Invocation i in invokes.Where(i => i.due <= Time.time).OrderBy(i => i.due).ToArray())
			{
				if (!i.owner)
				{
					invokes.Remove(i);
				}
				else if (invokes.Contains(i))
				{
					if (i.repeat > 0)
					{
						i.due += i.repeat;
					}
					else
					{
						invokes.Remove(i);
					}
					Send(i.owner, i.method);
				}
			}
			ResumeCoroutines(false);
			Call(live, "LateUpdate");
			inEndOfFrame = true;
			ResumeCoroutines(true);
			inEndOfFrame = false;

			foreach (KeyValuePair<Object, float> d in destroys.Where(d => d.Value <= Time.time).ToArray())
			{
				destroys.Remove(d);
				DestroyNow(d.Key);
			}
			if (pendingScene >= 0)
			{
				int index = pendingScene;
				pendingScene = -1;
				Load(index);
			}
			keys.Clear();
			touches = new Touch[0];
		}

		static void Call(List<Behaviour> live, string message)
		{
			foreach (Behaviour b in live)
			{
				if (b.started && b.isActiveAndEnabled)
				{
					Send(b, message);
				}
			}
		}

		static List<Behaviour> Live()
		{
			List<Behaviour> list = new List<Behaviour>();
			foreach (GameObject go in objects.ToArray())
			{
				foreach (Component c in go.components)
				{
					if (c is MonoBehaviour)
					{
						list.Add((Behaviour)c);
					}
				}
			}
			return list;
		}

		public static IEnumerable<GameObject> Objects()
		{
			return objects.Where(go => go).ToArray();
		}

		internal static void Register(GameObject go)
		{
			objects.Add(go);
		}

		// An object became active in the hierarchy: its components and children come alive.
		internal static void Activated(GameObject go)
		{
			if (loading || !go.activeInHierarchy)
			{
				return;
			}
			foreach (Component c in go.components.ToArray())
			{
				Behaviour b = c as Behaviour;
				if (b is null || c.destroyed)
				{
					continue;
				}
				if (!go.activeInHierarchy)
				{
					return;
				}
				if (!b.awoken)
				{
					b.awoken = true;
					Send(b, "Awake");
				}
				if (b.enabled && go.activeInHierarchy)
				{
					Send(b, "OnEnable");
				}
			}
			foreach (Transform child in go.transform.children.ToArray())
			{
				if (child.gameObject.active)
				{
					Activated(child.gameObject);
				}
			}
		}

		internal static void Added(Component c)
		{
			Behaviour b = c as Behaviour;
			if (!loading && b is object && c.gameObject.activeInHierarchy)
			{
				b.awoken = true;
				Send(b, "Awake");
				if (b.enabled)
				{
					Send(b, "OnEnable");
				}
			}
		}

		// Calls a script's message or method by name, public or not; a missing one is skipped.
		internal static void Send(Component target, string name, params object[] args)
		{
			string key = target.GetType().FullName + "." + name + "/" + args.Length;
			MethodInfo m;
			if (!methods.TryGetValue(key, out m))
			{
				for (Type t = target.GetType(); m == null && t != typeof(Component); t = t.BaseType)
				{
					m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
						.FirstOrDefault(x => x.Name == name && x.GetParameters().Length == args.Length);
				}
				methods[key] = m;
			}
			if (m != null)
			{
				Run(() => m.Invoke(target, args));
			}
		}

		// Runs script code: an exception is printed and kept, and the caller goes on.
		public static void Run(Action action)
		{
			try
			{
				action();
			}
			catch (Exception e)
			{
				if (e is TargetInvocationException && e.InnerException != null)
				{
					e = e.InnerException;
				}
				Errors.Add(e);
				Console.Error.WriteLine(e.GetType().Name + ": " + e.Message + "\n" + e.StackTrace);
			}
		}

		internal static void AddInvoke(MonoBehaviour owner, string method, float time, float repeat)
		{
			invokes.Add(new Invocation { owner = owner, method = method, due = Time.time + time, repeat = repeat });
		}

		internal static void CancelInvoke(MonoBehaviour owner, string method)
		{
			invokes.RemoveAll(i => i.owner == owner && (method == null || i.method == method));
		}

		internal static bool IsInvoking(MonoBehaviour owner, string method)
		{
			return invokes.Any(i => i.owner == owner && i.method == method);
		}

		// Runs a coroutine to its next yield: null or a WWW waits a frame, WaitForEndOfFrame the
		// end of this frame.
		internal static void Resume(Coroutine c)
		{
			bool more = false;
			Run(() => more = c.routine.MoveNext());
			if (more)
			{
				c.endOfFrame = c.routine.Current is WaitForEndOfFrame;
				c.frame = c.endOfFrame && !inEndOfFrame ? Time.frameCount : Time.frameCount + 1;
				coroutines.Add(c);
			}
		}

		static void ResumeCoroutines(bool endOfFrame)
		{
			foreach (Coroutine c in coroutines.Where(c => c.endOfFrame == endOfFrame && c.frame <= Time.frameCount).ToArray())
			{
				coroutines.Remove(c);
				// A destroyed or inactive object's coroutines stop.
				if (c.owner && c.owner.gameObject.activeInHierarchy)
				{
					Resume(c);
				}
			}
		}

		internal static void ScheduleDestroy(Object obj, float t)
		{
			if (obj)
			{
				destroys.Add(new KeyValuePair<Object, float>(obj, Time.time + t));
			}
		}

		static void DestroyNow(Object obj)
		{
			if (!obj)
			{
				return;
			}
			obj.destroyed = true;
			GameObject go = obj as GameObject;
			Component c = obj as Component;
			if (go is object)
			{
				foreach (Transform child in go.transform.children.ToArray())
				{
					DestroyNow(child.gameObject);
				}
				foreach (Component part in go.components)
				{
					part.destroyed = true;
				}
				if (go.transform.parent is object)
				{
					go.transform.parent.children.Remove(go.transform);
				}
				objects.Remove(go);
			}
			else if (c is object)
			{
				c.gameObject.components.Remove(c);
			}
		}

		// Input for the next frame.
		public static void PressKey(KeyCode key)
		{
			pendingKeys.Add(key);
		}

		public static void MoveTouch(Vector2 delta)
		{
			pendingTouches = new Touch[] { new Touch { phase = TouchPhase.Moved, deltaPosition = delta } };
		}

		// Closes the open on-screen keyboard with the text; false when none is open.
		public static bool Type(string text)
		{
			if (keyboard == null)
			{
				return false;
			}
			keyboard.text = text;
			keyboard.done = true;
			keyboard = null;
			return true;
		}

		// A collision (or a trigger entered) between two objects: both get the message, unless a
		// collider of theirs is off or the pair is ignored. False when nothing was delivered.
		public static bool Contact(GameObject a, GameObject b, bool trigger)
		{
			Collider2D ca = ColliderOf(a), cb = ColliderOf(b);
			if (!ca || !cb || !ca.enabled || !cb.enabled || Physics2D.GetIgnoreCollision(ca, cb))
			{
				return false;
			}
			string message = trigger ? "OnTriggerEnter2D" : "OnCollisionEnter2D";
			foreach (Component c in a.components.ToArray())
			{
				Send(c, message, trigger ? (object)cb : new Collision2D(cb));
			}
			foreach (Component c in b.components.ToArray())
			{
				Send(c, message, trigger ? (object)ca : new Collision2D(ca));
			}
			return true;
		}

		// The object's own collider, or else the first one of its active children that is on.
		static Collider2D ColliderOf(GameObject go)
		{
			Collider2D own = go.GetComponent<Collider2D>();
			if (own)
			{
				return own;
			}
			Collider2D[] all = go.GetComponentsInChildren<Collider2D>();
			return all.FirstOrDefault(c => c.enabled) ?? all.FirstOrDefault();
		}
	}

	public static class Time
	{
		static float scale = 1;

		public static float time { get; private set; }
		public static float unscaledTime { get; private set; }
		public static int frameCount { get; private set; }
		public static float deltaTime { get { return Engine.FrameTime * scale; } }
		public static float smoothDeltaTime { get { return deltaTime; } }
		public static float timeScale { get { return scale; } set { scale = Math.Max(0, value); } }

		internal static void Advance()
		{
			frameCount++;
			time += deltaTime;
			unscaledTime += Engine.FrameTime;
		}

		internal static void Reset()
		{
			time = unscaledTime = 0;
			frameCount = 0;
			scale = 1;
		}
	}
}
