// Stand-in for the third-party APK expansion (OBB) downloader plug-in: the expansion files live in
// the app's data folder; the main OBB is there when a file named main.obb is present.
using System.IO;

public static class GooglePlayDownloader
{
	/// <summary>The folder of the expansion files.</summary>
	public static string GetExpansionFilePath() => UnityEngine.Application.persistentDataPath;

	/// <summary>The main OBB's path, or null when it is not downloaded.</summary>
	public static string GetMainOBBPath(string expansionFilePath)
	{
		string path = Path.Combine(expansionFilePath, "main.obb");
		return File.Exists(path) ? path : null;
	}

	/// <summary>Starts the download activity; without a device it only reports the call.</summary>
	public static void FetchOBB() { UnityEngine.Engine.Emit("[obb] fetching the expansion file"); }
}
