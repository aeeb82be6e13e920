// Stand-in for the ad service: no ad network. It initialises at once, is ready once initialised,
// and an ad shown runs for one second of frames, then reports Finished (never within the Show call).
using System;

namespace UnityEngine.Advertisements
{
	public enum ShowResult { Failed, Skipped, Finished }

	public class ShowOptions
	{
		public Action<ShowResult> resultCallback;
	}

	public static class Advertisement
	{
		const int AdFrames = 30;
		static int sFramesLeft;
		static ShowOptions sShowing;

		public static bool isInitialized { get; private set; }
		public static bool isShowing => sShowing != null;
		/// <summary>How many ads were shown since the world started.</summary>
		public static int ShownCount { get; private set; }

		internal static void Reset() { isInitialized = false; sShowing = null; ShownCount = 0; }

		public static void Initialize(string gameId, bool testMode)
		{
			isInitialized = true;
			Engine.Emit("[ads] initialized " + gameId + (testMode ? " (test mode)" : ""));
		}

		public static bool IsReady(string placementId) => isInitialized && sShowing == null;

		public static void Show(string placementId, ShowOptions options)
		{
			if (!IsReady(placementId)) { options?.resultCallback?.Invoke(ShowResult.Failed); return; }
			sShowing = options ?? new ShowOptions();
			sFramesLeft = AdFrames;
			ShownCount++;
			Engine.Emit("[ads] showing ad '" + placementId + "'");
		}

		internal static void Tick()
		{
			if (sShowing == null || --sFramesLeft > 0) return;
			ShowOptions finished = sShowing;
			sShowing = null;
			Engine.Emit("[ads] ad finished");
			finished.resultCallback?.Invoke(ShowResult.Finished);
		}
	}
}
