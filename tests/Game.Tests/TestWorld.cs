using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Example;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Game.Tests
{
	/// <summary>A fresh stand-in world with its own PlayerPrefs file, for one test; Play drives it through the example.</summary>
	public class TestWorld : IDisposable
	{
		protected readonly string PrefsFile = Path.Combine(Path.GetTempPath(), "game-tests-" + Guid.NewGuid().ToString("N") + ".prefs");
		protected readonly List<string> Output = new List<string>();
		protected readonly Host Host;

		public TestWorld()
		{
			Engine.Reset(PrefsFile);
			Host = new Host(Output.Add);
		}

		/// <summary>Starts the example at a scene and runs its commands.</summary>
		protected void Play(string firstScene, params string[] commands)
		{
			Host.Start(PrefsFile, firstScene);
			foreach (string command in commands) Host.Execute(command);
		}

		protected int IndexOf(string line) => Output.FindIndex(l => l.Contains(line));

		protected void Do(params string[] commands) { foreach (string command in commands) Host.Execute(command); }

		protected static bool Drawn(string text) => Engine.LastFrame.Any(d => d.Text == text);

		protected static T Named<T>(string name) where T : Component => GameObject.Find(name).GetComponent<T>();

		/// <summary>A tap on a level object (its middle, a little above its foot) where the camera shows it now.</summary>
		protected static string Tap(string name) => TapAt(GameObject.Find(name).transform.position.x, GameObject.Find(name).transform.position.y + 0.75f);

		/// <summary>A tap on the level at world x, y (the floor by default) where the camera shows it now.</summary>
		protected static string TapAt(float x, float y = -0.5f)
		{
			Vector3 p = Camera.main.WorldToScreenPoint(new Vector3(x, y, 0f));
			return FormattableString.Invariant($"tap {p.x} {Screen.height - p.y}");
		}

		/// <summary>Runs the game until the condition holds (at most the given seconds), with no exception logged meanwhile.</summary>
		protected void Until(Func<bool> condition, float seconds = 40f)
		{
			for (float t = 0; t < seconds && !condition(); t += 0.1f) Host.Execute("wait 0.1");
			Assert.True(condition());
			Assert.DoesNotContain(Output, l => l.StartsWith("[exception]"));
		}

		public void Dispose()
		{
			if (File.Exists(PrefsFile)) File.Delete(PrefsFile);
		}
	}
}
