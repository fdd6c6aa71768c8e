// Not Unity's API: the host that plays the engine's part for the stand-in. It keeps the world (the objects of
// the loaded scene, prefabs), runs the player loop (Awake/OnEnable/Start, FixedUpdate, Update, coroutines,
// Invoke timers, LateUpdate, destroys, scene loads), and holds the input the tests or the example set.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
	public static class Host
	{
		static List<GameObject> sceneObjects = new List<GameObject>();
		static Dictionary<string, GameObject> prefabs = new Dictionary<string, GameObject>();
		static Dictionary<string, Action> sceneBuilders = new Dictionary<string, Action>();
		static List<Coroutine> coroutines = new List<Coroutine>();
		static List<Timer> timers = new List<Timer>();
		static List<KeyValuePair<Object, float>> destroyQueue = new List<KeyValuePair<Object, float>>();
		static List<Action> nextFrame = new List<Action>();
		static Dictionary<string, float> inputNext = new Dictionary<string, float>(), inputNow = new Dictionary<string, float>(), inputBefore = new Dictionary<string, float>();
		static int deferDepth;
		static List<GameObject> deferred = new List<GameObject>();
		static string pendingScene;
		static readonly Dictionary<(Type, string), MethodInfo[]> methodCache = new Dictionary<(Type, string), MethodInfo[]>();

		class Timer { public MonoBehaviour owner; public string method; public float at, repeat; }

		/// <summary>Lines written by Debug.Log/LogWarning/LogError and by exceptions in messages.</summary>
		public static List<string> Log { get; private set; } = new List<string>();
		/// <summary>Set by Application.Quit; the host stops its loop.</summary>
		public static bool Quit { get; internal set; }
		/// <summary>Name of a scene that was loaded while no builder was registered for it.</summary>
		public static string UnbuiltScene { get; private set; }
		public static int Frame { get; private set; }

		/// <summary>A fresh world: no objects, prefabs, scenes, input, log or timers; time at zero.</summary>
		public static void Reset()
		{
			foreach (GameObject go in sceneObjects.ToList())
			{
				go.destroyed = true;
				foreach (Component c in go.components) c.destroyed = true;
			}
			sceneObjects = new List<GameObject>();
			prefabs = new Dictionary<string, GameObject>();
			sceneBuilders = new Dictionary<string, Action>();
			coroutines = new List<Coroutine>();
			timers = new List<Timer>();
			destroyQueue = new List<KeyValuePair<Object, float>>();
			nextFrame = new List<Action>();
			inputNext = new Dictionary<string, float>();
			inputNow = new Dictionary<string, float>();
			inputBefore = new Dictionary<string, float>();
			deferDepth = 0;
			deferred = new List<GameObject>();
			pendingScene = null;
			Log = new List<string>();
			Quit = false;
			UnbuiltScene = null;
			Frame = 0;
			Time.time = 0f;
			SceneManager.Reset();
			PlayerPrefs.Reset();
			foreach (Action reset in resets) reset();
		}

		static readonly List<Action> resets = new List<Action>();
		/// <summary>Stand-ins with static state add their own reset here.</summary>
		internal static void OnReset(Action reset) { resets.Add(reset); }

		// ---- the world ----

		internal static void Register(GameObject go) { sceneObjects.Add(go); }
		public static IEnumerable<GameObject> SceneObjects() { return sceneObjects.Where(g => !g.destroyed).ToList(); }

		/// <summary>An inactive asset object (a prefab) that is not part of the scene.</summary>
		public static GameObject NewPrefab(string name)
		{
			var go = new GameObject(name);
			MakeAsset(go);
			return go;
		}
		/// <summary>Makes the object a prefab that Resources.Load and PhotonNetwork.Instantiate return by path.</summary>
		public static void RegisterPrefab(string path, GameObject prefab)
		{
			MakeAsset(prefab);
			prefabs[path] = prefab;
		}
		internal static GameObject Prefab(string path)
		{
			GameObject go;
			return prefabs.TryGetValue(path, out go) ? go : null;
		}
		internal static IEnumerable<GameObject> Prefabs() { return prefabs.Values; }
		internal static void MakeAsset(GameObject go)
		{
			go.isAsset = true;
			sceneObjects.Remove(go);
			foreach (Transform c in go.transform.children) MakeAsset(c.gameObject);
		}

		// ---- activation: Awake, OnEnable, OnDisable ----

		/// <summary>While the returned scope is open, Awake/OnEnable wait, as when a scene loads or a prefab is cloned.</summary>
		internal static IDisposable Deferred() { deferDepth++; return new Scope(); }
		sealed class Scope : IDisposable
		{
			bool closed;
			public void Dispose()
			{
				if (closed) return;
				closed = true;
				if (--deferDepth > 0) return;
				List<GameObject> list = deferred;
				deferred = new List<GameObject>();
				foreach (GameObject go in list) if (go.transform.parent == null || !list.Contains(go.transform.parent.gameObject)) Refresh(go);
			}
		}

		internal static void Refresh(GameObject go, Component only = null)
		{
			if (go == null || go.isAsset) return;
			if (deferDepth > 0) { if (!deferred.Contains(go)) deferred.Add(go); return; }
			if (only != null) { RefreshOne(only); return; }
			foreach (Component c in go.components.ToList()) RefreshOne(c);
			foreach (Transform child in go.transform.children.ToList()) Refresh(child.gameObject);
		}

		static void RefreshOne(Component c)
		{
			var mb = c as MonoBehaviour;
			if (mb == null || mb.destroyed || mb.gameObject.isAsset) return;
			bool active = mb.gameObject.activeInHierarchy;
			if (active && !mb.awoken)
			{
				mb.awoken = true;
				Call(mb, "Awake");
				if (mb.destroyed) return;
			}
			bool live = mb.enabled && mb.gameObject.activeInHierarchy;
			if (live && !mb.onEnabled) { mb.onEnabled = true; Call(mb, "OnEnable"); }
			else if (!live && mb.onEnabled) { mb.onEnabled = false; Call(mb, "OnDisable"); }
		}

		/// <summary>The MonoBehaviours that are awake, enabled and active.</summary>
		public static List<MonoBehaviour> Behaviours()
		{
			var list = new List<MonoBehaviour>();
			foreach (GameObject go in sceneObjects.ToList())
				if (!go.destroyed)
					foreach (Component c in go.components)
						if (c is MonoBehaviour mb && mb.onEnabled && !mb.destroyed) list.Add(mb);
			return list;
		}

		// ---- messages ----

		internal static bool Call(MonoBehaviour mb, string method, params object[] args)
		{
			MethodInfo m = Find(mb.GetType(), method, args);
			if (m == null) return false;
			try
			{
				object result = m.Invoke(mb, args.Take(m.GetParameters().Length).ToArray());
				if (result is IEnumerator routine && method == "Start") StartCoroutine(mb, routine);
			}
			catch (TargetInvocationException e) { Debug.LogException(e.InnerException ?? e); }
			return true;
		}

		internal static object Invoke(MonoBehaviour mb, string method, object[] args)
		{
			MethodInfo m = Find(mb.GetType(), method, args);
			return m == null ? null : m.Invoke(mb, args.Take(m.GetParameters().Length).ToArray());
		}

		static MethodInfo Find(Type type, string name, object[] args)
		{
			MethodInfo[] candidates;
			if (!methodCache.TryGetValue((type, name), out candidates))
			{
				var list = new List<MethodInfo>();
				for (Type t = type; t != null && t != typeof(object); t = t.BaseType)
					list.AddRange(t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly).Where(mi => mi.Name == name));
				candidates = list.OrderByDescending(mi => mi.GetParameters().Length).ToArray();
				methodCache[(type, name)] = candidates;
			}
			foreach (MethodInfo m in candidates)
			{
				ParameterInfo[] ps = m.GetParameters();
				if (ps.Length > args.Length) continue;
				bool fits = true;
				for (int i = 0; i < ps.Length; i++)
					if (args[i] == null ? ps[i].ParameterType.IsValueType : !ps[i].ParameterType.IsInstanceOfType(args[i])) fits = false;
				if (fits) return m;
			}
			return null;
		}

		/// <summary>Calls a method by name on every active enabled MonoBehaviour, with as many of the args as it takes.</summary>
		public static void SendToAll(string method, params object[] args)
		{
			foreach (MonoBehaviour mb in Behaviours())
				if (mb.onEnabled && !mb.destroyed) Call(mb, method, args);
		}

		/// <summary>Runs the action at the start of the next frame (network and platform callbacks).</summary>
		public static void NextFrame(Action action) { nextFrame.Add(action); }

		// ---- the player loop ----

		public static void Step(int frames = 1)
		{
			for (int i = 0; i < frames && !Quit; i++) RunFrame();
		}
		public static void StepSeconds(float seconds)
		{
			int frames = (int)Math.Ceiling(seconds / Time.fixedDeltaTime - 0.001f);
			Step(Math.Max(frames, 1));
		}

		static void RunFrame()
		{
			Frame++;
			// Time.time is derived from the frame count, so frame 3 gives 3 × Time.deltaTime,
			// while Unity measures it from the real time between frames.
			Time.time = Frame * Time.deltaTime;
			inputBefore = inputNow;
			inputNow = new Dictionary<string, float>(inputNext);
			List<Action> actions = nextFrame;
			nextFrame = new List<Action>();
			foreach (Action a in actions)
			{
				try { a(); }
				catch (Exception e) { Debug.LogException(e); }
			}
			foreach (MonoBehaviour mb in Behaviours())
				if (!mb.started && mb.onEnabled && !mb.destroyed) { mb.started = true; Call(mb, "Start"); }
			// FixedUpdate and the physics step run exactly once per frame here, while Unity runs
			// them zero or more times per frame to keep pace with Time.fixedDeltaTime.
			Phase("FixedUpdate");
			PhysicsWorld.Step();
			Phase("Update");
			RunCoroutines(false);
			RunTimers();
			Phase("LateUpdate");
			// With no rendering here, a coroutine that yielded WaitForEndOfFrame resumes right
			// after LateUpdate, while Unity resumes it after the frame is rendered.
			RunCoroutines(true);
			RunDestroys();
			if (pendingScene != null)
			{
				string name = pendingScene;
				pendingScene = null;
				LoadNow(name);
			}
		}

		static void Phase(string message)
		{
			foreach (MonoBehaviour mb in Behaviours())
				if (mb.started && mb.onEnabled && !mb.destroyed) Call(mb, message);
		}

		// ---- coroutines ----

		static readonly object endOfFrame = new object();

		internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
		{
			if (routine == null) return null;
			if (!owner.gameObject.activeInHierarchy)
			{
				Debug.LogError("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
				return null;
			}
			var c = new Coroutine(owner, routine);
			coroutines.Add(c);
			Advance(c);
			return c;
		}

		static void Advance(Coroutine c)
		{
			c.waitingOn = null;
			c.resumeAt = 0f;
			c.lastFrame = Frame;
			try
			{
				if (!c.routine.MoveNext()) { Finish(c); return; }
			}
			catch (Exception e)
			{
				Debug.LogException(e);
				Finish(c);
				return;
			}
			object y = c.routine.Current;
			if (y is WaitForSeconds w) c.resumeAt = Time.time + w.seconds;
			else if (y is WaitForEndOfFrame) c.waitingOn = endOfFrame;
			else if (y is Coroutine || y is CustomYieldInstruction) c.waitingOn = y;
			else if (y is IEnumerator nested) c.waitingOn = StartCoroutine(c.owner, nested);
		}

		static void Finish(Coroutine c)
		{
			c.done = true;
			coroutines.Remove(c);
		}

		static void RunCoroutines(bool atEndOfFrame)
		{
			foreach (Coroutine c in coroutines.ToList())
			{
				if (c.done) continue;
				if (c.owner.destroyed || !c.owner.gameObject.activeInHierarchy) { Finish(c); continue; }
				bool ready;
				if (atEndOfFrame) ready = c.waitingOn == endOfFrame;
				else if (c.waitingOn == endOfFrame || c.lastFrame == Frame) ready = false;
				else if (c.waitingOn is Coroutine other) ready = other.done;
				else if (c.waitingOn is CustomYieldInstruction custom) ready = !custom.keepWaiting;
				else ready = Time.time + 0.0001f >= c.resumeAt;
				if (ready) Advance(c);
			}
		}

		internal static void StopCoroutine(MonoBehaviour owner, object routine)
		{
			foreach (Coroutine c in coroutines.ToList())
				if (c.owner == owner && (c == routine || c.routine == routine)) Finish(c);
		}
		internal static void StopCoroutines(MonoBehaviour owner)
		{
			foreach (Coroutine c in coroutines.ToList())
				if (c.owner == owner) Finish(c);
		}
		internal static void StopCoroutinesUnder(GameObject go)
		{
			foreach (Coroutine c in coroutines.ToList())
				if (c.owner.transform.IsChildOf(go.transform)) Finish(c);
		}

		// ---- Invoke timers ----

		internal static void AddTimer(MonoBehaviour owner, string method, float delay, float repeat)
		{
			timers.Add(new Timer { owner = owner, method = method, at = Time.time + delay, repeat = repeat });
		}

		static void RunTimers()
		{
			foreach (Timer t in timers.ToList())
			{
				if (t.owner.destroyed) { timers.Remove(t); continue; }
				if (Time.time < t.at || !t.owner.gameObject.activeInHierarchy) continue;
				if (t.repeat > 0f) t.at += t.repeat;
				else timers.Remove(t);
				Call(t.owner, t.method);
			}
		}

		// ---- destroying ----

		internal static void ScheduleDestroy(Object obj, float delay)
		{
			destroyQueue.Add(new KeyValuePair<Object, float>(obj, Time.time + delay));
		}

		static void RunDestroys()
		{
			foreach (var pair in destroyQueue.ToList())
				if (pair.Value <= Time.time)
				{
					destroyQueue.Remove(pair);
					if (pair.Key) DestroyNow(pair.Key);
				}
		}

		internal static void DestroyNow(Object obj)
		{
			if (obj is GameObject go)
			{
				var all = go.GetComponentsInChildren<Component>(true);
				foreach (Component c in all)
					if (c is MonoBehaviour mb && mb.onEnabled) { mb.onEnabled = false; Call(mb, "OnDisable"); }
				foreach (Component c in all)
					if (c is MonoBehaviour mb && mb.awoken && !mb.destroyed) Call(mb, "OnDestroy");
				foreach (Component c in all) Remove(c);
				foreach (GameObject g in all.Select(c => c.gameObject).Distinct())
				{
					g.destroyed = true;
					sceneObjects.Remove(g);
				}
				go.transform.parent?.children.Remove(go.transform);
			}
			else if (obj is Component c)
			{
				if (c is MonoBehaviour mb)
				{
					if (mb.onEnabled) { mb.onEnabled = false; Call(mb, "OnDisable"); }
					if (mb.awoken) Call(mb, "OnDestroy");
				}
				Remove(c);
				c.gameObject.components.Remove(c);
			}
			else obj.destroyed = true;
		}

		static void Remove(Component c)
		{
			c.destroyed = true;
			c.OnRemoved();
			if (c is MonoBehaviour mb)
			{
				StopCoroutines(mb);
				timers.RemoveAll(t => t.owner == mb);
			}
		}

		// ---- scenes ----

		/// <summary>Registers the builder that makes a scene's objects when the game loads it.</summary>
		public static void RegisterScene(string name, Action builder) { sceneBuilders[name] = builder; }

		/// <summary>Loads a scene now: as SceneManager.LoadScene does at the end of a frame.</summary>
		public static void BuildScene(string name, Action builder)
		{
			RegisterScene(name, builder);
			LoadNow(name);
		}

		internal static void RequestLoad(string name) { pendingScene = name; }

		static void LoadNow(string name)
		{
			Scene old = SceneManager.GetActiveScene();
			if (old.IsValid()) SceneManager.RaiseUnloaded(old);
			foreach (GameObject go in sceneObjects.Where(g => g.transform.parent == null && !g.transform.root.gameObject.dontDestroyOnLoad).ToList())
				if (!go.destroyed) DestroyNow(go);
			destroyQueue.RemoveAll(p => !p.Key);
			SceneManager.SetActive(name);
			Action builder;
			if (sceneBuilders.TryGetValue(name, out builder))
			{
				using (Deferred()) builder();
			}
			else UnbuiltScene = name;
			SceneManager.RaiseLoaded(SceneManager.GetActiveScene());
		}

		// ---- input ----

		public static void SetKey(KeyCode key, bool down) { SetInput("key:" + key, down ? 1f : 0f); }
		public static void SetMouseButton(int button, bool down) { SetInput("mouse:" + button, down ? 1f : 0f); }
		public static void SetAxis(string name, float value) { SetInput("axis:" + name, value); }
		/// <summary>A Rewired action's state (button or axis).</summary>
		public static void SetAction(string name, bool down) { SetInput("action:" + name, down ? 1f : 0f); }
		public static void SetActionAxis(string name, float value) { SetInput("action:" + name, value); }
		static void SetInput(string id, float value) { inputNext[id] = value; }

		/// <summary>Input state this frame, and whether it went down or up on this frame.</summary>
		public static float InputValue(string id) { float v; return inputNow.TryGetValue(id, out v) ? v : 0f; }
		public static bool InputDown(string id) { return Held(inputNow, id) && !Held(inputBefore, id); }
		public static bool InputUp(string id) { return !Held(inputNow, id) && Held(inputBefore, id); }
		static bool Held(Dictionary<string, float> state, string id) { float v; return state.TryGetValue(id, out v) && v != 0f; }
	}
}
