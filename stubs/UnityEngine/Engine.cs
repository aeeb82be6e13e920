// Stand-in for the Unity engine's player loop, driven by a host (the example or a test): object
// lifetime, messages, coroutines, Invoke, scenes, the per-frame order Start, FixedUpdate, Update,
// coroutines, Invoke, LateUpdate, OnGUI (Layout, mouse events, Repaint), end-of-frame destroys.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
	/// <summary>One item drawn by the GUI in a frame, in screen pixels (top-left origin).</summary>
	public sealed class DrawItem
	{
		public string Kind;
		public Rect Rect;
		public string Text;
		public int Depth;
		public override string ToString() => $"{Kind} {Rect} {Text}";
	}

	public static class Engine
	{
		/// <summary>Seconds of game time in one frame.</summary>
		public const float FrameStep = 1f / 30f;
		/// <summary>Everything the host should print: logs, scene loads, URLs, Java calls, quit.</summary>
		public static event Action<string> Output;
		public static List<DrawItem> LastFrame { get; private set; } = new List<DrawItem>();
		public static List<string> OpenedUrls { get; } = new List<string>();
		public static bool QuitRequested { get; internal set; }
		public static string PlayerPrefsFile { get; private set; }
		public static string ResourcesFolder { get; private set; }

		internal static List<GameObject> sObjects = new List<GameObject>();
		static List<Component> sPendingStart = new List<Component>();
		static List<Coroutine> sCoroutines = new List<Coroutine>();
		static List<InvokeEntry> sInvokes = new List<InvokeEntry>();
		static List<KeyValuePair<Object, float>> sDestroys = new List<KeyValuePair<Object, float>>();
		static Dictionary<string, KeyValuePair<int, Action>> sScenes = new Dictionary<string, KeyValuePair<int, Action>>();
		static Queue<Action> sPendingInput = new Queue<Action>();
		static HashSet<long> sTriggerPairs = new HashSet<long>();
		static List<DrawItem> sDrawing = new List<DrawItem>();
		static Dictionary<(Type, string), MethodInfo> sMethodCache = new Dictionary<(Type, string), MethodInfo>();
		static int sDeferActivation;

		sealed class InvokeEntry { public MonoBehaviour Owner; public string Method; public float Time; public float Repeat; }

		public static void Emit(string line) { Output?.Invoke(line); }

		/// <summary>Starts a fresh world: no objects, no scenes, time at zero, player prefs read from the given file.</summary>
		public static void Reset(string playerPrefsFile, string resourcesFolder = null)
		{
			// The old world ends as the application does on quit: OnDisable and OnDestroy, unheard.
			Output = null;
			foreach (GameObject go in sObjects.Where(g => g.transform.parent == null).ToList()) DestroyNow(go);
			sObjects.Clear(); sPendingStart.Clear(); sCoroutines.Clear(); sInvokes.Clear(); sDestroys.Clear();
			sScenes.Clear(); sPendingInput.Clear(); sTriggerPairs.Clear(); sDrawing.Clear();
			LastFrame = new List<DrawItem>(); OpenedUrls.Clear(); QuitRequested = false; sDeferActivation = 0;
			PlayerPrefsFile = playerPrefsFile;
			ResourcesFolder = resourcesFolder ?? System.IO.Path.Combine(AppContext.BaseDirectory, "Resources");
			// The screen is always 1024 by 768 after a reset, whatever the host, whereas Unity
			// reports the real display or window size.
			Time.Reset(); Input.Reset(); Screen.width = 1024; Screen.height = 768; GUI.depth = 0;
			SceneManager.Reset(); PlayerPrefs.Load(); Advertisements.Advertisement.Reset();
			// The system language is always English after a reset, unlike Unity, which reports the
			// device's language.
			Application.systemLanguage = SystemLanguage.English;
			// The generator starts from a fixed seed, so every world repeats the same sequence,
			// unlike Unity, whose generator is seeded differently at each start.
			Random.Generator = new System.Random(1);
		}

		/// <summary>Registers a scene by name and build index with the code that creates its objects.</summary>
		public static void RegisterScene(string name, int buildIndex, Action build) { sScenes[name] = new KeyValuePair<int, Action>(buildIndex, build); }
		internal static string SceneName(int buildIndex) => sScenes.FirstOrDefault(s => s.Value.Key == buildIndex).Key;

		/// <summary>Creates a prefab: a GameObject outside the scene that only Instantiate brings in.</summary>
		public static GameObject CreatePrefab(string name)
		{
			var go = new GameObject(name);
			go.isPrefab = true;
			return go;
		}

		internal static void LoadSceneNow(string name)
		{
			if (!sScenes.TryGetValue(name, out var scene)) { Debug.LogError("Scene '" + name + "' couldn't be loaded: not registered"); return; }
			foreach (GameObject go in sObjects.Where(g => !g.transform.root.gameObject.dontDestroyOnLoad && g.transform.parent == null).ToList())
				DestroyNow(go);
			SceneManager.SetActive(name, scene.Key);
			Emit("[scene] loaded " + name);
			BuildAndActivate(scene.Value);
			foreach (Component c in LiveComponents(typeof(MonoBehaviour), false).ToList())
				Message(c, "OnLevelWasLoaded", new object[] { scene.Key });
		}

		/// <summary>Runs code that builds objects as a scene would: their Awake/OnEnable come after all fields are set.</summary>
		public static void BuildAndActivate(Action build)
		{
			sDeferActivation++;
			try { build(); }
			finally { sDeferActivation--; }
			if (sDeferActivation == 0)
				foreach (GameObject go in sObjects.Where(IsLive).ToList()) Sync(go, true);
		}

		// ---------- objects ----------

		internal static void Register(GameObject go) { sObjects.Add(go); go.hierActive = go.activeInHierarchy; }
		internal static bool IsLive(GameObject go) => go != null && !go.destroyed && !go.transform.root.gameObject.isPrefab;
		public static IEnumerable<GameObject> LiveObjects() => sObjects.Where(IsLive).ToList();
		internal static IEnumerable<Component> LiveComponents(Type type, bool includeInactive) =>
			LiveObjects().Where(g => includeInactive || g.activeInHierarchy).SelectMany(g => g.components).Where(c => !c.destroyed && type.IsInstanceOfType(c)).ToList();

		internal static Component AddComponent(GameObject go, Type type)
		{
			var c = (Component)Activator.CreateInstance(type, true);
			c.gameObject = go;
			go.components.Add(c);
			Serialization.ApplyDefaults(c, 0);
			if (sDeferActivation == 0 && IsLive(go) && go.activeInHierarchy) Activate(c);
			return c;
		}

		static void Activate(Component c)
		{
			if (c.destroyed) return;
			if (!c.awoken) { c.awoken = true; Message(c, "Awake", null); }
			if (c is Behaviour b && b.enabledFlag && !c.enabledCalled && !c.destroyed && c.gameObject.activeInHierarchy)
			{
				c.enabledCalled = true;
				Message(c, "OnEnable", null);
				if (!c.started) sPendingStart.Add(c);
			}
		}

		static void Deactivate(Component c)
		{
			if (!c.enabledCalled) return;
			c.enabledCalled = false;
			Message(c, "OnDisable", null);
		}

		internal static void OnActiveChanged(GameObject root)
		{
			if (sDeferActivation > 0 || !IsLive(root)) return;
			foreach (GameObject go in root.SelfAndDescendants(true).ToList()) Sync(go, false);
		}

		/// <summary>Brings an object's components in line with its activity: Awake/OnEnable when it became active
		/// (or, after a build, for components added to it), OnDisable and no coroutines when it became inactive.</summary>
		static void Sync(GameObject go, bool afterBuild)
		{
			bool now = go.activeInHierarchy;
			if (now == go.hierActive && !(afterBuild && now)) return;
			go.hierActive = now;
			foreach (Component c in go.components.ToList())
			{
				if (now) Activate(c);
				else
				{
					Deactivate(c);
					if (c is MonoBehaviour m) StopCoroutines(m, co => true);
				}
			}
		}

		internal static void OnEnabledChanged(Behaviour b)
		{
			if (sDeferActivation > 0 || b.gameObject == null || !IsLive(b.gameObject) || !b.gameObject.activeInHierarchy) return;
			if (b.enabledFlag) Activate(b); else Deactivate(b);
		}

		internal static void ScheduleDestroy(Object obj, float delay) { sDestroys.Add(new KeyValuePair<Object, float>(obj, Time.time + delay)); }

		internal static void DestroyNow(Object obj)
		{
			if (obj.destroyed) return;
			if (obj is GameObject go)
			{
				foreach (Transform child in go.transform.children.ToList()) DestroyNow(child.gameObject);
				foreach (Component c in go.components.ToList()) DestroyComponent(c);
				go.destroyed = true;
				go.transform.parent?.children.Remove(go.transform);
				sObjects.Remove(go);
			}
			else if (obj is Transform t) DestroyNow(t.gameObject);
			else if (obj is Component c)
			{
				DestroyComponent(c);
				c.gameObject?.components.Remove(c);
			}
			else obj.destroyed = true;
		}

		static void DestroyComponent(Component c)
		{
			Deactivate(c);
			if (c.awoken) Message(c, "OnDestroy", null);
			c.destroyed = true;
			sCoroutines.RemoveAll(co => co.Owner == c);
			sInvokes.RemoveAll(i => i.Owner == c);
		}

		internal static Object Instantiate(Object original, Vector3? position, Quaternion? rotation)
		{
			if (original is Component comp)
			{
				var cloneGo = (GameObject)Instantiate(comp.gameObject, position, rotation);
				return cloneGo.components[comp.gameObject.components.IndexOf(comp)];
			}
			if (!(original is GameObject source)) return Serialization.CloneObject(original);
			var map = new Dictionary<object, object>();
			GameObject clone = CloneHierarchy(source, null, map);
			clone.name = source.name + "(Clone)";
			if (position.HasValue) clone.transform.position = position.Value;
			if (rotation.HasValue) clone.transform.rotation = rotation.Value;
			foreach (var pair in map.ToList())
				if (pair.Key is Component from && !(from is Transform))
					Serialization.CopyFields(from, (Component)pair.Value, map);
			if (sDeferActivation == 0 && clone.activeInHierarchy)
				foreach (GameObject go in clone.SelfAndDescendants(false).ToList())
				{
					go.hierActive = true;
					foreach (Component c in go.components.ToList()) Activate(c);
				}
			return clone;
		}

		static GameObject CloneHierarchy(GameObject source, Transform parent, Dictionary<object, object> map)
		{
			var clone = new GameObject(source.name) { tag = source.tag, layer = source.layer };
			clone.activeSelfFlag = source.activeSelfFlag;
			map[source] = clone;
			map[source.transform] = clone.transform;
			if (parent != null) { clone.transform.parent = parent; }
			clone.transform.localPosition = source.transform.localPosition;
			clone.transform.localRotation = source.transform.localRotation;
			clone.transform.localScale = source.transform.localScale;
			foreach (Component c in source.components.Where(c => !(c is Transform)))
			{
				var copy = (Component)Activator.CreateInstance(c.GetType(), true);
				copy.gameObject = clone;
				clone.components.Add(copy);
				map[c] = copy;
			}
			foreach (Transform child in source.transform.children.ToList())
				CloneHierarchy(child.gameObject, clone.transform, map);
			clone.hierActive = false;
			return clone;
		}

		// ---------- messages ----------

		static MethodInfo FindMethod(Type type, string name, int argCount)
		{
			if (sMethodCache.TryGetValue((type, name + argCount), out var cached)) return cached;
			MethodInfo found = null;
			for (Type t = type; t != null && t != typeof(MonoBehaviour) && found == null; t = t.BaseType)
				found = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
					.Where(m => m.Name == name && m.GetParameters().Length <= argCount)
					.OrderByDescending(m => m.GetParameters().Length).FirstOrDefault();
			return sMethodCache[(type, name + argCount)] = found;
		}

		internal static bool HasMessage(Component c, string name) => FindMethod(c.GetType(), name, 0) != null;

		/// <summary>Calls a message method by name, any access level; exceptions are logged as the engine does.</summary>
		internal static bool Message(Component c, string name, object[] args)
		{
			MethodInfo m = FindMethod(c.GetType(), name, args?.Length ?? 0);
			if (m == null) return false;
			object result = Invoke(c, m, args);
			if (result is IEnumerator routine && c is MonoBehaviour mb) StartCoroutine(mb, routine, name);
			return true;
		}

		internal static object Call(MonoBehaviour c, string name, object[] args)
		{
			MethodInfo m = FindMethod(c.GetType(), name, args?.Length ?? 0);
			if (m == null) { Debug.LogError("Method " + name + " not found on " + c.GetType().Name); return null; }
			return Invoke(c, m, args);
		}

		static object Invoke(Component c, MethodInfo m, object[] args)
		{
			try { return m.Invoke(c, args == null ? null : args.Take(m.GetParameters().Length).ToArray()); }
			catch (TargetInvocationException e) { Debug.LogException(e.InnerException); return null; }
		}

		// ---------- coroutines and Invoke ----------

		internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine, string methodName)
		{
			var co = new Coroutine { Owner = owner, Root = routine, MethodName = methodName };
			if (routine == null) { co.Done = true; return co; }
			co.Stack.Push(routine);
			sCoroutines.Add(co);
			Advance(co);
			return co;
		}

		internal static void StopCoroutines(MonoBehaviour owner, Func<Coroutine, bool> which)
		{
			foreach (Coroutine co in sCoroutines.Where(c => c.Owner == owner && which(c)).ToList()) { co.Done = true; sCoroutines.Remove(co); }
		}

		static void Advance(Coroutine co)
		{
			while (co.Stack.Count > 0)
			{
				IEnumerator top = co.Stack.Peek();
				bool moved;
				try { moved = top.MoveNext(); }
				catch (Exception e) { Debug.LogException(e); moved = false; co.Stack.Clear(); break; }
				if (co.Done) return;
				if (!moved) { co.Stack.Pop(); continue; }
				object current = top.Current;
				if (current is IEnumerator nested) { co.Stack.Push(nested); continue; }
				co.Waiting = current;
				co.WakeTime = current is WaitForSeconds w ? Time.time + w.Seconds : Time.frameCount + 1;
				return;
			}
			co.Done = true;
			sCoroutines.Remove(co);
		}

		static bool Ready(Coroutine co)
		{
			switch (co.Waiting)
			{
				case WaitForSeconds _: return Time.time >= co.WakeTime - 1e-5f;
				case Coroutine other: return other.Done;
				case AsyncOperation op: return op.isDone;
				default: return Time.frameCount >= co.WakeTime;
			}
		}

		static void RunCoroutines()
		{
			foreach (Coroutine co in sCoroutines.ToList())
				if (!co.Done && sCoroutines.Contains(co) && Ready(co)) Advance(co);
		}

		internal static void AddInvoke(MonoBehaviour owner, string method, float delay, float repeat) { sInvokes.Add(new InvokeEntry { Owner = owner, Method = method, Time = Time.time + delay, Repeat = repeat }); }
		internal static void CancelInvoke(MonoBehaviour owner, string method) { sInvokes.RemoveAll(i => i.Owner == owner && (method == null || i.Method == method)); }
		internal static bool IsInvoking(MonoBehaviour owner, string method) => sInvokes.Any(i => i.Owner == owner && i.Method == method);

		static void RunInvokes()
		{
			foreach (InvokeEntry entry in sInvokes.Where(i => Time.time >= i.Time - 1e-5f).ToList())
			{
				if (entry.Repeat > 0) entry.Time += entry.Repeat; else sInvokes.Remove(entry);
				if (!entry.Owner.destroyed && entry.Owner.gameObject.activeInHierarchy) Call(entry.Owner, entry.Method, null);
			}
		}

		// ---------- host input ----------

		/// <summary>A one-finger tap at GUI pixel (x, y), top-left origin: touch and mouse down this frame, up the next.</summary>
		public static void Tap(float x, float y)
		{
			var p = new Vector2(x, Screen.height - y);
			sPendingInput.Enqueue(() => Input.SetTouch(p, TouchPhase.Began));
			sPendingInput.Enqueue(() => Input.SetTouch(p, TouchPhase.Ended));
			sPendingInput.Enqueue(() => Input.SetTouch(p, null));
		}

		/// <summary>A one-finger drag: down at GUI pixel (x, y), then moved by (dx, dy) GUI pixels each frame for the given frames, then up.</summary>
		public static void Drag(float x, float y, float dx, float dy, int frames)
		{
			var p = new Vector2(x, Screen.height - y);
			sPendingInput.Enqueue(() => Input.SetTouch(p, TouchPhase.Began));
			for (int i = 1; i <= frames; i++)
			{
				var q = p + new Vector2(dx, -dy) * i;
				sPendingInput.Enqueue(() => Input.SetTouch(q, TouchPhase.Moved));
			}
			var end = p + new Vector2(dx, -dy) * frames;
			sPendingInput.Enqueue(() => Input.SetTouch(end, TouchPhase.Ended));
			sPendingInput.Enqueue(() => Input.SetTouch(end, null));
		}

		/// <summary>A key pressed this frame and released the next.</summary>
		public static void Key(KeyCode key)
		{
			sPendingInput.Enqueue(() => Input.SetKey(key, true));
			sPendingInput.Enqueue(() => Input.SetKey(key, false));
			sPendingInput.Enqueue(() => Input.SetKey(KeyCode.None, false));
		}

		/// <summary>Sends OnApplicationPause and OnApplicationFocus, as the OS does when the app leaves (focus lost, then
		/// paused) or returns (unpaused, then focused).</summary>
		public static void SetPaused(bool paused)
		{
			void Send(string message, bool value)
			{
				foreach (Component c in LiveComponents(typeof(MonoBehaviour), false).ToList()) Message(c, message, new object[] { value });
			}
			if (paused)
			{
				Send("OnApplicationFocus", false);
				Send("OnApplicationPause", true);
			}
			else
			{
				Send("OnApplicationPause", false);
				Send("OnApplicationFocus", true);
			}
		}

		public static bool InputPending => sPendingInput.Count > 0;

		// ---------- the frame ----------

		public static void Run(float seconds) { for (int i = 0, n = Math.Max(1, (int)Math.Round(seconds / FrameStep)); i < n; i++) Frame(); }

		/// <summary>
		/// Each frame advances time by the fixed FrameStep and calls FixedUpdate exactly once,
		/// unlike Unity, where frame time varies and FixedUpdate follows its own fixed timestep,
		/// running zero or more times per frame.
		/// </summary>
		public static void Frame()
		{
			Time.Advance(FrameStep);
			Input.BeginFrame();
			if (sPendingInput.Count > 0) sPendingInput.Dequeue()();
			SceneManager.ProcessLoads();
			Advertisements.Advertisement.Tick();
			RunStarts();
			ForEachBehaviour("FixedUpdate");
			Physics.RunTriggers(sTriggerPairs);
			ForEachBehaviour("Update");
			RunCoroutines();
			RunInvokes();
			ForEachBehaviour("LateUpdate");
			RunGui();
			foreach (var pair in sDestroys.Where(d => Time.time >= d.Value - 1e-5f).ToList())
			{
				sDestroys.Remove(pair);
				DestroyNow(pair.Key);
			}
		}

		static void RunStarts()
		{
			while (sPendingStart.Count > 0)
			{
				var batch = sPendingStart.ToList();
				sPendingStart.Clear();
				foreach (Component c in batch)
				{
					if (c.started || c.destroyed || !((Behaviour)c).isActiveAndEnabled) { if (!c.started && !c.destroyed) sPendingStart.Add(c); continue; }
					c.started = true;
					Message(c, "Start", null);
				}
				if (sPendingStart.All(c => !((Behaviour)c).isActiveAndEnabled)) break;
			}
		}

		static List<MonoBehaviour> RunnableBehaviours(string message) =>
			sObjects.Where(g => IsLive(g) && g.activeInHierarchy).SelectMany(g => g.components).OfType<MonoBehaviour>()
				.Where(b => b.enabledFlag && b.started && HasMessage(b, message)).ToList();

		static void ForEachBehaviour(string message)
		{
			foreach (MonoBehaviour b in RunnableBehaviours(message))
				if (!b.destroyed && b.isActiveAndEnabled) Message(b, message, null);
		}

		static void RunGui()
		{
			var behaviours = RunnableBehaviours("OnGUI").OrderByDescending(b => b.guiDepth).ToList();
			// Only Layout, at most one mouse event and Repaint reach OnGUI each frame, so unlike
			// Unity no keyboard events are delivered to OnGUI.
			var events = new List<EventType> { EventType.Layout };
			if (Input.mouseEvent.HasValue) events.Add(Input.mouseEvent.Value);
			events.Add(EventType.Repaint);
			sDrawing = new List<DrawItem>();
			foreach (EventType type in events)
			{
				Event.current = new Event { type = type, mousePosition = new Vector2(Input.mousePosition.x, Screen.height - Input.mousePosition.y) };
				foreach (MonoBehaviour b in behaviours)
				{
					if (b.destroyed || !b.isActiveAndEnabled) continue;
					GUI.BeginCall(b);
					Message(b, "OnGUI", null);
					GUI.EndCall();
				}
			}
			LastFrame = sDrawing.OrderByDescending(d => d.Depth).ToList();
		}

		internal static void Record(DrawItem item) { if (Event.current != null && Event.current.type == EventType.Repaint) sDrawing.Add(item); }
	}
}
