/*
 * Sets up a level scene and holds the game-wide static settings and saved progress. Awake
 * positions each Zone-tagged object from per-zone lists indexed by the number in its name, records
 * the start and entrance zones, and loads the language and sound values. Start then finds the
 * loader, exit, music and intro children, sizes the fences, seeds per-level PlayerPrefs data once,
 * reloads all settings, initializes the GameInfo clock, and starts the intro and level behaviours.
 * The static helpers store progress under key prefixes followed by the level index and let it only
 * improve unless forced. Update switches menus and toggles the trick camera, and OnGUI draws the
 * fences.
 */
using UnityEngine;
using System.Text;
using System.Collections.Generic;

public class Level : MonoBehaviour
{
    /// <summary>
    /// Parallel lists indexed by the zone number parsed from each zone's name. A zone named Zone05
    /// reads entry 5, so every list needs an entry for the highest zone number.
    /// </summary>
    public List<float> ZonesHeightDeltas, ZonesY;
    public List<Vector3> ZonesSizes;
    public List<float> ZonesPlayLeft, ZonesPlayRight;
    public List<string> ZonesNameString;

    #region Location

    /// <summary>
    /// Compared with zone GameObject names in Awake to find the start and entrance zones.
    /// </summary>
    public string StartZoneName = "Zone05";
    public string EntranceZoneName = "Zone01";

    public Vector3 StartLocationOffset;
    public Vector3 EntranceLocationOffset;

    /// <summary>
    /// Static, so every script shares them. Each Level that wakes with a matching zone overwrites
    /// them; otherwise they keep the values an earlier level set.
    /// </summary>
    internal static Vector3 StartLocation;
    internal static Zone StartZone;

    internal static Vector3 EntranceLocation;
    internal static Zone EntranceZone;

    #endregion

    #region UI

    public bool ReturnToMainOnEsc;

    public GameObject MainMenu;
    public GameObject LevelSelectionMenu;
    public GameObject LevelSelectionMenu2;

    /// <summary>
    /// The Levels Fence Texture
    /// </summary>
    public Texture[] FenceTextures;

    public bool IgnoreFenceSize;

    /// <summary>
    /// The Fence Area
    /// </summary>
    public Rect[] FenceRects;

    /// <summary>
    /// The Fence Position
    /// </summary>
    public Vector3[] FencePositions;

    public bool DisableFences;

    public GUIDepth FenceDepth = GUIDepth.LevelFence;

    internal float ScreenDefaultWidth = 1280f;
    internal float FenceDefaultWidth = 1868.8f;

    public ControlToggle OverallSound;

    #endregion

    #region Scores

    /// <summary>
    /// Per-level seed values copied into PlayerPrefs the first time InitializeLevelsData runs;
    /// Durations are in minutes and are stored as seconds. All three arrays are read at the same
    /// index, so TricksTotal and MinRatings need at least as many entries as Durations.
    /// </summary>
    public int[] Durations;
    public int[] TricksTotal;
    public int[] MinRatings;

    #endregion

    #region Settings
    
    private readonly SettingKey MusicEnabledKey = SettingKey.MusicEnabled;
    private readonly SettingKey MusicLevelKey = SettingKey.MusicLevel;
    private readonly int MaxMusicLevel = 1;

    private readonly SettingKey AudioEnabledKey;
    private readonly SettingKey AudioLevelKey = SettingKey.AudioLevel;
    private readonly int MaxAudioLevel = 1;

    private readonly SettingKey TimedGameKey = SettingKey.TimedGame;
    private readonly SettingKey TrickCameraKey = SettingKey.TrickCamera;
    private readonly SettingKey LanguageKey = SettingKey.Language;
    private readonly SettingKey SensibilityKey = SettingKey.Sensibility;

    #endregion

    #region Level Variables

    /// <summary>
    /// ResetData clears the saved progress of level indices 0 through LevelsCount - 1.
    /// </summary>
    internal static int LevelsCount = 32;

    #endregion

    #region Runtime

    public bool ForceTrickCamera;
    public bool IsTutorial;
    public bool TrickCameraOnMove;

    public bool SettingsDisabled;

    public LevelBehavior[] LevelBehaviors;

    internal static MusicPlayer MusicPlayer;

    /// <summary>
    /// Static settings loaded from PlayerPrefs by LoadSettingsAwake and LoadSettings and read by
    /// other scripts, for example GameInfo reading TimedGame.
    /// </summary>
    internal static bool MusicEnabled;
    internal static bool AudioEnabled;

    internal static float MusicLevel;
    internal static float AudioLevel;

    internal static bool TimedGame;
    protected static bool TrickCamera;

    internal static int GameLanguage;
    internal static float Sensibility;

    /// <summary>
    /// False until Start has found an ExitConfirmation child.
    /// </summary>
    internal bool IsExitConfirmationShown
    {
        get
        {
            if (ExitMessage != null)
            {
                return ExitMessage.ShouldShowExitConfirmation;
            }

            return false;
        }
    }

    internal static bool OpenLevelSelection;
    internal static Level CurrentLevel;
    internal LevelLoader LevelLoader;
    internal ExitConfirmation ExitMessage;
    internal static IntroAnimation IntroAnimation;
    internal static GameIntroAnimation IntroAnim;

    /// <summary>
    /// OpenLevelSelection is a one-shot request consumed by Update. MenuLoader chooses the first
    /// (1) or second (2) selection menu and is reset to 0 afterwards.
    /// </summary>
    internal static int MenuLoader;
    internal static bool EscapeAux;

    #endregion

    void Awake()
    {
        GameObject ZoneControllerObj = GameObject.FindGameObjectWithTag("ZoneController");
        GameObject[] ZoneObjects = GameObject.FindGameObjectsWithTag("Zone");

        // Localization must be ready before the loop because zone names are translated inside it.
        base.gameObject.GetComponentInChildren<LocalizationManager>().Initialize();

        for (int i = 0; i < ZoneObjects.Length; i++)
        {
            Zone currentZone = ZoneObjects[i].GetComponent<Zone>();

            // Only y comes from ZonesY. The whole vector is then shifted by the ZoneController
            // position, so x and z are offset too.
            currentZone.transform.position = new Vector3(currentZone.transform.position.x, ZonesY[this.GetZoneIndex(ZoneObjects[i].name)], currentZone.transform.position.z) + ZoneControllerObj.transform.position;
            currentZone.HeightDelta = ZonesHeightDeltas[this.GetZoneIndex(ZoneObjects[i].name)];
            currentZone.GetComponent<BoxCollider>().size = ZonesSizes[this.GetZoneIndex(ZoneObjects[i].name)];
            currentZone.SetPlayLeft(ZonesPlayLeft[this.GetZoneIndex(ZoneObjects[i].name)]);
            currentZone.SetPlayRight(ZonesPlayRight[this.GetZoneIndex(ZoneObjects[i].name)]);
            // An empty NameString falls back to the key from ZonesNameString. Either way the
            // stored value is treated as a key and replaced by its translation.
            if (currentZone.NameString.Equals(string.Empty))
            {
                currentZone.NameString = LocalizationManager.GetString(ZonesNameString[this.GetZoneIndex(ZoneObjects[i].name)]);
            }
            else
            {
                currentZone.NameString = LocalizationManager.GetString(currentZone.NameString);
            }

            if (currentZone.name == this.EntranceZoneName)
            {
                EntranceLocation = currentZone.transform.position + EntranceLocationOffset;
                EntranceZone = currentZone;
            }
            if (currentZone.name == this.StartZoneName)
            {
                StartLocation = currentZone.transform.position + StartLocationOffset;
                StartZone = currentZone;
            }
        }

        // Loads only language and sound values here. The full settings need MusicPlayer, which is
        // found in Start.
        LoadSettingsAwake();

        // Creates the ad manager from the prefab only when no instance exists yet.
        if (AdManager.Instance == null && MyAdManager != null)
        {
            Instantiate(MyAdManager);
        }
    }

    void Start()
    {
        LevelLoader = base.gameObject.GetComponentInChildren<LevelLoader>();
        ExitMessage = base.gameObject.GetComponentInChildren<ExitConfirmation>();

        MusicPlayer = base.gameObject.GetComponentInChildren<MusicPlayer>();
        IntroAnim = base.gameObject.GetComponentInChildren<GameIntroAnimation>();

        LoadFenceSize();

        // Runs after LoadFenceSize so the adjustment applies to the computed widths.
        for (int i = 0; i < this.FenceRects.Length; i++)
        {
            Helpers.AdjustRectangle(ref this.FenceRects[i]);
        }

        Resources.UnloadUnusedAssets();

        InitializeLevelsData();

        // LoadSettings runs after MusicPlayer is found because it plays or stops music, and before
        // InitializeTime, which reads TimedGame.
        LoadSettings();

        if (GameInfo.Instance != null)
        {
            GameInfo.Instance.InitializeTime();
        }

        // IsTrickCameraEnabled reads CurrentLevel, so it needs this assignment.
        CurrentLevel = this;

        IntroAnimation = base.gameObject.GetComponentInChildren<IntroAnimation>();
        if (IntroAnimation != null)
        {
            IntroAnimation.StartAnimation();
        }

        RunBehaviorsOnLoad();
    }

    public GameObject MyAdManager;

    /// <summary>
    /// The width depends only on the aspect ratio, and the height is left as set. At 1280x720, 720
    /// / 1280 = 0.5625, and times 1.75 / 0.75 that gives about 1.31.
    /// </summary>
    private void LoadFenceSize()
    {
        if (!this.IgnoreFenceSize)
        {
            for (int i = 0; i < this.FenceRects.Length; i++)
            {
                this.FenceRects[i].width = ((float)Screen.height / Screen.width) * 1.75f / 0.75f;
            }
        }
    }

    /// <summary>
    /// Calls each behaviour in array order. Every entry must be non-null.
    /// </summary>
    private void RunBehaviorsOnLoad()
    {
        for (int i = 0; i < LevelBehaviors.Length; i++)
        {
            LevelBehaviors[i].OnLevelStarted();
        }
    }

    #region Data
    /// <summary>
    /// Each key is followed by the level index, so level 3's duration is stored as "Duration3".
    /// </summary>
    private const string MinRatingKey = "MinRating";
    private const string DurationKey = "Duration";
    private const string TricksPlayedKey = "TricksPlayed";
    private const string TricksTotalKey = "TricksTotal";
    private const string RatingAchievedKey = "RatingAchieved";
    private const string InitializedKey = "LevelsInitialized";
    private const string LevelCompletedKey = "LevelCompleted";
    private const string LevelPerfectKey = "LevelPerfect";

    /// <summary>
    /// Runs once per install because the LevelsInitialized flag stops later scenes from overwriting
    /// the seeds. For example, Durations[2] = 4 stores Duration2 = 240.
    /// </summary>
    private void InitializeLevelsData()
    {
        if (PlayerPrefs.GetInt(InitializedKey, 0) == 1)
        {
            return;
        }

        for (int i = 0; i < this.Durations.Length; i++)
        {
            SetDuration(i, this.Durations[i] * 60);
            SetTricksTotal(i, this.TricksTotal[i]);
            SetMinRating(i, this.MinRatings[i]);
        }

        PlayerPrefs.SetInt(InitializedKey, 1);
        PlayerPrefs.Save();
    }

    /// <summary>
    /// Like the other getters, this returns 0 for a level with nothing stored, since
    /// PlayerPrefs.GetInt defaults to 0.
    /// </summary>
    internal static int GetMinRating(int level)
    {
        return PlayerPrefs.GetInt(MinRatingKey + level);
    }

    internal static void SetMinRating(int level, int minRating)
    {
        PlayerPrefs.SetInt(MinRatingKey + level, minRating);
    }

    internal static int GetDuration(int level)
    {
        return PlayerPrefs.GetInt(DurationKey + level);
    }

    internal static void SetDuration(int level, int duration)
    {
        PlayerPrefs.SetInt(DurationKey + level, duration);
    }

    internal static int GetTricksTotal(int level)
    {
        return PlayerPrefs.GetInt(TricksTotalKey + level);
    }

    internal static void SetTricksTotal(int level, int tricksTotal)
    {
        PlayerPrefs.SetInt(TricksTotalKey + level, tricksTotal);
    }

    internal static int GetTricksPlayed(int level)
    {
        return PlayerPrefs.GetInt(TricksPlayedKey + level);
    }

    /// <summary>
    /// Keeps the best value: with 5 stored, a new value of 3 leaves 5 unless force is set.
    /// ResetData forces 0.
    /// </summary>
    internal static void SetTricksPlayed(int level, int tricksPlayed, bool force = false)
    {
        if (GetTricksPlayed(level) < tricksPlayed || force)
        {
            PlayerPrefs.SetInt(TricksPlayedKey + level, tricksPlayed);
        }
    }

    internal static int GetRatingAchieved(int level)
    {
        return PlayerPrefs.GetInt(RatingAchievedKey + level);
    }

    /// <summary>
    /// Same keep-the-best rule as SetTricksPlayed, applied to the viewer rating.
    /// </summary>
    internal static void SetRatingAchieved(int level, int rating, bool force = false)
    {
        if (GetRatingAchieved(level) < rating || force)
        {
            PlayerPrefs.SetInt(RatingAchievedKey + level, rating);
        }
    }

    internal static bool IsTrickCameraEnabled()
    {
        return TrickCamera || CurrentLevel.ForceTrickCamera;
    }

    internal static void IsLevelPassed(int level, ref bool IsLevelPassed, ref bool IsLevelPerfect)
    {
        IsLevelPassed = PlayerPrefs.GetInt(LevelCompletedKey + level) == 1;
        IsLevelPerfect = PlayerPrefs.GetInt(LevelPerfectKey + level) == 1;
    }

    /// <summary>
    /// A won level is never marked lost again unless forced. If stored as won but not perfect, a
    /// new run updates only the perfect flag. If stored as won and perfect, nothing changes. If not
    /// yet won, both flags take the new run's values.
    /// </summary>
    internal static void SetLevelCompleted(int level, bool won, bool perfect, bool force = false)
    {
        bool currentWon = false, currentPerfect = false;

        IsLevelPassed(level, ref currentWon, ref currentPerfect);

        if (!currentWon || force)
        {
            PlayerPrefs.SetInt(LevelCompletedKey + level, won ? 1 : 0);

            if (!currentPerfect || force)
            {
                PlayerPrefs.SetInt(LevelPerfectKey + level, perfect ? 1 : 0);
            }
        }
        else if (!currentPerfect && currentWon)
        {
            PlayerPrefs.SetInt(LevelPerfectKey + level, perfect ? 1 : 0);
        }
    }

    /// <summary>
    /// The three setters only stage values; PlayerPrefs.Save then writes them together.
    /// </summary>
    internal static void SaveScore(int levelIndex, int completedTricksCount, int finalViewerRating, bool won, bool perfect, bool force = false)
    {
        Level.SetTricksPlayed(levelIndex, completedTricksCount, force);
        Level.SetRatingAchieved(levelIndex, finalViewerRating, force);
        Level.SetLevelCompleted(levelIndex, won, perfect, force);
        PlayerPrefs.Save();

     
    }

    /// <summary>
    /// Forces zeros for every level's tricks played, rating and completion flags. The seeded
    /// durations, totals, minimum ratings and the initialized flag are left unchanged.
    /// </summary>
    internal static void ResetData()
    {
        for (int i = 0; i < Level.LevelsCount; i++)
        {
            Level.SaveScore(i, 0, 0, false, false, true);
        }
    }

    #endregion

    #region Settings

    internal void LoadSettings()
    {
        if (SettingsDisabled)
        {
            return;
        }

        // Defaults when nothing is saved: music and audio on, levels at 1 (full), timed game on, trick
        // camera off, language 0, sensibility 0.5.
        MusicEnabled = PlayerPrefs.GetInt(MusicEnabledKey.ToString(), 1) == 1;
        AudioEnabled = PlayerPrefs.GetInt(AudioEnabledKey.ToString(), 1) == 1;

        MusicLevel = PlayerPrefs.GetFloat(MusicLevelKey.ToString(), MaxMusicLevel);
        AudioLevel = PlayerPrefs.GetFloat(AudioLevelKey.ToString(), MaxAudioLevel);

        TimedGame = PlayerPrefs.GetInt(TimedGameKey.ToString(), 1) == 1;
        TrickCamera = PlayerPrefs.GetInt(TrickCameraKey.ToString(), 0) == 1;

        GameLanguage = PlayerPrefs.GetInt(LanguageKey.ToString(), 0);
        Sensibility = PlayerPrefs.GetFloat(SensibilityKey.ToString(), 0.5f);

        // Passes the saved language index to Control.
        Control.SelectedLang = GameLanguage;

        // Music plays only when both audio and music are enabled; otherwise all sounds stop.
        // MusicPlayer must already be found, which Start does first.
        if (AudioEnabled)
        {
            if (MusicEnabled)
            {
                MusicPlayer.PlayLevelMusic();
            }
            else
            {
                MusicPlayer.StopAllSounds();
            }
        }
        else
        {
            MusicPlayer.StopAllSounds();
        }
    }

    /// <summary>
    /// A subset of LoadSettings without the music calls, because MusicPlayer is not yet found
    /// during Awake.
    /// </summary>
    internal void LoadSettingsAwake()
    {
        if (SettingsDisabled)
        {
            return;
        }

        GameLanguage = PlayerPrefs.GetInt(LanguageKey.ToString(), 0);
        MusicEnabled = PlayerPrefs.GetInt(MusicEnabledKey.ToString(), 1) == 1;
        AudioEnabled = PlayerPrefs.GetInt(AudioEnabledKey.ToString(), 1) == 1;

        MusicLevel = PlayerPrefs.GetFloat(MusicLevelKey.ToString(), MaxMusicLevel);
        AudioLevel = PlayerPrefs.GetFloat(AudioLevelKey.ToString(), MaxAudioLevel);
    }
    #endregion

    private void OnGUI()
    {
        Helpers.SetGUIDepth(FenceDepth);
        // Draws only on Repaint events. Each fence's world position becomes a screen point, and y
        // is flipped because GUI coordinates grow downward. FencePositions and FenceTextures need
        // at least as many entries as FenceRects.
        if (Event.current.type == EventType.Repaint)
        {
            if (!DisableFences)
            {
                for (int i = 0; i < this.FenceRects.Length; i++)
                {
                    Vector3 position = Camera.main.WorldToScreenPoint(this.FencePositions[i]);
                    Rect r = new Rect(position.x, Screen.height - position.y, this.FenceRects[i].width, this.FenceRects[i].height);

                    Graphics.DrawTexture(r, FenceTextures[i]);
                }
            }
        }
    }

    void Update()
    {
        // GetKey stays true while Escape is held. This shows the main menu and deactivates the
        // level object.
        if (this.ReturnToMainOnEsc && Input.GetKey(KeyCode.Escape) && this.MainMenu != null)
        {
            this.MainMenu.SetActive(true);
            this.gameObject.SetActive(false);
        }

        // Acts only when all three menus are assigned. Otherwise the request stays pending.
        if (OpenLevelSelection && MainMenu != null && LevelSelectionMenu != null && LevelSelectionMenu2 != null)
        {
            OpenLevelSelection = false;
            Control.SetObjectActive(MainMenu, false);
            if (MenuLoader == 1)
            {
                Control.SetObjectActive(LevelSelectionMenu, true);
            }
            else if (MenuLoader == 2)
            {
                Control.SetObjectActive(LevelSelectionMenu2, true);
            }
            MenuLoader = 0;
        }
        // The camera follows the Rottweiler only when the trick camera setting or ForceTrickCamera
        // is on, GameInfo has requested it and the tutorial isn't showing. Otherwise
        // IsTrickCameraOn is cleared on every frame.
        if (IsTrickCameraEnabled() && GameInfo.Instance != null && GameInfo.Instance.StartTrickCamera && !GameInfo.Instance.IsTutorialEnabled)
        {
            GameInfo.Instance.GameCamera.SnapToRottweilerImmediate();
            GameInfo.Instance.IsTrickCameraOn = true;
        }
        else if (GameInfo.Instance != null)
        {
            GameInfo.Instance.IsTrickCameraOn = false;
        }
    }

    /// <summary>
    /// Takes everything after the first four characters, so "Zone05" gives "05" and then 5. A name
    /// with non-digits after those four characters makes int.Parse throw.
    /// </summary>
    private int GetZoneIndex(string zoneName)
    {
        return int.Parse(zoneName.Substring(4));
    }
}
