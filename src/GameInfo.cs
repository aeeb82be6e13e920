/*
 * Tracks one level's game state as a per-scene singleton that other scripts reach through
 * Instance. Each frame Update checks whether the Rottweiler or the Mother can see Woody and
 * whether every trick is done, and runs the level clock. Every ending goes through FinishGame,
 * which freezes Woody and the camera and calls CalculateScore; that method derives the viewer
 * rating, picks a localized verdict and saves progress through Level.SaveScore. TrickDone feeds
 * the score during play. After a catch, a double tap skips the fear animation and calls
 * FinishAnimationEnded, which raises DisableProgressBar and freezes the characters.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using System.Text;
using System;
using System.Collections;

public class GameInfo : Actor
{
    public delegate void DisableAction();
    /// <summary>
    /// Static, so a listener can subscribe without holding a GameInfo; it is raised only through
    /// DisableAllProgressBars when an ending finishes.
    /// </summary>
    public static event DisableAction DisableProgressBar;

    /// <summary>
    /// Reaching TotalTricksCount ends the level in Update, while reaching WinningTricksCount only
    /// sets Won in TrickDone. A level can therefore be won before every trick is done and then
    /// ended by the clock or the HUD.
    /// </summary>
    public int TotalTricksCount;
    public int WinningTricksCount;
    internal int CompletedTricksCount;

    /// <summary>
    /// TimeMinutes is the configured limit. TimeSeconds is the live clock: it counts down from
    /// TimeMinutes * 60 in timed games and up from 0 otherwise (see InitializeTime).
    /// </summary>
    public float TimeMinutes, TimeSeconds;
    /// <summary>
    /// GameEnding is set as soon as any ending starts and stops the per-frame checks in Update.
    /// GameEnded is set only once the ending animation has finished or been skipped.
    /// </summary>
    public bool GameEnding = false, GameEnded, Won, TimeUp;

    public Rottweiler Rottweiler;
    public Woody Woody;
    public Olga Olga;
    public Mother Mother;

    /// <summary>
    /// Assigned in Awake with no guard, so the last GameInfo to wake replaces any earlier one;
    /// Level checks it for null before use.
    /// </summary>
    public static GameInfo Instance;
    public GameMode GameMode;

    public LevelScript LevelScript;

    private void Awake()
    {
        Instance = this;
        CompletedTricksCount = 0;
        TimeUp = false;
        // Needs an object tagged MainCamera with a CameraMover on it or on a child. FinishGame and
        // Level.Update both use GameCamera.
        GameCamera = GameObject.FindGameObjectWithTag("MainCamera").GetComponentInChildren<CameraMover>();
        
    }

    public string EntryLevel = "Entry";
    public string FinalCutScene = "CutScene";

    internal Alerter Alerter = null;

    internal bool StatueAchieved;
    internal int CompoundTricks;


    /// <summary>
    /// Points per completed trick in the bonus. CalculateScore lowers this field to the
    /// Rottweiler's AngryCountTicks when that is smaller, and the lowered value stays in the field.
    /// </summary>
    public int CompoundTrickScore = 4;

    /// <summary>
    /// Of the score fields here, only FinalTrickScore, FinalCompoundTrickScore and
    /// FinalViewerRating are written in this class.
    /// </summary>
    protected int FinalTrickScore, FinalCompoundTrickScore;
    internal int FinalViewerRating, FinalTimeScore, FinalCoinScore, FinalLifeScore, FinalStatueScore, FinalTotalScore;
    /// <summary>
    /// TrickRatio and ViewerRating are two-line texts built in CalculateScore. Rating holds the
    /// localized verdict chosen by CalculateRating.
    /// </summary>
    internal string TrickRatio, ViewerRating, Rating;

    public int CoinScore = 1000;
    public int LifeScore = 1000;
    public int StatueScore = 5000;

    public int TimeScore = 15;
    public int StartTimeScore = 5500;

    /// <summary>
    /// Upper bound for FinalViewerRating. A capped rating of 100 is also the value CalculateRating
    /// treats as perfect.
    /// </summary>
    private int MaximumRating = 100;

    internal CameraMover GameCamera;

    #region Localization

    /// <summary>
    /// These start out holding localization keys and are replaced by their translated texts in
    /// LoadLocalizationData.
    /// </summary>
    private string EXCELLENTMSG = "EXCELLENTMSG";
    private string GOODMSG = "GOODJOBMSG";
    private string PASSMSG = "PASSMSG";
    private string FAILMSG = "FAIL2MSG";
    private string TIMEUPMSG = "TIMEUPMSG";
    private string GO_TRICKS = "GO_TRICKS";
    private string GO_VIEWER_RATING = "GO_VIEWER_RATING";

    protected override void LoadLocalizationData()
    {
        base.LoadLocalizationData();
        EXCELLENTMSG = LocalizationManager.GetString(EXCELLENTMSG);
        GOODMSG = LocalizationManager.GetString(GOODMSG);
        PASSMSG = LocalizationManager.GetString(PASSMSG);
        FAILMSG = LocalizationManager.GetString(FAILMSG);
        TIMEUPMSG = LocalizationManager.GetString(TIMEUPMSG);
        GO_TRICKS = LocalizationManager.GetString(GO_TRICKS);
        GO_VIEWER_RATING = LocalizationManager.GetString(GO_VIEWER_RATING);
    }

    #endregion

    #region Rating

    /// <summary>
    /// Recomputed by every CalculateRating call. SaveScore and FinishGameOnHUDClick read it
    /// afterwards.
    /// </summary>
    private bool Perfect = false;
    /// <summary>
    /// Set only by ForceWinGame. It makes Update play the win animations at once instead of waiting
    /// 2.5 seconds.
    /// </summary>
    private bool WinImmediate = false;

    /// <summary>
    /// When set, the next TrickDone counts two tricks instead of one and clears the flag.
    /// </summary>
    internal bool LinkedTrick;

    public bool DontShowAngryCount;

    internal Texture TextureAux;

    internal int TotalTricksDoneSoFar;

    internal bool SnakeAux208;

    public bool IgnoreScore;

    public bool IsTutorial;

    public bool ShowTutorialTextAfterIntro;

    internal bool OlgaWCAnimationCaptured;

    #region Camera

    internal bool IsTrickCameraOn;

    internal bool IsDexterityOn;

    #endregion

    /// <summary>
    /// Level.Start calls this after loading settings, because Level.TimedGame comes from the saved
    /// settings. For example, TimeMinutes 3 in a timed game gives TimeSeconds 180.
    /// </summary>
    internal void InitializeTime()
    {
        if (Level.TimedGame)
        {
            TimeSeconds = TimeMinutes * 60;
        }
        else
        {
            TimeSeconds = 0;
        }
    }

    /// <summary>
    /// Read by Level.Update to decide whether the camera snaps to the Rottweiler.
    /// </summary>
    internal bool StartTrickCamera, IsTutorialEnabled;

    /// <summary>
    /// Applies one of two rule sets. While the Rottweiler's current action uses the item named
    /// "Bed", Woody must also be moving (nonzero velocity) to be seen, and sleep and complex moves
    /// are not checked. For any other action a still Woody can be seen, but not while the
    /// Rottweiler sleeps or while either of them is in a complex move. With no Rottweiler or no
    /// current action, the method returns false.
    /// </summary>
    internal bool CanRottweilerSeeWoody()
    {
        if (Rottweiler != null && Rottweiler.ActionManager.CurrentAction != null &&
           Rottweiler.ActionManager.CurrentAction.Item != null && Rottweiler.ActionManager.CurrentAction.Item.name.Equals("Bed"))
        {
            return Rottweiler != null
                   && Woody.Zone == Rottweiler.Zone
                   && !Woody.IsPassingDoor()
                   && !Rottweiler.IsPassingDoor()
                   && !Rottweiler.IgnoreWoody
                   && !Woody.Hiding
                   && !Rottweiler.IsMovingToAdjacentZone()
                   && !Woody.IsMovingToAdjacentZone()
                   && !(Rottweiler.AnimController.IsPlayingBlockingAnimation() && Woody.Sneaking)
                   && (Rottweiler.CanSeeWoody()
                   && !Woody.AnimController.IsPlayingBlockingAnimation() && Woody.Velocity.sqrMagnitude > 0
                   && !Woody.DonePassingToOtherZone) &&
                   !Rottweiler.DonePassingToOtherZone;
        }

        if (Rottweiler != null && Rottweiler.ActionManager.CurrentAction != null)
        {
            return Rottweiler != null
                   && Woody.Zone == Rottweiler.Zone
                   && !Woody.IsPassingDoor()
                   && !Rottweiler.IsPassingDoor()
                   && !Rottweiler.IgnoreWoody
                   && !Woody.Hiding
                   && !Rottweiler.IsMovingToAdjacentZone()
                   && !Woody.IsMovingToAdjacentZone()
                   && !(Rottweiler.AnimController.IsPlayingBlockingAnimation() && Woody.Sneaking)
                   && (Rottweiler.CanSeeWoody()
                   && !Woody.AnimController.IsPlayingBlockingAnimation() && !Rottweiler.IsSleeping
                   && !Woody.DonePassingToOtherZone && !Rottweiler.DonePassingToOtherZone
                   && !Rottweiler.PassingComplexMove) && !Woody.PassingComplexMove;
        }

        return false;
    }

	/// <summary>
	/// Uses the same rules as the non-bed Rottweiler case, applied to the Mother. It returns false
	/// when there is no Mother or she has no current action.
	/// </summary>
	internal bool CanMotherSeeWoody()
	{
		if (Mother != null && Mother.ActionManager.CurrentAction != null)
		{
			return Mother != null
				   && Woody.Zone == Mother.Zone
				   && !Woody.IsPassingDoor()
				   && !Mother.IsPassingDoor()
				   && !Mother.IgnoreWoody
				   && !Woody.Hiding
				   && !Mother.IsMovingToAdjacentZone()
				   && !Woody.IsMovingToAdjacentZone()
				   && !(Mother.AnimController.IsPlayingBlockingAnimation() && Woody.Sneaking)
				   && (Mother.CanSeeWoody()
				   && !Woody.AnimController.IsPlayingBlockingAnimation() && !Mother.IsSleeping
				   && !Woody.DonePassingToOtherZone && !Mother.DonePassingToOtherZone
				   && !Mother.PassingComplexMove) && !Woody.PassingComplexMove;
		}

		return false;
	}

    protected override void Update()
    {
        base.Update();

        {
            // Only one outcome is handled per frame, in priority order: Rottweiler catch, Mother
            // catch, all tricks complete, then the clock. The clock runs only after the intro
            // animation has finished.
            if (!GameEnded && !GameEnding)
            {
                if (CanRottweilerSeeWoody())
                {
                    // gotCaught makes the Rottweiler catch fire only once. The Mother catch has no
                    // such flag, but FinishGame sets GameEnding, which stops these checks on the
                    // next frame.
                    if (!gotCaught)
                    {
                        gotCaught = true;
                        OnNeighborCaughtWoody();
                    }
                }
                else if (CanMotherSeeWoody())
                {
                    OnMotherCaughtWoody();
                }
                else if (CompletedTricksCount >= TotalTricksCount)
                {
                    // Normally the win waits 2.5 seconds in a coroutine. After ForceWinGame the
                    // win animations play at once.
                    if (!WinImmediate)
                    {
                        WinGameOnCompleteAllTricks();
                    } else
                    {
                        PlayWinAnimations();
                    }
                }
                else if (IntroAnimation.Finished)
                {
                    //Detect time up
                    if (Level.TimedGame)
                    {
                        // The check uses the truncated value, so time runs out as soon as less
                        // than one second remains; for example, 0.98 truncates to 0. TimeUp is set
                        // before FinishGameOnHUDClick so that CalculateRating picks the time-up
                        // text.
                        if (TimeSeconds > 0)
                        {
                            TimeSeconds -= Time.deltaTime;
                            if ((int)TimeSeconds <= 0)
                            {
                                TimeUp = true;
                                FinishGameOnHUDClick();
                            }
                        }
                    }
                    else
                    {
                        // In untimed games TimeSeconds counts elapsed play time.
                        TimeSeconds += Time.deltaTime;
                    }
                }
            }
        }

        // canSkip is set only after a catch. Two taps on the first touch within 0.7 seconds skip
        // the fear animation: Woody is forced to stand and the ending completes.
        if (canSkip)
        {
            if (TapOnce)
            {         
                // Check for the double tap
                TimeSinceLastTap += Time.deltaTime;
                if (Input.touchCount > 0)
                {
                    // TimeSinceLastTap has grown since the first tap, so a second tap counts only
                    // within 0.7 seconds of it.
                    if (Input.GetTouch(0).phase == TouchPhase.Began && TimeSinceLastTap <= 0.7f)
                        {
                            Woody.AnimController.PlayAnimationDirectly(AnimationState.Stand_Down);
                            FinishAnimationEnded();
                            canSkip = false;
                            TapOnce = false;
                        }
                        
                    
                }


                // The tap window expires here, so a later tap starts a new pair.
                if (TimeSinceLastTap > 0.7f)
                {
                    TapOnce = false;
                }
            }
            else if (Input.touchCount > 0)
            {
                    if (Input.GetTouch(0).phase == TouchPhase.Began)
                    {
                        TapOnce = true;
                        TimeSinceLastTap = 0;
                    }
                
            }
        }
    }

    /// <summary>
    /// GameEnding is set before the delay so that Update does not start the coroutine again on each
    /// frame of the 2.5-second wait.
    /// </summary>
    private void WinGameOnCompleteAllTricks()
    {
        GameEnding = true;
        StartCoroutine(WinGameAnimations());
    }

    private IEnumerator WinGameAnimations()
    {
        yield return new WaitForSeconds(2.5f);
        PlayWinAnimations();
    }

    /// <summary>
    /// This passes true to PlaySuccess directly, whereas FinishGameOnHUDClick passes the computed
    /// Perfect.
    /// </summary>
    private void PlayWinAnimations()
    {
        FinishGame();
        Woody.PlayFinishAnimation();
        if (Rottweiler != null)
        {
            Rottweiler.Freeze();
        }
        Level.MusicPlayer.PlaySuccess(true);
    }

    /// <summary>
    /// Marks every trick as done and sets FinalTrickScore to 100 without going through TrickDone.
    /// Update then plays the win animations on the next frame. For example, with 5 tricks and
    /// CompoundTrickScore 4 the rating is 100 + 20, capped at 100, so CalculateRating marks the run
    /// perfect.
    /// </summary>
    public void ForceWinGame()
    {
        CompletedTricksCount = TotalTricksCount;
        FinalTrickScore = 100;
        Won = true;
        WinImmediate = true;
    }

    internal bool gotCaught;
    #region Prime Handling

    public bool ShowInteractionIcon;
    /// <summary>
    /// These hold the item for the delayed Invoke callbacks. A second request before the first
    /// callback fires replaces the item, so both callbacks act on the newest one.
    /// </summary>
    internal Item ObjectToPrime, ObjectToHide;

    #endregion

    /// <summary>
    /// Won is cleared before FinishGame because FinishGame scores and saves immediately. The
    /// verdict is therefore the fail text even if enough tricks were done. Enabling canSkip lets a
    /// double tap cut the fear animation short.
    /// </summary>
    public void OnNeighborCaughtWoody()
    {
        Won = false;
        FinishGame();
        Woody.PlayFearAnimation(Rottweiler);
        Rottweiler.OnCaughtWoody();
        Level.MusicPlayer.PlayCaughtMusic();
        canSkip = true;
    }

    /// <summary>
    /// Same ending as a Rottweiler catch, with the Mother as the catcher and no once-only flag.
    /// </summary>
    public void OnMotherCaughtWoody()
    {
        Won = false;
        FinishGame();
        Woody.PlayFearAnimation(Mother);
        Mother.OnCaughtWoody();
        Level.MusicPlayer.PlayCaughtMusic();
        canSkip = true;
    }

    private bool TapOnce;

    private float TimeSinceLastTap;

    private bool canSkip;

    /// <summary>
    /// Last step of an ending; Update calls it on a double-tap skip. It sets GameEnded, notifies
    /// progress-bar listeners and freezes every character that is present.
    /// </summary>
    public void FinishAnimationEnded()
    {
        GameEnded = true;
        DisableAllProgressBars();
        Woody.Freeze();
        if (Rottweiler != null)
        {
            Rottweiler.Freeze();
        }
        if (Mother != null)
        {
            Mother.Freeze();
        }
    }

    /// <summary>
    /// Shared start of every ending. It locks input, hides the HUD description, freezes the camera
    /// on Woody, then computes and saves the score. Won and TimeUp must therefore be set before
    /// this is called.
    /// </summary>
    internal void FinishGame()
    {
        if (Rottweiler != null)
        {
            Rottweiler.SetHoldCake(false);
        }
        Woody.Freeze();
        Woody.InputLocked = true;
        Woody.HUD.ShowDescription = false;
        GameEnding = true;
        GameCamera.SnapToWoodyImmediate();
        GameCamera.Freeze();
        CalculateScore();
    }

    /// <summary>
    /// Ends the game with the current Won state: success music if the winning trick count was
    /// reached, fail music otherwise. Perfect is read after FinishGame has recomputed it.
    /// </summary>
    internal void FinishGameOnHUDClick()
    {
        FinishGame();

        Woody.PlayFinishAnimation();
        if (Rottweiler != null)
        {
            Rottweiler.Freeze();
        }
        if (Mother != null)
        {
            Mother.Freeze();
        }

        if (Won)
        {
            Level.MusicPlayer.PlaySuccess(Perfect);
        }
        else
        {
            Level.MusicPlayer.PlayFailedMusic();
        }
    }

    /// <summary>
    /// Chooses between two formulas based on Woody.NFH2Path. In the first, with 6 tricks done,
    /// FinalTrickScore 70 and CompoundTrickScore 4 (AngryCountTicks 5, so not lowered), the rating
    /// is 70 + 24 = 94.
    /// </summary>
    public void CalculateScore()
    {
        if (!Woody.NFH2Path)
        {

            // Tutorials keep the configured per-trick bonus.
            if (!IsTutorial && Rottweiler != null && Rottweiler.AngryCountTicks < CompoundTrickScore)
            {
                CompoundTrickScore = Rottweiler.AngryCountTicks;
            }

            // The compound bonus scales with every completed trick, not with the CompoundTricks
            // counter.
            FinalCompoundTrickScore = CompletedTricksCount * CompoundTrickScore;

            FinalViewerRating = FinalTrickScore + FinalCompoundTrickScore;

            if (FinalViewerRating > MaximumRating)
            {
                FinalViewerRating = MaximumRating;
            }

            // Produces the GO_TRICKS text, a line break, then a count such as "6 / 8".
            TrickRatio = string.Format("{0}\n{1} / {2}", GO_TRICKS, CompletedTricksCount, TotalTricksCount);
            ViewerRating = string.Format("{0}\n{1}%", GO_VIEWER_RATING, FinalViewerRating);

            CalculateRating();

            SaveScore();
        }
        else
        {
            // Scales the trick share to 90, plus 10 when scoring isn't ignored and AngryCountTicks
            // is exactly 1. For example, 7 of 10 tricks gives 63, or 73 with the bonus.
            float trickPoints = ((float)CompletedTricksCount * 90 / TotalTricksCount);
            if (!IgnoreScore)
                FinalViewerRating = (int)trickPoints + ((Rottweiler != null && Rottweiler.AngryCountTicks == 1) ? 10 : 0);
            else
                FinalViewerRating = (int)trickPoints;

            if (FinalViewerRating > MaximumRating)
            {
                FinalViewerRating = MaximumRating;
            }

            TrickRatio = string.Format("{0}\n{1} / {2}", GO_TRICKS, CompletedTricksCount, TotalTricksCount);
            ViewerRating = string.Format("{0}\n{1}%", GO_VIEWER_RATING, FinalViewerRating);

            CalculateRating();
            SaveScore();
        }
    }

    /// <summary>
    /// Passes the game-only level index. With force false, Level keeps any better tricks count,
    /// rating or win already stored.
    /// </summary>
    private void SaveScore()
    {
        Level.SaveScore(GetGameOnlyLevelIndex(), CompletedTricksCount, FinalViewerRating, Won, Perfect, false);
    }

    /// <summary>
    /// A win is rated on the capped rating: 100 is excellent and perfect, 60 to 99 is good, and
    /// below 60 is pass. A loss gets the time-up or fail text whatever the rating.
    /// </summary>
    private void CalculateRating()
    {
        Perfect = false;

        if (!Won)
        {
            if (TimeUp)
            {
                Rating = TIMEUPMSG;
            }
            else
            {
                Rating = FAILMSG;
            }
        }
        else if (FinalViewerRating >= 100)
        {
            Rating = EXCELLENTMSG;
            Perfect = true;
        }
        else if (FinalViewerRating >= 60)
        {
            Rating = GOODMSG;
        }
        else
        {
            Rating = PASSMSG;
        }
    }

    /// <summary>
    /// For example, with WinningTricksCount 5, LinkedTrick set and 4 tricks already done, the count
    /// becomes 6 and Won is set. Once the threshold is met, every later call again enables the
    /// HUD's complete-episode control.
    /// </summary>
    public void TrickDone(int trickScore)
    {
        Woody.PlayTrickDone();

        if (LinkedTrick)
        {
            LinkedTrick = false;
            CompletedTricksCount++;
        }

        CompletedTricksCount++;

        FinalTrickScore += trickScore;

        if (CompletedTricksCount >= WinningTricksCount)
        {
            Won = true;
            Woody.HUD.PlayCompleteEpisodeEnabled();
        }
    }

    internal void OnStatueAchieved()
    {
        StatueAchieved = true;
    }

    internal void OnCompoundTrickDone()
    {
        CompoundTricks++;
    }
    #endregion

    /// <summary>
    /// Maps the scene build index to the saved-progress level index. The offset depends on the app
    /// build: -1 for NFH1, +16 otherwise.
    /// </summary>
    internal int GetLevelIndex()
    {
        if (BuildSettings.Instance.GetCurrentAppName() == NFH.AppLauncher.AppName.NFH1)
        {
            return SceneManager.GetActiveScene().buildIndex - 1;
        }
        else
        {
            return SceneManager.GetActiveScene().buildIndex + 16;
        }
    }

    /// <summary>
    /// For example, in NFH1 a scene with build index 5 gives level index 4, game-only index 3, and
    /// index 0 without the tutorial.
    /// </summary>
    internal int GetGameOnlyLevelIndex()
    {
        return GetLevelIndex() - 1;
    }

    /// <summary>
    /// Removes the first three game-only indices from the count.
    /// </summary>
    internal int GetGameWithoutTutorialLevelIndex()
    {
        return GetGameOnlyLevelIndex() - 3;
    }

    /// <summary>
    /// ref only passes the caller's variable in; the item is kept in ObjectToHide. Invoke finds the
    /// callback by its method name string, so that string must match
    /// SetObjectHideDuringUseTrickedWithDelay.
    /// </summary>
    public void InvokeHideObjectDuringUseTricked(ref Item objectToHide, float delayTime)
    {
        ObjectToHide = objectToHide;
        Invoke("SetObjectHideDuringUseTrickedWithDelay", delayTime);
    }

    public void InvokeMethodForSetPrime(ref Item objectToPrime, float delayTime)
    {
        ObjectToPrime = objectToPrime;
        Invoke("SetGameObjectToPrimeAfterUse", delayTime);
    }

    /// <summary>
    /// Toggles rather than sets the primed state, so two pending prime callbacks leave the item as
    /// it was.
    /// </summary>
    internal void SetGameObjectToPrimeAfterUse()
    {
        ObjectToPrime.SetPrimed(!ObjectToPrime.Primed);
    }

    internal void SetObjectHideDuringUseTrickedWithDelay()
    {
        ObjectToHide.SetActiveObjectHidden(true);
    }

    /// <summary>
    /// Raising an event with no subscribers would throw a NullReferenceException, hence the null
    /// check.
    /// </summary>
    private void DisableAllProgressBars()
    {
        if (DisableProgressBar != null)
        {
            DisableProgressBar();
        }
    }

}
