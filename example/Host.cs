// The host's part of the engine: registers the scenes, starts the boot scene, runs frames and
// delivers the player's commands (tap, drag, press, key, wait, show, pause, add, quit); lists the objects that the camera
// shows, as a real engine would render them.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;

namespace Example
{
	public class Host
	{
		readonly Action<string> mWrite;

		public Host(Action<string> write)
		{
			mWrite = write;
		}

		/// <summary>A fresh world with the given PlayerPrefs file, at the boot scene.</summary>
		public void Start(string prefsFile, string firstScene = Scenes.Boot)
		{
			Engine.Reset(prefsFile);
			Engine.Output += mWrite;
			Scenes.Register();
			UnityEngine.SceneManagement.SceneManager.LoadScene(firstScene);
			Engine.Frame();
		}

		/// <summary>Runs one command; false when the player quits.</summary>
		public bool Execute(string line)
		{
			string[] words = line.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
			if (words.Length == 0) return true;
			string rest = line.Trim().Substring(words[0].Length).Trim();
			switch (words[0])
			{
				case "tap":
					Tap(Number(words[1]), Number(words[2]));
					break;
				case "drag":
					Engine.Drag(Number(words[1]), Number(words[2]), Number(words[3]), Number(words[4]), (int)Number(words[5]));
					RunInput();
					break;
				case "press":
					var objects = Objects();
					DrawItem item = Engine.LastFrame.Concat(objects.Select(o => o.Key)).LastOrDefault(d => d.Text.IndexOf(rest, StringComparison.OrdinalIgnoreCase) >= 0);
					if (item == null) { mWrite("nothing drawn matches '" + rest + "'"); break; }
					Vector2 point = objects.Where(o => o.Key == item).Select(o => o.Value).DefaultIfEmpty(item.Rect.center).First();
					Tap(point.x, point.y);
					break;
				case "key":
					Engine.Key((KeyCode)Enum.Parse(typeof(KeyCode), words[1], true));
					RunInput();
					break;
				case "wait":
					Engine.Run(Number(words[1]));
					break;
				case "show":
					mWrite("scene " + UnityEngine.SceneManagement.SceneManager.GetActiveScene().name + ", " + Engine.LastFrame.Count + " items drawn:");
					foreach (DrawItem d in Engine.LastFrame) mWrite("  " + d);
					foreach (var o in Objects()) mWrite("  " + o.Key);
					break;
				case "pause":
					bool paused = words[1] == "on";
					Engine.SetPaused(paused);
					mWrite("[app] " + (paused ? "paused" : "resumed") + ", sound " + (Resources.FindObjectsOfTypeAll(typeof(AudioListener)).Cast<AudioListener>().Any(l => l.enabled) ? "on" : "off"));
					break;
				case "add":
					Add(words[1], words.Skip(2).ToArray());
					break;
				case "quit":
					return false;
				default:
					mWrite("unknown command: " + words[0]);
					break;
			}
			return !Engine.QuitRequested;
		}

		static float Number(string s) => float.Parse(s, CultureInfo.InvariantCulture);

		void Tap(float x, float y)
		{
			Engine.Tap(x, y);
			RunInput();
		}

		/// <summary>Each enabled collider that the main camera shows (a real engine would render its object), as an item in GUI
		/// pixels, with the point nearest its centre where a tap's ray reaches it first (its centre when none does).</summary>
		static List<KeyValuePair<DrawItem, Vector2>> Objects()
		{
			var objects = new List<KeyValuePair<DrawItem, Vector2>>();
			Camera camera = Camera.main;
			if (camera == null) return objects;
			Rect screen = new Rect(0, 0, Screen.width, Screen.height);
			foreach (Collider c in UnityEngine.Object.FindObjectsOfType<Collider>().Where(c => c.enabled))
			{
				Vector3 min = camera.WorldToScreenPoint(c.bounds.min), max = camera.WorldToScreenPoint(c.bounds.max);
				Rect rect = new Rect(min.x, Screen.height - max.y, max.x - min.x, max.y - min.y);
				if (!rect.Overlaps(screen)) continue;
				Vector2 point = Enumerable.Range(0, 100).Select(i => new Vector2(rect.x + rect.width * (i % 10 + 0.5f) / 10f, rect.y + rect.height * (i / 10 + 0.5f) / 10f))
					.Where(p => screen.Contains(p) && Physics.Raycast(camera.ScreenToWorldPoint(new Vector3(p.x, Screen.height - p.y, 0f)), camera.transform.rotation * Vector3.forward, out RaycastHit hit) && hit.collider == c)
					.OrderBy(p => (p - rect.center).magnitude).DefaultIfEmpty(rect.center).First();
				objects.Add(new KeyValuePair<DrawItem, Vector2>(new DrawItem { Kind = "object", Rect = rect, Text = c.name }, point));
			}
			return objects;
		}

		static void RunInput()
		{
			while (Engine.InputPending) Engine.Frame();
		}

		/// <summary>Adds a component on a new object of the current scene with its public fields set as the inspector would.</summary>
		void Add(string typeName, string[] assignments)
		{
			Type type = typeof(Level).Assembly.GetTypes().FirstOrDefault(t => t.Name == typeName && typeof(Component).IsAssignableFrom(t));
			if (type == null) { mWrite("no component type " + typeName); return; }
			Engine.BuildAndActivate(() =>
			{
				Component component = new GameObject(typeName).AddComponent(type);
				foreach (string assignment in assignments)
				{
					int eq = assignment.IndexOf('=');
					FieldInfo field = type.GetField(assignment.Substring(0, eq), BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
					if (field == null) { mWrite("no field " + assignment.Substring(0, eq)); continue; }
					field.SetValue(component, Value(field.FieldType, assignment.Substring(eq + 1)));
				}
			});
			Engine.Frame();
		}

		static object Value(Type type, string text)
		{
			if (type.IsArray)
			{
				string[] parts = text.Split(',');
				Array array = Array.CreateInstance(type.GetElementType(), parts.Length);
				for (int i = 0; i < parts.Length; i++) array.SetValue(Value(type.GetElementType(), parts[i]), i);
				return array;
			}
			if (type == typeof(TextAsset)) return new TextAsset(File.ReadAllBytes(text.TrimStart('@'))) { name = Path.GetFileNameWithoutExtension(text) };
			if (type == typeof(string)) return text.StartsWith("@") ? File.ReadAllText(text.Substring(1)) : text;
			if (type.IsEnum) return Enum.Parse(type, text, true);
			return Convert.ChangeType(text, type, CultureInfo.InvariantCulture);
		}
	}
}
