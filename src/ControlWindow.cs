/*
 * Window control that hides itself and shows a main menu object on Escape or, optionally, on a
 * mouse release. Without a main menu, a first window toggles a quit confirmation on Escape on
 * platforms other than iPhone. While dexterity mode is on, enabling the window frees and shows the
 * cursor and disabling it relocks and hides it. It draws only its first texture and no text.
 */
using UnityEngine;

/// <summary>
/// Class for controling the login window and the leaderboard window
/// </summary>
public class ControlWindow : Control
{
    
    
    public GameObject MainMenu;
    public bool CloseWithAnyKey;
    public bool FirstWindow;
    public string ConfirmString;
    public bool ShowLevelData;
    public bool EscapeAux;
    
    /// <summary>
    /// Adjusts the aspect ratios of the controls
    /// </summary>
    protected override void Start()
    {         
        base.Start();  

        // Localized once here, and the result replaces the key, so the key is no longer held after
        // Start.
        ConfirmString = LocalizationManager.GetString(ConfirmString);
    }

    void OnEnable()
    {
        // With dexterity mode on, the cursor is freed each time the window opens and relocked in
        // OnDisable.
        if((GameInfo.Instance != null) && GameInfo.Instance.IsDexterityOn)
        {
            Cursor.lockState = CursorLockMode.None;
            GameInfo.Instance.Woody.MouseCursor.enabled = true;
        }
    }
    
    void OnDisable()
    {
        if((GameInfo.Instance != null) && GameInfo.Instance.IsDexterityOn)
        {
            Cursor.lockState = CursorLockMode.Locked;
            GameInfo.Instance.Woody.MouseCursor.enabled = false;
        }
    }

    /// <summary>
    /// Closes the window on ESC or Left click
    /// </summary>
    protected override void LateUpdate()
    {
        base.LateUpdate();
        
        if (MainMenu != null)
        {
            if ((Input.GetKeyUp(KeyCode.Escape)) || (CloseWithAnyKey && InputManager.GetMouseButtonUp(0)))
                ForceClose();
        } 
        else if (FirstWindow && (Application.platform != RuntimePlatform.IPhonePlayer))
        {
            
            // EscapeAux records whether the confirmation is showing, so each Escape release
            // alternates between hiding and showing it.
            if ((Input.GetKeyUp(KeyCode.Escape) && (EscapeAux))){
                Level.CurrentLevel.ExitMessage.HideConfirm();
                EscapeAux = false;

            } else if ((Input.GetKeyUp(KeyCode.Escape) && (!EscapeAux))){
                Level.CurrentLevel.ExitMessage.ShowQuitGameConfirmation(ConfirmString);
                EscapeAux = true;

            }
          
        } 
    }

    protected override void DrawText()
    {
    }

    protected override void CheckTextureIndex()
    {
    }
    
    protected override void DrawTexture()
    {
        // Only the first texture is drawn, whatever the hover or press state, because
        // CheckTextureIndex is left empty.
        if (Textures.Length > 0)
        {
            if (UseMobileTextures)
                GUI.DrawTexture(ScreenMobileRect, MobileTextures[0]);
            else
                GUI.DrawTexture(ScreenRect, Textures[0]);
        }
    }

    internal void ForceClose()
    {
        if (ShowLevelData)
            InGameMenu.ShowLevelData(true);

        SetObjectActive(this.gameObject, false);
        SetObjectActive(MainMenu, true);
        // Cleared so the tooltip no longer points at this closed window.
        TooltipControl = null;   
    }
}
