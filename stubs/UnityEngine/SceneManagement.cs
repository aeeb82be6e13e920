// Stand-in for scene loading: scenes are registered by the host (Engine.RegisterScene) with the
// code that builds their objects; an async load advances each frame to 0.9, then waits for
// allowSceneActivation.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public class AsyncOperation : YieldInstruction
	{
		internal string Scene;
		internal bool Finished;
		internal float Progress;
		public bool allowSceneActivation = true;
		public bool isDone => Finished;
		public float progress => Finished ? 1f : Progress;
	}
}

namespace UnityEngine.SceneManagement
{
	public enum LoadSceneMode { Single, Additive }

	public struct Scene
	{
		public string name { get; internal set; }
		public int buildIndex { get; internal set; }
	}

	public static class SceneManager
	{
		static Scene sActive = new Scene { name = "", buildIndex = -1 };
		static readonly List<AsyncOperation> sLoads = new List<AsyncOperation>();

		internal static void Reset() { sActive = new Scene { name = "", buildIndex = -1 }; sLoads.Clear(); }
		internal static void SetActive(string name, int index) { sActive = new Scene { name = name, buildIndex = index }; }

		public static Scene GetActiveScene() => sActive;

		/// <summary>Loads at the start of the next frame, as the engine does.</summary>
		public static void LoadScene(string sceneName) { sLoads.Add(new AsyncOperation { Scene = sceneName, Progress = 0.9f }); }
		public static void LoadScene(int sceneBuildIndex) { LoadScene(Engine.SceneName(sceneBuildIndex) ?? sceneBuildIndex.ToString()); }
		public static AsyncOperation LoadSceneAsync(string sceneName)
		{
			var op = new AsyncOperation { Scene = sceneName };
			sLoads.Add(op);
			Engine.Emit("[scene] loading " + sceneName);
			return op;
		}
		public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode) => LoadSceneAsync(sceneName);
		public static AsyncOperation LoadSceneAsync(int sceneBuildIndex) => LoadSceneAsync(Engine.SceneName(sceneBuildIndex) ?? sceneBuildIndex.ToString());

		/// <summary>One step of the first pending load: 0.1 a frame up to 0.9, then activation once allowed.</summary>
		internal static void ProcessLoads()
		{
			AsyncOperation op = sLoads.FirstOrDefault();
			if (op == null) return;
			if (op.Progress < 0.9f) { op.Progress = System.Math.Min(0.9f, op.Progress + 0.1f); return; }
			if (!op.allowSceneActivation) return;
			sLoads.Remove(op);
			Engine.LoadSceneNow(op.Scene);
			op.Finished = true;
		}
	}
}
