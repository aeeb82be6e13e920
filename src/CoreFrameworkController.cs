/*
 * Startup runs in a fixed chain. Awake registers plugins and checks for expansion files only when
 * an ApkExpansion module is configured and the build is not a debug build.
 * OnExpansionFileAvailable, or skipping that check, leads to the more-games screen.
 * OnPlayButtonClicked, or a missing MoreGames module, then waits for a level and loads "Entry".
 */
using UnityEngine;
using System.Collections;

using miberen;
using galrerel;

public class CoreFrameworkController : MonoBehaviour, ExpansionFileManager.Delegate, MoreGamesManager.Delegate
{
	private void Awake()
	{
		PluginRegistry.Startup();

		ExpansionFileManager.Instance.AddDelegate(this);
		ExpansionFileManager.Instance.Init();

		if(!string.IsNullOrEmpty(ExpansionFileManager.Instance.GetModuleType("ApkExpansion")) && !Debug.isDebugBuild)
		{
			ExpansionFileManager.Instance.CheckForExpansionFiles("ApkExpansion");
		}
		else
		{
			ShowMoregames();
		}
	}

	private void ShowMoregames()
	{
		MoreGamesManager.Instance.AddDelegate(this);
		MoreGamesManager.Instance.Init();

		if(!string.IsNullOrEmpty(MoreGamesManager.Instance.GetModuleType("MoreGames")))
		{
			MoreGamesManager.Instance.DisplayMoreGames("MoreGames");
		}
		else
		{
			OnPlayButtonClicked("MoreGames");
		}
	}

	public void OnPlayButtonClicked(string moduleIdentifier)
	{
		StartCoroutine(CoroutineLoadLevel());
	}
	
	public void OnExpansionFileAvailable(string moduleIdentifier)
	{
		ShowMoregames();
	}

	protected IEnumerator CoroutineLoadLevel()
	{
		//Show once the level is loaded.
		while (true) {
			if (Level.CurrentLevel != null)
				break;
			yield return new WaitForSeconds(0.5f);
		}		
		LoadStartLevel();
	}

	private void LoadStartLevel()
	{
		bool showingAd = AdManager.Instance != null ? AdManager.Instance.ShowAd() : false;
		Level.CurrentLevel.LevelLoader.LoadLevel("Entry", showingAd);
	}
}
