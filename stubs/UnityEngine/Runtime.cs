// Stand-in for the engine's services: Time, Input (delivered by the host), Screen, Application,
// Debug, PlayerPrefs (one file), Resources (the shipped Resources folder; missing art is a blank
// placeholder), the asset types, and the editor's serialization defaults.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;

namespace UnityEngine
{
	public static class Time
	{
		public static float timeScale = 1f;
		public static float time { get; private set; }
		public static float deltaTime { get; private set; }
		public static float realtimeSinceStartup { get; private set; }
		public static int frameCount { get; private set; }
		internal static void Reset() { timeScale = 1f; time = 0f; deltaTime = 0f; realtimeSinceStartup = 0f; frameCount = 0; }
		internal static void Advance(float step)
		{
			frameCount++;
			deltaTime = step * timeScale;
			time += deltaTime;
			// realtimeSinceStartup grows by the host's step rather than by a wall clock as in
			// Unity, so it stays in step with frames while still ignoring timeScale.
			realtimeSinceStartup += step;
		}
	}

	public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

	public struct Touch
	{
		public int fingerId;
		public Vector2 position;
		public Vector2 deltaPosition;
		public TouchPhase phase;
		public int tapCount;
	}

	public enum KeyCode { None = 0, Escape = 27, Space = 32, UpArrow = 273, DownArrow = 274, RightArrow = 275, LeftArrow = 276 }

	public static class Input
	{
		static Touch[] sTouches = new Touch[0];
		static bool sMouseHeld, sMouseDown, sMouseUp;
		static KeyCode sKeyHeld = KeyCode.None, sKeyUp = KeyCode.None, sKeyDown = KeyCode.None;
		public static Vector3 mousePosition { get; private set; }
		internal static EventType? mouseEvent;

		internal static void Reset() { sTouches = new Touch[0]; sMouseHeld = sMouseDown = sMouseUp = false; sKeyHeld = sKeyUp = sKeyDown = KeyCode.None; mousePosition = Vector3.zero; mouseEvent = null; }
		internal static void BeginFrame()
		{
			sMouseDown = sMouseUp = false;
			sKeyUp = sKeyDown = KeyCode.None;
			mouseEvent = null;
			if (sTouches.Length > 0 && sTouches[0].phase == TouchPhase.Began) sTouches[0].phase = TouchPhase.Stationary;
		}
		internal static void SetTouch(Vector2 position, TouchPhase? phase)
		{
			if (phase == null) { sTouches = new Touch[0]; return; }
			Vector2 delta = sTouches.Length > 0 ? position - sTouches[0].position : Vector2.zero;
			sTouches = new[] { new Touch { fingerId = 0, position = position, deltaPosition = delta, phase = phase.Value, tapCount = 1 } };
			mousePosition = position;
			if (phase == TouchPhase.Began) { sMouseHeld = true; sMouseDown = true; mouseEvent = EventType.MouseDown; }
			if (phase == TouchPhase.Ended) { sMouseHeld = false; sMouseUp = true; mouseEvent = EventType.MouseUp; }
		}
		internal static void SetKey(KeyCode key, bool down)
		{
			// Only one key is held at a time: a new key replaces the held one, and any release
			// reports the held key as released whatever key is passed, whereas Unity tracks every
			// key separately.
			if (down) { sKeyHeld = key; sKeyDown = key; }
			else { sKeyUp = sKeyHeld; sKeyHeld = KeyCode.None; }
		}

		public static int touchCount => sTouches.Length;
		public static Touch[] touches => (Touch[])sTouches.Clone();
		public static Touch GetTouch(int index) => sTouches[index];
		/// <summary>
		/// Only button 0 is ever reported; Unity also reports the right and middle buttons, which
		/// here always read false.
		/// </summary>
		public static bool GetMouseButton(int button) => button == 0 && sMouseHeld;
		public static bool GetMouseButtonDown(int button) => button == 0 && sMouseDown;
		public static bool GetMouseButtonUp(int button) => button == 0 && sMouseUp;
		public static bool GetKey(KeyCode key) => key != KeyCode.None && sKeyHeld == key;
		public static bool GetKeyDown(KeyCode key) => key != KeyCode.None && sKeyDown == key;
		public static bool GetKeyUp(KeyCode key) => key != KeyCode.None && sKeyUp == key;
	}

	public static class Screen
	{
		/// <summary>
		/// A fixed size that the code may assign; in Unity these are read-only and give the real
		/// screen size.
		/// </summary>
		public static int width = 1024;
		public static int height = 768;
	}

	public enum CursorLockMode { None, Locked, Confined }
	public static class Cursor
	{
		public static bool visible = true;
		public static CursorLockMode lockState;
	}

	public enum RuntimePlatform { OSXEditor = 0, OSXPlayer = 1, WindowsPlayer = 2, WindowsEditor = 7, IPhonePlayer = 8, Android = 11 }
	public enum NetworkReachability { NotReachable, ReachableViaCarrierDataNetwork, ReachableViaLocalAreaNetwork }
	public enum SystemLanguage { Afrikaans, Arabic, Basque, Belarusian, Bulgarian, Catalan, Chinese, Czech, Danish, Dutch, English, Estonian, Faroese, Finnish, French, German, Greek, Hebrew, Hungarian, Icelandic, Indonesian, Italian, Japanese, Korean, Latvian, Lithuanian, Norwegian, Polish, Portuguese, Romanian, Russian, SerboCroatian, Slovak, Slovenian, Spanish, Swedish, Thai, Turkish, Ukrainian, Vietnamese, ChineseSimplified, ChineseTraditional, Unknown }

	public static class Application
	{
		/// <summary>
		/// Always Android, where Unity reports the platform the player is actually running on.
		/// </summary>
		public static RuntimePlatform platform => RuntimePlatform.Android;
		/// <summary>
		/// Always reachable over a local network, unlike Unity, which reports the device's real
		/// connection.
		/// </summary>
		public static NetworkReachability internetReachability => NetworkReachability.ReachableViaLocalAreaNetwork;
		/// <summary>The device's language; the host may set it.</summary>
		public static SystemLanguage systemLanguage = SystemLanguage.English;
		public static string persistentDataPath => Path.GetDirectoryName(Path.GetFullPath(Engine.PlayerPrefsFile ?? "prefs"));
		public static string loadedLevelName => SceneManagement.SceneManager.GetActiveScene().name;
		/// <summary>
		/// Only raises a flag and logs a line; Unity closes the player.
		/// </summary>
		public static void Quit() { Engine.QuitRequested = true; Engine.Emit("[app] quit"); }
		/// <summary>
		/// Records and logs the address instead of opening it as Unity does.
		/// </summary>
		public static void OpenURL(string url) { Engine.OpenedUrls.Add(url); Engine.Emit("[app] open url " + url); }
		public static AsyncOperation LoadLevelAsync(int index) => SceneManagement.SceneManager.LoadSceneAsync(index);
	}

	public static class Debug
	{
		/// <summary>
		/// Always false, while Unity returns true in the editor and in development builds.
		/// </summary>
		public static bool isDebugBuild => false;
		public static void Log(object message) { Engine.Emit("[log] " + message); }
		public static void LogWarning(object message) { Engine.Emit("[warning] " + message); }
		public static void LogError(object message) { Engine.Emit("[error] " + message); }
		public static void LogException(Exception e) { Engine.Emit("[exception] " + e); }
	}

	public static class PlayerPrefs
	{
		static Dictionary<string, object> sValues = new Dictionary<string, object>();

		internal static void Load()
		{
			sValues = new Dictionary<string, object>();
			if (Engine.PlayerPrefsFile == null || !File.Exists(Engine.PlayerPrefsFile)) return;
			foreach (string line in File.ReadAllLines(Engine.PlayerPrefsFile))
			{
				string[] p = line.Split('\t');
				if (p.Length != 3) continue;
				string key = Unescape(p[1]), value = Unescape(p[2]);
				sValues[key] = p[0] == "i" ? int.Parse(value) : p[0] == "f" ? float.Parse(value, System.Globalization.CultureInfo.InvariantCulture) : (object)value;
			}
		}

		public static void Save()
		{
			if (Engine.PlayerPrefsFile == null) return;
			var sb = new StringBuilder();
			foreach (var pair in sValues)
			{
				string type = pair.Value is int ? "i" : pair.Value is float ? "f" : "s";
				string value = pair.Value is float f ? f.ToString("R", System.Globalization.CultureInfo.InvariantCulture) : pair.Value.ToString();
				sb.Append(type).Append('\t').Append(Escape(pair.Key)).Append('\t').Append(Escape(value)).Append('\n');
			}
			File.WriteAllText(Engine.PlayerPrefsFile, sb.ToString());
		}

		static string Escape(string s) => s.Replace("\\", "\\\\").Replace("\t", "\\t").Replace("\n", "\\n");
		static string Unescape(string s) => s.Replace("\\n", "\n").Replace("\\t", "\t").Replace("\\\\", "\\");

		public static int GetInt(string key) => GetInt(key, 0);
		public static int GetInt(string key, int defaultValue) => sValues.TryGetValue(key, out object v) && v is int i ? i : defaultValue;
		public static float GetFloat(string key) => GetFloat(key, 0f);
		public static float GetFloat(string key, float defaultValue) => sValues.TryGetValue(key, out object v) && v is float f ? f : defaultValue;
		public static string GetString(string key) => GetString(key, "");
		public static string GetString(string key, string defaultValue) => sValues.TryGetValue(key, out object v) && v is string s ? s : defaultValue;
		public static void SetInt(string key, int value) { sValues[key] = value; }
		public static void SetFloat(string key, float value) { sValues[key] = value; }
		public static void SetString(string key, string value) { sValues[key] = value; }
		public static bool HasKey(string key) => sValues.ContainsKey(key);
		public static void DeleteKey(string key) { sValues.Remove(key); }
		public static void DeleteAll() { sValues.Clear(); }
	}

	public class Texture : Object
	{
		public virtual int width { get; set; } = 1;
		public virtual int height { get; set; } = 1;
	}

	/// <summary>A blank placeholder picture: the art is not shipped.</summary>
	public class Texture2D : Texture
	{
		public Texture2D(int width, int height) { this.width = width; this.height = height; }
		/// <summary>A placeholder has no pixels to encode: the result is empty.</summary>
		public byte[] EncodeToJPG() => new byte[0];
		public byte[] EncodeToJPG(int quality) => new byte[0];
	}

	/// <summary>A blank placeholder sound of one second: the audio is not shipped.</summary>
	public class AudioClip : Object
	{
		public float length => 1f;
	}

	public class TextAsset : Object
	{
		public TextAsset(string text) { this.text = text; bytes = Encoding.UTF8.GetBytes(text); }
		public TextAsset(byte[] data) { bytes = data; text = Encoding.UTF8.GetString(data); }
		public string text { get; }
		public byte[] bytes { get; }
		public override string ToString() => text;
	}

	public class Material : Object
	{
		public Color color = Color.white;
		public Texture mainTexture;
	}

	public static class Resources
	{
		static readonly string[] sExtensions = { ".txt", ".xml", ".bytes", ".json", ".csv" };

		/// <summary>A shipped file under Resources becomes a TextAsset; any other path is missing art: a blank texture (a blank clip under Sound/). A folder path (no name) loads nothing.</summary>
		public static Object Load(string path)
		{
			if (Path.GetFileName(path) == "") return null;
			string root = Path.Combine(Engine.ResourcesFolder, path.Replace('\\', '/'));
			foreach (string ext in sExtensions)
				if (File.Exists(root + ext))
					return new TextAsset(File.ReadAllBytes(root + ext)) { name = Path.GetFileName(path) };
			if (path.StartsWith("Sound/", StringComparison.OrdinalIgnoreCase)) return new AudioClip { name = Path.GetFileName(path) };
			return new Texture2D(1, 1) { name = Path.GetFileName(path) };
		}
		public static Object Load(string path, Type type)
		{
			Object o = Load(path);
			if (type.IsInstanceOfType(o)) return o;
			if (type == typeof(AudioClip) && o is Texture2D) return new AudioClip { name = o.name };
			return null;
		}
		public static T Load<T>(string path) where T : Object => (T)Load(path, typeof(T));
		public static Object[] FindObjectsOfTypeAll(Type type) => Engine.LiveComponents(type, true).Cast<Object>().ToArray();
		/// <summary>
		/// Empty: nothing is released, unlike Unity, which unloads the asset from memory.
		/// </summary>
		public static void UnloadAsset(Object asset) { }
		/// <summary>
		/// Reports completion at once with nothing freed.
		/// </summary>
		public static AsyncOperation UnloadUnusedAssets() => new AsyncOperation { Finished = true };
	}

	/// <summary>The editor's serialization: empty values for null serialized fields, and Instantiate's copy of them.</summary>
	internal static class Serialization
	{
		internal static IEnumerable<FieldInfo> SerializedFields(Type type)
		{
			for (Type t = type; t != null && t != typeof(MonoBehaviour) && t != typeof(Component) && t != typeof(object); t = t.BaseType)
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					if ((f.IsPublic || f.IsDefined(typeof(SerializeField))) && !f.IsNotSerialized && !f.IsInitOnly)
						yield return f;
		}

		static bool IsSerializableClass(Type t) =>
			t.IsClass && !t.IsAbstract && !typeof(Object).IsAssignableFrom(t) && !typeof(Delegate).IsAssignableFrom(t) && t.IsSerializable && t.GetConstructor(Type.EmptyTypes) != null;

		internal static object EmptyValue(Type t, int depth)
		{
			if (t == typeof(string)) return "";
			if (t.IsArray) return Array.CreateInstance(t.GetElementType(), 0);
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return Activator.CreateInstance(t);
			if (t == typeof(GUIStyle)) return new GUIStyle();
			if (depth < 4 && IsSerializableClass(t))
			{
				object o = Activator.CreateInstance(t);
				ApplyDefaults(o, depth + 1);
				return o;
			}
			return null;
		}

		internal static void ApplyDefaults(object target, int depth)
		{
			foreach (FieldInfo f in SerializedFields(target.GetType()))
				if (!f.FieldType.IsValueType && f.GetValue(target) == null)
				{
					object empty = EmptyValue(f.FieldType, depth);
					if (empty != null) f.SetValue(target, empty);
				}
		}

		internal static void CopyFields(object from, object to, Dictionary<object, object> map)
		{
			foreach (FieldInfo f in SerializedFields(from.GetType()))
				f.SetValue(to, CloneValue(f.GetValue(from), map));
			if (from is Behaviour b) ((Behaviour)to).enabledFlag = b.enabledFlag;
		}

		static object CloneValue(object value, Dictionary<object, object> map)
		{
			switch (value)
			{
				case null: return null;
				case Object o: return map.TryGetValue(o, out object mapped) ? mapped : o;
				case string _: return value;
				case Array a:
					Array copy = Array.CreateInstance(a.GetType().GetElementType(), a.Length);
					for (int i = 0; i < a.Length; i++) copy.SetValue(CloneValue(a.GetValue(i), map), i);
					return copy;
				case IList list when value.GetType().IsGenericType && value.GetType().GetGenericTypeDefinition() == typeof(List<>):
					var newList = (IList)Activator.CreateInstance(value.GetType());
					foreach (object item in list) newList.Add(CloneValue(item, map));
					return newList;
				case GUIStyle style: return new GUIStyle(style);
			}
			Type t = value.GetType();
			if (t.IsValueType || !IsSerializableClass(t)) return value;
			object clone = Activator.CreateInstance(t);
			CopyFields(value, clone, map);
			return clone;
		}

		internal static Object CloneObject(Object original)
		{
			var clone = (Object)Activator.CreateInstance(original.GetType(), true);
			CopyFields(original, clone, new Dictionary<object, object>());
			clone.name = original.name + "(Clone)";
			return clone;
		}
	}
}
