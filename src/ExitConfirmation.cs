/*
 * Shows a modal yes/no or OK-only dialog with an animated director face and reports the choice to
 * a callback. A Show method stores the message, the callback and the mode, enables the component
 * and sets Time.timeScale to 0. Update then waits for a click on a button rect or for Escape,
 * calls the callback with true for yes and false otherwise, and HideExitConfirmation restores
 * time, the cursor and Woody's input. The quit variant uses QuitGame as its callback, which quits
 * the application on yes.
 */
using System;
using UnityEngine;

public class ExitConfirmation : MonoBehaviour
{

	public Rect ExitConfirmRect;
	
	public Texture ExitConfirm;
	
	public Texture ExitConfirmOkOnly;
	
	public Rect ExitConfirmMessageRect;
	
	public GUIStyle ExitStyle;
	
	public Rect ExitNoButtonRect;
	
	public Texture ExitNoButtonHover;
	
	public Texture ExitNoButton;
	
	public Rect ExitYesButtonRect;
	
	public Texture ExitYesHover;
	
	public Texture ExitYes;
	
	protected DirectorAnimation DirectorAnimation;

	internal float CloseTime;

	protected string ExitConfirmMessage;
	
	internal bool ShouldShowExitConfirmation;

	private Func<bool, bool> ConfirmationDismissed;
	
	private Vector3 MousePosition;

	private bool OkButtonOnly;

	private bool DrawQuit;
	private GUIStyle AlternateStyle;
	private Rect AlternateConfirmMessageRect;

	public LevelDataGUIRenderer AdjustTextSize;
	public ControlWindow AdjustTextSizeWindow;
	
	void Start()
	{
		if ( AdjustTextSize != null )
		{
			// The message font is three points smaller than the size the level or window renderer
			// computes; if neither is set, the inspector size stays.
			ExitStyle.fontSize = (int) AdjustTextSize.CalculateFontSize( 0 ) - 3;
		} else if ( AdjustTextSizeWindow != null ) {
			ExitStyle.fontSize = (int) AdjustTextSizeWindow.CalculateFontSize() - 3;
		}
		// Stays disabled, so Update and OnGUI do nothing until a Show method enables it.
		enabled = false;
		
		DirectorAnimation = gameObject.GetComponentInChildren<DirectorAnimation>();
		
		Helpers.AdjustRectangle(ref ExitConfirmRect);
		Helpers.AdjustRectangle(ref ExitConfirmMessageRect);
		Helpers.AdjustRectangle(ref ExitNoButtonRect);
		Helpers.AdjustRectangle(ref ExitYesButtonRect);
	}

	void Update()
	{
		if ( GameInfo.Instance != null )
		{
			// Inside a level, the HUD's cursor position is used, so hits match where the HUD
			// draws; otherwise the raw mouse position is used.
			MousePosition = GameInfo.Instance.Woody.HUD.MousePosition;
		} else {
			MousePosition = Input.mousePosition;
		}

		if ( InputManager.GetMouseButtonUp(0) )
		{
			InputManager.ClearInput();
			
			if ( Helpers.PointInRect(MousePosition, ExitNoButtonRect) )
			{
				if ( ConfirmationDismissed != null )
				{
					ConfirmationDismissed(false);
				}

				if ( AdjustTextSizeWindow != null )
				{
					AdjustTextSizeWindow.EscapeAux = false;
				}

				HideExitConfirmation();
			}
			else if ( Helpers.PointInRect(MousePosition, ExitYesButtonRect) && ! OkButtonOnly )
			{
				if ( ConfirmationDismissed != null )
				{
					ConfirmationDismissed(true);
				}

				// The quit dialog stays open after yes, because QuitGame calls Application.Quit.
				if ( ! DrawQuit )
				{
					if ( AdjustTextSizeWindow != null )
					{
						AdjustTextSizeWindow.EscapeAux = false;
					}
					
					HideExitConfirmation();
				}
			}
		}

		if ( Input.GetKeyUp(KeyCode.Escape) )
		{
			if ( ConfirmationDismissed != null )
			{
				ConfirmationDismissed(false);
			}

			if ( AdjustTextSizeWindow != null )
			{
				// Escape leaves EscapeAux true, whereas both buttons leave it false.
				AdjustTextSizeWindow.EscapeAux = true;
			}
			
			HideExitConfirmation();
		}
	}

	private void OnGUI()
	{
		Helpers.SetGUIDepth(GUIDepth.ConfirmMessage);

		if ( ShouldShowExitConfirmation )
		{
			DrawExitConfirmation();
		}
	}

	private bool QuitGame( bool shouldQuit )
	{
		if ( shouldQuit )
		{
			Application.Quit();
		}
		
		return false;
	}

	private void DrawExitConfirmation()
	{
		if ( ! OkButtonOnly )
		{
			Graphics.DrawTexture(ExitConfirmRect, ExitConfirm);
		}
		else
		{
			Graphics.DrawTexture(ExitConfirmRect, ExitConfirmOkOnly);

		}

		DirectorAnimation.StartDirectorAnimation = true;
		DirectorAnimation.DrawFacesExit();

		if ( AlternateStyle == null )
		{
			Helpers.DrawLabel(ExitConfirmMessageRect, ExitConfirmMessage, ExitStyle);
		}
		else 
		{
			Helpers.DrawLabel(AlternateConfirmMessageRect, ExitConfirmMessage, AlternateStyle);
		}

		if ( ! OkButtonOnly )
		{
			if ( Helpers.PointInRect(MousePosition, ExitNoButtonRect) )
			{
				Graphics.DrawTexture(ExitNoButtonRect, ExitNoButtonHover);
			}
			else
			{
				Graphics.DrawTexture(ExitNoButtonRect, ExitNoButton);
			}

			if ( Helpers.PointInRect(MousePosition, ExitYesButtonRect) )
			{
				Graphics.DrawTexture(ExitYesButtonRect, ExitYesHover);
			}
			else
			{
				Graphics.DrawTexture(ExitYesButtonRect, ExitYes);
			}
		}
		else
		{
			// OK-only mode draws the Yes textures in the No rect.
			if ( Helpers.PointInRect(MousePosition, ExitNoButtonRect) )
			{
				Graphics.DrawTexture(ExitNoButtonRect, ExitYesHover);
			}
			else
			{
				Graphics.DrawTexture(ExitNoButtonRect, ExitYes);
			}
		}
	}

	internal void ShowQuitGameConfirmation(string exitConfirmMessage)
	{
		DrawQuit = true;

		OkButtonOnly = false;
		enabled = true;
		ExitConfirmMessage = exitConfirmMessage;
		
		ShouldShowExitConfirmation = true;
		
		ConfirmationDismissed = QuitGame;
		
		Time.timeScale = 0;

		DirectorAnimation.Restart();

		AlternateStyle = null;
	}
	
	internal void ShowExitConfirmation(string exitConfirmMessage, System.Func<bool,bool> confirmationDismissed, bool okButtonOnly = false)
	{
		OkButtonOnly = okButtonOnly;
		enabled = true;
		ExitConfirmMessage = exitConfirmMessage;
		
		ShouldShowExitConfirmation = true;

		ConfirmationDismissed = confirmationDismissed;

		Time.timeScale = 0;

		DirectorAnimation.Restart();

		AlternateStyle = null;
	}

	internal void ShowStyledExitConfirmation(GUIStyle style, Rect rect, string exitConfirmMessage, System.Func<bool,bool> confirmationDismissed, bool okButtonOnly = false)
	{
		// ShowExitConfirmation resets AlternateStyle to null, so the style and rect must be
		// assigned after it.
		ShowExitConfirmation(exitConfirmMessage, confirmationDismissed, okButtonOnly);

		AlternateStyle = style;
		AlternateConfirmMessageRect = rect;
	}
	
	internal void HideExitConfirmation()
	{
		DrawQuit = false;
		enabled = false;
		ShouldShowExitConfirmation = false;

		// If a menu is still open, time stays paused instead of resuming.
		if ( GameInfo.Instance != null && GameInfo.Instance.Woody.HasAnyMenuOpen() )
		{
			Time.timeScale = 0;
		}
		else
		{
			Time.timeScale = 1;
		}

		CloseTime = Time.time;

		Cursor.lockState = CursorLockMode.None;
		if ( GameInfo.Instance != null )
		{
			GameInfo.Instance.Woody.UnFreeze();
			GameInfo.Instance.Woody.InputLocked = false;
		}
	}

	/// <summary>
	/// Dismisses as if No were chosen, so the callback still receives false.
	/// </summary>
	internal void HideConfirm()
	{
		if ( ConfirmationDismissed != null )
		{
			ConfirmationDismissed(false);
		}

		HideExitConfirmation();
	}
}
