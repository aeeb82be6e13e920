using UnityEngine;
using System;
using NFH.IAP;
using NFH.AppLauncher;
using System.Runtime.InteropServices;

/// <summary>
/// Button that serves for navigation through the different windows
/// </summary>
public class ControlButton : Control
{
    // NFH
    public GameObject ObjectToEnable;
    public GameObject ObjectToDisable;
    
    public bool ChangeIfAppSplited = false;
    
    [Serializable]
    public struct SplitAppObjectDetails
    {
        public AppName appName;
        public GameObject objectToEnable;
        public GameObject objectToDisable;
    }
    public SplitAppObjectDetails[] ObjectsToHandle;
    
    // Confirmation
    /// <summary>
    /// Set to True if the button needs to show a confirmation dialog
    /// </summary>
    public bool RequireConfirmation = false;

    /// <summary>
    /// Rectangle of the screen where to display confirmation settings
    /// </summary>
    public Rect ConfirmRect = new Rect ();

    /// <summary>
    /// String to display in the confirmation settings
    /// </summary>
    public string ConfirmString;

    /// <summary>
    /// Set to True if the confirmation needs a styled confirmation dialog
    /// </summary>
    public bool StyledConfirm;

    /// <summary>
    /// GUIStyle to be used in the confirmation settings
    /// </summary>
    public GUIStyle ConfirmStyle;

    /// <summary>
    /// Rectangle of the screen where the confirmation texture will be displayed
    /// </summary>
    public Rect ConfirmTextureRect;

    /// <summary>
    /// Texture that will get diaplayed in the confirmation gui settings
    /// </summary>
    public Texture ConfirmTexture;


    /// <summary>
    /// Rectangle of the screen where the confirmation YES button will be displayed
    /// </summary>
    public Rect YesRect;

    /// <summary>
    /// Screen texture of the confirmation YES button
    /// </summary>
    public Texture YesTexture;

    /// <summary>
    /// Screen texture of the confirmation YES button when the mouse is hovering over the button
    /// </summary>
    public Texture YesTextureHover;

    /// <summary>
    /// GUIStyle to be used in the confirmation YES button
    /// </summary>
    public GUIStyle YesStyle;

    /// <summary>
    /// Rectangle of the screen where the confirmation NO button will be displayed
    /// </summary>
    public Rect NoRect;

    /// <summary>
    /// Screen texture of the confirmation NO button
    /// </summary>
    public Texture NoTexture;

    /// <summary>
    /// Screen texture of the confirmation NO button when the mouse is hovering over the button
    /// </summary>
    public Texture NoTextureHover;

    /// <summary>
    /// Level to load
    /// </summary>
    public string LevelToStart;

    /// <summary>
    /// Set to True if settings have to be saved
    /// </summary>
    public bool SaveSettings = false;

    /// <summary>
    /// Set to True if the In Game Menu is to be disbaled
    /// </summary>
    public bool DisableInGameMenu = false;

    /// <summary>
    /// Set to True if exiting to level selection is desired
    /// </summary>
    public bool ReturnToLevelSelection = false;

    /// <summary>
    /// Set to true if the app needs to be quitted
    /// </summary>
    public bool QuitApplication = false;

    /// <summary>
    /// Set to True to the button should reset the level data
    /// </summary>
    public bool ResetData = false;

    /// <summary>
    /// Radio Button Group that the button belongs to. Used to re-loadTextures
    /// when the level data is reset.
    /// </summary>
    public ControlRadioButtonGroup LevelButtonsGroup;

    /// <summary>
    /// Set to True if the level data has to be hidden
    /// </summary>
    public bool HideLevelData = false;

    /// <summary>
    /// Set to True if the level data has to be shown
    /// </summary>
    public bool ShowLevelData = false;

    /// <summary>
    /// Set to true if the confirmation window is being shown
    /// </summary>
    private bool ShowConfirmAction;

    internal bool ShouldUnlock = false;

    public bool HideOnIOS = false;
    public bool HideOnAndroid = false;

    private bool IsButtonSelected = false;
    public bool IsPlayLevelButton = false;

    /// <summary>
    /// Frame after the object has been enabled.
    /// </summary>
    protected override void Start()
    {
        base.Start();

        if ((HideOnAndroid && Application.platform == RuntimePlatform.Android) || (HideOnIOS && Application.platform == RuntimePlatform.IPhonePlayer))
            this.enabled = false;

        TextStyle.fontSize = (int)CalculateFontSize();
        HoverTextStyle.fontSize = (int)CalculateFontSize();
        ConfirmStyle.fontSize = (int)CalculateFontSize() - 3;

        if (RequireConfirmation)
        {
            Helpers.AdjustRectangle(ref ConfirmRect);
            Helpers.AdjustRectangle(ref ConfirmTextureRect);
            Helpers.AdjustRectangle(ref YesRect);
            Helpers.AdjustRectangle(ref NoRect);
        }
    }

    /// <summary>
    /// load the localicalized data
    /// </summary>
    protected override void LoadLocalizationData()
    {
        base.LoadLocalizationData();

        ConfirmString = LocalizationManager.GetString(ConfirmString);
    }

    /// <summary>
    /// Draws the GUI Buttons
    /// </summary>
    protected override void OnGUI()
    {
        base.OnGUI();
        if (ShowConfirmAction)
            DrawConfirmAction();
    }

    /// <summary>
    /// Callback for when the confirmation window is hidden
    /// </summary>
    private bool ConfirmationDismissed(bool accept)
    {
        // The shared flag is cleared before the deferred work runs, so any control opened by that
        // work is not blocked by a stale confirmation.
        Control.ConfirmOpened = this.ShowConfirmAction = false;
        if (accept)
            DoActualWork();

        return true;
    }

    /// <summary>
    /// Actually decides what to do with this control
    /// </summary>
    protected override void DoWork()
    {
        Control.TooltipControl = this;

        if (SettingControl)
            SaveValue();

        if (RequireConfirmation)
        {
            // The flag is raised before the dialog is requested; the dismissal callback clears it
            // on both accept and cancel.
            Control.ConfirmOpened = this.ShowConfirmAction = true;
            if (!StyledConfirm)
                Level.CurrentLevel.ExitMessage.ShowExitConfirmation(this.ConfirmString,this.ConfirmationDismissed, false);
            else
                Level.CurrentLevel.ExitMessage.ShowStyledExitConfirmation(this.ConfirmStyle, this.ConfirmRect, this.ConfirmString, this.ConfirmationDismissed, false);            
        }
        else
        {
            DoActualWork();
        }
    }

    private void DoActualWork()
    {
        // When a different app is targeted, launching it replaces every other action of this
        // button, including reset, save and level start.
        if(CanLaunchApplication)
        {
            AppName currentApp = BuildSettings.Instance.GetCurrentAppName();
            if(currentApp != AppToLaunch)
            {
                AppLauncher.Instance.LauchApplication(AppToLaunch);
                return;        
            }
        }

        // Level data is reset before the group reloads textures so the buttons pick up the cleared
        // completion state; LevelButtonsGroup must be assigned when ResetData is set.
        if (ResetData)
        {
            Level.ResetData();
            LevelButtonsGroup.LoadTextures();
        }

        if (SaveSettings)
        {
            PlayerPrefs.Save();
        }

        // The language button only records the choice here; it is applied later by a button with
        // SetLanguage, or reverted by one with UnsetLanguage.
        if (IsLaguage)
        {
            Control.SelectedLang = (int)LanguageType;
        }

        if (SetLanguage)
        {
            LocalizationManager.SetCurrentLanguage((Language)Control.SelectedLang, true, true);
        }
        else if (UnsetLanguage)
        {
            Control.SelectedLang = Level.GameLanguage;
        }
        
        ActivateObjects();
        
        // Only play-level buttons ask for an ad, and the result is forwarded so the loader knows
        // whether one is showing.
        bool showLevelAd = false; // Defaults to 'false'
        if (IsPlayLevelButton)
            showLevelAd = AdManager.Instance.ShowAd();
        
        StartLevel(showLevelAd);

        if (DisableInGameMenu)
            GameInfo.Instance.Woody.InGameMenu.Disable();

        // Quitting happens after the level load request, so both can be configured on one button.
        if (QuitApplication)
            Application.Quit();
                
        if (HideLevelData)
            InGameMenu.ShowLevelData(false);

        if (ShowLevelData)
            InGameMenu.ShowLevelData(true);
    }

    
    public void StartLevel(bool showAdd = false)
    {
        // An empty LevelToStart makes this a no-op, including the save and the level-selection
        // flag.
        if (!String.IsNullOrEmpty(LevelToStart))
        {
            // Preferences are flushed before the scene change so the last selected level survives
            // the load.
            PlayerPrefs.Save();
            if (ReturnToLevelSelection)
                Level.OpenLevelSelection = true;

            if (!ShouldUnlock)
            {
                // The "samesame" value reloads the currently loaded scene instead of naming one.
                if (LevelToStart == "samesame") {
                    Level.CurrentLevel.LevelLoader.LoadLevel(Application.loadedLevelName, showAdd);
                } else {
                    Level.CurrentLevel.LevelLoader.LoadLevel(LevelToStart, showAdd);
                }
            }
        }
    }
    
    /// <summary>
    /// Callback for when the quit confirmation window is hidden
    /// </summary>
    private bool ConfirmationDismessed(bool accept)
    {
        if (accept)
            Application.Quit();

        return true;
    }
    
    /// <summary>
    /// Draws the controls for confirming an action
    /// </summary>
    private void DrawConfirmAction()
    {
    }

    private void ActivateObjects()
    {
        // In a split standalone build, only the first entry matching the current app is applied
        // and the plain ObjectToEnable/ObjectToDisable pair is ignored.
        if (ChangeIfAppSplited && BuildSettings.Instance.IsStandaloneSplited())
        {
            AppName currentApp = BuildSettings.Instance.GetCurrentAppName();
            for (int i = 0; i < ObjectsToHandle.Length; i++)
            {
                if (ObjectsToHandle[i].appName == currentApp)
                {
                    Control.SetObjectActive(ObjectsToHandle[i].objectToEnable, true);
                    Control.SetObjectActive(ObjectsToHandle[i].objectToDisable, false);
                    break;
                }
            }
        }
        else
        {
            Control.SetObjectActive(ObjectToEnable, true);
            Control.SetObjectActive(ObjectToDisable, false);
        }
    }
    /// <summary>
    /// Checks the texture index either color is changing or the mouse is hovering
    /// </summary>
    protected override void CheckTextureIndex()
    {
        // Language buttons show the pressed texture while selected instead of following hover, so
        // the current choice stays visible.
        if (IsLaguage)
        {
            if (IsButtonSelected == true) {
                TextureIndex = 2;
            } else {
                TextureIndex = 0;
            }
        }          
        else
            base.CheckTextureIndex();
    }

    // This mehtod is used to visually set a toogle of a language button on or off
    public void SetButtonSelected(bool IsSelected){
        IsButtonSelected = IsSelected;
    }
}
