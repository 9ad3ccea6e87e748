// Stand-in for the Unity engine (not rebuilt): the player loop. It sends the engine's messages by
// name (Awake, Start, FixedUpdate, Update, LateUpdate, OnGUI, OnDestroy, ...), runs coroutines,
// destroys objects at the end of the frame and loads levels through the builders the host registered.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public static class Engine
	{
		internal static readonly List<GameObject> scene = new List<GameObject>();
		static readonly List<Object> doomed = new List<Object>();
		static readonly List<MonoBehaviour> awaiting = new List<MonoBehaviour>();
		static readonly List<(MonoBehaviour owner, Coroutine co, float wakeAt, int frame)> routines = new List<(MonoBehaviour, Coroutine, float, int)>();
		static readonly Dictionary<(Type, string), (MethodInfo, bool)> methods = new Dictionary<(Type, string), (MethodInfo, bool)>();
		static int building;
		internal static int pendingLevel = -1;

		/// <summary>Called where the camera draws the scene: after LateUpdate, before OnGUI.</summary>
		public static Action Render;

		/// <summary>How many levels were loaded since the program started.</summary>
		public static int levelsLoaded;

		/// <summary>The host's builders, one for each level index, run by Application.LoadLevel.</summary>
		public static readonly Dictionary<int, Action> Levels = new Dictionary<int, Action>();

		internal static void Register(GameObject go) { go.inScene = true; scene.Add(go); }

		internal static void Added(Component c)
		{
			if (c is MonoBehaviour mb && c.go.inScene && c.go.activeInHierarchy) Wake(mb);
		}

		internal static void Activated(GameObject go)
		{
			if (!go.inScene || !go.activeInHierarchy) return;
			foreach (GameObject g in Hierarchy(go))
				if (g.activeInHierarchy)
					foreach (Component c in g.components.ToArray())
						if (c is MonoBehaviour mb && !mb.awoken) Wake(mb);
		}

		// While a level is built, Awake waits until all its objects stand.
		static void Wake(MonoBehaviour mb)
		{
			if (building == 0) Awake(mb);
			else if (!awaiting.Contains(mb)) awaiting.Add(mb);
		}

		static void Awake(MonoBehaviour mb)
		{
			if (mb.awoken || !mb.go.inScene || !mb.go.activeInHierarchy || mb.destroyed) return;
			mb.awoken = true;
			Call(mb, "Awake");
		}

		/// <summary>Builds objects as a level holds them: their Awake comes once all of them stand.</summary>
		public static void Build(Action builder)
		{
			building++;
			try { builder(); }
			finally { building--; }
			if (building > 0) return;
			while (awaiting.Count > 0)
			{
				MonoBehaviour mb = awaiting[0];
				awaiting.RemoveAt(0);
				Awake(mb);
			}
		}

		/// <summary>Takes an object out of the scene, as a prefab asset that Instantiate copies.</summary>
		public static GameObject Prefab(GameObject go)
		{
			foreach (GameObject g in Hierarchy(go)) { g.inScene = false; scene.Remove(g); }
			return go;
		}

		internal static List<GameObject> Hierarchy(GameObject go)
		{
			List<GameObject> all = new List<GameObject> { go };
			foreach (Transform t in go.transform.children) all.AddRange(Hierarchy(t.go));
			return all;
		}

		static (MethodInfo, bool) Method(Type type, string method)
		{
			if (!methods.TryGetValue((type, method), out var found))
			{
				MethodInfo m = null;
				for (Type t = type; t != null && m == null; t = t.BaseType)
					foreach (MethodInfo mi in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
						if (mi.Name == method && mi.GetParameters().Length <= 1) { m = mi; break; }
				methods[(type, method)] = found = (m, m != null && m.GetParameters().Length == 1);
			}
			return found;
		}

		internal static object Call(Component c, string method, object arg = null)
		{
			var found = Method(c.GetType(), method);
			if (found.Item1 == null) return null;
			try { return found.Item1.Invoke(c, found.Item2 ? new[] { arg } : null); }
			catch (TargetInvocationException e) { System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(e.InnerException).Throw(); return null; }
		}

		static List<MonoBehaviour> Live()
		{
			List<MonoBehaviour> live = new List<MonoBehaviour>();
			foreach (GameObject g in scene.ToArray())
				if (g && g.activeInHierarchy)
					foreach (Component c in g.components)
						if (c is MonoBehaviour mb && mb.enabled && mb.awoken && !mb.destroyed) live.Add(mb);
			return live;
		}

		static void Send(string method, object arg = null)
		{
			foreach (MonoBehaviour mb in Live())
				if (mb && mb.enabled && mb.go.activeInHierarchy && Method(mb.GetType(), method).Item1 != null)
				{
					if (method != "OnApplicationFocus") Ready(mb);
					if (method == "OnGUI") GUI.BeginCall();
					Call(mb, method, arg);
				}
		}

		// Start comes before a behaviour's first Update, FixedUpdate, LateUpdate or OnGUI that it has.
		static void Ready(MonoBehaviour mb)
		{
			if (mb.started) return;
			mb.started = true;
			// Start's return value is dropped here, so a Start written as an IEnumerator never
			// runs its body, unlike Unity, which runs such a Start as a coroutine.
			Call(mb, "Start");
		}

		/// <summary>Sends OnApplicationFocus to every live behaviour, as when the window gains or loses focus.</summary>
		public static void Focus(bool focus) { Send("OnApplicationFocus", focus); }

		/// <summary>Runs one frame of dt seconds (scaled by Time.timeScale).</summary>
		public static void Frame(float dt = 0.02f)
		{
			Time.deltaTime = dt * Time.timeScale;
			Time.time += Time.deltaTime;
			Time.frameCount++;
			foreach (MonoBehaviour mb in Live())
				if (mb && mb.enabled && mb.go.activeInHierarchy) Ready(mb);
			float frameDelta = Time.deltaTime;
			// The number of fixed steps has no cap: a long dt runs as many FixedUpdate and physics
			// steps as fit in it. Unity stops a frame's catch-up at Time.maximumDeltaTime.
			while (Time.timeScale > 0 && Time.fixedTime + Time.fixedDeltaTime <= Time.time + 1e-5f)
			{
				Time.fixedTime += Time.fixedDeltaTime;
				Time.deltaTime = Time.fixedDeltaTime;
				Send("FixedUpdate");
				Physics.Step(Time.fixedDeltaTime);
			}
			Time.deltaTime = frameDelta;
			Send("Update");
			RunRoutines();
			Send("LateUpdate");
			Render?.Invoke();
			GUI.BeginFrame();
			Send("OnGUI");
			GUI.EndFrame();
			Input.EndFrame();
			EndFrame();
		}

		/// <summary>Runs frames for the given seconds of unscaled time.</summary>
		public static void Run(float seconds, float dt = 0.02f)
		{
			for (float t = 0; t < seconds - 1e-4f; t += dt) Frame(dt);
		}

		static void EndFrame()
		{
			while (doomed.Count > 0)
			{
				Object o = doomed[0];
				doomed.RemoveAt(0);
				if (o.destroyed) continue;
				if (o is GameObject go)
				{
					foreach (GameObject g in Hierarchy(go)) DestroyNow(g);
					if (go.transform.parent != null) go.transform.parent.children.Remove(go.transform);
				}
				else if (o is Component c) { c.go.components.Remove(c); Finish(c); }
				else o.destroyed = true;
			}
			if (pendingLevel >= 0)
			{
				int level = pendingLevel;
				pendingLevel = -1;
				LoadLevel(level);
			}
		}

		static void DestroyNow(GameObject g)
		{
			foreach (Component c in g.components.ToArray()) Finish(c);
			g.destroyed = true;
			scene.Remove(g);
		}

		static void Finish(Component c)
		{
			if (c is MonoBehaviour mb && mb.awoken && !mb.destroyed) Call(mb, "OnDestroy");
			c.destroyed = true;
		}

		internal static void Destroy(Object o) { if (o && !doomed.Contains(o)) doomed.Add(o); }

		/// <summary>Destroys every object not kept by DontDestroyOnLoad and builds the level.</summary>
		public static void LoadLevel(int level)
		{
			foreach (GameObject g in scene.ToArray())
				if (g && g.transform.parent == null && !g.keep)
					foreach (GameObject h in Hierarchy(g)) DestroyNow(h);
			Application.loadedLevel = level;
			levelsLoaded++;
			if (Levels.TryGetValue(level, out Action builder)) Build(builder);
		}

		/// <summary>Empties the scene, as a new start of the program (kept objects, coroutines and the host's Render hook too).</summary>
		public static void Reset()
		{
			foreach (GameObject g in scene.ToArray()) DestroyNow(g);
			scene.Clear(); doomed.Clear(); awaiting.Clear(); routines.Clear();
			pendingLevel = -1;
			Render = null;
			Time.time = Time.fixedTime = 0; Time.timeScale = 1; Time.frameCount = 0;
			Input.Reset();
			GUI.Reset();
			Physics.Reset();
		}

		internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
		{
			Coroutine co = new Coroutine { routine = routine };
			Step(owner, co);
			return co;
		}

		static void Step(MonoBehaviour owner, Coroutine co)
		{
			if (!co.routine.MoveNext()) { co.done = true; return; }
			object y = co.routine.Current;
			float wake = y is WaitForSeconds w ? Time.time + w.seconds : 0;
			routines.Add((owner, co, wake, Time.frameCount));
		}

		static void RunRoutines()
		{
			var now = routines.ToArray();
			routines.Clear();
			foreach (var r in now)
			{
				if (!r.owner || !r.owner.go.activeInHierarchy) continue;
				object y = r.co.routine.Current;
				bool ready = y is WaitForSeconds ? Time.time >= r.wakeAt : y is Coroutine c ? c.done : r.frame < Time.frameCount;
				if (ready) Step(r.owner, r.co); else routines.Add(r);
			}
		}

		internal static Object Clone(Object original, Vector3? position, Quaternion? rotation)
		{
			GameObject source = original as GameObject ?? ((Component)original).go;
			Dictionary<Object, Object> map = new Dictionary<Object, Object>();
			List<GameObject> sources = Hierarchy(source);
			foreach (GameObject g in sources)
			{
				GameObject copy = new GameObject(g == source ? g.name + "(Clone)" : g.name, true) { tag = g.tag, self = g.self };
				map[g] = copy;
				foreach (Component c in g.components)
				{
					// Each field of a copied component is copied shallowly, private fields
					// included. Only fields that hold an Object, or an array of Objects, are
					// pointed at the copies below. Lists and other collections stay shared with
					// the original. Unity instead deep-copies serialized fields such as lists and
					// does not carry over non-serialized private fields.
					Component cc = (Component)MemberwiseCopy(c);
					cc.go = copy;
					if (cc is MonoBehaviour mb) { mb.awoken = mb.started = false; }
					copy.components.Add(cc);
					map[c] = cc;
				}
			}
			foreach (Object copy in new List<Object>(map.Values))
				if (copy is Component cc)
				{
					for (Type t = cc.GetType(); t != typeof(Object); t = t.BaseType)
						foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
						{
							if (f.Name == "go") continue;
							object v = f.GetValue(cc);
							if (v is Object o && map.TryGetValue(o, out Object mapped)) f.SetValue(cc, mapped);
							else if (v is Object[])
							{
								Object[] a = (Object[])((Array)v).Clone();
								bool changed = false;
								for (int i = 0; i < a.Length; i++)
									if (a[i] != null && map.TryGetValue(a[i], out Object m2)) { a[i] = m2; changed = true; }
								if (changed) f.SetValue(cc, a);
							}
						}
					cc.Cloned();
				}
			foreach (GameObject g in sources)
			{
				GameObject copy = (GameObject)map[g];
				if (g != source) copy.transform.SetParentRaw((Transform)map[g.transform.parent]);
			}
			GameObject root = (GameObject)map[source];
			if (position.HasValue) root.transform.localPosition = position.Value;
			if (rotation.HasValue) root.transform.localRotation = rotation.Value;
			foreach (GameObject g in sources) Register((GameObject)map[g]);
			Activated(root);
			return map[original];
		}

		static readonly MethodInfo memberwise = typeof(object).GetMethod("MemberwiseClone", BindingFlags.Instance | BindingFlags.NonPublic);
		static object MemberwiseCopy(object o) { return memberwise.Invoke(o, null); }
	}
}
