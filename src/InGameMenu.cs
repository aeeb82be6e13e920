/*
 * Pauses the game while the in-game menu is open by setting Time.timeScale to 0, and restores it
 * to 1 on close. Start loads the current level's data into the shared renderer and then closes the
 * menu. Entry and exit are announced through static events that are raised from Unity's enable
 * callbacks.
 */
using UnityEngine;

public class InGameMenu : Menu
{
	public delegate void GameMenuAction();

	public GameObject MenuObject;

	/// <summary>
	/// Static, so ShowLevelData works without an instance, but only after Start has assigned it.
	/// </summary>
	protected static LevelDataGUIRenderer LevelDataRenderer;

	public static event GameMenuAction OnGameMenuEnter;

	public static event GameMenuAction OnGameMenuExit;

	private void Start()
	{
		LevelDataRenderer = base.gameObject.GetComponentInChildren<LevelDataGUIRenderer>();
		LevelDataRenderer.Initialize();
		LevelDataRenderer.IsInGameMenu = true;
		LevelDataRenderer.LoadLevelData(GameInfo.Instance.GetGameOnlyLevelIndex());
		Disable();
	}

	internal static void ShowLevelData(bool show)
	{
		LevelDataRenderer.enabled = show;
	}

	internal void Toggle()
	{
		// Acts only when the menu object is showing or the component is off, and never while the
		// level's exit confirmation is up.
		if (MenuObject.activeSelf || !base.enabled)
		{
			if (!Level.CurrentLevel.IsExitConfirmationShown)
			{
				if (base.enabled)
				{
					Disable();
				}
				else
				{
					Enable();
				}
			}
		}
	}

	internal void Enable()
	{
		// Time.deltaTime-driven logic, such as the HUD animations, stops until Disable restores
		// the scale.
		Time.timeScale = 0f;
		base.enabled = true;
		LevelDataRenderer.enabled = true;
		Control.SetObjectActive(MenuObject, true);
	}

	internal void Disable()
	{
		Time.timeScale = 1f;
		// Disabling an enabled menu raises the exit event through OnDisable already.
		bool wasDisabled = !base.enabled;
		base.enabled = false;
		LevelDataRenderer.enabled = false;
		Control.SetObjectActive(MenuObject, false);
		if (wasDisabled && InGameMenu.OnGameMenuExit != null)
		{
			InGameMenu.OnGameMenuExit();
		}
	}

	private void OnEnable()
	{
		if (InGameMenu.OnGameMenuEnter != null)
		{
			InGameMenu.OnGameMenuEnter();
		}
	}

	private void OnDisable()
	{
		if (InGameMenu.OnGameMenuExit != null)
		{
			InGameMenu.OnGameMenuExit();
		}
	}
}
