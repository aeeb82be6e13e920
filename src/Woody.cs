/*
 * Drives the player-controlled pawn: it turns mouse and touch input into move targets for the Pawn
 * base class, and uses animation-end callbacks to chain item use, search, trick, hiding and fear
 * animations. A click that arrives while input is locked, while hiding or during a blocking
 * animation is stored and replayed later, when a blocking animation or a door-enter animation
 * ends. Before each click-driven move the base move fields are copied into a snapshot, and they
 * are restored if MoveToLocation reports failure, so a rejected click leaves the current walk as
 * it was. InputLocked is set and cleared by the entrance, doors, the trick camera, item pickup and
 * hiding. The end-of-game animation waits while Woody is passing a door or hiding, and plays once
 * that ends.
 */
using nfh;
using System;
using UnityEngine;

public class Woody : Pawn {
    internal WoodyAction Action = WoodyAction.Goto;
    /// <summary>
    /// Touch hold time in seconds. On a mobile device, a press held longer than this is handled as
    /// button 1. For example, a press at 2.0 s released at 2.4 s lasts 0.4 s, which is over 0.3, so
    /// CheckMouseClick(1) runs.
    /// </summary>
    private const float MinSlowMoveTouchTime = 0.3f;
    public InventoryManager InvManager;
    internal WoodyState State = WoodyState.Hover;
    internal Item HoverItem;
    internal bool MouseOverHUD;
    public HUD HUD;
    public int Lives;
    /// <summary>
    /// Seconds without movement before FindInput plays a random entry of IdleAnimations. Idle
    /// animations are skipped while hiding or when NFH2Path is set.
    /// </summary>
    public float IdleThreshold = 30f;
    public AnimationState[] IdleAnimations;
    public string UseString;
    public string WithString;
    public string EmptyUseString;
    public string LookAtString;
    public string OpenString;
    public string ExamineString;
    public string HideString;
    public string GoToString;
    public string EndString;

    /*extends woody height for certain cases which need that*/
    public float ExtraDeltaHeight = 0;
    public Item ItemBehavior = null;

    private int LastMoveIndex;
    public string ExitConfirmMessage;
    public float EntranceVolume = 20f;
    public AudioClip EntranceClap;

    public TutorialScriptCamera TutorialScriptCamera;
    public TutorialScriptCameraIntro3 TutorialScriptCamera3;

    private float LastInputTime;
    public AnimationState WinAnimation = AnimationState.WinGame;
    public AnimationState LoseAnimation = AnimationState.LoseGame;

    /// <summary>
    /// Returned by GetPortalDownAnimation and GetPortalUpAnimation in place of the base portal
    /// animations while Sneaking is true.
    /// </summary>
    private AnimationState PortalSneakDownAnimation;
    private AnimationState PortalSneakUpAnimation = AnimationState.Walk_Up;

    /// <summary>
    /// Chosen by PlayShortFearAnimation according to which side the alerter is on. When these end
    /// as blocking animations, OnBlockingAnimationEnded switches to the matching looping
    /// FearLeftRepeat or FearRightRepeat.
    /// </summary>
    private AnimationState ShortFearAnimationRight = AnimationState.FearRightShort;
    private AnimationState ShortFearAnimationLeft = AnimationState.FearLeftShort;
    private AnimationState FearLeftRepeat = AnimationState.FearLeftRepeat;
    private AnimationState FearRightRepeat = AnimationState.FearRightRepeat;

    public SearchBehavior SearchBehavior;
    internal InGameMenu InGameMenu;

    private bool Frozen;
    internal bool InputLocked;
    /// <summary>
    /// Seconds counted down in Update, only while the entrance is unfinished and CanStart is true.
    /// When it reaches zero, Woody walks to Level.EntranceLocation.
    /// </summary>
    private float EntranceTimer = 0.5f;

    internal bool Sneaking;
    internal bool Hiding;
    private HideItem HidingItem;
    private HideItem LastHidingItem;

    /// <summary>
    /// One pending click, written by StoreBlockedInput. It is replayed by OnBlockingAnimationEnded
    /// or OnDoorEnterAnimationFinished through ProcessMoveInput.
    /// </summary>
    private bool HasMouseInputStored;
    private Vector3 StoredMousePosition;
    private int StoredMouseButton;

    private Item ItemToShowAfterAnim;

    private bool IsPlayingFinish = false;
    private bool ShouldPlayFinish;

    /// <summary>
    /// Snapshot of the base class move fields, taken by SaveMoveState before a click-driven move
    /// and restored by LoadMoveState when that move is rejected.
    /// </summary>
    private bool LastMoveLocationChanged;
    private bool LastPortalMove;
    private bool LastItemMove;
    private Path LastMovePath;
    private Vector3 LastMoveLocation;
    private bool WasHiding;
    private bool ShouldUpdateWalkingAnimation;

    internal MouseCursor MouseCursor;

    /// <summary>
    /// Level-script hooks. PostWalk completes the current script action once Woody's x is within
    /// ScriptLocationThreshold of ScriptLocation. OnDoorEnterAnimationFinished completes it when
    /// Woody comes through SignalScriptDoor.
    /// </summary>
    internal bool SignalScriptOnLocation = false;
    internal Vector2 ScriptLocation;
    internal float ScriptLocationThreshold;
    internal Door SignalScriptDoor;
    internal Zone SignalScriptZone;

    /// <summary>
    /// TouchStartedTime is -1 when no press is being timed. FindInput sets it on the first
    /// press-down and resets it after a long press.
    /// </summary>
    private bool TouchStarted;
    private float TouchStartedTime;

    private bool BlockMouse;

    internal Zone OldZoneAux;

    public Pawn Rott = null;
    private Item WrongZoneItem;
    public Vector3 DeltaDescriptionLocation;

    /// <summary>
    /// Set by SeeAlerter when an alert comes while AnimationsInProgress is true. Update then calls
    /// SeeAlerter again with the stored Alerter once those animations finish.
    /// </summary>
    internal bool PostponeAlert;
    internal Alerter Alerter;

    public bool NFH2Path;

    /// <summary>
    /// Rott's position, copied when Woody is caught. The walk goal therefore stays fixed even if
    /// Rott moves afterwards.
    /// </summary>
    private Vector3 WoodyGameOverPosition;


    //-------------
    // controls whether the dexterity game is done.
    internal bool DexterityDone = false;

    internal bool DexterityAux = false; // aux bool to know when we are done with the dexterity game.

    internal bool InDexterity = false;

    /// <summary>
    /// Registers the blocking-animation callback, looks up the in-game menu and the mouse cursor by
    /// tag, and places Woody at the level start. Input stays locked until the entrance has
    /// finished.
    /// </summary>
    protected override void Start() {
        base.Start();
        InGameMenu = GameObject.FindGameObjectWithTag("InGameMenu").GetComponentInChildren(typeof(InGameMenu)) as InGameMenu;

        // The animation controller calls OnBlockingAnimationEnded from now on. That method returns
        // true on each branch that starts a follow-up action.
        AnimController.SetBlockingAnimationEndedDelegate(OnBlockingAnimationEnded);

        GameObject mouse = GameObject.FindGameObjectWithTag("MouseCursor");
        if (mouse != null) {
            MouseCursor = mouse.GetComponentInChildren<MouseCursor>();
        }

        LastInputTime = Time.time;
        SetHidden(false);
        transform.position = Level.StartLocation;
        Zone = Level.StartZone;
        // The first frames after load ignore clicks. OnFinishedEntrance clears this lock.
        InputLocked = !FinishedEntrance;
        TouchStartedTime = -1f;
    }

    protected override void LoadLocalizationData() {
        UseString = LocalizationManager.GetString(UseString);
        WithString = LocalizationManager.GetString(WithString);
        GoToString = LocalizationManager.GetString(GoToString);
        EmptyUseString = LocalizationManager.GetString(EmptyUseString);
        LookAtString = LocalizationManager.GetString(LookAtString);
        OpenString = LocalizationManager.GetString(OpenString);
        ExamineString = LocalizationManager.GetString(ExamineString);
        HideString = LocalizationManager.GetString(HideString);
        EndString = LocalizationManager.GetString(EndString);

        ExitConfirmMessage = LocalizationManager.GetString(ExitConfirmMessage);

    }

    /// <summary>
    /// Runs each frame after the base update. It caches the current step target, fires a use once
    /// the dexterity game is done, runs the timed entrance walk, replays a postponed alert, hides
    /// or shows the used item during Woody's use animation, and holds input locked while the trick
    /// camera runs.
    /// </summary>
    protected override void Update() {
        base.Update();

        // itemAux follows the current step's target and is only overwritten by a non-null target,
        // so it keeps the last item after the path clears.
        if (MovePath != null && MovePath.Steps != null && MovePath.Steps[MoveIndex].Target != null)
            itemAux = MovePath.Steps[MoveIndex].Target;

        /*use the item once the dexterity game is done*/
        if (DexterityDone && !DexterityAux) {
            // Latching DexterityAux means TryUseItem fires only once for as long as both flags
            // stay set.
            DexterityAux = true;
            TryUseItem();
        }

        if (!FinishedEntrance && EntranceTimer > 0 && CanStart) {
            EntranceTimer -= Time.deltaTime;
            if (EntranceTimer <= 0) {
                // Example: with EntranceTimer at 0.5 and frames of 0.02 s, the walk starts on the
                // 25th counted frame. It uses button 0, so it is an ordinary move.
                MoveLocation = Level.EntranceLocation;
                StartMoveToLocation(0);
            }
        }

        if (PostponeAlert && !AnimationsInProgress) {
            PostponeAlert = false;

            SeeAlerter(Alerter);
        }

        // While Woody's current animation has the same name as the item's use animation, an item
        // flagged HideDuringWoodyUseAnim is hidden. HideAux makes the hide happen once, and the
        // else branch shows the item again once the animation changes.
        if (itemAux != null && AnimController.CurrentAnimation != null && AnimController.CurrentAnimation.Name.ToString() == itemAux.Animation.ToString() && !HideAux) {
            if (itemAux.HideDuringWoodyUseAnim) {
                itemAux.SetObjectHidden(true);
                HideAux = true;
            }

        }
        else if (itemAux != null && AnimController.CurrentAnimation != null && AnimController.CurrentAnimation.Name.ToString() != itemAux.Animation.ToString() && HideAux) {
            HideAux = false;
            itemAux.SetObjectHidden(false);
        }


        //enable input when trick camera is done
        if (GameInfo.Instance.IsTrickCameraOn) {
            // The lock is reapplied every frame the trick camera is on. UnlockOneTime remembers to
            // release it exactly once afterwards, and the release waits while the dexterity game
            // is on.
            InputLocked = true;
            UnlockOneTime = true;
        }
        else {
            if (UnlockOneTime) {
                if (!GameInfo.Instance.IsDexterityOn) {
                    InputLocked = false;
                    UnlockOneTime = false;
                }
            }
        }

    }

    /// <summary>
    /// Starts the game-over walk to the neighbour's dog. WaitWoodyGoToRott is a base-class flag
    /// that marks this walk.
    /// </summary>
    public void OnGetCaughtByNeighbour() {
        WoodyGameOverPosition = Rott.transform.position;
        WaitWoodyGoToRott = true;
        MoveToGoal(Rott, Rott.Zone, WoodyGameOverPosition);
    }

    protected override void OnFinishedEntrance() {
        base.OnFinishedEntrance();
        InputLocked = false;
    }

    /// <summary>
    /// After each base walk step, this refreshes the walking animation once after a fear pause and
    /// checks the level script's target position.
    /// </summary>
    protected override void PostWalk() {
        base.PostWalk();

        // ShouldUpdateWalkingAnimation is set by PlayShortFearAnimation. The refresh waits for
        // real velocity, so the stand pose is not replaced while Woody is still stopped.
        if (ShouldUpdateWalkingAnimation && Velocity.magnitude > 0) {
            ShouldUpdateWalkingAnimation = false;
            UpdateWalkingAnimation();
        }

        if (SignalScriptOnLocation) {
            if (IsAtLocation(ScriptLocation)) {
                GameInfo.Instance.LevelScript.CompleteCurrentAction();
            }
        }
    }

    /// <summary>
    /// Compares only x. For example, with a threshold of 0.5, positions 3.2 and 3.5 differ by 0.3,
    /// so the result is true whatever the y values are.
    /// </summary>
    private bool IsAtLocation(Vector2 loc) {
        return Mathf.Abs(transform.position.x - loc.x) < ScriptLocationThreshold;
    }

    /// <summary>
    /// Callback for the end of any blocking animation. The order matters: restore the hide layer,
    /// finish the entrance, clear hiding after a leave animation, restart or continue movement,
    /// then run the finish animation or the stored click, and only after that start the fear loop.
    /// </summary>
    private bool OnBlockingAnimationEnded(AnimationState blockingAnim) {

        // HideItemToChangeLayer is not cleared here, so the layer restore runs again on every
        // later blocking end until the field is reassigned.
        if (HideItemToChangeLayer != null && HideItemToChangeLayer.PawnToChangeLayerDuringHide != null) {
            HideItemToChangeLayer.PawnToChangeLayerDuringHide.AnimController.AnimationGUIDepth = HideItemToChangeLayer.OriginalLayer;
        }


        // The first blocking animation to end marks the entrance as done, and OnFinishedEntrance
        // unlocks input.
        if (!FinishedEntrance) {
            OnFinishedEntrance();
            FinishedEntrance = true;
        }

        // Each of these animations takes Woody out of a hiding place, so the Hiding flag is
        // cleared.
        if (blockingAnim == AnimationState.BedOut || blockingAnim == AnimationState.Hide_Out || blockingAnim == AnimationState.BeachChairLeave || blockingAnim == AnimationState.LorryLeave ||
                blockingAnim == AnimationState.StatueLeave || blockingAnim == AnimationState.ChairOut || blockingAnim == AnimationState.PipeLeave || blockingAnim == AnimationState.BinHideOut ||
                blockingAnim == AnimationState.BasketLeave) {
            SetHidden(false);

        }

        // A short fear animation paused movement in PlayShortFearAnimation, so the move is
        // restarted. Other animations only continue the move, and not once the game is ending or
        // has ended.
        if (blockingAnim == AnimationState.FearLeftShort || blockingAnim == AnimationState.FearRightShort) {
            RestartMovement();
        }
        else if (!GameInfo.Instance.GameEnding && !GameInfo.Instance.GameEnded) {
            ContinueMovement();
        }

        // The finish branches come first. If a click was stored during a fear animation, that
        // click's move returns before the fear loop is reached.
        if (IsPlayingFinish) {
            GameInfo.Instance.FinishAnimationEnded();
        }
        else if (ShouldPlayFinish) {
            PlayFinishAnimation();
            return true;
        }
        else if (HasMouseInputStored) {
            HasMouseInputStored = false;

            ProcessMoveInput(StoredMousePosition, StoredMouseButton);
            return true;
        }

        if (blockingAnim == AnimationState.FearLeftShort) {
            AnimController.PlayLoopingAnimation(FearLeftRepeat);
            return true;
        }
        else if (blockingAnim == AnimationState.FearRightShort) {
            AnimController.PlayLoopingAnimation(FearRightRepeat);
            return true;
        }

        return false;
    }


    /// <summary>
    /// Once the path is done, this drops the selected inventory, tooltip and move snapshot, and
    /// then releases a pickup block if one is pending.
    /// </summary>
    protected override void OnPathFinished() {
        base.OnPathFinished();
        SetUsedInventory(null);
        ClearTooltip();
        ClearMoveState();
        AnimController.SwitchToStandAnimation();

        CheckForTheBlockWhenUsedItem();

    }

    /// <summary>
    /// Callback for the end of a single animation. The Searching, Trick and Search flags form a
    /// small state machine. A search use plays a take animation or WhatsUp, and that animation's
    /// end then reaches the SearchAnimation branch. Returning true tells the caller that a
    /// follow-up was started. Otherwise the use is marked complete.
    /// </summary>
    protected override bool OnSingleAnimationEnded(AnimationState anim) {
        if (NFH2Path && anim.ToString().Equals("Entrance"))
            InputLocked = false;

        string animString = anim.ToString();
        // Ending one of these three animations clears AnimationsInProgress. That lets Update
        // deliver a postponed alert.
        if (animString.Equals("TrickLaugh") || animString.Equals("WhatsUp") || animString.Equals("TakeInventory")) {
            AnimationsInProgress = false;
        }

        if (ItemToShowAfterAnim != null) {
            ItemToShowAfterAnim.SetActiveObjectHidden(false);
            ItemToShowAfterAnim = null;
        }

        // SearchingItem is set by TryUseItem only when the target is a SearchItem, which is what
        // makes this cast hold.
        if (SearchingItem) {
            SearchingItem = false;
            if (((SearchItem)MovePath.Steps[MoveIndex].Target).HasInventoryItems()) {
                Item targetSearchItem = MovePath.Steps[MoveIndex].Target;

                if (targetSearchItem.UseTakeAnimationSequence) {
                    AnimController.PlayAnimationSequence(MovePath.Steps[MoveIndex].Target.TakeAnimationSequence);
                }
                else {
                    AnimController.PlaySingleAnimation(MovePath.Steps[MoveIndex].Target.TakeAnimation);
                }

                if (targetSearchItem.ActivateUseItemTrick != null) {
                    targetSearchItem.ActivateUseItemTrick.Tricked = true;
                }
            }
            else {
                AnimController.PlaySingleAnimation(AnimationState.WhatsUp);
            }
            // Routes the end of the take or WhatsUp animation to OnFinishAnimationCompelted below.
            SearchAnimation = true;
            return true;
        }
        else if (TrickItem) {
            TrickItem = false;

            Item temp = MovePath.Steps[MoveIndex].Target;

            MovePath.Steps[MoveIndex].Target.OnUseAnimationCompleted();

            if (!( temp.DontLaughWhenTrickItem )) {
                AnimController.PlaySingleAnimation(AnimationState.TrickLaugh);
            }

            //different mat animation when using beer trick
            if (temp.name.Equals("BeerMat")) {
                // The Length check guards the write to index 0.
                if (temp.RottweilerPrimeAnimation.Length > 0) {
                    temp.RottweilerPrimeAnimation[0] = AnimationState.BeachPinLayDown;
                }
            }


            ContinueMovement();
            //kart
            temp.KartBehavior();
            //captain door
            temp.CaptainDoorBehavior();
            //phone
            temp.PhoneBehavior();
            //throne
            temp.ThroneBehavior212();
            temp.PlantCarnivoreBehavior();
            //Fifi
            temp.FifiBoneBehavior();

            if (temp.UseItemMultipleTimes) {
                temp.UseOnce = true;
            }

            return true;
        }
        else if (SearchAnimation) {
            SearchAnimation = false;
            MovePath.Steps[MoveIndex].Target.OnFinishAnimationCompelted();
        }
        else if (MovePath != null && MovePath.Steps[MoveIndex].Target is HideItem hide && (anim == hide.Animation || anim == hide.LeaveAnimation)) {
            hide.OnUseAnimationCompleted();
        }

        // Setting UseCompleted makes IsUsingItem return false.
        UseCompleted = true;
        return false;
    }
    /// <summary>
    /// True while an item move is still waiting for its use to complete and the target wants Woody
    /// to walk up to it.
    /// </summary>
    protected override bool IsUsingItem() {
        return ItemMove && !UseCompleted && MovePath.Steps[MoveIndex].Target.ShouldWalkUp;
    }
    protected override void PlayDoorEnterAnimation(Door door) {
        base.PlayDoorEnterAnimation(door);
        door.PlayWoodyEnterAnimation(this);
    }

    protected override void PlayDoorLeaveAnimation(Door door) {
        // Input stays locked from leaving a door until OnDoorEnterAnimationFinished.
        InputLocked = true;
        base.PlayDoorLeaveAnimation(door);
        door.PlayWoodyLeaveAnimation(this);
    }

    /// <summary>
    /// Places Woody at the far door's offset, and signals the level script if this door was its
    /// target. For doors that are not exits, it replays a click stored during the passage. Then it
    /// either plays a deferred finish animation or checks whether the neighbour or mother has
    /// caught Woody.
    /// </summary>
    internal override void OnDoorEnterAnimationFinished(Door door) {
        if (FinishedEntrance)
            InputLocked = false;
        base.OnDoorEnterAnimationFinished(door);
        transform.position = door.transform.position + door.DeltaExitLocation;
        if (SignalScriptDoor == door) {
            GameInfo.Instance.LevelScript.CompleteCurrentAction();
        }

        if (!door.ExitDoor) {
            // Keeps the lock on if the entrance has not finished yet. The stored click is replayed
            // only after the entrance.
            InputLocked = !FinishedEntrance;
            if (HasMouseInputStored && FinishedEntrance) {
                HasMouseInputStored = false;

                ProcessMoveInput(StoredMousePosition, StoredMouseButton);
            }
        }

        if (IsShouldPlayFinish()) {
            PlayFinishAnimation();
        }
        else {
            HasNeighborCaughtWoody();
            HasMotherCaughtWoody();
        }
    }
    /// <summary>
    /// Lets the item decide whether it is used. BlockWhenPickupSpecialItemRef is recorded even when
    /// the use fails, and CheckForTheBlockWhenUsedItem releases it at path end.
    /// </summary>
    protected override void TryUseItem() {
        base.TryUseItem();
        var item = MovePath.Steps[MoveIndex].Target;
        if (item.BlockWhenUsingPickupItem) {
            BlockWhenPickupSpecialItemRef = item;
        }
        if (item.Use(this)) {
            // Position changes apply in order: a full teleport, then x, then y. For example, an
            // item at (4, 2) with SetWoodyXOnUse and WoodyTargetY 1.5 leaves Woody at x 4 and y
            // 1.5. A WoodyTargetY of 0 means no y change.
            if (item.TeleportWoodyOnUse) {
                transform.position = item.transform.position;
            }

            if (item.SetWoodyXOnUse) {
                transform.position = new Vector3(item.transform.position.x, transform.position.y, transform.position.z);
            }

            if (item.WoodyTargetY != 0f) {
                transform.position = new Vector3(transform.position.x, item.WoodyTargetY, transform.position.z);
            }

            if (item.BlockWhenItemPick) {
                // Discards any stored click so that it is not replayed after the pickup lock.
                InputLocked = true;
                ClearStoreBlockedInput();
            }

            if (!item.UseWoodyAnimationSequence) {
                AnimController.PlaySingleAnimation(item.Animation);
            }
            else {
                AnimController.PlayAnimationSequence(item.AnimationSequence);
            }

            // OnSingleAnimationEnded reads these flags when the use animation ends.
            SearchingItem = (item is SearchItem);
            //added for Trick camera ... to show trick camera for everytime that trick item has been used.
            TrickItem = (item is TrickItem);
        }
    }

    protected override void ShowExitConfirmation() {
        base.ShowExitConfirmation();
        Level.CurrentLevel.ExitMessage.ShowExitConfirmation(ExitConfirmMessage, ConfirmationDismissed, false);
    }

    /// <summary>
    /// Continues the exit if the player accepts, and aborts it otherwise. It always returns true.
    /// </summary>
    private bool ConfirmationDismissed(bool accept) {
        if (accept) {
            ContinueExit();
        }
        else {
            AbortExit();
        }
        return true;
    }

    public void PlayCantUseAnimation() {
        AnimController.PlaySingleAnimation(AnimationState.NoNo);
    }

    public void ToggleMenu() {
        InGameMenu.Toggle();
    }




    /// <summary>
    /// Reads one input per frame in priority order: Escape, mobile press-down, release of button 0,
    /// then release of button 1. A click released in the same frame as Escape is not handled. The
    /// idle timer then resets on movement, and otherwise replays an idle animation every
    /// IdleThreshold seconds.
    /// </summary>
    protected override void FindInput() {
        if (Input.GetKeyUp(KeyCode.Escape)) {
            ToggleMenu();
        }
        /*now we are using this IF to check for all platforms*/
        else if (InputManager.GetMouseButtonDown(0) && Helpers.IsMobileDevice()) {
            // Only the first press is timed. Before the entrance finishes, the time stays at -1,
            // so the release counts as a tap.
            if (!TouchStarted && FinishedEntrance) {
                TouchStarted = true;
                TouchStartedTime = Time.time;
            }

        }
        else if (InputManager.GetMouseButtonUp(0)) {
            TouchStarted = false;
            // The check TouchStartedTime > 0 rejects an untimed press. A long press sends button
            // 1, and anything else sends button 0.
            if (Helpers.IsMobileDevice() && (Time.time - TouchStartedTime > MinSlowMoveTouchTime) && TouchStartedTime > 0.0f) {
                TouchStartedTime = -1f;
                CheckMouseClick(1);
            }
            else {
                CheckMouseClick(0);
            }
        }
        else if (InputManager.GetMouseButtonUp(1)) {
            CheckMouseClick(1);
        }

        if (Velocity.sqrMagnitude > 0) {
            LastInputTime = Time.time;
        }
        else if (!Hiding && Time.time - LastInputTime > IdleThreshold) {
            LastInputTime = Time.time;
            if (NFH2Path) {
            }
            else {

                AnimController.PlaySingleAnimation(IdleAnimations[UnityEngine.Random.Range(0, IdleAnimations.Length)]);

            }
        }
    }

    /// <summary>
    /// A click within 0.1 s after the exit dialog closed is ignored, so the click that closed it
    /// does not also move Woody.
    /// </summary>
    private bool WasShowingConfirmation() {
        return (Time.time - Level.CurrentLevel.ExitMessage.CloseTime <= 0.1f);
    }

    /// <summary>
    /// Drops the click if it is on the HUD, the game is paused, the exit dialog just closed, a
    /// tutorial camera is following the dog, the click was canceled, or Woody is frozen. A hidden
    /// Woody unhides and keeps the click for later. Otherwise the click is stored while input is
    /// blocked, or processed as a move.
    /// </summary>
    private void CheckMouseClick(int mouseButton) {
        if (HUD.CheckClick() || MouseOverHUD || Time.timeScale <= 0f || WasShowingConfirmation() || IsScriptCameraEnabled() || IsCriptCamera3Enabled() 
			|| ClickCanceled || Frozen) {
            return;
        }

        LastInputTime = Time.time;

        if (Hiding && HidingItem != null) {
            // Clicks during the Hide_In animation are dropped. Later clicks unhide Woody, and the
            // stored click is replayed when the leave animation ends.
            if (AnimController.AnimState != AnimationState.Hide_In) {
                Unhide();
                InputLocked = false;
                StoreBlockedInput(Input.mousePosition, mouseButton);
                return;
            }
            return;
        }

        if (InputLocked || AnimController.IsPlayingBlockingAnimation()) {
            // Only the latest blocked click is kept, because StoreBlockedInput overwrites it.
            StoreBlockedInput(Input.mousePosition, mouseButton);
            return;

        }
        // AnimState holds one value, so the XOR is true when it is either Run_Up or Walk_Up. In
        // that case the click only clears the lock instead of moving Woody.
        if (!(AnimController.AnimState == AnimationState.Run_Up ^ AnimController.AnimState == AnimationState.Walk_Up)) {
            if (!DonePassingToOtherZone)
                ProcessMoveInput(Input.mousePosition, mouseButton);
        }
        else {
            InputLocked = false;
        }
        // When not in NFH2 mode and the cached itemAux is a Door, the click is processed here
        // whatever the branch above did.
        if (!NFH2Path && itemAux != null && ( itemAux is Door )) {
            
                ProcessMoveInput(Input.mousePosition, mouseButton);
        }

    }

    internal bool IsScriptCameraEnabled() {
        return TutorialScriptCamera != null && TutorialScriptCamera.IsFollowingRottweiler() ;
    }

    internal bool IsCriptCamera3Enabled() {
        return TutorialScriptCamera3 != null && TutorialScriptCamera3.IsFollowingRottweiler();
    }

    private void StoreBlockedInput(Vector3 mousePosition, int mouseButton) {
        HasMouseInputStored = true;
        StoredMousePosition = mousePosition;
        StoredMouseButton = mouseButton;
    }

    internal void ClearStoreBlockedInput() {
        HasMouseInputStored = false;
        StoredMousePosition = new Vector3(0f, 0f, 0f);
        StoredMouseButton = 0;
    }

    /// <summary>
    /// The snapshot has to be taken before MoveLocation is overwritten, so that StartMoveToLocation
    /// can roll back a rejected move.
    /// </summary>
    private void ProcessMoveInput(Vector3 mousePosition, int mouseButton) {
        SaveMoveState();

        MoveLocation = Camera.main.ScreenToWorldPoint(mousePosition);
        StartMoveToLocation(mouseButton);

    }

    /// <summary>
    /// If the base class accepts the move, sneaking is set from the toggle (never in NFH2Path),
    /// Woody unhides and the walking animation is chosen. If it is rejected, the tooltip and the
    /// selected inventory are cleared and the snapshot is restored.
    /// </summary>
    private void StartMoveToLocation(int mouseButton) {
        if (MoveToLocation()) {
            Sneaking = MbSneakToggle;
            if (NFH2Path) {
                Sneaking = false;
            }
            if (Sneaking && !NFH2Path) {
                SneakFlag = true;
            }
            else {
                SneakFlag = false;
            }
            // A move that is not sneaking is urgent, which matches IsInUrgentMove.
            InUrgentMove = !Sneaking;

            if (Hiding) {
                Unhide();
            }

            UpdateWalkingAnimation();
        }
        else {
            ClearTooltip();
            SetUsedInventory(null);
            LoadMoveState();
        }
    }

    /// <summary>
    /// With the extra height, only the vertical distance is tested. For example, 0.2 + 0.1 + 0.3
    /// accepts any y gap under 0.6.
    /// </summary>
    protected override bool IsAtUseLocation(Item item) {
        if (item.UseWoodyExtraDeltaHeight)
            return Mathf.Abs(transform.position.y - item.transform.position.y) < ItemUseHeightThreshold + item.DeltaUseHeight + ExtraDeltaHeight;
        else
            return base.IsAtUseLocation(item);
    }


    /// <summary>
    /// Items other than doors get one step whose position is offset by the item's
    /// DeltaWoodyLocation. Doors use the base step building.
    /// </summary>
    protected override void AddItemStep(ref Path path, Item targetItem) {
        if (targetItem is Door)
            base.AddItemStep(ref path, targetItem );
        else
            path.Steps.Add(new Step(targetItem, targetItem.DeltaWoodyLocation));
    }



    internal override void MoveToGoal(Item targetItem, Zone targetZone, Vector3 targetLocation, bool stopAtExitDoor) {
        HUD.ShowDescription = false;         // show description always appear at the top left corner so we need to hide just for very moment to update .

        base.MoveToGoal(targetItem, targetZone, targetLocation, stopAtExitDoor);

    }
    /// <summary>
    /// True only when the path starts at the door Woody last exited and he is still standing at
    /// that door.
    /// </summary>
    protected override bool ShouldExitDoorNow(Path path) {
        if (path == null || path.Steps.Count == 0) {
            return false;
        }

        return path.Steps[0].TargetDoor != null && AtDoorLocation && LastExitDoor == path.Steps[0].TargetDoor;
    }


    /// <summary>
    /// Adjusts the move before the base check. If an inventory item is selected and nothing was
    /// clicked, the move is aborted, unless a door was clicked, in which case the door becomes the
    /// use target. A click on the hiding place just left becomes a plain walk to its
    /// TargetLocation.
    /// </summary>
    protected override bool ShouldAbortMove(ref Item targetItem, ref Door targetDoor, ref Zone targetZone, ref bool stopAtExitDoor, ref Vector3 targetLocation) {
        if (targetItem == null && InvManager.UsedInventory != null) {
            if (targetDoor == null) {
                SetUsedInventory(null);
                return true;
            }
            else {
                targetItem = targetDoor;
                stopAtExitDoor = false;
                targetZone = targetItem.Zone;
                targetDoor = null;
            }
        }

        if (WasHiding) {
            WasHiding = false;
            if (targetItem == LastHidingItem && targetItem != null) {
                LastHidingItem = null;
                ClearTooltip();
                targetLocation = targetItem.TargetLocation;
                targetItem = null;
            }
        }
        return base.ShouldAbortMove(ref targetItem, ref targetDoor, ref targetZone, ref stopAtExitDoor, ref targetLocation);
    }

    private void SaveMoveState() {
        LastMoveLocationChanged = MoveLocationChanged;
        LastMoveLocation = MoveLocation;
        LastMoveIndex = MoveIndex;
        LastPortalMove = PortalMove;
        LastItemMove = ItemMove;
        LastMovePath = MovePath;
    }

    /// <summary>
    /// Restores exactly the fields that SaveMoveState copied.
    /// </summary>
    private void LoadMoveState() {
        MoveLocationChanged = LastMoveLocationChanged;
        MoveLocation = LastMoveLocation;
        MoveIndex = LastMoveIndex;
        PortalMove = LastPortalMove;
        ItemMove = LastItemMove;
        MovePath = LastMovePath;
    }

    internal void ClearMoveState() {
        LastMoveLocationChanged = false;
        LastMoveLocation = Vector3.zero;
        LastMoveIndex = 0;
        LastPortalMove = false;
        LastItemMove = false;
        LastMovePath = null;
    }



    /// <summary>
    /// Without a selected inventory item, clicking a floor item becomes a walk into that item's
    /// zone.
    /// </summary>
    protected override void CheckTargetItem(ref Item targetItem, ref Zone targetZone) {
        base.CheckTargetItem(ref targetItem, ref targetZone);

        if (targetItem != null && targetItem.IsFloor && InvManager.UsedInventory == null) {
            targetZone = targetItem.Zone;
            targetItem = null;
        }
    }


    protected override bool IsInUrgentMove() {
        return !Sneaking;
    }

    /// <summary>
    /// A floor item is reached with a selected inventory item only if its type matches the floor's
    /// RequiredInventory. Every other target is accepted.
    /// </summary>
    protected override bool ShouldGoToItem(Item targetItem) {
        if (targetItem == null || !targetItem.IsFloor || InvManager.UsedInventory == null) {
            return true;
        }
        else {
            return InvManager.UsedInventory.Type == targetItem.RequiredInventory;
        }
    }


    /// <summary>
    /// Expects a selected inventory item. The wrong-zone tooltip shows only while
    /// WrongZoneDescritionTooltip is set, and that flag is cleared after one showing.
    /// </summary>
    protected override void PlayWontGoAnimation() {

        WrongZoneItem = InvManager.UsedInventory.Item;


        if (WrongZoneDescritionTooltip && InvManager.UsedInventory.WrongZoneTooltip != string.Empty) {
            HUD.ShowItemTooltip(InvManager.UsedInventory.WrongZoneTooltip, transform.position + DeltaDescriptionLocation, false);
            WrongZoneDescritionTooltip = false;
        }
        /*shows why woody won't reach the targeted item*/
        AnimController.PlaySingleAnimation(AnimationState.NoNo);
    }

    /// <summary>
    /// Picks the dominant axis of the direction to MoveLocation, with ties going to the horizontal
    /// axis. For example, a direction of (0.6, -0.8) has the larger y part and y is negative, so
    /// Run_Down is chosen, or Walk_Down when sneaking.
    /// </summary>
    protected override void UpdateWalkingAnimation() {
        Vector3 norm = ( MoveLocation - transform.position ).normalized;

        if (Mathf.Abs(norm.x) >= Mathf.Abs(norm.y)) {
            if (norm.x > 0) {
                if (!Sneaking) {
                    AnimController.PlayLoopingAnimation(AnimationState.Run_Right, true);
                }
                else {
                    AnimController.PlayLoopingAnimation(AnimationState.Walk_Right, true);
                }
            }
            else {
                if (!Sneaking) {
                    AnimController.PlayLoopingAnimation(AnimationState.Run_Left, true);
                }
                else {
                    AnimController.PlayLoopingAnimation(AnimationState.Walk_Left, true);
                }
            }
        }
        else {
            if (norm.y > 0) {
                if (!Sneaking) {
                    AnimController.PlayLoopingAnimation(AnimationState.Run_Up, true);
                }
                else {
                    AnimController.PlayLoopingAnimation(AnimationState.Walk_Up, true);
                }
            }
            else {
                if (!Sneaking) {
                    AnimController.PlayLoopingAnimation(AnimationState.Run_Down, true);
                }
                else {
                    AnimController.PlayLoopingAnimation(AnimationState.Walk_Down, true);
                }
            }
        }
    }

    protected override void CheckMoveLocationY() {
        base.CheckMoveLocationY();
        // Complex steps with a transition add that transition's Woody offset to the target.
        if (MovePath.Steps[MoveIndex].ComplexMove && MovePath.Steps[MoveIndex].TargetTransition != null)
            MoveLocation += MovePath.Steps[MoveIndex].TargetTransition.DeltaWoodyLocation;
    }

    /*different portal animation when Woody is sneaking*/
    protected override AnimationState GetPortalDownAnimation() {
        return Sneaking ? PortalSneakDownAnimation : PortalDownAnimation;
    }
    protected override AnimationState GetPortalUpAnimation() {
        return Sneaking ? PortalSneakUpAnimation : PortalUpAnimation;
    }

    internal bool HasInventory(InventoryType RequiredInventory) {
        return InvManager.HasInventory(RequiredInventory);
    }

    internal bool IsUsingInventory(InventoryType RequiredInventory) {
        return InvManager.IsUsingInventory(RequiredInventory);
    }

    internal void AddInventory(Inventory[] InventoryItems) {
        InvManager.AddInventory(InventoryItems);
    }

    internal void OnSearchItemUsed(SearchItem searchItem) {
        if (SearchBehavior != null) {
            SearchBehavior.OnSearchItemUsed(searchItem);
        }
    }

    internal void Freeze() {
        Frozen = true;
        PauseMovement();
    }

    internal void UnFreeze() {
        Frozen = false;
        UnPauseMovement();
    }

    /// <summary>
    /// Stops Woody and pauses his move. An alerter with a smaller x than Woody's gives the left
    /// animation. PostWalk later refreshes the walk animation.
    /// </summary>
    private void PlayShortFearAnimation(Alerter alerter) {
        Velocity = default( Vector3 );
        AnimController.SwitchToStandAnimation();
        PauseMovement();
        if (alerter.transform.position.x < transform.position.x) {
            AnimController.PlaySingleAnimation(ShortFearAnimationLeft);
        }
        else {
            AnimController.PlaySingleAnimation(ShortFearAnimationRight);
        }
        ShouldUpdateWalkingAnimation = true;
    }

    internal bool IsInZone(
        Zone testZone) {
        // A warping Woody counts as in no zone.
        return testZone == Zone && !IsWarping;
    }
    /// <summary>
    /// The alerter is stored even when the alert is postponed. Frozen Woody, and alerters in
    /// another zone, are ignored.
    /// </summary>
    internal void SeeAlerter(Alerter alerter) {
        Alerter = alerter;
        if (AnimationsInProgress) {
            PostponeAlert = true;
            return;
        }
        if (Frozen || alerter.Zone != Zone) {
            return;
        }
        PlayShortFearAnimation(alerter);
    }

    internal void SetCurrentInventory(Inventory inventory) {
        InvManager.SetCurrentInventory(inventory);

        // The action only follows the current inventory while Woody is in the Hover state.
        if (State == WoodyState.Hover) {
            if (inventory == null) {
                Action = WoodyAction.Goto;
            }
            else {
                Action = WoodyAction.UseWith;
            }
        }
    }

    internal void SetUsedInventory(Inventory inventory) {
        InvManager.UsedInventory = inventory;
        // State mirrors whether an inventory item is being used.
        State = ( inventory == null ) ? WoodyState.Hover : WoodyState.Action;
    }

    internal bool IsSneaking() {
        // A Woody who is nearly stationary also counts as sneaking.
        return Sneaking || Velocity.sqrMagnitude < MinimumVelocitySquared;
    }

    internal void Hide(HideItem hideItem) {
        SetHidden(true);
        LastHidingItem = HidingItem = hideItem;
    }

    /// <summary>
    /// Only sets the Hiding flag. Unhide updates the animator separately.
    /// </summary>
    internal override void SetHidden(bool hidden) {
        Hiding = hidden;
    }

    /// <summary>
    /// WasHiding and LastHidingItem let ShouldAbortMove turn the next click on the same hiding
    /// place into a plain walk.
    /// </summary>
    internal void Unhide() {
        SetHidden(false);
        AnimController.Hidden = false;
        LastHidingItem = HidingItem;
        if (HidingItem != null) {
            HidingItem.Leave();
            HidingItem = null;
        }
        WasHiding = true;
    }

    /// <summary>
    /// While Woody is passing a door or hiding, the finish is deferred through ShouldPlayFinish,
    /// and hiding also unhides him. Otherwise the win or lose animation plays, and its end is
    /// reported by OnBlockingAnimationEnded.
    /// </summary>
    internal void PlayFinishAnimation() {
        if (IsPassingDoor()) {
            ShouldPlayFinish = true;
            LastInputTime = Time.time;
        }
        else if (Hiding) {
            ShouldPlayFinish = true;
            LastInputTime = Time.time;
            Unhide();
        }
        else {
            IsPlayingFinish = true;
            if (GameInfo.Instance.Won) {
                AnimController.PlaySingleAnimation(WinAnimation);
            }
            else {
                AnimController.PlaySingleAnimation(LoseAnimation);
            }
        }
    }

    internal void ClearTooltip() {
        HUD.ClearPermanentTooltip();
    }

    internal void ShowAfterFinishAnimation(Item hiddenItem) {
        ItemToShowAfterAnim = hiddenItem;
    }

    internal bool HasAnyMenuOpen() {
        return InGameMenu.enabled;
    }

    internal void PlayTrickDone() {
        HUD.PlayTrickDone();
        HUD.PlayWoodyLaugh();
    }

    /// <summary>
    /// The toggle flips even in NFH2Path, but Sneaking stays false there. A Woody already moving
    /// switches his animation at once.
    /// </summary>
    internal void ToggleSneak() {

        MbSneakToggle = !MbSneakToggle;

        if (MbSneakToggle && !NFH2Path) {
            SneakFlag = true;
            Sneaking = true;
        }
        else {
            SneakFlag = false;
            Sneaking = false;
        }
        if (IsMoving()) {
            UpdateWalkingAnimation();
        }
    }

    internal bool MbSneakToggle;
    internal bool MouseClickAfterDexterity;

    private bool HideAux;
    private Item itemAux;
    private bool UnlockOneTime;

    //for using item which will block woody when using pickup item. and applied to relase block woody when using alreadypicked item.
    private Item BlockWhenPickupSpecialItemRef;
    /*this function will check if woody has to be unblock when he used the item*/
    public void CheckForTheBlockWhenUsedItem() {
        if (BlockWhenPickupSpecialItemRef != null) {
            if (BlockWhenPickupSpecialItemRef.BlockWhenUsingPickupItem) {
                InputLocked = false;
                ClearStoreBlockedInput();
                BlockWhenPickupSpecialItemRef = null;
            }
        }
    }

    public bool IsShouldPlayFinish() {
        return ShouldPlayFinish;
    }

    /// <summary>
    /// Lets other code run one step of Update directly.
    /// </summary>
    public void DoUpdate() {
        Update();
    }

    /// <summary>
    /// Its PawnToChangeLayerDuringHide gets OriginalLayer back in OnBlockingAnimationEnded.
    /// </summary>
    public Item HideItemToChangeLayer = null;
}
