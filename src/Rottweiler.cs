/*
 * Drives the rottweiler pawn's reactions on top of Pawn and its ActionManager. It notices tricked
 * items when entering a zone or walking near them, and hears alerters and alarms, turning each
 * into an urgent routine action. While passing a door or busy with an action that postpones
 * alarms, those reactions are parked in flags (ShouldStartSurpriseActionFar, PendingAlarm) that
 * CheckSurpriseActionFar, CheckPendingAlarm, OnChangeZone and Update drain later.
 * PlayAngryAnimation raises the anger meter and builds an angry-plus-fix sequence; when that
 * sequence ends, OnAnimationSequenceEnded fixes the item, stops or restarts the action and may
 * send the pawn to the toilet. Update decays anger and starts the routine after a delay.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class Rottweiler : Pawn
{
  /// <summary>
  /// Selects which clip array PlayAudienceLaugh draws from: Medium for a first classic-mode trick,
  /// Big for a repeat.
  /// </summary>
  private enum AudienceLaugh
  {
    Medium,
    Big
  }

  /// <summary>
  /// Direction bucket that UpdateWalkingAnimation derives from the dominant axis of the move
  /// vector.
  /// </summary>
  private enum WalkingDirection
  {
    Left,
    Down,
    Right,
    Up
  }

  /// <summary>
  /// Exclusive upper bound for the integer Random.Range, so the laugh index is 0, 1 or 2;
  /// MediumLaughs and BigLaughs each need at least three clips.
  /// </summary>
  private const int MaxLaughs = 3;
  public ActionManager ActionManager;

  /// <summary>
  /// Compared each walking update in UpdateWalking against the item's GetDistanceToPawn.
  /// </summary>
  [Tooltip("After a tricked item if seen this close it will activate this behavior")]
  public float NoticeWhenNearTrickedDistance = 0.03f;

  /// <summary>
  /// Countdown in seconds, set to 1.5 in Start. The first routine action starts on the frame it
  /// reaches zero or below, and it stays there, so that start happens once.
  /// </summary>
  private float DelayStart;
  public RoutineActionSurpriseFar SurpriseActionFar;
  public RoutineActionSurpriseNear SurpriseActionNear;
  public RoutineActionSurpriseNear FallAction;
  public RoutineActionUse ToiletAction;
  public RoutineActionGrab GrabFixingItemAction;
  public RoutineActionUseFixingItem UseFixingItemAction;
  public Woody Woody;
  public AnimationState PortalRunDownAnimation = AnimationState.Run_Down;
  public AnimationState PortalRunUpAnimation = AnimationState.Run_Up;
  /// <summary>
  /// Set by RunToTrickedItem and consumed in OnSingleAnimationEnded, so the urgent run starts only
  /// after the surprise animation finishes.
  /// </summary>
  private bool ShouldStartUrgentAction;
  /// <summary>
  /// Set by PlayAngryAnimation and read when the angry sequence ends, by FixTrickedItem and
  /// CheckRushToToilet.
  /// </summary>
  private TrickItem TrickedItem;
  /// <summary>
  /// Kept between 0 and AngryMeterMaximum: PlayAngryAnimation clamps the top and Update clamps the
  /// bottom.
  /// </summary>
  internal float AngryMeter;
  /// <summary>
  /// Units per second subtracted in Update while CanDecreaseAngryMeter is set.
  /// </summary>
  public float AngryMeterDecay = 6f;
  public float AngryMeterMaximum = 100f;
  /// <summary>
  /// Gates decay. Outside the NFH2 path each angry reaction clears it, and every OnUseEnded sets it
  /// again.
  /// </summary>
  internal bool CanDecreaseAngryMeter;
  public bool IsTestingAnimation;
  public AnimationState[] TestSequence;
  public RoutineActionUse AlarmAction;
  public bool RushToToiletOnStart;
  public bool IgnoreWoody;
  public AudioClip[] MediumLaughs;
  public AudioClip[] BigLaughs;
  public float LaughVolume = 1f;
  public bool IgnoreStartedByWoody;
  /// <summary>
  /// These two flags are chosen from Item.ReuseAfterFix in PlayAngryAnimation and applied when the
  /// angry sequence ends, or at once for items that are angry without animations.
  /// </summary>
  private bool ShouldStopAction;
  private bool ShouldRestartAction;

  /// <summary>
  /// Candidates for the random freak-out played when the meter is at its maximum.
  /// </summary>
  private List<AnimationState> FreakOutAnimations = new List<AnimationState>(new []{AnimationState.RottFreakoutHead, AnimationState.RottFreakoutShoe});

  internal Item FixingItem;
  internal bool IsUsingToilet;
  private bool IsPlayingAngryAnimation;
  private bool ShouldStartSurpriseActionFar;
  public RoutineActionHitWoody HitWoodyAction;
  internal bool IsPlayingWoodyHit;
  internal bool MovingToHitWoody;
  /// <summary>
  /// An alarm raised while the pawn could not leave; CheckPendingAlarm replays it once.
  /// </summary>
  private Item PendingAlarmItem;
  private bool PendingAlarm;
  public float MinDistanceToNearestDoor = 0.6f;
  private bool HoldingCake;
  private bool HasFifi;
  private bool HasBowlingBall;
  private bool HasSkates;
  /// <summary>
  /// Set by PostponeAlarm and cleared by ContinueAlarm; while set, HearAlerter only raises
  /// ShouldStartSurpriseActionFar.
  /// </summary>
  private bool AlarmPostponed;
  /// <summary>
  /// Item whose angry reaction was deferred while another pawn comes to hit. Comparing against it
  /// keeps the replay in ContinueAngryAnimation from deferring a second time.
  /// </summary>
  private Item ItemToIgnoreNextTime;
  private bool ShouldContinueMovement;
  /// <summary>
  /// An alerter heard while standing in a non-Bed action; Update starts the surprise once the pawn
  /// is moving again.
  /// </summary>
  private bool WasAlerted;
  private Alerter RottAlerter;
  private RoutineActionUse CheckAlarmNextAction;
  public bool AnimalTutorial;
  public Kid kid;
  internal bool NFH2TutorialAux;
  internal bool TrickedAux;
  internal int AngryCountTicks;
  internal bool DoneYelling;
  internal bool ShowCoins;
  internal bool DeckChairAux;
  internal bool NormalPosAux;
  private TrickItem ItemAngryAux;
  private int randomNumber;

  /// <summary>
  /// Hooks OnLastSequenceElementPlaying into the anim controller and arms the start delay. On the
  /// NFH2 path, anger decays from the start.
  /// </summary>
  protected override void Start()
  {
    base.Start();
    ExitConfirmationShown = true;
    AnimController.SetLastSequenceElementPlayingDelegate(OnLastSequenceElementPlaying);
    DelayStart = 1.5f;
    IsSleeping = false;

    if (GameInfo.Instance.Woody != null && GameInfo.Instance.Woody.NFH2Path) {
      CanDecreaseAngryMeter = true;
    }
  }

  /// <summary>
  /// Unless the door walks up, snaps Y to the zone's default height after entering.
  /// </summary>
  internal override void OnDoorEnterAnimationFinished(Door enterDoor)
  {
    base.OnDoorEnterAnimationFinished(enterDoor);
    if (!enterDoor.ShouldWalkUp)
      transform.position = new Vector3(transform.position.x, Helpers.GetDefaultZoneY(this), transform.position.z);
    if (MovingToAlarm() && Zone.Alerter != null)
      if (!GameInfo.Instance.CanRottweilerSeeWoody())
        return;
  }

  /// <summary>
  /// Returns true only when a new action was started. The checks run in priority order: tricked
  /// notice-on-enter items, then a postponed surprise, then a pending alarm. Every
  /// NoticeOnEnterItems entry must be a TrickItem, or the cast throws.
  /// </summary>
  protected override bool OnChangeZone()
  {
    base.OnChangeZone();

    // OldZone makes repeated calls inside the same zone do nothing.
    if (OldZone == Zone)
      return false;
    OldZone = Zone;

    foreach (Item item in Zone.NoticeOnEnterItems) {
      TrickItem trickItem = (TrickItem)item;
      // DirtyCarpet is skipped here; it is handled after the yelling at the end of
      // OnAnimationSequenceEnded.
      if (trickItem.Tricked && !item.name.Equals("DirtyCarpet")) {
        RunToTrickedItem(item);
        return true;
      }
    }

    if (CanCheckSurpriseActionFar() && CheckSurpriseActionFar()) return true;
    if (CheckPendingAlarm()) return true;
    // Pairs with OnRottweilerLeave in WarpThroughDoor, so the alerter being run to learns the pawn
    // has arrived.
    if (IsRunningToAlerter() && Zone.Alerter == SurpriseActionFar.Item) Zone.Alerter.OnRottweilerEnter();
    return false;
  }

  /// <summary>
  /// Blocked while fetching a fixing item that postpones alarms; otherwise the active Behavior, if
  /// any, decides.
  /// </summary>
  private bool CanCheckSurpriseActionFar()
  {
    if (IsFixingBlockingItem()) return false;
    return Behavior == null || Behavior.CanCheckSurpriseActionFar();
  }

  /// <summary>
  /// True when the current action, or the action a current move leads to, is a grab or
  /// use-fixing-item that postpones alarms.
  /// </summary>
  private bool IsFixingBlockingItem()
  {
    if ((ActionManager.CurrentAction is RoutineActionGrab || ActionManager.CurrentAction is RoutineActionUseFixingItem) && ActionManager.CurrentAction.IsAlarmPostponed()) {
      return true;
    } else if (ActionManager.CurrentAction is RoutineActionMove && (((RoutineActionMove) ActionManager.CurrentAction).NextAction is RoutineActionGrab || ((RoutineActionMove) ActionManager.CurrentAction).NextAction is RoutineActionUseFixingItem) && ((RoutineActionMove)ActionManager.CurrentAction).NextAction.IsAlarmPostponed()) {
      return true;
    } else {
      return false;
    }
  }

  /// <summary>
  /// The flag is cleared before moving, so the alarm fires once. While postponed or passing a door,
  /// it returns false and keeps the flag for a later call.
  /// </summary>
  internal bool CheckPendingAlarm(RoutineAction nextAction = null)
  {
    if (IsAlarmPostponed() || IsPassingDoor() || !PendingAlarm)
      return false;
    PendingAlarm = false;
    MoveToAlarm(PendingAlarmItem, nextAction);
    return true;
  }

  private bool IsRunningToAlerter()
  {
    return ActionManager.ActualAction == SurpriseActionFar && ActionManager.ActualAction.Item is Alerter;
  }

  /// <summary>
  /// Notifies the alerter before base.WarpThroughDoor changes Zone, so the zone being left is told.
  /// </summary>
  protected override void WarpThroughDoor(Door targetDoor)
  {
    if (Zone.Alerter != null)
      Zone.Alerter.OnRottweilerLeave();
    base.WarpThroughDoor(targetDoor);
  }

  /// <summary>
  /// As a use sequence plays its last element, an untricked item with AlertNext makes the next
  /// action's item play its alert animation. It always returns false.
  /// </summary>
  protected bool OnLastSequenceElementPlaying()
  {
    if (ActionManager.CurrentAction is RoutineActionUse && ((RoutineActionUse) ActionManager.CurrentAction).AlertNext && !ActionManager.CurrentAction.Item.IsTricked()){
      ActionManager.GetNextAction().Item.PlayAlertAnimation();
    }
    return false;
  }

  /// <summary>
  /// Ignored while already heading to an alerter. The alerter is stored in SurpriseActionFar.Item
  /// first, so a postponed start reuses it. Busy or postponed leads to the flag, moving leads to an
  /// immediate start, and standing records it for Update unless the current item is Bed; animal
  /// tutorial mode starts at once.
  /// </summary>
  internal void HearAlerter(Alerter alerter, bool triggeredByWoody)
  {
    if (MovingToAlarm())
      return;

    SurpriseActionFar.Item = alerter;
    // && binds tighter than ||, so this postpones when passing a door, in a portal move, or in a
    // postponed action whose item is not tricked.
    if (IsPassingDoor() || PortalMove || IsAlarmPostponed() && !ActionManager.CurrentAction.Item.Tricked)
      PostponeAlerterAction(alerter);
    else if (AlarmPostponed)
    {
      PostponeAlerterAction(alerter);
    }
    else if (AnimController.IsMoving())
    {
      CheckHiddenItem();
      StartSurpriseActionFar(triggeredByWoody);
    }
    else
    {
      if (ActionManager.CurrentAction != null && ActionManager.CurrentAction.Item != null && !ActionManager.CurrentAction.Item.name.Equals("Bed")){
        WasAlerted = true;
        RottAlerter = alerter;
      }
      if(AnimalTutorial)
      {
        GameInfo.Instance.Rottweiler.ActionManager.Unfreeze();
        CheckHiddenItem();
        StartSurpriseActionFar(triggeredByWoody);
      }
    }
  }

  /// <summary>
  /// Only raises the flag: the alerter is already in SurpriseActionFar.Item, and
  /// CheckSurpriseActionFar later starts it as triggered by Woody.
  /// </summary>
  private void PostponeAlerterAction(Alerter alerter)
  {
      ShouldStartSurpriseActionFar = true;
  }

  /// <summary>
  /// True when the current action's item is an Alerter, or a current move leads to an action on an
  /// Alerter.
  /// </summary>
  private bool MovingToAlarm()
  {
    if (ActionManager == null)
      return false;
    RoutineActionMove currentAction = this.ActionManager.CurrentAction as RoutineActionMove;
    return this.ActionManager.CurrentAction != null && this.ActionManager.CurrentAction.Item is Alerter || currentAction != null && currentAction.NextAction != null && currentAction.NextAction.Item is Alerter;
  }

  /// <summary>
  /// Re-shows the item hidden during a use action, so it is not left hidden when the pawn is pulled
  /// away.
  /// </summary>
  internal void CheckHiddenItem()
  {
    if (!(ActionManager.CurrentAction is RoutineActionUse) || !(ActionManager.CurrentAction.Item != null) || !((RoutineActionUse) ActionManager.CurrentAction).HideObjectDuringUse)
      return;
    ((RoutineActionUse) ActionManager.CurrentAction).Item.SetActiveObjectHidden(false);
  }

  /// <summary>
  /// Pauses and plays the item's far-surprise animation, using the Left variant when moving right
  /// and Right otherwise. The urgent run itself starts when that animation ends.
  /// </summary>
  internal void RunToTrickedItem(Item item)
  {
    SurpriseActionFar.Item = item;
    ShouldStartUrgentAction = true;
    PauseMovement();

    if (this.ActionManager.Owner.IsMovingRight())
      AnimController.PlaySingleAnimation(item.SurpriseFarLeft);
    else
      AnimController.PlaySingleAnimation(item.SurpriseFarRight);
  }

  /// <summary>
  /// An urgent run queued by RunToTrickedItem takes precedence over plain continued movement;
  /// either one marks the animation end as handled.
  /// </summary>
  protected override bool OnSingleAnimationEnded(AnimationState anim)
  {
      if (ShouldStartUrgentAction){

        ShouldStartUrgentAction = false;
        ContinueMovement();
        AdvanceToUrgentMove = true;
        ActionManager.StartUrgentAction(SurpriseActionFar);
        return true;
      }
      if (ShouldContinueMovement){
        ShouldContinueMovement = false;
        ContinueMovement();
        return true;
      }
      return base.OnSingleAnimationEnded(anim);
  }

  protected override void PlayDoorEnterAnimation(Door door)
  {
    base.PlayDoorEnterAnimation(door);
    door.PlayRottweilerEnterAnimation(this);
  }

  protected override void PlayDoorLeaveAnimation(Door door)
  {
    base.PlayDoorLeaveAnimation(door);
    door.PlayRottweilerLeaveAnimation(this);
  }

  /// <summary>
  /// Reports not using an item in animation-test mode.
  /// </summary>
  protected override bool IsUsingItem()
  {
    if (IsTestingAnimation)
      return false;
    return ActionManager.CurrentAction != null && ActionManager.CurrentAction is RoutineActionUse;
  }

  private void FixTrickedItem()
  {
    if (TrickedItem == null)
      return;
    TrickedItem.TryFix();
  }

  internal override ActionManager GetActionManager()
  {
    return this.ActionManager;
  }

  /// <summary>
  /// Priority: sickness, then urgent run, then Fifi, then the default.
  /// </summary>
  protected override AnimationState GetPortalUpAnimation()
  {
    if (FeelSick)
      return AnimationState.RunWCUp;
    if (InUrgentMove)
      return PortalRunUpAnimation;
    if (HasFifi)
      return AnimationState.FifiWalkUp;
    return PortalUpAnimation;
  }

  /// <summary>
  /// The same priority as the up animation, with skates added before the default.
  /// </summary>
  protected override AnimationState GetPortalDownAnimation()
  {
    if (FeelSick)
      return AnimationState.RunWCDown;
    if (InUrgentMove)
      return PortalRunDownAnimation;
    if (HasFifi)
      return AnimationState.FifiWalkDown;
    if (HasSkates)
      return AnimationState.SkiWalk2;
    return PortalDownAnimation;
  }

  /// <summary>
  /// Runs when an animation sequence ends. In order it handles the tutorial teleport, notifies
  /// behaviors, short-circuits for the Woody hit, fixes the tricked item, applies the queued stop
  /// or restart, checks the toilet rush, and checks DirtyCarpet after Dog/Chili yelling.
  /// </summary>
  protected override bool OnAnimationSequenceEnded()
  {

    if(this.ActionManager != null && this.ActionManager.CurrentAction != null && this.ActionManager.CurrentAction.Item != null && this.ActionManager.CurrentAction.Item.NFH2Tutorial && this.ActionManager.CurrentAction.Item.Tricked && this.ActionManager.CurrentAction.Item.LinkedItemTrick != null && this.ActionManager.CurrentAction.Item.LinkedItemTrick.Tricked) {

        this.ActionManager.CurrentAction.Item.NFH2Tutorial = false;
        NFH2TutorialAux = true;
        // Teleports to a fixed position and takes the zone of the first routine action's item.
        this.transform.position = new Vector3(-4.9f,1.5f,0f);
        this.Zone = this.ActionManager.Actions[0].Item.Zone;
    }

    BehaviorOnAnimationSequenceEnded();
    // While the Woody-hit animation plays, the end goes to GameInfo and none of the later steps
    // run.
    if (IsPlayingWoodyHit)
    {
      GameInfo.Instance.FinishAnimationEnded();
      return false;
    }
    bool handled = base.OnAnimationSequenceEnded();
    if (IsTestingAnimation)
    {
      AnimController.PlayAnimationSequence(TestSequence);
      handled = false;
    }
    // Fixing comes before the stop or restart below, so a restarted action sees the item fixed.
    FixTrickedItem();

    // An Iron item on the last routine action with ChangeIronRoutineLastPath set advances the
    // routine once; the flag is cleared first.
    if (ActionManager.CurrentAction.Item != null && ActionManager.CurrentAction.Item.name.Equals("Iron") && ActionManager.getActiveIndex == ActionManager.Actions.Length-1 && ActionManager.CurrentAction.Item.ChangeIronRoutineLastPath){
      ActionManager.CurrentAction.Item.ChangeIronRoutineLastPath = false;
      ActionManager.StartNextAction();
    }
    
    // Stop wins over restart; only one is applied per sequence end.
    if (ShouldStopAction)
    {
      ShouldStopAction = false;
      this.ActionManager.StopCurrentAction();
      handled = true;
    }
    else if (ShouldRestartAction)
    {
      ShouldRestartAction = false;
      this.ActionManager.RestartCurrentAction();
      handled = true;
    }    
    // Only sequences started by PlayAngryAnimation can trigger the toilet rush.
    if (IsPlayingAngryAnimation)
    {
      IsPlayingAngryAnimation = false;
      if (CheckRushToToilet())
      {
      }
    }
    // Cleared only after the toilet check, which reads the fixed item.
    TrickedItem = null;

    // After a Dog or Chili sequence whose first left-surprise element is Angry, a tricked
    // DirtyCarpet in this zone starts an urgent surprise run to it. DoneYelling is true only
    // during this check.
    if (ActionManager.CurrentAction.Item != null) {
      if (ActionManager.CurrentAction.Item.name.Equals("Dog") || ActionManager.CurrentAction.Item.name.Equals("Chili")) {
        if (ActionManager.CurrentAction.Item.SurpriseSequenceLeft.Length > 0 && ActionManager.AngryAnimationStarted) {
         // Enum ToString yields the member name, which is compared to "Angry".
         string auxString = ActionManager.CurrentAction.Item.SurpriseSequenceLeft[0].ToString();

         if (auxString.Equals("Angry")) {
            ActionManager.AngryAnimationStarted = false;
            ActionManager.MovementToGoalDone = false;
            ActionManager.SameZone = false;
            DoneYelling = true;

            if (this != null && this is Rottweiler && this.Zone != null && this.Zone.NoticeOnEnterItems != null && this.Zone.NoticeOnEnterItems.Count > 0 && DoneYelling) {
              foreach (Item item in Zone.NoticeOnEnterItems) {
                TrickItem trickItem = (TrickItem)item;
                if (trickItem.Tricked && item.name.Equals("DirtyCarpet") && Zone == item.Zone && GameInfo.Instance.Rottweiler.DoneYelling) {
                    GameInfo.Instance.Rottweiler.DoneYelling = false;
                    GameInfo.Instance.Rottweiler.ContinueMovement();
                    GameInfo.Instance.Rottweiler.AdvanceToUrgentMove = true;
                    GameInfo.Instance.Rottweiler.SurpriseActionFar.Item = item;
                    ActionManager.StartUrgentAction(GameInfo.Instance.Rottweiler.SurpriseActionFar);
                }
              }
            }
            DoneYelling = false;
          }
        }
      }
    }
    
    return handled;
  }

  /// <summary>
  /// Notifies the primary behavior, if any, then each secondary one; SecondaryBehaviors must not be
  /// null.
  /// </summary>
  private void BehaviorOnAnimationSequenceEnded()
  {
    if (Behavior != null)
      Behavior.OnAnimationSequenceEnded();
    for (int index = 0; index < SecondaryBehaviors.Length; ++index)
      SecondaryBehaviors[index].OnAnimationSequenceEnded();
  }

  /// <summary>
  /// A step with a Target reads that target's current TargetLocation on every call; otherwise it
  /// uses the step's fixed location.
  /// </summary>
  protected override void UpdateMoveLocation()
  {
    if (MovePath.Steps[MoveIndex].Target != null)
      MoveLocation = MovePath.Steps[MoveIndex].Target.TargetLocation;
    else
      MoveLocation = MovePath.Steps[MoveIndex].TargetLocation;
  }

  /// <summary>
  /// Returns true after starting the toilet action; CauseSicknessWhenTricked decides whether the
  /// pawn walks sick.
  /// </summary>
  private bool CheckRushToToilet()
  {
    if (TrickedItem != null && TrickedItem.CauseRushToToilet())
    {
      MoveToToilet(TrickedItem.CauseSicknessWhenTricked);
      return true;
    }
    return false;
  }

  /// <summary>
  /// Reacts to a tricked item: it adjusts position, reveals linked objects, raises anger and picks
  /// angry animations by game mode. Then it either finishes at once, defers to another pawn, or
  /// plays the angry-plus-fix sequence that OnAnimationSequenceEnded completes.
  /// </summary>
  internal override void PlayAngryAnimation(Item Item)
  {
    bool meterAtMaximum = false;

    List<AnimationState> angrySequence = new List<AnimationState>();

    if (GameInfo.Instance.StartTrickCamera) {
      GameInfo.Instance.StartTrickCamera = false;
    }

    // If Item is not a TrickItem, ItemAngryAux keeps the previous one, which the CompoundTricked
    // checks below still read.
    if (Item is TrickItem)
      ItemAngryAux = (TrickItem) Item;

    if (Item.DontGetAngry) {
      Item.UseOnce = false;
      Item.GotTricked = false;
    }

    CheckFinalPosition(Item);

    if (Item.name.Equals("Chef") && Item.ActivateItemTrick != null) {
      Item.FixItemTrick.SetObjectHidden(true);
    }

    if (Item.HideObjectDuringAnimation != null)
      Item.HideObjectDuringAnimation.SetObjectHidden(false);
    
    if(Item.name.Equals("ChairAssemblyBook")) {
      // Looks up the scene object by name and reveals it.
      TrickItem chairAssembly = GameObject.Find("ChairAssembly").GetComponent<TrickItem>();
      if(chairAssembly != null) {
        chairAssembly.SetObjectHidden(false);
      }
    }

    if (Item.name.Equals("LiveBull")) {
      Item.FixItemTrick.IdleNormal = ItemAnimationState.N2TrickItemUseTricked;
      Item.FixItemTrick.PlayItemAnimation(Item.FixItemTrick.IdleNormal);
      Item.LinkedItemTrick.gameObject.SetActive(true);
      Item.FixItemTrick.AnimController.AnimationGUIDepth = GUIDepth.ItemsFront;
    }

    Item.ShowObjects();
    Item.ChangeAnimationWhenAngry();

    // Classic mode: an empty meter gives the Level1 reaction with a medium laugh; otherwise the
    // two-part animation, Level3 and a big laugh. The meter is then set to maximum; with max 100
    // and decay 6 it needs about 16.7 s of decay to empty.
    if (GameInfo.Instance.GameMode == GameMode.Classic && !GameInfo.Instance.Woody.NFH2Path) {
      //Classic Version
      if (this.AngryMeter <= 0.0) {
        angrySequence = new List<AnimationState>(new []{Item.AnimationAngryEasyUp});
        this.Woody.HUD.PlayRottweilerAngry(RottweilerAngerLevel.Level1);
        PlayAudienceLaugh(AudienceLaugh.Medium);
      } else {
        AngryCountTicks += 1;
        angrySequence = new List<AnimationState>(new []{Item.AnimationAngryEasyDown, Item.AnimationAngryHard});
        this.Woody.HUD.PlayRottweilerAngry(RottweilerAngerLevel.Level3);
        Item.OnCompoundTrickDone();
        PlayAudienceLaugh(AudienceLaugh.Big);
      }
     AngryMeter = AngryMeterMaximum;
    } else if (GameInfo.Instance.GameMode == GameMode.Modern || GameInfo.Instance.Woody.NFH2Path) {
        //Modern Version
        if (Item.ExtraCoinLinkedTrickToiletBehavior211) {
            Item.ExtraCoinLinkedTrickToiletBehavior211 = false;
            this.AngryMeter += 20f;
        } else {
            // Only the first matching bonus in this chain applies, and its flag is cleared so it
            // counts once.
            if (Item.CompoundExtraCoin && ItemAngryAux.CompoundTricked) {
              Item.CompoundExtraCoin = false;
              this.AngryMeter += 20f;
            } else if (Item.Tricked && Item.LinkedItemTrick != null && Item.LinkedItemTrick.Tricked && Item.ExtraCoin206) {
              Item.ExtraCoin206 = false;
              this.AngryMeter += 15f;
            } else if (Item.PlantCarnivoreExtraAnger && ItemAngryAux.CompoundTricked) {
              Item.PlantCarnivoreExtraAnger = false;
              this.AngryMeter += 10f;
            } else if (Item.ExtraCoin210 && Item.Tricked && Item.LinkedItemTrick != null && Item.LinkedItemTrick.Tricked && ItemAngryAux.DogBasketBehavior210.Primed) {
              Item.ExtraCoin210 = false;
              this.AngryMeter += 10f;
            }
        }

        // The two alternatives reduce to the linked item not being AlreadyTricked, which adds its
        // anger. When both are already tricked, TrickedAux suppresses the base amount below.
        if (Item != null && Item.LinkedItemTrick != null && Item.LinkedItemTrick.Tricked && Item.Tricked) {
          if ((!Item.AlreadyTricked && !Item.LinkedItemTrick.AlreadyTricked) || (Item.AlreadyTricked && !Item.LinkedItemTrick.AlreadyTricked)) {
            this.AngryMeter += Item.LinkedItemTrick.AngerAmount;
            if (Item.ExtraCoinLinkedTrick)
            this.AngryMeter += Item.ExtraCoinAngerAmount;
          } else if (Item.AlreadyTricked && Item.LinkedItemTrick.AlreadyTricked) {
              TrickedAux = true;
          }
        }

        if (Item != null && !Item.DontGetAngry && !TrickedAux && !Item.AlreadyTricked)
          this.AngryMeter += Item.AngerAmount;
      
      // meterAtMaximum is set only when the meter went over the maximum, not when it lands exactly
      // on it.
      if (this.AngryMeter > this.AngryMeterMaximum) {
        this.AngryMeter = this.AngryMeterMaximum;
        meterAtMaximum = true;
      }

      // Level comes from meter / AngerAmount. With AngerAmount 30: meter 30 gives 1, Level1; 45
      // gives 1.5, Level2; 70 gives 2.33, Level3 while under a maximum of 100. Float division by
      // zero does not throw; it gives Infinity or NaN, which fall past the first two checks.
      float meterState = this.AngryMeter / Item.AngerAmount;
      if (meterAtMaximum)
        meterState = 3f;
      if (meterState <= 1.0) {
        angrySequence = new List<AnimationState>(new []{Item.AnimationAngryEasyUp});
        this.Woody.HUD.PlayRottweilerAngry(RottweilerAngerLevel.Level1);
      } else if (meterState <= 2.0) {
        angrySequence = new List<AnimationState>(new []{Item.AnimationAngryEasyUp, Item.AnimationAngryHard});
        this.Woody.HUD.PlayRottweilerAngry(RottweilerAngerLevel.Level2);
      } else if (this.AngryMeter < this.AngryMeterMaximum) {
        angrySequence = new List<AnimationState>(new []{Item.AnimationAngryEasyUp, Item.AnimationAngryHard});
        this.Woody.HUD.PlayRottweilerAngry(RottweilerAngerLevel.Level3);
      } else {
        // Reaching the maximum is the statue: a random freak-out plus HUD, whistle and GameInfo
        // notification.
        AngryCountTicks += 1;
        angrySequence = new List<AnimationState>(new []{RandomFreakOut()});
        this.Woody.HUD.PlayRottweilerAngry(RottweilerAngerLevel.Level3);
        this.Woody.HUD.PlayStatueAchieved();
        this.Woody.HUD.PlayWhistle();
        GameInfo.Instance.OnStatueAchieved();
      }
    }

    if (Item.ObjectToShowBeforeAngryAnimation != null)
      Item.ObjectToShowBeforeAngryAnimation.GetComponent<Renderer>().enabled = true;

    // Stored for the end of the sequence; it is null for items that are not TrickItems.
    TrickedItem = Item as TrickItem;
    if (TrickedItem != null) {
      TrickedItem.PlayBeforeAngry();
      if (TrickedItem.Compound && TrickedItem.CompoundTricked && !GameInfo.Instance.Woody.NFH2Path)
        Item.OnCompoundTrickDone();
    }
    if (!Item.ReuseAfterFix) 
      ShouldStopAction = true;
    else
      ShouldRestartAction = true;

    if (Item.name.Equals("MumStatueFootStool") && Item.Tricked) {
      Item.Tricked = false;
    }

    // No sequence will end, so the end-of-sequence steps run now: toilet check, fix, then the
    // queued stop or restart.
    if (Item.AngryWithoutAnimations) {
      CheckRushToToilet();
      if (TrickedItem != null)
        TrickedItem.TryFix();
      if (ShouldStopAction) {
        ShouldStopAction = false;
        ActionManager.StopCurrentAction();
      } else if (ShouldRestartAction) {
        ShouldRestartAction = false;
        ActionManager.RestartCurrentAction();
      }
    } else if (Item.PawnToAffectWhenTricked != null && Item != ItemToIgnoreNextTime && !Item.PawnToAffectOnlyWhenLinked) {
      ItemToIgnoreNextTime = Item;
      StartWaitInFearAction(Item.PawnToAffectWhenTricked);
      Item.PawnToAffectWhenTricked.RunToHitPawn(this);
      int index = GameInfo.Instance.Olga.ActionManager.getActiveIndex;

      if(GameInfo.Instance.Olga.ActionManager.Actions[index].Item.ChangeItemAnimationWhenAffected){
        GameInfo.Instance.Olga.ActionManager.Actions[index].Item.AnimController.PlayAnimationDirectly(GameInfo.Instance.Olga.ActionManager.Actions[index].Item.ItemAnimationWhenAffected);
      }
    } else if (Item.PawnToAffectWhenTricked != null && Item != ItemToIgnoreNextTime && Item.PawnToAffectOnlyWhenLinked && Item.LinkedItemTrick != null && Item.LinkedItemTrick.Tricked) {
            ItemToIgnoreNextTime = Item;
            StartWaitInFearAction(Item.PawnToAffectWhenTricked);
            Item.PawnToAffectWhenTricked.RunToHitPawn(this);
    } else {
      // Sand-castle items add their extra animations only when both they and their linked item are
      // tricked.
      if (Item.SandCastleBehavior) {
        if (Item.LinkedItemTrick != null && Item.Tricked && Item.LinkedItemTrick.Tricked) {
          angrySequence.InsertRange(0, Item.GetRottweilerExtraAngryAnimation());
        }
      } else {
        angrySequence.InsertRange(0, Item.GetRottweilerExtraAngryAnimation());
      }

      // Final order is extra animations, then angry animations, then the fix.
      if (Item.CanFix) {
        if (Item.UseFixSequence)
          angrySequence.AddRange(Item.FixSequence);
        else if (!Item.FixWithoutAnimations)
          angrySequence.Add(Item.FixAnimation);
      }

        IsPlayingAngryAnimation = true;
        AnimController.PlayAnimationSequence(angrySequence.ToArray());
    }
    // FixDirectly fixes now, whichever branch ran above.
    if (Item.FixDirectly)
      Item.Fix();
    if (!Item.DontGetAngry)
      Item.OnTrickDone(this);

    if (GameInfo.Instance.LevelScript != null && GameInfo.Instance.LevelScript.CurrentAction != null && GameInfo.Instance.LevelScript.CurrentAction.UseAlternateDescriptionOnTrick) {
      GameInfo.Instance.LevelScript.CurrentAction.UseAlternateDescription = true;
    }

    // Outside the NFH2 path, decay pauses until the next OnUseEnded.
    if (GameInfo.Instance.Woody != null && !GameInfo.Instance.Woody.NFH2Path) {
      CanDecreaseAngryMeter = false;
    }

  }

  private AnimationState RandomFreakOut()
  {
    return FreakOutAnimations[UnityEngine.Random.Range(0, FreakOutAnimations.Count)];
  }

  /// <summary>
  /// Plays at 20 times LaughVolume.
  /// </summary>
  private void PlayAudienceLaugh(AudienceLaugh audienceLaugh)
  {
    switch (audienceLaugh)
    {
      case AudienceLaugh.Medium:
        Helpers.PlaySound(MediumLaughs[UnityEngine.Random.Range(0, MaxLaughs)], transform.position, LaughVolume * 20f);
        break;
      case AudienceLaugh.Big:
        Helpers.PlaySound(BigLaughs[UnityEngine.Random.Range(0, MaxLaughs)], transform.position, LaughVolume * 20f);
        break;
    }
  }

  /// <summary>
  /// Replays the deferred reaction. ItemToIgnoreNextTime still equals the item during the call, so
  /// it is not deferred again, and it is cleared afterward.
  /// </summary>
  internal override void ContinueAngryAnimation()
  {
    base.ContinueAngryAnimation();
    PlayAngryAnimation(ItemToIgnoreNextTime);
    ItemToIgnoreNextTime = null;
  }

  private void StartWaitInFearAction(Pawn pawn)
  {
    WaitInFearAction.Target = pawn;
    ActionManager.StartUrgentAction(WaitInFearAction);
  }

  /// <summary>
  /// Every tricked notice-when-near item within range starts an urgent action: a fall for slip
  /// items, a near surprise otherwise. Several can fire in one pass.
  /// </summary>
  protected override void UpdateWalking()
  {
    foreach (Item noticeWhenNearItem in this.Zone.NoticeWhenNearItems)
    {
      if (noticeWhenNearItem.Tricked && noticeWhenNearItem.GetDistanceToPawn(this) < NoticeWhenNearTrickedDistance){
        if (noticeWhenNearItem.CauseSlip){
          OnFall(noticeWhenNearItem);
        }
        else {
          OnSurpriseNear(noticeWhenNearItem);
        }
      }
    }
  }

  private void OnSurpriseNear(Item item)
  {
    SurpriseActionNear.Item = item;
    ActionManager.StartUrgentAction(SurpriseActionNear);
  }

  private void OnFall(Item item)
  {
    FallAction.Item = item;
    ActionManager.StartUrgentAction(FallAction);
  }

  internal override void MoveToToilet(bool feelSick)
  {
    base.MoveToToilet(feelSick);
    // Hands the toilet action to ActionManager after base sets up the toilet move.
    ActionManager.StartToiletAction(ToiletAction);
  }

  /// <summary>
  /// A CabinPhone alarm marks AlarmAction urgent. The flag is not reset here, so it persists for
  /// later alarms.
  /// </summary>
  private void MoveToAlarm(Item alarmItem, RoutineAction nextAction = null)
  {
    AlarmAction.Item = alarmItem;
    if (alarmItem.name.Equals("CabinPhone"))
      AlarmAction.Urgent = true;
    ActionManager.StartUrgentAction(AlarmAction, nextAction);
  }

  /// <summary>
  /// After the toilet use, sickness and the urgent move end. With RushToToiletOnStart, the toilet
  /// action becomes urgent unless the next action is, so nextAction must be non-null there. Any use
  /// ending re-enables decay.
  /// </summary>
  internal override void OnUseEnded(RoutineActionUse routineActionUse, RoutineAction nextAction)
  {
    base.OnUseEnded(routineActionUse, nextAction);
    if (routineActionUse == ToiletAction)
    {
      FeelSick = false;
      InUrgentMove = false;
      if (RushToToiletOnStart && !nextAction.IsUrgent())
        ToiletAction.Urgent = true;
    }
    CanDecreaseAngryMeter = true;
  }

  protected override void Update()
  {
    base.Update();
    // Replays a parked alarm when ActionManager reports an action change that allows an alarm
    // next.
    if (ActionManager.ActionChanged && ActionManager.AlarmNextAction)
    {
      ActionManager.ActionChanged = false;
      CheckPendingAlarm();
    }
    // A surprise recorded by HearAlerter while standing starts only once the pawn moves again.
    if (AnimController.IsMoving() && WasAlerted){
      CheckHiddenItem();
      StartSurpriseActionFar(RottAlerter);
      WasAlerted = false;
    }

    // Frame-rate independent: meter 50 with decay 6 empties in about 8.3 s.
    if (CanDecreaseAngryMeter) {
      if (this.AngryMeter > 0.0) {
        this.AngryMeter -= this.AngryMeterDecay * Time.deltaTime;
        if (this.AngryMeter < 0.0)
          this.AngryMeter = 0.0f;
      }
    }
    
    // Runs only while CanStart is set and the delay is still positive.
    if (!CanStart || !(DelayStart > 0.0))
      return;
    DelayStart -= Time.deltaTime;
    if (DelayStart > 0.0)
      return;
    if (!IsTestingAnimation)
    {
      ActionManager.StartFirstAction();
      if (RushToToiletOnStart)
        MoveToToilet(false);
    }
    else
      AnimController.PlayTestSequence(TestSequence);
  }

  private AnimationState GetWCWalkingAnimation(WalkingDirection walkingDirection)
  {
    switch (walkingDirection)
    {
      case WalkingDirection.Left:
        return AnimationState.RunWCLeft;
      case WalkingDirection.Down:
        return AnimationState.RunWCDown;
      case WalkingDirection.Right:
        return AnimationState.RunWCRight;
      default:
        return AnimationState.RunWCUp;
    }
  }

  private AnimationState GetPieWalkingAnimation(WalkingDirection walkingDirection)
  {
    switch (walkingDirection)
    {
      case WalkingDirection.Left:
        return AnimationState.WalkPie_Left;
      case WalkingDirection.Down:
        return AnimationState.WalkPie_Down;
      case WalkingDirection.Right:
        return AnimationState.WalkPie_Right;
      default:
        return AnimationState.WalkPie_Up;
    }
  }

  private AnimationState GetBowlingWalkingAnimation()
  {
    return AnimationState.WalkBowling;
  }

  private AnimationState GetFifiWalkingAnimation(WalkingDirection walkingDirection)
  {
    switch (walkingDirection)
    {
      case WalkingDirection.Left:
        return AnimationState.FifiWalkLeft;
      case WalkingDirection.Down:
        return AnimationState.FifiWalkDown;
      case WalkingDirection.Right:
        return AnimationState.FifiWalkRight;
      default:
        return AnimationState.FifiWalkUp;
    }
  }

  /// <summary>
  /// Skates use SkiWalk1 only when moving right, and SkiWalk2 in every other direction.
  /// </summary>
  private AnimationState GetSkatesWalkingAnimation(WalkingDirection walkingDirection)
  {
    switch (walkingDirection)
    {
      case WalkingDirection.Left:
        return AnimationState.SkiWalk2;
      case WalkingDirection.Down:
        return AnimationState.SkiWalk2;
      case WalkingDirection.Right:
        return AnimationState.SkiWalk1;
      default:
        return AnimationState.SkiWalk2;
    }
  }

  private AnimationState GetNormalWalkingAnimation(WalkingDirection walkingDirection)
  {
    switch (walkingDirection)
    {
      case WalkingDirection.Left:
        return AnimationState.Walk_Left;
      case WalkingDirection.Down:
        return AnimationState.Walk_Down;
      case WalkingDirection.Right:
        return AnimationState.Walk_Right;
      default:
        return AnimationState.Walk_Up;
    }
  }

  private AnimationState GetUrgentWalkingAnimation(WalkingDirection walkingDirection)
  {
    switch (walkingDirection)
    {
      case WalkingDirection.Left:
        return AnimationState.Run_Left;
      case WalkingDirection.Down:
        return AnimationState.Run_Down;
      case WalkingDirection.Right:
        return AnimationState.Run_Right;
      default:
        return AnimationState.Run_Up;
    }
  }

  protected override void UpdateWalkingAnimation()
  {
    // Ties go to the horizontal axis. For (0.3, -0.5), |x| < |y| and y < 0, so the direction is
    // Down; a zero vector counts as Left.
    Vector3 normalized = (MoveLocation - transform.position).normalized;
    WalkingDirection walkingDirection = WalkingDirection.Down;
    if (Mathf.Abs(normalized.x) >= Mathf.Abs(normalized.y))
    {
      if (normalized.x > 0.0)
        walkingDirection = WalkingDirection.Right;
      else
        walkingDirection = WalkingDirection.Left;
    }
    else if (normalized.y > 0.0)
      walkingDirection = WalkingDirection.Up;
    
    AnimationState toPlay;
    // Priority: sick, urgent, cake, bowling ball, Fifi, skates, then normal.
    if (FeelSick)
      toPlay = GetWCWalkingAnimation(walkingDirection);
    else if (InUrgentMove)
      toPlay = GetUrgentWalkingAnimation(walkingDirection);
    else if (HoldingCake)
      toPlay = GetPieWalkingAnimation(walkingDirection);
    else if (HasBowlingBall)
      toPlay = GetBowlingWalkingAnimation();
    else if (HasFifi)
      toPlay = GetFifiWalkingAnimation(walkingDirection);
    else if (HasSkates)
      toPlay = GetSkatesWalkingAnimation(walkingDirection);
    else
      toPlay = GetNormalWalkingAnimation(walkingDirection);
    AnimController.PlayLoopingAnimation(toPlay);
  }

  /// <summary>
  /// The pawn reads no input.
  /// </summary>
  protected override void FindInput()
  {
  }

  /// <summary>
  /// Goes at once when free; otherwise the alarm is parked for CheckPendingAlarm.
  /// </summary>
  internal void OnAlarmRaised(Item AlarmItem)
  {
    if (!IsPassingDoor() && !IsAlarmPostponed() && !DonePassingToOtherZone){
      MoveToAlarm(AlarmItem);
    } else {
      PendingAlarmItem = AlarmItem;
      PendingAlarm = true;
    }
  }

  /// <summary>
  /// A move action reaching the move check must have a NextAction, because it is dereferenced
  /// without a check. Use actions also postpone while their item is tricked.
  /// </summary>
  private bool IsAlarmPostponed()
  {
    if (ActionManager.CurrentAction is RoutineActionSurpriseNear)
      return true;
    RoutineActionSurpriseFar surpriseFarAction = ActionManager.CurrentAction as RoutineActionSurpriseFar;
    if (surpriseFarAction != null && surpriseFarAction.PostponeAlarm)
      return true;
    RoutineActionMove moveAction = ActionManager.CurrentAction as RoutineActionMove;
    if (moveAction != null && moveAction.NextAction.IsAlarmPostponed())
      return true;
    RoutineActionGrab grabAction = ActionManager.CurrentAction as RoutineActionGrab;
    if (grabAction != null && grabAction.PostponeAlarm)
      return true;
    RoutineActionUse useAction = ActionManager.CurrentAction as RoutineActionUse;
    if (useAction != null)
      return useAction.PostponeAlarm || useAction.PostponeAlarmDuringUseOnly || useAction.Item != null && useAction.Item.IsTricked();
    return false;
  }

  /// <summary>
  /// The offset is added on every call, so it accumulates. The grab is started urgently and carries
  /// the use-fixing action to run next.
  /// </summary>
  internal void RunToFixingItem(Item fixingItem, Item trickedItem)
  {
    trickedItem.DeltaLocation += trickedItem.DeltaFixLocation;
    UseFixingItemAction.Item = trickedItem;
    GrabFixingItemAction.Item = fixingItem;
    GrabFixingItemAction.UseFixingItemAction = UseFixingItemAction;
    ActionManager.StartUrgentAction(GrabFixingItemAction);
  }

  /// <summary>
  /// Clears any freeze and the current action before the hit action starts.
  /// </summary>
  internal void HitWoody()
  {
    ActionManager.Unfreeze();
    ActionManager.StopCurrentAction();
    HitWoodyAction.Target = Woody;
    HitWoodyAction.Urgent = false;
    ActionManager.StartUrgentAction(HitWoodyAction);
    MovingToHitWoody = true;
  }

  internal void Freeze()
  {
    AnimController.SwitchToStandAnimation();
    PauseMovement();
  }

  internal void SetHasSkates(bool hasSkates)
  {
    HasSkates = hasSkates;
  }

  internal void SetHasFifi(bool hasFifi)
  {
    HasFifi = hasFifi;
  }

  internal void ToggleHoldCake()
  {
    SetHoldCake(!HoldingCake);
  }

  internal void SetHoldCake(bool holdCake)
  {
    HoldingCake = holdCake;
  }

  internal void SetHasBowlingBall(bool hasBowlingBall)
  {
    HasBowlingBall = hasBowlingBall;
  }

  internal override void PostponeAlarm()
  {
    base.PostponeAlarm();
    AlarmPostponed = true;
  }

  /// <summary>
  /// Returns whether a surprise parked during the postponement was started.
  /// </summary>
  internal override bool ContinueAlarm()
  {
    base.ContinueAlarm();
    AlarmPostponed = false;
    return CheckSurpriseActionFar();
  }

  /// <summary>
  /// Consumes the flag once and starts the surprise as triggered by Woody.
  /// </summary>
  internal bool CheckSurpriseActionFar(RoutineAction nextAction = null)
  {
    if (!ShouldStartSurpriseActionFar)
      return false;
    ShouldStartSurpriseActionFar = false;
    StartSurpriseActionFar(true, nextAction);
    return true;
  }

  /// <summary>
  /// ActionManager.Unfreeze is passed the negation of triggeredByWoody.
  /// </summary>
  internal void StartSurpriseActionFar(bool triggeredByWoody = true, RoutineAction nextAction = null)
  {
    ActionManager.Unfreeze(!triggeredByWoody);
    ActionManager.StartUrgentAction(SurpriseActionFar, nextAction);
  }

  /// <summary>
  /// Teleports onto Woody, then keeps at least MinDistanceToNearestDoor horizontally from Woody's
  /// nearest non-walk-up door. Example: Woody x 2.0, door x 1.8 gives 0.2 &lt; 0.6, so x becomes
  /// 2.6. Mathf.Sign(0) is 1, so a zero gap pushes right. With no such door, nothing moves.
  /// </summary>
  internal void MoveToEmptySpace()
  {
    Door nearestDoor = null;
    foreach (Door door in Zone.Doors)
    {
      // Replaces the candidate only when strictly closer to Woody; ties keep the earlier door.
      if (!door.ShouldWalkUp && (nearestDoor == null || !(Mathf.Abs((GameInfo.Instance.Woody.transform.position - door.transform.position).magnitude) >= Mathf.Abs((GameInfo.Instance.Woody.transform.position - nearestDoor.transform.position).magnitude))))
        nearestDoor = door;
    }
    if (nearestDoor == null)
      return;
    transform.position = GameInfo.Instance.Woody.transform.position;
    float x = GameInfo.Instance.Woody.transform.position.x - nearestDoor.transform.position.x;
    if (Mathf.Abs(x) >= MinDistanceToNearestDoor)
      return;
    transform.position += new Vector3(MinDistanceToNearestDoor * Mathf.Sign(x), 0.0f, 0.0f);
  }

  /// <summary>
  /// Hides the pawn and freezes its routine; ScriptUnfreeze reverses both and resumes movement.
  /// </summary>
  internal void ScriptFreeze()
  {
    AnimController.Hidden = true;
    ActionManager.Freeze();
  }

  internal void ScriptUnfreeze()
  {
    ContinueMovement();
    AnimController.Hidden = false;
    ActionManager.Unfreeze();
  }

  /// <summary>
  /// With no Behavior the pawn can always see Woody.
  /// </summary>
  internal bool CanSeeWoody()
  {
    return Behavior == null || Behavior.CanSeeWoody();
  }

  /// <summary>
  /// Behaviors are notified before the hit starts.
  /// </summary>
  internal void OnCaughtWoody()
  {
    BehaviorOnCaughtWoody();
    HitWoody();
  }

  private void BehaviorOnCaughtWoody()
  {
    if (Behavior != null)
      Behavior.OnCaughtWoody();
    for (int index = 0; index < SecondaryBehaviors.Length; ++index)
      SecondaryBehaviors[index].OnCaughtWoody();
  }

  /// <summary>
  /// Picks the first non-zero offset in order: normal (item untricked and NormalPosAux unset),
  /// after linked trick, after single trick. The last two set NormalPosAux, so the normal offset is
  /// skipped afterward. Each Exact flag sets the position instead of adding to it.
  /// </summary>
  internal void CheckFinalPosition(Item item) {
    if (item != null) {
      if ((item.FinalDeltaLocationNormal.x != 0 || item.FinalDeltaLocationNormal.y != 0 || item.FinalDeltaLocationNormal.z != 0) && (!item.Tricked && !NormalPosAux)) {
        if(item.ExactPositionNormal){
          transform.position = item.FinalDeltaLocationNormal;
        } else {
          transform.position += item.FinalDeltaLocationNormal;
        }
      } else if ((item.FinalDeltaLocationAfterLinkedTrick.x != 0 || item.FinalDeltaLocationAfterLinkedTrick.y != 0 || item.FinalDeltaLocationAfterLinkedTrick.z != 0) && (item.LinkedItemTrick != null && item.LinkedItemTrick.Tricked && item.Tricked)) {
        NormalPosAux = true;
        if(item.ExactPositionLinkedTricked){
          transform.position = item.FinalDeltaLocationAfterLinkedTrick;
        } else {
          transform.position += item.FinalDeltaLocationAfterLinkedTrick;
        }
      } else if ((item.FinalDeltaLocationAfterTrick.x != 0 || item.FinalDeltaLocationAfterTrick.y != 0 || item.FinalDeltaLocationAfterTrick.z != 0) && (item.Tricked && ((item.LinkedItemTrick != null && !item.LinkedItemTrick.Tricked) || item.LinkedItemTrick == null))) {
        NormalPosAux = true;
        if(item.ExactPositionNormalTricked){
          transform.position = item.FinalDeltaLocationAfterTrick;
        } else {
          transform.position += item.FinalDeltaLocationAfterTrick;
        }
      }
    }
  }
}
