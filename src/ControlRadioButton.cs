using UnityEngine;
using NFH.IAP;

/// <summary>
/// Radio button that serves for selecting a level in the level navigation
/// </summary>
public class ControlRadioButton : Control
{
    private const int numberOfLevelsNFH1 = 18;
    
    /// <summary>
    /// The index of the level in the LevelPanel where resides
    /// </summary>
    public int LevelIndex = -1;

    /// <summary>
    /// The group of radio buttons there belongs
    /// </summary>
    public ControlRadioButtonGroup Group;

    /// <summary>
    /// The path for the textures of the button
    /// </summary>
	public string BaseTexturePath;

    /// <summary>
    /// The base name for all the button screen textures
    /// </summary>
    public string BaseTextureName;

    /// <summary>
    /// The texture suffix for non-level-complete button representation
    /// </summary>
    public string NormalSuffix;

    /// <summary>
    /// The texture suffix for level complete button representation
    /// </summary>
    public string PassedSuffix;
    
    /// <summary>
    /// The texture suffix for level perfect button representation
    /// </summary>
    public string PerfectSuffix;

    /// <summary>
    /// The texture suffix for hover button representation
    /// </summary>
    public string HoverSuffix;

    /// <summary>
    /// The texture suffix for pressed button status
    /// </summary>
    public string PressedSuffix;

    /// <summary>
    /// The texture suffix for connecting graphics
    /// </summary>
    public string PathSuffix;
    
    public ControlButton StartButton;
    public string LevelToStart;

    public LevelDataGUIRenderer LevelDataRenderer;

    internal string UnlockID;
    internal bool LevelLocked = false;

    private bool IsLevelPassed;
    private bool IsLevelPerfect;

    private Texture LockedLevelTexture;
    public bool OnVacationSeason;
    public bool DontShowPercentagesNFH2;

    private float lastClickTime = 0;
    private float catchTime = 0.25f;

    public bool IsLevelSelection = false;
    /// <summary>
    /// Frame after the object has been enabled
    /// </summary>
    void OnEnable()
    {
        AdjustTextRect();
        LoadTextures();
        NHF1_ShowLevelPercentages();
    }

    protected override void Start()
    {
        TextStyle.fontSize = (int)CalculateFontSize() - 4;
        base.Start();
    }

    protected override void LateUpdate()
    {
        base.LateUpdate();
        NHF1_ShowLevelPercentages();
    }

    /// <summary>
    /// Draws the texture if hoveing the mouse or if is selected
    /// </summary>
    protected override void DrawTexture()
    {
        base.DrawTexture();

        if (LockedLevelTexture != null && LevelLocked && IsLevelSelection)
            GUI.DrawTexture(ScreenRect, LockedLevelTexture);
            
    }

    /// <summary>
    /// Loads the localized string data
    /// </summary>
    protected override void LoadLocalizationData()
    {
         TextString = Level.GetRatingAchieved(LevelIndex).ToString() + "%";
    }

    /// <summary>
    /// Adjusts the font size to be able to control text in all resolutions
    /// </summary>
    private void AdjustTextRect()
    {
        TextRect = ScreenRect;

        // The percentage text sits near the lower left of the button: for a 100x100 rect it starts
        // 9.5 right and 72 down.
        TextRect.x += ScreenRect.width * 0.095f;
        TextRect.y += ScreenRect.height * 0.72f;
    }
    
    /// <summary>
    /// Loads the screen textures for the different states of the controls
    /// </summary>
    internal void LoadTextures()
    {
        Level.IsLevelPassed(LevelIndex, ref IsLevelPassed, ref IsLevelPerfect);

        LoadLocalizationData();
        
        Texture LockTexture = null;
        if (OnVacationSeason == false){
            LockTexture = Resources.Load("Textures/Lock/nfh_locked_level") as Texture;
        } else {
            LockTexture = Resources.Load("Textures/Lock/nfh2_locked_level") as Texture;
        }

        LockedLevelTexture = LockTexture;

        string normalPath, hoverPath, pressedPath, auxSuffix = null;

        // Perfect takes precedence over passed, which takes precedence over normal, when building
        // the texture name.
        if (IsLevelPerfect)
            auxSuffix = PerfectSuffix;
        else if (IsLevelPassed)
            auxSuffix = PassedSuffix;
        else
            auxSuffix = NormalSuffix;

        // Paths are base path + base name + state suffix, with hover or pressed appended after the
        // state suffix.
        normalPath = BaseTexturePath + BaseTextureName + auxSuffix;
		hoverPath = BaseTexturePath + BaseTextureName + auxSuffix + HoverSuffix;
		pressedPath = BaseTexturePath + BaseTextureName + auxSuffix + PressedSuffix;

		Textures[0] = Resources.Load(normalPath) as Texture;
		Textures[1] = Resources.Load(hoverPath) as Texture;
        Textures[2] = Resources.Load(pressedPath) as Texture;


        PathTexture = Resources.Load("Textures/NFH2/MainMenu/Connectors/"+PathSuffix) as Texture;
    }

    /// <summary>
    /// Checks if the texture index needs to be changed depending on the state of the button
    /// </summary>
    protected override void CheckTextureIndex()
    {
        // A selected button keeps the pressed texture; hover and normal only apply while it is not
        // selected.
        if(TextureIndex != 2)
        {
            if (IsMouseHovering())
            {
                TextureIndex = 1;
                // HoverRadioAux makes the hover sound play once per entry rather than every frame.
                if (HoverRadioAux == false && Level.AudioEnabled == true)
                {
                    Level.MusicPlayer.HoverSound.Play();
                    HoverRadioAux = true;

                }
            }
            else
            {
                HoverRadioAux = false;
                TextureIndex = 0;
            }
        }

        if (InputManager.GetMouseButtonDown(0) && IsMouseHovering() && Level.AudioEnabled == true)
        {
            Level.MusicPlayer.ClickSound.Play();
            
        }
    }

    private bool HoverRadioAux = false;

    /// <summary>
    /// Draws the percentage text unless it has to be hidden
    /// </summary>
    protected override void DrawText()
    {    
        if (!DontShowPercentagesNFH2)
            Helpers.DrawLabel(TextRect, TextString, TextStyle);
    }

    internal void ForceDoWork()
    {
        this.DoWork();
    }

    /// <summary>
    /// Actually decides what to do with this control
    /// </summary>
    protected override void DoWork()
    {
        base.DoWork();



        // Tapping a locked level starts a purchase instead of selecting it.
        if (IsLevelSelection && LevelLocked)
        {
            PreComputePurchase(this);
            return;
        }
        
        Select();
        
        // When the button belongs to a StartButton, pass the level we want to load there
        if(StartButton != null)
        {
            StartButton.LevelToStart = LevelToStart;
            
            // Autosave
            if (!OnVacationSeason) {
                // The second season stores its index relative to its own list by subtracting the
                // first season's 18 levels, e.g. index 20 is saved as 2.
                PlayerPrefs.SetInt(SettingKey.LastLoadedLevel.ToString(), LevelIndex);
            } else {
                PlayerPrefs.SetInt(SettingKey.LastLoadedLevel2.ToString(), LevelIndex - numberOfLevelsNFH1);
            }
        }
        
        if (Input.GetMouseButtonUp(0))
        {
            // Two releases within 0.25 seconds count as a double click and start the level
            // directly.
            if (Time.time - lastClickTime < catchTime && StartButton != null)
            {
                bool showLevelAd = AdManager.Instance.ShowAd();
                StartButton.StartLevel(showLevelAd);
            }
            lastClickTime = Time.time;
        } 
    }
    
    /// <summary>
    /// Loads the current level and updates status of the button group
    /// </summary>
    private void Select()
    {
        TextureIndex = 2;
        
        Group.RadioButtonPressed(this);
        
        if(LevelDataRenderer != null)
            LevelDataRenderer.LoadLevelData(LevelIndex);
    }

    /// <summary>
    /// Unselects the button (to be called when another button is hovered)
    /// </summary>
    internal void Unselect()
    {
        TextureIndex = 0;
    }

    public bool IsLevelLocked()
    {
        return LevelLocked;
    }
    
    internal void SetLocked(bool locked)
    {
        LevelLocked = locked;
    }
    
    
    
    private void NHF1_ShowLevelPercentages(){
        
        // Only the first season recalculates this flag; in the vacation season it keeps its
        // inspector value.
        if (OnVacationSeason == false)
        {
            if (LockedLevelTexture != null && LevelLocked && IsLevelSelection)
            {
                DontShowPercentagesNFH2 = true;
            }
            else
            {
                DontShowPercentagesNFH2 = false;
            }
        }

    }

     private void PreComputePurchase(ControlRadioButton Button)
     {
        // In test mode locked levels open no purchase.
        if (Purchaser.TestMode)
            return;

         LevelUnlocker levelUnlocker = Group.GetComponent<LevelUnlocker>();

         if (levelUnlocker != null)
         {
            foreach (LevelPackDetails levelPackDetails in levelUnlocker.LevelPackDetails)
            {
                var unlockables = levelPackDetails.Get_Unlockables();
                foreach (ControlRadioButton unlockable in unlockables)
                {
                    // The first pack that lists this button is bought and the search stops.
                    if (Button == unlockable)
                    {
                        Purchaser.BuyPurchasePacksById((levelPackDetails.Get_PackID()));
                        return;
                    }
                }
            }
         }
   }
        
}
