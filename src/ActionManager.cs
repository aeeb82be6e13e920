/*
 * Runs a pawn's routine, which is an ordered array of use actions plus an index into it. A single
 * reusable move action walks the owner to each action's location before that action starts. Each
 * frame, Update either advances the move, ticks the active action, or calls AdvanceToNextAction
 * once the action has finished. AdvanceToNextAction moves the index, wrapping according to the
 * loop flags, then StartNextAction runs a chain of scene hooks and starts the new slot. Urgent
 * actions interrupt the routine: StartUrgentAction records in OriginalAction the step to return
 * to, and StopUrgentAction later resumes that step or skips ahead. Several hooks read and write
 * shared state on GameInfo.Instance's Rottweiler and Olga, and the Actions array is rebuilt whole
 * whenever actions are added or removed.
 */
using System;
using UnityEngine;
using System.Linq;
using System.Collections.Generic;

/// <summary>
/// Extends Actor's Update. While Frozen is set, the base Update is skipped along with all routine
/// processing.
/// </summary>
public class ActionManager : Actor
{
    
    /// <summary>
    /// The action now driving the owner. While the owner walks, this is MoveAction, and the real
    /// target sits in MoveAction.NextAction.
    /// </summary>
    protected RoutineAction ActiveAction;
    /// <summary>
    /// Slot in Actions of the routine step in progress. AdvanceActionIndex, StartNextAction, the
    /// removal methods, Unfreeze and StopUrgentAction all rewrite it.
    /// </summary>
    internal int ActiveActionIndex;
    protected RoutineAction OriginalAction;
    /// <summary>
    /// Set by StartUrgentAction and cleared when the routine resumes. AdvanceToNextAction compares
    /// the finished action against it to decide whether StopUrgentAction runs.
    /// </summary>
    protected RoutineAction UrgentAction;
    public Pawn Owner;
    /// <summary>
    /// Routine order. OnDrawGizmos labels the slots 1-based, so slot 0 shows as icon 1.
    /// </summary>
    public RoutineActionUse[] Actions;
    /// <summary>
    /// StartFirstAction begins here, and AdvanceActionIndex wraps back here when LoopFromStartIndex
    /// is set.
    /// </summary>
    public int ActionStartIndex;
    public int ActionSelectedIndex;
    /// <summary>
    /// One instance is shared by every walk. MoveToAction overwrites its NextAction each time, so
    /// only one pending target exists at once.
    /// </summary>
    protected RoutineActionMove MoveAction = new RoutineActionMove();
    /// <summary>
    /// Checked before LoopFromSelectedIndex when the index runs past the end. If both flags are
    /// false, the index wraps to 0.
    /// </summary>
    public bool LoopFromStartIndex = true;
    public bool LoopFromSelectedIndex;
    /// <summary>
    /// While true, StartAction, AdvanceToNextAction and Update return early. The active action is
    /// not stopped; it simply stops being ticked.
    /// </summary>
    public bool Frozen;        
    public bool RenderGizmos = true;
    /// <summary>
    /// Guards the delayed advance run through Invoke. AdvanceToNextAction clears it on every entry,
    /// and FreezeWithDuration sets it after it advances.
    /// </summary>
    bool DelayedAdvanceDone;
    /// <summary>
    /// StartNextAction sets this to true each time it starts a new slot while not frozen.
    /// </summary>
    internal bool ActionChanged;
    public bool AlarmNextAction;
    public bool StopDogAction;
    public bool FreezeNeighbour;
    public bool RemoveWateringCan;
    /// <summary>
    /// One-shot flag. StartNextAction sets it just before RemoveActionByItem, which makes the
    /// filtering run even after RemoveWateringCan is set, forces the index to 1 and clears the
    /// flag.
    /// </summary>
    bool RemoveNow;
    internal bool MarblesNextAction;
    /// <summary>
    /// Set when the move action reports that the target is in the owner's zone. StartAction then
    /// starts the target without walking, and Update's finished branch walks the owner itself
    /// instead of advancing.
    /// </summary>
    internal bool SameZone = false;
    /// <summary>
    /// Latches for Update's same-zone branch. The walk to the goal is issued once, and the surprise
    /// sequence plays once.
    /// </summary>
    internal bool MovementToGoalDone = false;
    internal bool AngryAnimationStarted = false;
    /// <summary>
    /// Absolute x distance between the owner and the active item's target location. Update
    /// recomputes it each frame in the same-zone branch.
    /// </summary>
    internal float RottweilerPositionToDog;
    public RoutineActionUse[] ActionsToAddInGame;

    /// <summary>
    /// Handles to Olga animations captured from her current animation. The hooks below switch
    /// InfiniteLoop on each handle to hold or release that animation.
    /// </summary>
    internal AnimationInstance<AnimationState> animationAux;
    internal AnimationInstance<AnimationState> animationWC;
    internal AnimationInstance<AnimationState> animationStandingLeft;
    internal AnimationInstance<AnimationState> animationStandingUP;

    internal bool animationWCFlag;
    internal bool animationStandingLeftFlag;
    internal bool animationStandingUPFlag;

    /// <summary>
    /// Starts at -1 so the first KidActions call raises it to 0. The OlgaMat branch, which needs
    /// ContAux above 0, is therefore skipped on the first call.
    /// </summary>
    internal int ContAux = -1;

    internal bool OlgaLaugh211 = false;
    internal bool OneTime = false;
    internal bool SecondOneTime = false;

    public int getActiveIndex
    {
        get
        {
            return ActiveActionIndex;
        }
    }

    internal RoutineAction CurrentAction
    {
        get
        {
            return ActiveAction;
        }
    }

    /// <summary>
    /// Unwraps a walk: while MoveAction is active, this returns the action being walked to.
    /// Otherwise it returns the active action itself.
    /// </summary>
    internal RoutineAction ActualAction
    {
        get
        {
            if (ActiveAction is RoutineActionMove)
            {
                return ((RoutineActionMove)ActiveAction).NextAction;
            }
            return ActiveAction;
        }
    }

    /// <summary>
    /// StartNextAction does not advance the index, so this starts Actions[ActionStartIndex] itself.
    /// An empty or null array, or a frozen manager, leaves nothing started.
    /// </summary>
    internal void StartFirstAction() 
    {
        ActiveActionIndex = ActionStartIndex;

        if (Actions != null && Actions.Length > 0 && !Frozen)
        {
            StartNextAction();
        }
    }

    /// <summary>
    /// Advances a copy of the index, so ActiveActionIndex is unchanged and the wrap rules are the
    /// same. Example: 4 actions, index 3, LoopFromStartIndex with start 1 gives Actions[1].
    /// </summary>
    internal RoutineActionUse GetNextAction()
    {
        int nextActionIndex = this.ActiveActionIndex;
        this.AdvanceActionIndex(ref nextActionIndex);
        return this.Actions[nextActionIndex];
    }

    protected void MoveToAction(RoutineAction action)
    {
        if (this.Owner.RoutineBehavior != null)
        {
            this.Owner.RoutineBehavior.OnMoveToRoutineAction(action);
        }
        this.MoveAction.NextAction = action;
        // The target item's animations are loaded before the walk begins. AdvanceToNextAction
        // unloads them after use unless the action has KeepAnimationsInMemory set.
        if (action.Item != null)
        {
            action.Item.LoadRottweilerAnimations();
        }
        this.StartAction(MoveAction);
    }

    /// <summary>
    /// Forwards the flag to the active action, which may be MoveAction during a walk. Nothing
    /// happens when there is no active action.
    /// </summary>
    internal void StopCurrentAction(bool canPostponeStop = false)
    {
        if (ActiveAction != null)
        {
            ActiveAction.StopAction(canPostponeStop);
        }
    }

    /// <summary>
    /// Goes back through StartAction, so an owner who has left the action's location is walked back
    /// first.
    /// </summary>
    internal void RestartCurrentAction()
    {
        StartAction(ActiveAction);
    }

    /// <summary>
    /// The order matters. Walking is routed first, then the previous action and any walk are
    /// stopped, listeners are notified, and only then is the new action made active and started.
    /// </summary>
    internal void StartAction(RoutineAction action)
    {
        if (Frozen)
        {
            return;
        }

        if (action == null)
        {
            return;
        }

        // With SameZone set, the action starts in place even when the owner is away from it.
        // Update's same-zone branch handles the approach in that case.
        if (!action.IsAtActionLocation(Owner) && !SameZone)
        {
            MoveToAction(action);
            return;
        }

        // The outgoing action is told which action replaces it.
        if (ActiveAction != null && ActiveAction.Active)
        {
            StopAction(action);
        }

        // A walk still running is ended here, because the target is now being started directly.
        if (MoveAction != null && MoveAction.Active)
        {
            MoveAction.StopAction(null);
        }

        if (this.Owner.RoutineBehavior != null) 
        {
            this.Owner.RoutineBehavior.OnStartRoutineAction(action);
        }

        // ActiveAction is set before the action's own StartAction runs. The same object is also
        // passed as its second argument.
        ActiveAction = action;
        action.StartAction(this, ActiveAction);
    }

    /// <summary>
    /// Stops the current action and passes it the action that will follow.
    /// </summary>
    void StopAction(RoutineAction nextAction)
    {
        ActiveAction.StopAction(nextAction);
    }

    #region Nuevo Fucking code

    /// <summary>
    /// Starts the action at the current index after a chain of hooks. Most hooks look at the slot
    /// just left (index - 1) or at the slot about to start. Some hooks shift the index first: a
    /// removal, a skip, or a reset to ActionStartIndex. The hooks run even when the manager is
    /// frozen; only the final start is gated.
    /// </summary>
    internal virtual void StartNextAction()
    {
        #region Code for animations ussed in the door of the Captain in the beach
        // These checks read the indexed action from the Rottweiler's own Actions.
        // CheckFinalPosition is then given the item from this manager's Actions at the same index.
        // The two arrays only line up when this manager belongs to the Rottweiler, so only it runs them.
        if (Owner is Rottweiler && ActiveActionIndex - 1 >= 0 && !GameInfo.Instance.Rottweiler.NormalPosAux && GameInfo.Instance.Rottweiler.ActionManager.Actions[ActiveActionIndex - 1].Item != null && GameInfo.Instance.Rottweiler.ActionManager.Actions[ActiveActionIndex - 1].Item.UseFinalPositionsInBeginning)
        {
            GameInfo.Instance.Rottweiler.CheckFinalPosition(this.Actions[this.ActiveActionIndex - 1].Item);
        }
        if (Owner is Rottweiler && ActiveActionIndex - 1 >= 0 && GameInfo.Instance.Rottweiler.ActionManager.Actions[ActiveActionIndex - 1].Item != null && GameInfo.Instance.Rottweiler.ActionManager.Actions[ActiveActionIndex - 1].Item.name.Equals("WaterPuddle"))
        {
            GameInfo.Instance.Rottweiler.CheckFinalPosition(this.Actions[this.ActiveActionIndex - 1].Item);
        }
        
        // Cleared on every call after the two checks above have read it, so it affects at most one
        // call.
        if (GameInfo.Instance.Rottweiler.NormalPosAux)
        {
            GameInfo.Instance.Rottweiler.NormalPosAux = false;
        }
        #endregion

        // The order of these hooks matters, because later blocks read ActiveActionIndex after
        // earlier blocks may have changed it.
        RottweilerExtraAnimations();
        
        #region Animations for minigames with olga
        KidActions();
        OlgaExtraAnimations();
        #endregion

        #region Code used for the generator.
        // The watering-can removal at slot 2. Trace: [A, W, B] at index 2 removes W's actions,
        // giving [A, B], and RemoveNow then sets the index to 1, so B still starts.
        if (RemoveWateringCan && ActiveActionIndex == 2)
        {
            RemoveNow = true;
            RemoveActionByItem(Actions[1].Item);
        }
        #endregion

        #region Rottweiler goes NextAction? NFH2 Cocina
        // Runs only from index 3 upward, because index - 2 must be above 0. Example: at index 4
        // with the flag on Actions[2]'s item, the flag is cleared and the index moves to 5, or
        // wraps.
        if (ActiveActionIndex - 2 > 0 && Actions != null && Actions[ActiveActionIndex - 2] != null && Actions[ActiveActionIndex - 2].Item != null && Actions[ActiveActionIndex - 2].Item.NextActionAfterGramaphoneTricked)
        {
            Actions[ActiveActionIndex - 2].Item.NextActionAfterGramaphoneTricked = false;
            AdvanceActionIndex(ref ActiveActionIndex);
        }
        #endregion

        #region Hide Objects Aux
        // Once the next step begins, the item used in the previous slot, and any object hidden
        // along with it, are shown again. At index 0 this is skipped, because there is no wrap
        // here.
        if (ActiveActionIndex - 1 >= 0 && Actions != null && Actions[ActiveActionIndex - 1] != null && Actions[ActiveActionIndex - 1].Item != null && Actions[ActiveActionIndex - 1].Item.HideDuringRottAnimation)
        {
           Actions[ActiveActionIndex - 1].Item.SetObjectHidden(false);
        }
        if (ActiveActionIndex - 1 >= 0 && Actions != null && Actions[ActiveActionIndex - 1] != null && Actions[ActiveActionIndex - 1].Item != null && Actions[ActiveActionIndex - 1].Item.HideObjectDuringAnimation != null)
        {
           Actions[ActiveActionIndex - 1].Item.HideObjectDuringAnimation.SetObjectHidden(false);
        }
        #endregion

        #region Code to change the iron routine actions.
        // For the item named Iron with ChangeIronRoutine set, and only past index 8, the flag is
        // cleared and the routine jumps back to ActionStartIndex.
        if (Actions != null && Actions[ActiveActionIndex] != null && Actions[ActiveActionIndex].Item != null && Actions[ActiveActionIndex].Item.ChangeIronRoutine && Actions[ActiveActionIndex].Item.name.Equals("Iron") && ActiveActionIndex > 8)
        {
           Actions[ActiveActionIndex].Item.ChangeIronRoutine = false;
           ActiveActionIndex = ActionStartIndex;
        }
        #endregion
       
        #region Code that remove items when the action is over.
        // GetLastActiveIndex wraps, so at index 0 it checks the last slot. Removing that slot
        // shifts the later actions down by one, so the removed slot now holds the action that was
        // next. Example: [A, B, C] at index 2 with B removable gives [A, C] at index 1, which is
        // C. At index 0 with C removable, the index becomes 2, which is at least the new length of
        // 2, so it resets to 0, which is A.
        if (Actions[GetLastActiveIndex(ActiveActionIndex)].RemoveActionAfterUse)
        {
           int index = GetLastActiveIndex(ActiveActionIndex);
           RemoveActionByIndex(index);
           if (index >= Actions.Length)
           {
              index = 0;
           }
           ActiveActionIndex = index;
        }
        #endregion

        #region Fix rottweiler ignoring noise
        // Clears the Rottweiler's IgnoreWoody once the slot before the current one, in the array
        // as it now stands, holds an item with IgnoreWoodyWhenUse.
        if (Actions != null && Actions[GetLastActiveIndex(ActiveActionIndex)] != null && Actions[GetLastActiveIndex(ActiveActionIndex)].Item != null && Actions[GetLastActiveIndex(ActiveActionIndex)].Item.IgnoreWoodyWhenUse)
        {
           GameInfo.Instance.Rottweiler.IgnoreWoody = false;
        }
        #endregion

        // Only the start is skipped when frozen. Unfreeze calls this method again later to start
        // the slot.
        if (!Frozen)
        {
            ActionChanged = true;
            StartAction(Actions[ActiveActionIndex]);
        }      
    }
    /// <summary>
    /// Acts only when the previous slot's item is the WaterPuddle and is not yet tricked. It sets
    /// the exit delta's x to 0.6 and then reverses the whole vector's sign, so x ends at -0.6.
    /// </summary>
    internal void RottweilerPrimedActions()
    {
        #region NFH2 Rottw lm metiendo pata en gasolina
        if ((ActiveActionIndex - 1 >= 0) && Actions != null && Actions[ActiveActionIndex - 1] != null && Actions[ActiveActionIndex] != null && Actions[ActiveActionIndex - 1].Item != null && Actions[ActiveActionIndex].Item != null && Actions[ActiveActionIndex - 1].Item.name.Equals("WaterPuddle") && !Actions[ActiveActionIndex - 1].Item.Tricked)
        {
           Actions[ActiveActionIndex - 1].Item.RottweilerPrimeExitDelta.x = .6f;
           if (Actions[ActiveActionIndex - 1].Item.Primed)
           {
              Actions[ActiveActionIndex - 1].Item.RottweilerPrimeExitDelta = -Actions[ActiveActionIndex - 1].Item.RottweilerPrimeExitDelta;
           }
           else
           {
              Actions[ActiveActionIndex - 1].Item.RottweilerPrimeExitDelta = Actions[ActiveActionIndex - 1].Item.RottweilerPrimeExitDelta * -1;
           }
        }
        #endregion
    }
    internal void RottweilerExtraAnimations()
    {
        #region NFH2 Sarcofago
        if (ActiveActionIndex - 1 >= 0 && Actions != null && Actions[ActiveActionIndex - 1] != null && Actions[ActiveActionIndex] != null && Actions[ActiveActionIndex - 1].Item != null && Actions[ActiveActionIndex] != null && Actions[ActiveActionIndex].Item != null && Actions[ActiveActionIndex].Item.name.Equals("DynamiteBox"))
        {
        }
        #endregion
    }
    /// <summary>
    /// Holds or releases Olga's animations according to the item in use. Each capture stores her
    /// current animation in one of this manager's handle fields. Setting InfiniteLoop to false on
    /// one handle goes together with setting it to true on the others.
    /// </summary>
    internal void OlgaExtraAnimations()
    {
        #region Make Olga infinite when the rottweiler is using an item (For example when the Rottweiler is using the Dynamite Box!)
        // Either sequence may be null on its own, so each length is read only when it is set.
        if (Owner is Rottweiler && ActiveActionIndex - 1 >= 0 && Actions != null && Actions[ActiveActionIndex - 1] != null && Actions[ActiveActionIndex - 1].Item != null)
        {
            if (Actions[ActiveActionIndex - 1].Item.RottweilerUseOlgaAnimationSequence != null || Actions[ActiveActionIndex - 1].Item.RottweilerUseTrickedOlgaAnimationSequence != null)
            {
                if ((Actions[ActiveActionIndex - 1].Item.RottweilerUseOlgaAnimationSequence != null && Actions[ActiveActionIndex - 1].Item.RottweilerUseOlgaAnimationSequence.Length > 0) || (Actions[ActiveActionIndex - 1].Item.RottweilerUseTrickedOlgaAnimationSequence != null && Actions[ActiveActionIndex - 1].Item.RottweilerUseTrickedOlgaAnimationSequence.Length > 0))
                {
                    // Runs when the previous slot's item has a non-empty Olga sequence in either
                    // field. Olga is then put back on her default animation as a loop.
                    GameInfo.Instance.Olga.AnimController.PlayLoopingAnimation(GameInfo.Instance.Olga.DefaultAnimation);
                }
            }
        }
        #endregion

        #region NFH2 Ducha Olga.
        if (Owner is Rottweiler && Actions != null && Actions[ActiveActionIndex] != null && Actions[ActiveActionIndex].Item != null && Actions[ActiveActionIndex].Item.name.Equals("Sweets")) //NFH2 Olga lm la ducha
        {
            // Two-call capture. The first Sweets start finds no handle and only raises the flag.
            // The next start stores Olga's current animation, lowers the flag and turns its loop
            // off. Later starts turn it off again.
            if (animationStandingLeftFlag)
            {
                animationStandingLeft = GameInfo.Instance.Olga.AnimController.CurrentAnimation;
            }

            if (animationStandingLeft != null)
            {
                animationStandingLeftFlag = false;
                animationStandingLeft.InfiniteLoop = false;
            }
            else
            {
                animationStandingLeftFlag = true;
            }

            if (animationStandingUP != null)
            {
                animationStandingUP.InfiniteLoop = true;
            }
            if (animationWC != null)
            {
                animationWC.InfiniteLoop = true;
            }
        }

        #endregion

        #region NFH2 Olga lova los paos con lifeboat
        // Captures Olga's current animation once, on the first LifeBoat start, through
        // animationStandingUPFlag. It then turns that animation's loop off and the other two
        // handles' loops on.
        if (Owner is Rottweiler && Actions != null && Actions[ActiveActionIndex] != null && Actions[ActiveActionIndex].Item != null && Actions[ActiveActionIndex].Item.name.Equals("LifeBoat" ))
        {
            if (!animationStandingUPFlag)
            {
                animationStandingUPFlag = true;
                animationStandingUP = GameInfo.Instance.Olga.AnimController.CurrentAnimation;
            }
            animationStandingUP.InfiniteLoop = false;

            if (animationStandingLeft != null)
            {
                animationStandingLeft.InfiniteLoop = true;
            }
            if (animationWC != null)
            {
                animationWC.InfiniteLoop = true;
            }
        }

        #endregion

        #region NFH2 Olga morbosa viendo al rott pescando
        // Same pattern for FishingRod: the capture is held in animationWC, with its loop off and
        // the other two handles' loops on.
        if (Owner is Rottweiler && Actions != null && Actions[ActiveActionIndex] != null && Actions[ActiveActionIndex].Item != null && Actions[ActiveActionIndex].Item.name.Equals("FishingRod"))
        {
            if (!animationWCFlag)
            {
                animationWCFlag = true;
                animationWC = GameInfo.Instance.Olga.AnimController.CurrentAnimation;
            }
            animationWC.InfiniteLoop = false;

            if (animationStandingLeft != null)
            {
                animationStandingLeft.InfiniteLoop = true;
            }
            if (animationStandingUP != null)
            {
                animationStandingUP.InfiniteLoop = true;
            }
        }
        #endregion

        #region Infinite Olga animations( Making the Animations of Olga and then make her infinite and then use this animations)
        //For the tortilla.
        if (Owner is Rottweiler && Actions != null && Actions[ActiveActionIndex] != null && Actions[ActiveActionIndex].Item != null && Actions[ActiveActionIndex].Item.name.Equals("Tortilla"))
        {
            // Published on Olga's animationAuxOlga so that her own manager can later release it in
            // the Glass branch.
            OlgaInfiniteBehavior();
            GameInfo.Instance.Olga.animationAuxOlga = animationAux;
        }

        //For the pinata
        if (Owner is Rottweiler && Actions != null && Actions[ActiveActionIndex] != null && Actions[ActiveActionIndex].Item != null && Actions[ActiveActionIndex].Item.name.Equals("Pinata") && GameInfo.Instance.Olga.ActionManager.Actions[GameInfo.Instance.Olga.ActionManager.ActiveActionIndex] != null && GameInfo.Instance.Olga.ActionManager.Actions[GameInfo.Instance.Olga.ActionManager.ActiveActionIndex].Item != null && GameInfo.Instance.Olga.ActionManager.Actions[GameInfo.Instance.Olga.ActionManager.ActiveActionIndex].Item.name.Equals("BoatPicnic") && SecondOneTime == false)
        {
            // Runs when the Rottweiler starts the Pinata while Olga's current slot is BoatPicnic.
            // Olga's current animation stops looping and is stored as her animationWaitPicnicOlga.
            GameInfo.Instance.Olga.AnimController.CurrentAnimation.InfiniteLoop = false;
            GameInfo.Instance.Olga.animationWaitPicnicOlga = GameInfo.Instance.Olga.AnimController.CurrentAnimation;
            if (Owner is Olga)
            {
                SecondOneTime = true;
            }
        }
        // On Olga's own manager, her current animation is stored once as animationWorkoutOlga2
        // when her slot is BoatPicnic or MechanicalBullWait. The OneTime latch keeps later calls
        // from replacing it.
        if (Owner is Olga && Actions != null && GameInfo.Instance.Olga != null)
        {
            //Continue Olga Animation.
            if (GameInfo.Instance.Olga.ActionManager.Actions[GameInfo.Instance.Olga.ActionManager.ActiveActionIndex] != null && GameInfo.Instance.Olga.ActionManager.Actions[GameInfo.Instance.Olga.ActionManager.ActiveActionIndex].Item != null && (GameInfo.Instance.Olga.ActionManager.Actions[GameInfo.Instance.Olga.ActionManager.ActiveActionIndex].Item.name.Equals("BoatPicnic") || GameInfo.Instance.Olga.ActionManager.Actions[GameInfo.Instance.Olga.ActionManager.ActiveActionIndex].Item.name.Equals("MechanicalBullWait")))
            {
                if (!OneTime)
                {
                    OneTime = true;
                    GameInfo.Instance.Olga.animationWorkoutOlga2 = GameInfo.Instance.Olga.AnimController.CurrentAnimation;
                }
            }
        }
        // When Olga reaches MechanicalBullWait, both stored Olga animations are set back to
        // looping, and this manager's SecondOneTime is cleared.
        if (Owner != null && Owner is Olga && GameInfo.Instance.Olga != null && GameInfo.Instance.Olga.ActionManager.Actions != null && GameInfo.Instance.Olga.ActionManager.Actions[GameInfo.Instance.Olga.ActionManager.ActiveActionIndex] != null && GameInfo.Instance.Olga.ActionManager.Actions[GameInfo.Instance.Olga.ActionManager.ActiveActionIndex].Item != null && GameInfo.Instance.Olga.ActionManager.Actions[GameInfo.Instance.Olga.ActionManager.ActiveActionIndex].Item.name.Equals("MechanicalBullWait"))
        {
            if (GameInfo.Instance.Olga.animationWaitPicnicOlga != null)
            {
                GameInfo.Instance.Olga.animationWaitPicnicOlga.InfiniteLoop = true;
                if (Owner is Olga)
                {
                    SecondOneTime = false;
                }
            }

            if (GameInfo.Instance.Olga.animationWorkoutOlga2 != null)
            {
                GameInfo.Instance.Olga.animationWorkoutOlga2.InfiniteLoop = true;
            }
        }

        //For the captain door
        if (Owner is Rottweiler && Actions != null && Actions[ActiveActionIndex] != null && Actions[ActiveActionIndex].Item != null && Actions[ActiveActionIndex].Item.name.Equals("CaptainDoor"))
        {
            // For CaptainDoor, the capture happens only after a tricked Shower or an untricked
            // Bouquet. animationAux is published either way, so it may be an older handle or null.
            if (Actions != null && ActiveActionIndex - 1 >= 0 && Actions[ActiveActionIndex - 1] != null && Actions[ActiveActionIndex - 1].Item != null && Actions[ActiveActionIndex - 1].Item.name.Equals("Shower") && Actions[ActiveActionIndex - 1].Item.GotTricked)
            {
                OlgaInfiniteBehavior();
            }
            if (Actions != null && ActiveActionIndex - 1 >= 0 && Actions[ActiveActionIndex - 1] != null && Actions[ActiveActionIndex - 1].Item != null && Actions[ActiveActionIndex - 1].Item.name.Equals("Bouquet") && !Actions[ActiveActionIndex - 1].Item.GotTricked)
            {
                OlgaInfiniteBehavior();
            }

            GameInfo.Instance.Olga.animationAuxOlga = animationAux;
        }
        else if (Owner is Olga && Actions != null && Actions[ActiveActionIndex] != null && Actions[ActiveActionIndex].Item != null && Actions[ActiveActionIndex].Item.name.Equals("Glass") && GameInfo.Instance.Olga.animationAuxOlga != null)
        {
            GameInfo.Instance.Olga.animationAuxOlga.InfiniteLoop = true;
        }
        #endregion
    }

    /// <summary>
    /// The handle held before is released first, by setting its loop back on, so this manager keeps
    /// at most one captured Olga animation stopped at a time.
    /// </summary>
    void OlgaInfiniteBehavior()
    {
        if (animationAux != null)
        {
            animationAux.InfiniteLoop = true;
        }

        animationAux = GameInfo.Instance.Olga.AnimController.CurrentAnimation;
        GameInfo.Instance.Olga.AnimController.CurrentAnimation.InfiniteLoop = false;
    }

    /// <summary>
    /// Hooks for the kid. Each one is keyed to the item name in the current slot and to the owner's
    /// type.
    /// </summary>
    internal void KidActions()
    {
        #region Actions for Mario Kid Cut The Grass
        // Starting the Rake makes the Rottweiler's kid start crying, if there is a kid.
        if (Actions != null && Actions[ActiveActionIndex].Item != null && Actions[ActiveActionIndex].Item.name.Equals("Rake") && GameInfo.Instance.Rottweiler.kid != null && Owner is Rottweiler)
        {
            GameInfo.Instance.Rottweiler.kid.KidStartCrying = true;
        }
        #endregion

        #region Actions for Mario Kid Teams
        // Counts every call on this manager, whatever the owner.
        ContAux = ContAux + 1;
        if (Owner is Olga && (Actions != null) && (Actions[ActiveActionIndex].Item != null) && (Actions[ActiveActionIndex].Item.name.Equals("OlgaMat")) && (ContAux > 0))
        {
            GameInfo.Instance.Rottweiler.kid.UsingRemote = true;
            // The item in the next slot is hidden and its collider disabled, so this needs a slot
            // after OlgaMat.
            Actions[ActiveActionIndex + 1].Item.SetObjectHidden(true);
            Actions[ActiveActionIndex + 1].Item.GetComponent<Collider>().enabled = false;
        }

        if (Owner is Rottweiler && Actions != null && Actions[ActiveActionIndex].Item != null && (Actions[ActiveActionIndex].Item.name.Equals("BridgeRail")))
        {
            // GameObject.Find looks the object up by name on each call. The object is shown, made
            // clickable again, and plays one animation taken from its own field.
            TrickItem submarine = GameObject.Find("Submarine").GetComponent<TrickItem>();
            submarine.SetObjectHidden(false);
            submarine.GetComponent<Collider>().enabled = true;
            submarine.AnimController.PlaySingleAnimation(submarine.PrimedFuckedUp);
            GameInfo.Instance.Rottweiler.kid.KidRemote = true;
        }
        #endregion

        #region Actions for Mario Kid Beach
        // While the Rottweiler starts OlgaMatBeach, the kid held by the item in the last slot is
        // put on its idle loop.
        if (Owner is Rottweiler && Actions != null && Actions[Actions.Length - 1].Item != null && Actions[ActiveActionIndex].Item != null && (Actions[ActiveActionIndex].Item.name.Equals("OlgaMatBeach")))
        {
            Actions[Actions.Length - 1].Item.Kid.AnimController.PlayLoopingAnimation(Actions[Actions.Length - 1].Item.Kid.IdleNormal);
        }
        #endregion
    }

    #endregion

    /// <summary>
    /// Frozen skips the base Actor update as well.
    /// </summary>
    protected override void Update()
    {
        if (Frozen)return;

        base.Update();

        if (ActiveAction != null)
        {
            // Runs every frame while an action is set. It captures Olga's WC animation only once
            // across the game.
            OlgaActions();

            if (MoveAction.Active)
            {
                // On the first frame that the walk reports the same zone, the walk is dropped and
                // the target starts in place. The else branches handle a walk between zones.
                if (MoveAction.SameZone() && !SameZone)
                {
                    SameZone = true;
                    StartAction(MoveAction.NextAction);

                }//Si las acciones no estan en le mismo patio.
                else if (!MoveAction.Finished)
                {
                    // Ticks the walk until it reports Finished.
                    MoveAction.Update();
                }
                else
                {
                    // Walk complete. SameZone is cleared before the start so that StartAction
                    // checks the location normally.
                    SameZone = false;
                    StartAction(MoveAction.NextAction);
                }
            }
            else if (ActiveAction.Finished)
            {
                // A same-zone action that has finished does not advance the routine here. Instead
                // the owner is walked onto the item and plays the surprise sequence on arrival.
                if (SameZone)//Si las acciones estan en el mismo patio.
                {
                    if (!MovementToGoalDone)
                    {
                        Owner.ContinueMovement();
                        Owner.MoveToGoal(ActiveAction.Item, ActiveAction.Item.Zone, ActiveAction.Item.TargetLocation, false);
                        Owner.MovingDown = false;

                        MovementToGoalDone = true;
                    }

                    // Absolute x distance, computed by hand. Example: target at x 3.00 and owner
                    // at 3.04 gives -0.04, which is flipped to 0.04, below 0.05, so the surprise
                    // triggers.
                    RottweilerPositionToDog = (ActiveAction.Item.TargetLocation.x - Owner.transform.position.x);

                    if (RottweilerPositionToDog < 0)
                    {
                        RottweilerPositionToDog = (Owner.transform.position.x - ActiveAction.Item.TargetLocation.x);
                    }

                    if (RottweilerPositionToDog < 0.05f && !AngryAnimationStarted)
                    {
                        StopAction(MoveAction.NextAction);

                        Owner.AnimController.PlayAnimationSequence(ActiveAction.Item.SurpriseSequenceLeft);
                        AngryAnimationStarted = true;
                    }
                }
                else
                {
                    // The normal path once an action has finished.
                    AdvanceToNextAction();
                }
            }
            else if (ActiveAction.Active)
            {
                ActiveAction.Update();
            }
            else if (ActiveAction.IsAtActionLocation(Owner))
            {
                // An action that is not active, not finished and already at its location is
                // restarted. Otherwise the owner walks back to it.
                StartAction(ActiveAction);
            }
            else
            {
                MoveToAction(ActiveAction);
            }
        }
    }

    #region ActionsTrickOlga
    void OlgaActions()
    {
        // OlgaWCAnimationCaptured is a shared game-wide latch, so this capture of Olga's WC animation
        // happens once across all managers.
        if (GameInfo.Instance.Olga != null && ActiveActionIndex > 0 && Actions != null && Actions.Length > 0 && Actions[ActiveActionIndex] != null && Actions[ActiveActionIndex].Item != null && GameInfo.Instance.OlgaWCAnimationCaptured == false && GameInfo.Instance.Olga.AnimController.CurrentAnimation != null && GameInfo.Instance.Olga.AnimController.CurrentAnimation.Name == AnimationState.OlgaWCUse)
        {
            // Stored in animationAux, the same handle that OlgaInfiniteBehavior releases before
            // replacing it.
            GameInfo.Instance.OlgaWCAnimationCaptured = true;
            GameInfo.Instance.Olga.AnimController.CurrentAnimation.InfiniteLoop = false;
            animationAux = GameInfo.Instance.Olga.AnimController.CurrentAnimation;
        }
    }
    #endregion

    /// <summary>
    /// CurrentAction is not unwrapped, so during a walk this reaches MoveAction rather than the
    /// target.
    /// </summary>
    internal void AbortActiveMutex()
    {
        if (CurrentAction != null)
        {
            CurrentAction.AbortActiveMutex();
        }
    }

    /// <summary>
    /// Update calls this on every frame while the active action stays finished. The scheduling
    /// guards below keep a delayed advance from being queued twice.
    /// </summary>
    internal void AdvanceToNextAction()
    {
        DelayedAdvanceDone = false;
        
        if (Frozen) return;

        // Unloads the item animations that MoveToAction loaded, unless the action keeps them.
        if (!ActiveAction.KeepAnimationsInMemory)
        {
            if (ActiveAction.Item != null)
            {
                ActiveAction.Item.UnloadRottweilerAnimations();
            }
        }

        // An urgent action that should not continue hands over to StopUrgentAction, which picks
        // the resume point. Otherwise the urgent marker is dropped and the routine advances from
        // the current index.
        if (ActiveAction == UrgentAction || ActiveAction.Urgent)
        {
            if (!ActiveAction.ContinueToNextAfterFinished)
            {
                StopUrgentAction();
                return;
            }
            UrgentAction = null;
        }
        
        // FreezeAfterCompletion halts the routine and raises FreezeNeighbour. Nothing advances
        // until Unfreeze.
        if (this.ActiveAction.FreezeAfterCompletion)
        {
            this.FreezeNeighbour = true;
            this.Freeze();
        }
        else if (ActiveAction.frozenDuration == 0)
        {
            // An advance with no delay.
            AdvanceActionIndex(ref ActiveActionIndex);
            StartNextAction();
            DelayedAdvanceDone = false;
        }
        // A positive duration schedules one delayed advance, unless one is pending already.
        else if (ActiveAction.frozenDuration > 0 && !DelayedAdvanceDone && !IsInvoking("FreezeWithDuration"))
        {
            // Invoke calls FreezeWithDuration after the delay in seconds. IsInvoking keeps
            // repeated frames from queuing a second call.
            Invoke("FreezeWithDuration", ActiveAction.frozenDuration); 
        }
    }

    /// <summary>
    /// Runs through Invoke after the frozen duration. DelayedAdvanceDone set to true stops a second advance until
    /// AdvanceToNextAction clears it.
    /// </summary>
    void FreezeWithDuration()
    {
        if (!DelayedAdvanceDone)
        {
            AdvanceActionIndex(ref ActiveActionIndex);
            StartNextAction();
            DelayedAdvanceDone = true;
        }
     }

    /// <summary>
    /// Takes the index by reference so that GetNextAction can advance a copy. Example: 5 actions,
    /// ActionStartIndex 2 and LoopFromStartIndex: index 4 goes to 5, which is at least 5, so it
    /// becomes 2.
    /// </summary>
    void AdvanceActionIndex(ref int activeActionindex) 
    {
        activeActionindex = activeActionindex + 1;
        if (activeActionindex >= Actions.Length)
        {
            if (LoopFromStartIndex)
            {
                activeActionindex = ActionStartIndex;
            }
            else if (LoopFromSelectedIndex)
            {
                activeActionindex = ActionSelectedIndex;
            }
            else
            {
                activeActionindex = 0;                
            }
        }
     }

    void StopUrgentAction()
    {
        // Lets the Rottweiler's angry meter fall again, unless Woody's NFH2Path flag is set.
        if(!GameInfo.Instance.Woody.NFH2Path)GameInfo.Instance.Rottweiler.CanDecreaseAngryMeter = true;
        
        // The static stop event is raised only for a Mother owner with listeners on the start
        // event.
        if (Owner is Mother && ActionManager.IsMotherUrgentAction != null)
        {
            ActionManager.StopMotherUrgentAction();
        }
        StopDogAction = true;

        // If the original item asked for an anger reaction after the toilet rush, the flag is
        // cleared, the linked rush trick becomes its FixItemTrick, and the Rottweiler plays the
        // angry animation at that item.
        if (ActiveAction != null && ActiveAction.OriginalAction != null && ActiveAction.OriginalAction.Item != null && ActiveAction.OriginalAction.Item.PlayAngryAnimationAfterGoingToiletNFH2)
        {
            ActiveAction.OriginalAction.Item.PlayAngryAnimationAfterGoingToiletNFH2 = false;
            ActiveAction.OriginalAction.Item.FixItemTrick = (TrickItem)ActiveAction.OriginalAction.Item.LinkedTrickRushToilet;
            ActiveAction.OriginalAction.Item.AngryWithoutAnimations = false;
            
            GameInfo.Instance.Rottweiler.PlayAngryAnimation(ActiveAction.OriginalAction.Item);
        }

        #region Check to continue with the same or not in Sewers
        // Picks where the routine resumes after the urgent action, checked in order. SkipAction
        // advances with wrapping. A tricked item (except the named ones) advances the same way.
        // GoNextAction advances the same way. A tricked bull link jumps two slots, or to 0
        // near the end. Anything else resumes the original action.
        if (!Frozen)
        {
            if (ActiveAction != null && ActiveAction.OriginalAction != null && ActiveAction.OriginalAction.Item != null && ActiveAction.OriginalAction.Item.SkipAction)
            {
                UrgentAction = null;
                AdvanceActionIndex(ref ActiveActionIndex);
                StartAction(Actions[ActiveActionIndex]);
            }
            else if (!Actions[ActiveActionIndex].IgnoreNextActionAfterUrgentMove && ActiveAction.OriginalAction.Item != null && ActiveAction.OriginalAction.Item.GotTricked && !ActiveAction.OriginalAction.Item.name.Equals("WateringCan") && !ActiveAction.OriginalAction.Item.name.Equals("ValveHot") && !ActiveAction.OriginalAction.Item.name.Equals("ValveMain") && !MarblesNextAction)
            {
                UrgentAction = null;
                AdvanceActionIndex(ref ActiveActionIndex);
                StartAction(Actions[ActiveActionIndex]);
            }
            else if (ActiveAction.OriginalAction.Item != null && ActiveAction.OriginalAction.Item.GoNextAction && !MarblesNextAction)//ActivateNext de primero de fonTaneria y bano hombre.
            {
                ActiveAction.OriginalAction.Item.GoNextAction = false;
                UrgentAction = null;
                AdvanceActionIndex(ref ActiveActionIndex);
                StartAction(Actions[ActiveActionIndex]);
            }
            else if (ActiveAction.OriginalAction.Item != null && ActiveAction.OriginalAction.Item.LinkedItemTrick != null && ActiveAction.OriginalAction.Item.LinkedItemTrick.Tricked && ActiveAction.OriginalAction.Item.name.Equals("MechanicalBullWait"))
            {
                UrgentAction = null;
                
                // Jumps two slots when the jump stays inside the array, otherwise wraps to 0. With
                // 6 actions, index 3 goes to 5, and index 4 or 5 goes to 0.
                if (ActiveActionIndex == Actions.Length - 1 || ActiveActionIndex + 2 > Actions.Length - 1)
                {
                    ActiveActionIndex = 0;
                }
                else
                {
                    ActiveActionIndex = ActiveActionIndex + 2;
                }
                
                StartAction(Actions[ActiveActionIndex]);
            }
            else
            {
                // Ending a GroundMarbles urgent action clears MarblesNextAction, which the tricked
                // and GoNextAction branches above require to be false.
                if (UrgentAction != null && UrgentAction.Item != null && UrgentAction.Item.name.Equals("GroundMarbles"))
                {
                    MarblesNextAction = false;
                }

                UrgentAction = null;
                // ActiveActionIndex is left unchanged, so once the original step finishes the
                // routine advances from the same slot as before the interruption. StartAction may
                // walk the owner back first.
                StartAction(ActiveAction.OriginalAction);
            }
        }
        #endregion
    }
                    
    /// <summary>
    /// Starts an urgent action and records in its OriginalAction what to return to. An explicit
    /// nextAction wins over the rules below. The request is ignored while frozen or while the
    /// Rottweiler is moving to hit Woody.
    /// </summary>
    internal void StartUrgentAction(RoutineAction action, RoutineAction nextAction = null)
    {
        if (Owner is Mother && ActionManager.IsMotherUrgentAction != null)
        {
            ActionManager.IsMotherUrgentAction();
        }

        if (!Frozen && !GameInfo.Instance.Rottweiler.MovingToHitWoody)
        {
            UrgentAction = action;
            // A walk in progress is stopped and its target made active, so the rules below see the
            // real target rather than MoveAction.
            if (ActiveAction is RoutineActionMove)
            {
                StopAction(ActiveAction);
                ActiveAction = ((RoutineActionMove)ActiveAction).NextAction;
                MoveAction.StopAction(null);
            }
            if (nextAction != null)
            {
                if (nextAction is RoutineActionUse)
                {
                    action.OriginalAction = nextAction;
                }
                else if (nextAction is RoutineActionMove)
                {
                    // A walk passed as nextAction is unwrapped to its target.
                    action.OriginalAction = ((RoutineActionMove)nextAction).NextAction;
                }
            }
            else if (action != ActiveAction)
            {
                //Owner was surprised, then tricked
                if (ActiveAction is RoutineActionSurpriseNear)
                {
                    if (ActiveAction.ForceUseOriginalAction == true)
                    {
                        action.OriginalAction = ActiveAction.OriginalAction.OriginalAction;
                    }
                    else
                    {
                        action.OriginalAction = ActiveAction.OriginalAction;
                    }
                }
                //Grab from a surprise action
                else if (action is RoutineActionGrab)
                {

                    //Surprised while going to do a grab after another one
                    if (ActiveAction is RoutineActionSurpriseFar || ActiveAction is RoutineActionSurpriseNear)
                    {
                        action.OriginalAction = ActiveAction.OriginalAction;
                    }
                    else if (ActiveAction is RoutineActionUse)
                    {
                        action.OriginalAction = ActiveAction;
                    }
                    else
                    {
                        // A grab started from any other kind of action has no resume point that
                        // can be determined, so it throws.
                        throw (new Exception("Unable to determine Grab's original action from: " + ActiveAction));
                    }
                }
                else if ((action is RoutineActionUseFixingItem && ActiveAction is RoutineActionGrab) ||
                        (action is RoutineActionReturn && ActiveAction is RoutineActionUseFixingItem))
                {
                    // Fixing after a grab, or returning after a fix, inherits the step that the
                    // previous link was protecting.
                    action.OriginalAction = ActiveAction.OriginalAction;
                }
                else if (ActiveAction.ForceUseOriginalAction == true)
                    {
                        action.OriginalAction = ActiveAction.OriginalAction;
                    }
                else
                {
                    action.OriginalAction = ActiveAction;
                }
            }
            // When action is already ActiveAction and no nextAction is given, its existing
            // OriginalAction is kept.
            StartAction(UrgentAction);
        }
    }

    internal void StartToiletAction(RoutineActionUse ToiletAction)
    {
        StartUrgentAction(ToiletAction, null);
    }

    /// <summary>
    /// Editor gizmo drawing. Each item gets a numbered icon file at its position plus
    /// DeltaLocation, moved 0.1 toward the camera on z.
    /// </summary>
    void OnDrawGizmos()
    {
        if (RenderGizmos && Actions != null)
        {
            for (int i = 0; i < Actions.Length; i++)
            {
                if (Actions[i].Item != null)
                Gizmos.DrawIcon(Actions[i].Item.transform.position + Actions[i].Item.DeltaLocation + new Vector3(0, 0, -0.1f), string.Format("{0}.png", i + 1), false);
            }
        }
    }

    /// <summary>
    /// Rebuilds Actions without any action for the given item. ActiveActionIndex is remapped to
    /// where the current action landed. Example: [A, B, C] with C current, removing B, gives [A, C]
    /// with index 1. If the current action is the one removed, the index lands on the kept action
    /// just before it.
    /// </summary>
    internal void RemoveActionByItem(Item item)
    {
        RoutineActionUse[] tempActions = this.Actions;

        List<RoutineActionUse> keptActions = new List<RoutineActionUse>();
        List<RoutineActionUse> auxlist = new List<RoutineActionUse>();
       
        
        if (item.name.Equals("Plant"))
        {
            item.Tricked = true;
        }
        // Filtering runs on every call until RemoveWateringCan is set. After that, it runs only
        // when StartNextAction has raised RemoveNow.
        if (!RemoveWateringCan || RemoveNow)
        {
            for (int i = 0; i < Actions.Length; i++)
            {
                // Collects the WateringCan actions in order, for the reordering below.
                if (tempActions[i].Item != null && tempActions[i].Item.name.Equals("WateringCan"))
                {
                    auxlist.Add(tempActions[i]);
                }
                if (tempActions[i].Item != item)
                {
                    keptActions.Add(tempActions[i]);
                }
                if (tempActions[i] == CurrentAction)
                {
                   ActiveActionIndex = keptActions.Count - 1;
                }
            }
            this.Actions = keptActions.ToArray(); 
            
            if (RemoveNow)
            {
                ActiveActionIndex = 1;
                RemoveNow = false;
            }
        }
        // The first removal of the WateringCan rebuilds the routine as exactly three actions: the
        // first kept action, the first can action, then the second kept action. It needs at least
        // two kept actions and one can action.
        if (item.name.Equals("WateringCan") && !RemoveWateringCan)
        {
          List<RoutineActionUse> reorderedActions = new List<RoutineActionUse>(); 
          reorderedActions.Add(Actions[0]);
          reorderedActions.Add(auxlist[0]);
          reorderedActions.Add(Actions[1]);
          Actions = reorderedActions.ToArray();
          RemoveWateringCan = true;
        }
    }

    /// <summary>
    /// Only sets the flag. The active action keeps its state but is no longer ticked.
    /// </summary>
    internal void Freeze()
    {
        this.Frozen = true;
    }

    /// <summary>
    /// A value of 1 for ActionIndexAfterForceAdvanceAction resets the index to 0 before the
    /// optional advance. Example: Unfreeze(true, true, 1) gives index 0, then 1, then starts
    /// Actions[1].
    /// </summary>
    internal void Unfreeze(bool startNext = true, bool advanceAction = false, int ActionIndexAfterForceAdvanceAction = 0)
    {
        this.Frozen = false;

        if (ActionIndexAfterForceAdvanceAction == 1)
        {
            ActiveActionIndex = 0;
        }

        if (advanceAction)
        {
            this.AdvanceActionIndex(ref ActiveActionIndex);
        }
        if (startNext)
        {
            this.StartNextAction();
        }
    }

    internal void AddInGameActions()
    {
        if (ActionsToAddInGame != null)
        {
            // Inserts the extra actions right after the current slot, so they run next.
            AddActions(ActionsToAddInGame, ActiveActionIndex + 1);
        }
    }

    internal void AddInGameActions(int index)
    {
        if (ActionsToAddInGame != null)
        {
            AddActions(ActionsToAddInGame, index);
        }
    }

    /// <summary>
    /// Inserting at consecutive positions keeps the added actions in their given order. Example:
    /// [A, B, C] with index 1 and [X, Y] gives [A, X, Y, B, C]. List.Insert throws if index is
    /// beyond the current count.
    /// </summary>
    void AddActions(RoutineActionUse[] actionsToAdd, int index)
    {
        List<RoutineActionUse> newList = new List<RoutineActionUse>();
        newList.AddRange(this.Actions);
        int cont = 0;

        for (int i = index; i < actionsToAdd.Length + index; i++)
        {
            newList.Insert(i, actionsToAdd[cont]);
            cont++;
        }

        this.Actions = newList.ToArray();
    }

    /// <summary>
    /// Does not touch ActiveActionIndex. Callers such as StartNextAction adjust it after the later
    /// slots shift down.
    /// </summary>
    internal void RemoveActionByIndex(int index)
    {
        List<RoutineActionUse> newList = new List<RoutineActionUse>();
        newList.AddRange(this.Actions);

        newList.RemoveAt(index);

        this.Actions = newList.ToArray();
    }

    /// <summary>
    /// Previous slot with wraparound: 0 maps to Length - 1, so on an empty array it returns -1.
    /// </summary>
    private int GetLastActiveIndex(int currentIndex)
    {
        if ((currentIndex - 1) < 0)
        {
            return this.Actions.Length - 1;
        }
        return currentIndex - 1;
    }

    public delegate void MotherUrgentActionStart();
    /// <summary>
    /// These events are static, so all managers share them. The start event is raised only for
    /// Mother owners, and the null checks cover the case with no listeners.
    /// </summary>
    public static event ActionManager.MotherUrgentActionStart IsMotherUrgentAction;

    public static event ActionManager.MotherUrgentActionStart StopMotherUrgentAction;
}
