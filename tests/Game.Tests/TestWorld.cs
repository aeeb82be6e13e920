using System;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Game.Tests
{
	/// <summary>A fresh stand-in world with its own PlayerPrefs file, for one test.</summary>
	public class TestWorld : IDisposable
	{
		protected readonly string PrefsFile = Path.Combine(Path.GetTempPath(), "game-tests-" + Guid.NewGuid().ToString("N") + ".prefs");

		public TestWorld()
		{
			Engine.Reset(PrefsFile);
		}

		public void Dispose()
		{
			if (File.Exists(PrefsFile)) File.Delete(PrefsFile);
		}
	}
}
