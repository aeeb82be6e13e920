/*
 * Draws an immediate-mode main menu that switches between the main, level-select and
 * quit-confirmation screens using two flags. Picking a level starts an asynchronous scene load.
 * While that load runs, OnGUI draws only a loading screen with a progress bar and handles no
 * buttons, until the operation reports done.
 */
using UnityEngine;

public class MainMenu : Menu
{
	private bool ShowSelectLevels;

	private bool ShowConfirmQuit;

	public int LevelsCount;

	private AsyncOperation LoadOperation;

	public Texture LoadingTexture;

	public string LoadingText;

	public Rect LoadingRect;

	public Texture ProgressBarEmpty;

	public Texture ProgressBarFull;

	private int LevelHeight = 25;

	private int LevelWidth = 150;

	private int MenuHeight = 180;

	private void Start()
	{
		Cursor.visible = true;
	}

	private void OnGUI()
	{
		Helpers.SetGUIDepth(GUIDepth.HUD);
		// Only Repaint events draw here. Every other event returns at the next check while a load
		// is running, so the menu buttons stay inactive.
		if (Event.current.type == EventType.Repaint && LoadOperation != null)
		{
			if (LoadOperation.isDone)
			{
				LoadOperation = null;
			}
			else
			{
				GUI.DrawTexture(new Rect(0f, 0f, Screen.width, Screen.height), LoadingTexture);
				GUI.DrawTexture(new Rect(LoadingRect.x, LoadingRect.y, LoadingRect.width, LoadingRect.height), ProgressBarEmpty);
				// The group clips the full bar to the loaded fraction. With a 400-pixel bar and
				// progress 0.5, 200 pixels of ProgressBarFull show.
				GUI.BeginGroup(new Rect(LoadingRect.x, LoadingRect.y, LoadingRect.width * Mathf.Clamp01(LoadOperation.progress), LoadingRect.height));
				GUI.DrawTexture(new Rect(0f, 0f, LoadingRect.width, LoadingRect.height), ProgressBarFull);
				GUI.EndGroup();
				return;
			}
		}
		if (LoadOperation != null)
		{
			return;
		}
		if (ShowConfirmQuit)
		{
			DrawYesNo();
		}
		else if (ShowSelectLevels)
		{
			DrawSelectLevels();
		}
		else
		{
			DrawMainMenu();
		}
	}

	private void DrawMainMenu()
	{
		GUI.Box(new Rect(10f, 10f, LevelWidth * 1.5f, MenuHeight), "Main M3nu");
		if (GUI.Button(new Rect(15f, 40f, LevelWidth * 1.25f, LevelHeight), "S3lect Level"))
		{
			ShowSelectLevels = true;
		}
		if (GUI.Button(new Rect(20f, 70f, LevelWidth, LevelHeight), "Qu1t"))
		{
			ShowConfirmQuit = true;
		}
	}

	private void DrawYesNo()
	{
		GUI.Box(new Rect(10f, 10f, LevelWidth * 1.5f, MenuHeight), "Really qu1t?");
		if (GUI.Button(new Rect(20f, 40f, LevelWidth, LevelHeight), "Y3s"))
		{
			Application.Quit();
		}
		if (GUI.Button(new Rect(20f, 70f, LevelWidth, LevelHeight), "N0"))
		{
			ShowConfirmQuit = false;
		}
	}

	private void DrawSelectLevels()
	{
		// The box grows with the level count: 3 levels at height 25 gives 25×5×1.25 = 156.
		int boxHeight = (int)(LevelHeight * (LevelsCount + 2) * 1.25f);
		GUI.Box(new Rect(10f, 10f, LevelWidth * 1.25f, boxHeight), "L0ader Menu");
		for (int i = 0; i < LevelsCount; i++)
		{
			if (GUI.Button(new Rect(20f, 40 + LevelHeight * i * 1.05f, LevelWidth, LevelHeight), "L3v3l " + (i + 1)))
			{
				// Level button i loads scene i+1, so scene index 0 is never offered.
				LoadOperation = Application.LoadLevelAsync(i + 1);
			}
		}
		// The Back button is placed at 90% of the box height, for example 140 for a 156-pixel box.
		if (GUI.Button(new Rect(20f, boxHeight * 0.9f, LevelWidth, LevelHeight), "B4ck"))
		{
			ShowSelectLevels = false;
		}
	}
}
