using System;
using System.Collections.Generic;
using System.IO;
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

		public void Dispose()
		{
			if (File.Exists(PrefsFile)) File.Delete(PrefsFile);
		}
	}
}
