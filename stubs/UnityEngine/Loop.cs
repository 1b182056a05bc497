// Stand-in for UnityEngine (Unity 4): the player loop, messages, coroutines, time, scenes and logging.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	internal static class Engine
	{
		internal struct PendingDestroy { public Object obj; public bool delayed; public double due; }

		internal static List<GameObject> objects = new List<GameObject>();
		internal static List<Component> pending = new List<Component>();
		internal static List<Coroutine> coroutines = new List<Coroutine>();
		internal static List<PendingDestroy> destroyQueue = new List<PendingDestroy>();
		internal static Dictionary<string, Action> scenes = new Dictionary<string, Action>();
		internal static Dictionary<string, Object> resources = new Dictionary<string, Object>();
		internal static Dictionary<Type, int> order = new Dictionary<Type, int>();
		internal static HashSet<(Collider body, Collider trigger)> overlaps = new HashSet<(Collider, Collider)>();
		internal static int deferDepth, frame;
		internal static string pendingLevel, loadedLevel;
		internal static bool quit, inFixed, resetting;
		internal static double time, levelTime, realtime, fixedAccum;
		internal static float timeScale = 1, deltaTime;
		const float Tick = 0.02f;

		// Deferred Awake/OnEnable: a scene builder or an Instantiate copy runs first, as Unity's loading does.
		internal static void EndDefer()
		{
			if (--deferDepth > 0) return;
			while (pending.Count > 0)
			{
				var list = pending;
				pending = new List<Component>();
				foreach (var c in list)
				{
					if (!c.pending) continue;
					c.pending = false;
					if (!c.destroyed && c.go.Live) Wake(c);
				}
			}
		}

		internal static void Wake(Component c)
		{
			c.pending = false;
			if (!c.awoken) { c.awoken = true; Call(c, "Awake"); }
			if (c is Behaviour b && b.enabled && !c.live && !c.destroyed && c.go.Live) Enable(b);
		}

		internal static void Enable(Behaviour b) { b.live = true; b.EnableChanged(true); Call(b, "OnEnable"); }
		internal static void Disable(Behaviour b) { b.live = false; b.EnableChanged(false); Call(b, "OnDisable"); }

		// After an object's own flag or parent changed: OnEnable/OnDisable down the hierarchy.
		internal static void Transition(GameObject go, bool was)
		{
			bool now = go.Live;
			if (!was && now) Activate(go);
			else if (was && !now) Deactivate(go);
		}

		static void Activate(GameObject go)
		{
			foreach (var c in go.components.ToArray())
				if (!c.destroyed && !c.pending && go.Live) Wake(c);
			foreach (var t in go.transform.children.ToArray())
				if (t.go.self) Activate(t.go);
		}

		static void Deactivate(GameObject go)
		{
			foreach (var c in go.components.ToArray())
			{
				if (c is Behaviour b && b.live) Disable(b);
				StopCoroutines(c);
			}
			foreach (var t in go.transform.children.ToArray()) Deactivate(t.go);
		}

		static void StopCoroutines(Component c)
		{
			foreach (var co in coroutines) if (co.owner == (object)c) co.done = true;
		}

		// Script methods, found once per type and name; any visibility, declared by the script or its bases.
		static readonly Dictionary<(Type, string), MethodInfo[]> methods = new Dictionary<(Type, string), MethodInfo[]>();

		static MethodInfo[] Methods(Type type, string name)
		{
			if (methods.TryGetValue((type, name), out var found)) return found;
			var list = new List<MethodInfo>();
			for (var t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
				foreach (var m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					if (m.Name == name && !m.IsGenericMethodDefinition && m.GetParameters().Length <= 1 && !list.Exists(x => x.GetBaseDefinition() == m.GetBaseDefinition()))
						list.Add(m);
			return methods[(type, name)] = list.ToArray();
		}

		static MethodInfo Pick(Type type, string name, object arg, bool hasArg)
		{
			MethodInfo none = null;
			foreach (var m in Methods(type, name))
			{
				var ps = m.GetParameters();
				if (ps.Length == 0) { if (none == null) none = m; }
				else if (hasArg && (arg == null ? !ps[0].ParameterType.IsValueType : ps[0].ParameterType.IsInstanceOfType(arg))) return m;
			}
			return none;
		}

		// A lifecycle message to one script.
		internal static void Call(Component c, string name)
		{
			if (!(c is MonoBehaviour)) return;
			var m = Pick(c.GetType(), name, null, false);
			if (m != null) Invoke(c, m, null);
		}

		static void Invoke(Component c, MethodInfo m, object arg)
		{
			try
			{
				var r = m.Invoke(c, m.GetParameters().Length == 0 ? null : new[] { arg });
				if (r is IEnumerator e) ((MonoBehaviour)c).StartCoroutine(e);
			}
			catch (TargetInvocationException e) { LogException(e.InnerException); }
		}

		// Everything the engine prints; nothing while Host.Reset tears the old objects down.
		internal static void Print(string line) { if (!resetting) Host.Output(line); }

		internal static void LogException(Exception e)
		{
			var frames = new System.Diagnostics.StackTrace(e).GetFrames();
			var at = frames.Length > 0 ? frames[0].GetMethod() : null;
			Debug.LogError(e.GetType().Name + ": " + e.Message + (at == null ? "" : " (at " + at.DeclaringType?.Name + "." + at.Name + ")"));
		}

		// SendMessage: every script on the object that has the method; inactive objects and prefabs get nothing.
		internal static void Send(GameObject go, string name, object arg, bool hasArg, bool require)
		{
			bool any = false;
			if (go.Live)
				foreach (var c in go.components.ToArray())
				{
					if (!(c is MonoBehaviour) || c.destroyed) continue;
					var m = Pick(c.GetType(), name, arg, hasArg);
					if (m == null) continue;
					any = true;
					Invoke(c, m, arg);
				}
			if (!any && require) Debug.LogError("SendMessage " + name + " has no receiver!");
		}

		// Coroutines: run to the first yield now, then resume after Update in a later frame.
		internal static void Step(Coroutine co)
		{
			try
			{
				if (!co.routine.MoveNext()) { co.done = true; return; }
			}
			catch (Exception e) { co.done = true; LogException(e); return; }
			co.wait = co.routine.Current;
			co.frame = frame;
			if (co.wait is WaitForSeconds w) co.until = time + w.seconds;
		}

		static bool Ready(Coroutine co)
		{
			if (co.frame >= frame) return false;
			switch (co.wait)
			{
				case WaitForSeconds _: return time + 1e-6 >= co.until;
				case WWW w: return w.isDone;
				case Coroutine inner: return inner.done;
				default: return true;
			}
		}

		static void RunCoroutines()
		{
			foreach (var co in coroutines.ToArray())
			{
				if (co.done) continue;
				if (co.owner.destroyed || !co.owner.go.Live) { co.done = true; continue; }
				if (Ready(co)) Step(co);
			}
			coroutines.RemoveAll(c => c.done);
		}

		// Every live object's scripts in the host's script execution order (0 where unset), object
		// order among equals; the callers check again that each is live when its turn comes.
		static IEnumerable<MonoBehaviour> Scripts()
		{
			var list = new List<MonoBehaviour>();
			foreach (var go in objects.ToArray())
				if (go.Live)
					foreach (var c in go.components.ToArray())
						if (c is MonoBehaviour mb) list.Add(mb);
			return list.OrderBy(mb => order.TryGetValue(mb.GetType(), out var o) ? o : 0);
		}

		static void RunStarts()
		{
			for (int pass = 0; pass < 100; pass++)
			{
				var todo = new List<MonoBehaviour>();
				foreach (var mb in Scripts()) if (mb.awoken && !mb.started && !mb.pending && mb.enabled) todo.Add(mb);
				if (todo.Count == 0) return;
				foreach (var mb in todo)
				{
					if (mb.started || mb.destroyed || !mb.enabled || !mb.go.Live) continue;
					mb.started = true;
					Call(mb, "Start");
				}
			}
		}

		static void Broadcast(string name)
		{
			foreach (var mb in Scripts())
				if (mb.started && mb.enabled && !mb.destroyed && mb.go.Live) Call(mb, name);
		}

		// The trigger pass of a fixed step: boxes of objects with a Rigidbody against trigger boxes.
		static void Triggers()
		{
			var colliders = new List<Collider>();
			foreach (var go in objects)
				if (go.Live) foreach (var c in go.components) if (c is Collider col && col.enabled) colliders.Add(col);
			var now = new HashSet<(Collider body, Collider trigger)>();
			foreach (var body in colliders)
			{
				if (body.go.GetComponent(typeof(Rigidbody)) == null) continue;
				var a = body.WorldBox();
				foreach (var trig in colliders)
					if (trig.isTrigger && trig.go != body.go && Overlap(a, trig.WorldBox())) now.Add((body, trig));
			}
			var old = overlaps;
			overlaps = now;
			foreach (var p in old)
				if (!now.Contains(p) && Alive(p.body) && Alive(p.trigger)) Send(p.body.go, "OnTriggerExit", p.trigger, true, false);
			foreach (var p in now)
				if (!old.Contains(p) && Alive(p.body) && Alive(p.trigger)) Send(p.body.go, "OnTriggerEnter", p.trigger, true, false);
		}

		static bool Alive(Collider c) { return !c.destroyed && c.enabled && c.go.Live; }

		static bool Overlap(Bounds a, Bounds b)
		{
			Vector3 amin = a.min, amax = a.max, bmin = b.min, bmax = b.max;
			return amin.x <= bmax.x && bmin.x <= amax.x && amin.y <= bmax.y && bmin.y <= amax.y && amin.z <= bmax.z && bmin.z <= amax.z;
		}

		internal static void Frame()
		{
			frame++;
			realtime += Tick;
			deltaTime = Tick * timeScale;
			time += deltaTime;
			levelTime += deltaTime;
			RunStarts();
			fixedAccum += deltaTime;
			while (fixedAccum >= Tick - 1e-6)
			{
				fixedAccum -= Tick;
				inFixed = true;
				try { Broadcast("FixedUpdate"); Triggers(); }
				finally { inFixed = false; }
			}
			Broadcast("Update");
			RunCoroutines();
			Broadcast("LateUpdate");
			ProcessDestroys(false);
			if (pendingLevel != null)
			{
				var name = pendingLevel;
				pendingLevel = null;
				Load(name);
			}
		}

		internal static void ProcessDestroys(bool immediateOnly)
		{
			for (int pass = 0; pass < 100; pass++)
			{
				var list = destroyQueue;
				destroyQueue = new List<PendingDestroy>();
				bool any = false;
				foreach (var d in list)
				{
					if (d.delayed && (immediateOnly || time + 1e-6 < d.due)) { destroyQueue.Add(d); continue; }
					any = true;
					DestroyNow(d.obj);
				}
				if (!any) return;
			}
		}

		internal static void DestroyNow(Object obj)
		{
			if (obj.destroyed) return;
			if (obj is GameObject go)
			{
				Deactivate(go);
				DestroyCallbacks(go);
				if (go.transform.par != null) go.transform.par.children.Remove(go.transform);
				go.transform.par = null;
				Mark(go);
			}
			else if (obj is Transform)
				Debug.LogError("Can't destroy Transform component of '" + obj.name + "'. If you want to destroy the game object, please call 'Destroy' on the game object instead.");
			else if (obj is Component c)
			{
				if (c is Behaviour b && b.live) Disable(b);
				StopCoroutines(c);
				if (c.awoken) Call(c, "OnDestroy");
				c.destroyed = true;
				c.go.components.Remove(c);
			}
			else obj.destroyed = true;
		}

		static void DestroyCallbacks(GameObject go)
		{
			foreach (var c in go.components.ToArray()) if (c.awoken && !c.destroyed) Call(c, "OnDestroy");
			foreach (var t in go.transform.children.ToArray()) DestroyCallbacks(t.go);
		}

		static void Mark(GameObject go)
		{
			go.destroyed = true;
			foreach (var c in go.components) c.destroyed = true;
			objects.Remove(go);
			foreach (var t in go.transform.children) Mark(t.go);
		}

		// A scene load: every scene object not kept is destroyed, the builder makes the new scene.
		internal static void Load(string name)
		{
			if (!scenes.TryGetValue(name, out var build))
			{
				Debug.LogError("Level '" + name + "' (-1) couldn't be loaded because it has not been added to the build settings.");
				return;
			}
			foreach (var go in objects.ToArray())
				if (!go.destroyed && go.transform.par == null && !go.keep && go.InScene) DestroyNow(go);
			loadedLevel = name;
			levelTime = 0;
			deferDepth++;
			try { build(); }
			finally { EndDefer(); }
			ProcessDestroys(true);
			Debug.Log("Loaded scene: " + name);
		}

		internal static void Reset()
		{
			resetting = true;
			try { foreach (var go in objects.ToArray()) if (!go.destroyed && go.transform.par == null) DestroyNow(go); }
			finally { resetting = false; }
			objects.Clear(); pending.Clear(); coroutines.Clear(); destroyQueue.Clear(); overlaps.Clear();
			scenes.Clear(); resources.Clear(); order.Clear();
			deferDepth = frame = 0;
			pendingLevel = loadedLevel = null;
			quit = inFixed = false;
			time = levelTime = realtime = fixedAccum = 0;
			timeScale = 1; deltaTime = 0;
		}
	}

	public class YieldInstruction { }

	public sealed class Coroutine : YieldInstruction
	{
		internal MonoBehaviour owner;
		internal IEnumerator routine;
		internal object wait;
		internal int frame;
		internal double until;
		internal bool done;
	}

	public sealed class WaitForSeconds : YieldInstruction
	{
		internal readonly float seconds;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}

	public static class Time
	{
		public static float time { get { return (float)Engine.time; } }
		public static float deltaTime { get { return Engine.inFixed ? fixedDeltaTime : Engine.deltaTime; } }
		/// <summary>
		/// Fixed at 0.02 with no setter in this stub, while Unity's fixedDeltaTime defaults to 0.02
		/// and can be set.
		/// </summary>
		public static float fixedDeltaTime { get { return 0.02f; } }
		public static float timeScale { get { return Engine.timeScale; } set { Engine.timeScale = value; } }
		public static float timeSinceLevelLoad { get { return (float)Engine.levelTime; } }
		/// <summary>
		/// Advances by exactly 0.02 on each Frame call in this stub, however long the frame takes,
		/// unlike Unity, which follows the wall clock.
		/// </summary>
		public static float realtimeSinceStartup { get { return (float)Engine.realtime; } }
	}

	public static class Application
	{
		public static void LoadLevel(string name)
		{
			if (Engine.scenes.ContainsKey(name)) Engine.pendingLevel = name;
			else Debug.LogError("Level '" + name + "' (-1) couldn't be loaded because it has not been added to the build settings.");
		}
		/// <summary>
		/// Only prints the URL in this stub, unlike Unity, which opens it with the system's
		/// handler.
		/// </summary>
		public static void OpenURL(string url) { Engine.Print("OpenURL: " + url); }
		/// <summary>
		/// Only sets the flag the host reads through QuitRequested; the loop keeps running, unlike
		/// a Unity player, which exits.
		/// </summary>
		public static void Quit() { Engine.quit = true; }
		/// <summary>
		/// Whatever Host.PersistentDataPath holds, by default a folder under the system temp
		/// directory, rather than Unity's per-application platform folder.
		/// </summary>
		public static string persistentDataPath { get { return Host.PersistentDataPath; } }
	}

	public static class Debug
	{
		public static void Log(object message) { Engine.Print(message == null ? "Null" : message.ToString()); }
		public static void LogError(object message) { Engine.Print("Error: " + (message == null ? "Null" : message.ToString())); }
	}

	public static class Resources
	{
		public static Object Load(string path) { return Engine.resources.TryGetValue(path, out var o) && o != null ? o : null; }
		/// <summary>
		/// Does nothing in this stub, unlike Unity, which unloads assets that nothing references
		/// any more.
		/// </summary>
		public static void UnloadUnusedAssets() { }
	}

	public static class QualitySettings
	{
		static readonly string[] unityNames = { "Fastest", "Fast", "Simple", "Good", "Beautiful", "Fantastic" };
		internal static string[] list = unityNames;
		internal static int level;
		internal static void Reset() { list = unityNames; level = 0; }
		public static string[] names { get { return (string[])list.Clone(); } }
		public static int GetQualityLevel() { return level; }
		/// <summary>
		/// applyExpensiveChanges is ignored in this stub; only the clamped index is stored, and no
		/// setting changes with the level.
		/// </summary>
		public static void SetQualityLevel(int index, bool applyExpensiveChanges = true) { level = Mathf.Clamp(index, 0, Math.Max(list.Length - 1, 0)); }
	}

	// Kept as lines "type<TAB>key<TAB>value" in PlayerPrefs.txt in persistentDataPath; written on every change.
	public static class PlayerPrefs
	{
		static Dictionary<string, object> prefs;
		static string loadedFrom;

		static string FilePath { get { return Path.Combine(Application.persistentDataPath, "PlayerPrefs.txt"); } }

		static Dictionary<string, object> Prefs
		{
			get
			{
				if (prefs != null && loadedFrom == Application.persistentDataPath) return prefs;
				prefs = new Dictionary<string, object>();
				loadedFrom = Application.persistentDataPath;
				if (File.Exists(FilePath))
					foreach (var line in File.ReadAllLines(FilePath))
					{
						var p = line.Split('\t');
						if (p.Length != 3) continue;
						var key = Unescape(p[1]);
						if (p[0] == "i" && int.TryParse(p[2], NumberStyles.Integer, CultureInfo.InvariantCulture, out var i)) prefs[key] = i;
						else if (p[0] == "s") prefs[key] = Unescape(p[2]);
					}
				return prefs;
			}
		}

		internal static void Reset() { prefs = null; loadedFrom = null; }

		static string Escape(string s) { return s.Replace("\\", "\\\\").Replace("\t", "\\t").Replace("\n", "\\n").Replace("\r", "\\r"); }
		static string Unescape(string s)
		{
			var b = new System.Text.StringBuilder();
			for (int i = 0; i < s.Length; i++)
			{
				if (s[i] != '\\' || i + 1 == s.Length) { b.Append(s[i]); continue; }
				char c = s[++i];
				b.Append(c == 't' ? '\t' : c == 'n' ? '\n' : c == 'r' ? '\r' : c);
			}
			return b.ToString();
		}

		static void Set(string key, object value) { Prefs[key] = value; Save(); }

		public static int GetInt(string key, int defaultValue = 0) { return Prefs.TryGetValue(key, out var v) && v is int i ? i : defaultValue; }
		public static string GetString(string key, string defaultValue = "") { return Prefs.TryGetValue(key, out var v) && v is string s ? s : defaultValue; }
		public static void SetInt(string key, int value) { Set(key, value); }
		public static void SetString(string key, string value) { Set(key, value ?? ""); }
		public static bool HasKey(string key) { return Prefs.ContainsKey(key); }
		public static void DeleteAll() { Prefs.Clear(); Save(); }

		public static void Save()
		{
			if (Engine.resetting) return;	// OnDisable/OnDestroy during Host.Reset write nothing
			var lines = new List<string>();
			foreach (var kv in Prefs)
				lines.Add(kv.Value is int i ? "i\t" + Escape(kv.Key) + "\t" + i.ToString(CultureInfo.InvariantCulture) : "s\t" + Escape(kv.Key) + "\t" + Escape((string)kv.Value));
			Directory.CreateDirectory(Application.persistentDataPath);
			File.WriteAllLines(FilePath, lines);
		}
	}
}
