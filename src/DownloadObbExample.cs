/*
 * Loads the "Entry" level once expansion data is usable. With UseObb off it loads at once;
 * otherwise it asks the downloader for the main OBB when it is missing, then polls for a resource
 * before loading.
 */
using System.Collections;
using UnityEngine;

/// <summary>
/// Example on how to use the Google Play APK Expansion library.
/// </summary>
public class DownloadObbExample : MonoBehaviour
{
    public bool UseObb = true;
	/// <summary>
	/// Starts this instance.
	/// </summary>
	private void Start()
	{
        if (!UseObb)
        {
            LoadStartLevel();
            return;
        }
			

		var downloadPath = GooglePlayDownloader.GetExpansionFilePath();
		if( downloadPath == null )
		{
			Debug.Log( "External storage is not available!" );
			// No coroutine starts on this path, so the game stays on the current scene.
			return;
		}

		var obb = GooglePlayDownloader.GetMainOBBPath( downloadPath );
		if( obb == null )
			GooglePlayDownloader.FetchOBB();

		StartCoroutine( CoroutineLoadLevel() );
	}

	protected IEnumerator CoroutineLoadLevel()
	{
		while( true )
		{
			yield return new WaitForSeconds( 3 );
            // This check runs every three seconds, and the loop has no timeout.
            if (Resources.Load("Textures/Flags/english_normal") != null)
                break;
		}

		LoadStartLevel();
	}

	private void LoadStartLevel()
	{
        bool showAd = AdManager.Instance != null ? AdManager.Instance.ShowAd() : false;
		Level.CurrentLevel.LevelLoader.LoadLevel(  "Entry", showAd );
	}

}
