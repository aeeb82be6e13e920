    /*
     * A routine step in which the owning pawn uses an item, configured through public fields.
     * OnActionStarted applies the during-use effects: hiding the owner, item or other objects,
     * stopping or skipping infinite animation loops, toggling primed or tricked state, changing
     * layers, and giving or taking things from a Rottweiler owner. A mutex action instead hides
     * the owner and loops an animation until AbortActiveMutex ends it. StopAction undoes the
     * hiding, unlocks doors and items, moves the owner by exit offsets, and then either sets
     * Finished or plays an angry animation at a tricked item. OnActionStopped clears the animation
     * flags and tells the owner and item that use ended.
     */
    using System;
    using UnityEngine;

    [Serializable]
    public class RoutineActionUse : RoutineAction
    {
        public bool HideOwnerDuringUse;
        public bool HideObjectDuringUse;
        public bool HideObjectDuringUseTricked;
        public bool HideChildRendererDuringUse;
        public bool IsToiletAction;
        /// <summary>
        /// Hidden at the start of use and shown again in StopAction.
        /// </summary>
        public Pawn PawnToHideDuringUse;
        public Item ObjectToHideDuringUse;
        public Item ObjectToHideDuringUseTricked;
        /// <summary>
        /// Activated at the start of use and deactivated in StopAction.
        /// </summary>
        public Item ObjectToActivateDuringUse;
        /// <summary>
        /// Hidden in StopAction; the Tricked variant below is hidden at the start of use when the
        /// item is tricked.
        /// </summary>
        public Item GameObjectToHideAfterUse;
        public Item GameObjectToHideAfterUseTricked;
        public Item GameObjectToPrimeAfterUse;
        /// <summary>
        /// Handed by ref to GameInfo together with HideObjectDuringUseTrickedDelay when the action
        /// starts.
        /// </summary>
        public Item HideObjectDuringUseTrickedWithDelay;
        public float HideObjectDuringUseTrickedDelay;
        /// <summary>
        /// A delay of zero toggles Primed at once; any other value hands the toggle to GameInfo
        /// with that delay.
        /// </summary>
        public float PrimeDelay;
        public Item GameObjectToPrimeAfterUseTricked;
        public float PrimeTrickedDelay;
        /// <summary>
        /// Its Tricked flag is inverted each time a non-mutex use starts.
        /// </summary>
        public Item GameObjectToTrickAfterUse;
        public bool CakeAction;
        public bool GiveFifi;
        public bool RemoveFifi;
        public bool GiveSkates;
        public bool RemoveSkates;
        public bool PostponeAlarm;
        public bool PostponeAlarmDuringUseOnly;
        public bool AlertNext;
        /// <summary>
        /// A mutex action skips the item use and the other effects; it loops MutexLoopingAnimation
        /// until AbortActiveMutex finishes it.
        /// </summary>
        public bool MutexAction;
        public AnimationState MutexLoopingAnimation;
        /// <summary>
        /// StopAction loops over these arrays without a null check, so each must be assigned, even
        /// if it is empty.
        /// </summary>
        public Door[] DoorsToUnlock;
        public Item[] ItemsToUnlock;
        public Item[] ItemsToUnlockWhenTricked;
        /// <summary>
        /// In OnActionStopped this pawn is made visible and its own active mutex is aborted.
        /// </summary>
        public Pawn PawnToAbortMutexOnFinish;
        public Item ItemToStopInfiniteAnimation;
        public Pawn PawnToStopInfiniteAnimation;
        public Pawn PawnToStopInfiniteAnimationWhenTricked;
        /// <summary>
        /// The Once variants call SetIgnoreInfiniteLoopOnce, this one and the WhenNotTricked one at
        /// start and the OnEnd one at stop.
        /// </summary>
        public Pawn PawnToIgnoreInfiniteAnimationOnce;
        public Pawn PawnToIgnoreInfiniteAnimationOnceWhenNotTricked;
        public Pawn PawnToIgnoreInfiniteAnimationOnceOnEnd;
        public bool IgnoreNextActionAfterUrgentMove;
        public Item GameObjectToShowAfterUse;
        public bool RemoveActionAfterUse;
        public bool ChangeLayerInTricked;
        public bool ChangeLayerInLinkedTricked;
        /// <summary>
        /// Applied only while both the item and its linked trick item are tricked; LayerToChangeAux
        /// keeps the previous depth so StopAction can put it back.
        /// </summary>
        public GUIDepth LayerToChange = GUIDepth.Alerters;
        public Pawn PawnToChangeLayer;
        public Item ItemToChangeLayer;
        internal GUIDepth LayerToChangeAux;
        /// <summary>
        /// Kept apart from Item so that StopAction clears TrickCamera on the item that had it set,
        /// even if a subclass reassigns Item first.
        /// </summary>
        internal Item TrickCameraItem;


        /// <summary>
        /// When the item is an Alerter, both bubble icons become its mad icon.
        /// </summary>
        internal override Texture BubbleIcon
        {
            get
            {
                if (Item is Alerter)
                {
                    return ((Alerter)Item).BubbleIconMad;
                }
                return base.BubbleIcon;
            }
        }

        internal override Texture BubbleMotherIcon
        {
            get
            {
                if (Item is Alerter)
                {
                    return ((Alerter)Item).BubbleIconMad;
                }
                return base.BubbleMotherIcon;
            }
        }

        internal override void AbortActiveMutex()
        {
            // Only a mutex action reacts: it is marked finished and the manager moves on to the
            // next action.
            if (MutexAction)
            {
                Finished = true;
                ActionManager.AdvanceToNextAction();
            }
        }

        protected override void OnActionStarted(RoutineAction PrevAction)
        {
            base.OnActionStarted(PrevAction);
            TrickCameraItem = Item;
            if (TrickCameraItem != null)
            {
                TrickCameraItem.TrickCamera = true;
            }
            // A MoveOnly step applies no use effects; StopAction(true) sets Finished and switches
            // to the stand animation.
            if (MoveOnly)
            {
                StopAction(true);
            }
            else
            {
                // Each SetIgnoreInfiniteLoop(true) here is matched by a
                // SetIgnoreInfiniteLoop(false) in OnActionStopped.
                if (ItemToStopInfiniteAnimation != null)
                {
                    ItemToStopInfiniteAnimation.AnimController.SetIgnoreInfiniteLoop(true);
                }
                if (PawnToStopInfiniteAnimationWhenTricked != null && Item.Tricked)
                {
                    PawnToStopInfiniteAnimationWhenTricked.AnimController.SetIgnoreInfiniteLoop(true);
                }
                if (PawnToStopInfiniteAnimation != null)
                {
                    PawnToStopInfiniteAnimation.AnimController.SetIgnoreInfiniteLoop(true);
                }
                if (PawnToIgnoreInfiniteAnimationOnce != null)
                {
                    PawnToIgnoreInfiniteAnimationOnce.AnimController.SetIgnoreInfiniteLoopOnce();
                }
                if (PawnToIgnoreInfiniteAnimationOnceWhenNotTricked != null && !Item.Tricked)
                {
                    PawnToIgnoreInfiniteAnimationOnceWhenNotTricked.AnimController.SetIgnoreInfiniteLoopOnce();
                }
                // The item is not used in the mutex case; the owner loops until AbortActiveMutex
                // is called.
                if (MutexAction)
                {
                    if (HideOwnerDuringUse)
                    {
                        ActionManager.Owner.SetHidden(true);
                    }
                    ActionManager.Owner.AnimController.PlayLoopingAnimation(MutexLoopingAnimation);
                }
                else
                {
                    // These flags cast the owner to Rottweiler without a type check, so an owner
                    // of any other type throws InvalidCastException.
                    if (CakeAction)
                    {
                        ((Rottweiler)ActionManager.Owner).ToggleHoldCake();
                    }
                    if (GiveFifi)
                    {
                        ((Rottweiler)ActionManager.Owner).SetHasFifi(true);
                    }
                    if (GiveSkates)
                    {
                        ((Rottweiler)ActionManager.Owner).SetHasSkates(true);
                    }
                    if (RemoveFifi)
                    {
                        ((Rottweiler)ActionManager.Owner).SetHasFifi(false);
                    }
                    if (RemoveSkates)
                    {
                        ((Rottweiler)ActionManager.Owner).SetHasSkates(false);
                    }
                    if (IsToiletAction)
                    {
                        ((Rottweiler)ActionManager.Owner).IsUsingToilet = true;
                    }
                    // The teleport only happens when Use returns true; an item at (2,0,0) with
                    // offset (0,1,0) places the owner at (2,1,0).
                    if (Item.Use(ActionManager.Owner) && Item.TeleportRottweilerOnUse)
                    {
                        ActionManager.Owner.transform.position = Item.transform.position + Item.RottweilerTeleportOffset;
                    }
                    // This object is hidden at the start of use, not after it.
                    if (Item.IsTricked() && GameObjectToHideAfterUseTricked != null)
                    {
                        GameObjectToHideAfterUseTricked.SetActiveObjectHidden(true);
                    }
                    if (HideOwnerDuringUse)
                    {
                        ActionManager.Owner.SetHidden(true);
                    }
                    if (HideObjectDuringUse)
                    {
                        Item.SetActiveObjectHidden(true);
                    }
                    if (HideObjectDuringUseTricked && Item.Tricked)
                    {
                        Item.SetActiveObjectHidden(true);
                    }
                    if (HideObjectDuringUseTrickedWithDelay != null)
                    {
                        // Passed by ref along with the delay, so GameInfo does the hiding later.
                        GameInfo.Instance.InvokeHideObjectDuringUseTricked(ref HideObjectDuringUseTrickedWithDelay, HideObjectDuringUseTrickedDelay);
                    }
                    if (HideChildRendererDuringUse)
                    {
                        Item.SetChildRendererHidden(true);
                    }
                    if (ObjectToHideDuringUse != null)
                    {
                        ObjectToHideDuringUse.SetActiveObjectHidden(true);
                    }
                    if (ObjectToHideDuringUseTricked != null && Item.IsTricked())
                    {
                        ObjectToHideDuringUseTricked.SetActiveObjectHidden(true);
                    }
                    if (ObjectToActivateDuringUse != null)
                    {
                        ObjectToActivateDuringUse.gameObject.SetActive(true);
                    }
                    if (PawnToHideDuringUse != null)
                    {
                        PawnToHideDuringUse.SetHidden(true);
                    }
                    // The old depth is saved before the new one is written, so StopAction can
                    // restore it under the same condition.
                    if (ChangeLayerInLinkedTricked && Item.Tricked && Item.LinkedItemTrick != null && Item.LinkedItemTrick.Tricked)
                    {
                        if (ItemToChangeLayer != null)
                        {
                            LayerToChangeAux = ItemToChangeLayer.AnimController.AnimationGUIDepth;
                            ItemToChangeLayer.AnimController.AnimationGUIDepth = LayerToChange;
                        }
                        if (PawnToChangeLayer != null)
                        {
                            LayerToChangeAux = PawnToChangeLayer.AnimController.AnimationGUIDepth;
                            PawnToChangeLayer.AnimController.AnimationGUIDepth = LayerToChange;
                        }
                    }
                    if (GameObjectToPrimeAfterUseTricked != null && Item.Tricked)
                    {
                        // A delay of zero flips Primed now; otherwise GameInfo receives the field
                        // by ref together with the delay.
                        if (PrimeTrickedDelay == 0f)
                        {
                            if (GameObjectToPrimeAfterUseTricked.Primed)
                            {
                                GameObjectToPrimeAfterUseTricked.SetPrimed(false);
                            }
                            else
                            {
                                GameObjectToPrimeAfterUseTricked.SetPrimed(true);
                            }
                        }
                        else
                        {
                            GameInfo.Instance.InvokeMethodForSetPrime(ref GameObjectToPrimeAfterUseTricked, PrimeTrickedDelay);
                        }
                    }
                    if (GameObjectToPrimeAfterUse != null)
                    {
                        if (PrimeDelay == 0f)
                        {
                            if (GameObjectToPrimeAfterUse.Primed)
                            {
                                GameObjectToPrimeAfterUse.SetPrimed(false);
                            }
                            else
                            {
                                GameObjectToPrimeAfterUse.SetPrimed(true);
                            }
                        }
                        else
                        {
                            GameInfo.Instance.InvokeMethodForSetPrime(ref GameObjectToPrimeAfterUse, PrimeDelay);
                        }
                    }
                    // Each use flips the flag, so two uses bring it back to where it started.
                    if (GameObjectToTrickAfterUse != null)
                    {
                        GameObjectToTrickAfterUse.Tricked = !GameObjectToTrickAfterUse.Tricked;
                    }
                    var trickItem = Item as TrickItem;
                    // The sleeping flag set on a bed is cleared again in StopAction.
                    if (trickItem != null && trickItem.IsBed)
                    {
                        trickItem.IsRottweilerSleeping = true;
                    }
                }
            }
        }

        /// <summary>
        /// One call flips Primed, the same toggle OnActionStarted performs when there is no delay.
        /// </summary>
        internal void SetGameObjectToPrimeAfterUse()
        {
            GameObjectToPrimeAfterUse.SetPrimed(!GameObjectToPrimeAfterUse.Primed);
        }

        internal void SetGameObjectToPrimeAfterUseTricked()
        {
            GameObjectToPrimeAfterUseTricked.SetPrimed(!GameObjectToPrimeAfterUseTricked.Primed);
        }

        protected override void OnActionStopped(RoutineAction NextAction)
        {
            base.OnActionStopped(NextAction);
            // Nothing was applied at start for MoveOnly, so there is nothing to undo.
            if (MoveOnly)
            {
                return;
            }
            if (ItemToStopInfiniteAnimation != null)
            {
                ItemToStopInfiniteAnimation.AnimController.SetIgnoreInfiniteLoop(false);
            }
            if (PawnToStopInfiniteAnimationWhenTricked != null && Item.Tricked)
            {
                PawnToStopInfiniteAnimationWhenTricked.AnimController.SetIgnoreInfiniteLoop(false);
            }
            if (PawnToStopInfiniteAnimation != null)
            {
                PawnToStopInfiniteAnimation.AnimController.SetIgnoreInfiniteLoop(false);
            }
            if (PawnToIgnoreInfiniteAnimationOnceOnEnd != null)
            {
                PawnToIgnoreInfiniteAnimationOnceOnEnd.AnimController.SetIgnoreInfiniteLoopOnce();
            }
            // A mutex action stops after the animation flags and skips the owner and item end
            // notifications below.
            if (MutexAction)
            {
                return;
            }
            if (PawnToAbortMutexOnFinish != null)
            {
                // The owner is swapped only around SetHidden and restored before the notifications
                // below use it.
                Pawn owner = ActionManager.Owner;
                ActionManager.Owner = PawnToAbortMutexOnFinish;
                ActionManager.Owner.SetHidden(false);
                ActionManager.Owner = owner;
                PawnToAbortMutexOnFinish.GetActionManager().AbortActiveMutex();
            }
            // The owner is notified first, then the item.
            ActionManager.Owner.OnUseEnded(this, NextAction);
            Item.OnUseEnded(ActionManager.Owner);
            if (IsToiletAction)
            {
                ((Rottweiler)ActionManager.Owner).IsUsingToilet = false;
            }
            // Unlike the casts above, these calls are guarded by a type check.
            if (ActionManager.Owner is Rottweiler)
            {
                ((Rottweiler)ActionManager.Owner).CheckSurpriseActionFar(NextAction);
                ((Rottweiler)ActionManager.Owner).CheckPendingAlarm(NextAction);
            }
        }

        internal override void StopAction(bool canPostponeStop)
        {
            // Clears the flag on the item that OnActionStarted marked, even if Item has since been
            // reassigned.
            if (TrickCameraItem != null)
            {
                TrickCameraItem.TrickCamera = false;
            }
            for (int i = 0; i < DoorsToUnlock.Length; i++)
            {
                DoorsToUnlock[i].Unlock();
            }
            for (int j = 0; j < ItemsToUnlock.Length; j++)
            {
                ItemsToUnlock[j].Locked = false;
            }
            if (Item != null && Item.Tricked)
            {
                for (int k = 0; k < ItemsToUnlockWhenTricked.Length; k++)
                {
                    ItemsToUnlockWhenTricked[k].Locked = false;
                }
            }
            // The level's current action switches to its alternate description when it asks for
            // that on a Rottweiler action.
            if (GameInfo.Instance.LevelScript != null && GameInfo.Instance.LevelScript.CurrentAction != null && GameInfo.Instance.LevelScript.CurrentAction.UseAlternateDescriptionOnRottweilerAction)
            {
                GameInfo.Instance.LevelScript.CurrentAction.UseAlternateDescription = true;
            }
            if (MoveOnly)
            {
                Finished = true;
                ActionManager.Owner.AnimController.SwitchToStandAnimation();
            }
            else
            {
                // The action is removed from the routine for a destroyable tricked item, a
                // destroyable tricked DependsOn item, or a one-use trick item.
                if (Item.ShouldDestroy() && Item.IsTricked())
                {
                    ActionManager.RemoveActionByItem(Item);
                }
                TrickItem ti = Item as TrickItem;
                if(ti != null && ti.DependsOn != null && ti.DependsOn.ShouldDestroy() && ti.DependsOn.Tricked)
                {
                    ActionManager.RemoveActionByItem(ti.DependsOn);
                }
                
                if (ti != null && ti.RemoveFromRoutineAfterFirstUse)
                {
                    ActionManager.RemoveActionByItem(ti);
                }
                // An offset counts only if some component is positive, so (-1,0,0) counts as none.
                // For repeated tricked uses the Aux flag alternates: first use moves and sets it,
                // second clears it without moving, third moves again.
                bool hasExitDelta = Item.RottweilerUseItemExitDelta.x > 0f || Item.RottweilerUseItemExitDelta.y > 0f || Item.RottweilerUseItemExitDelta.z > 0f;
                if (hasExitDelta && !Item.RottweilerUseItemExitDeltaAux && Item.Tricked)
                {
                    // When DontUseOn is the owner there is no move and the Aux flag is left
                    // unchanged.
                    if (Item.DontUseOn == null || !Item.DontUseOn.Equals(ActionManager.Owner))
                    {
                        ActionManager.Owner.transform.position += Item.RottweilerUseItemExitDelta;
                        Item.RottweilerUseItemExitDeltaAux = true;
                    }
                }
                else
                {
                    Item.RottweilerUseItemExitDeltaAux = false;
                }
                bool hasNotTrickedExitDelta = Item.RottweilerUseItemNotTrickedExitDelta.x > 0f || Item.RottweilerUseItemNotTrickedExitDelta.y > 0f || Item.RottweilerUseItemNotTrickedExitDelta.z > 0f;
                // The same alternation applies to the not-tricked offset, but only for an item
                // never tricked or one that allows it after a trick.
                if (hasNotTrickedExitDelta && !Item.RottweilerUseItemNotTrickedExitDeltaAux && !Item.Tricked && (!Item.AlreadyTricked || Item.StillUseItemNotTrickedExitDeltaAfterTrick))
                {
                    if (Item.DontUseOn == null || !Item.DontUseOn.Equals(ActionManager.Owner))
                    {
                        ActionManager.Owner.transform.position += Item.RottweilerUseItemNotTrickedExitDelta;
                        Item.RottweilerUseItemNotTrickedExitDeltaAux = true;
                    }
                }
                else
                {
                    Item.RottweilerUseItemNotTrickedExitDeltaAux = false;
                }
                // WasPriming picks the prime offset over the use offset; either way the owner
                // moves unless DontUseOn is the owner.
                if (!Item.WasPriming)
                {
                    if (Item.DontUseOn != null && !Item.DontUseOn.Equals(ActionManager.Owner))
                    {
                        ActionManager.Owner.transform.position += Item.RottweilerUseExitDelta;
                    }
                    else if (Item.DontUseOn == null)
                    {
                        ActionManager.Owner.transform.position += Item.RottweilerUseExitDelta;
                    }
                }
                else if (Item.DontUseOn != null && !Item.DontUseOn.Equals(ActionManager.Owner))
                {
                    ActionManager.Owner.transform.position += Item.RottweilerPrimeExitDelta;
                }
                else if (Item.DontUseOn == null)
                {
                    ActionManager.Owner.transform.position += Item.RottweilerPrimeExitDelta;
                }
                // Each reveal matches a hide from OnActionStarted; ObjectToHideDuringUseTricked is
                // shown whether or not it was hidden.
                if (HideOwnerDuringUse)
                {
                    ActionManager.Owner.SetHidden(false);
                }
                if (HideObjectDuringUse)
                {
                    Item.SetActiveObjectHidden(false);
                }
                if (HideObjectDuringUseTricked && Item.Tricked)
                {
                    Item.SetActiveObjectHidden(false);
                }
                if (HideChildRendererDuringUse)
                {
                    Item.SetChildRendererHidden(false);
                }
                if (ObjectToHideDuringUse != null)
                {
                    ObjectToHideDuringUse.SetActiveObjectHidden(false);
                }
                if (ObjectToHideDuringUseTricked != null)
                {
                    ObjectToHideDuringUseTricked.SetActiveObjectHidden(false);
                }
                if (ObjectToActivateDuringUse != null)
                {
                    ObjectToActivateDuringUse.gameObject.SetActive(false);
                }
                if (PawnToHideDuringUse != null)
                {
                    PawnToHideDuringUse.SetHidden(false);
                }
                if (Item is TrickItem && ((TrickItem)Item).IsBed)
                {
                    ((TrickItem)Item).IsRottweilerSleeping = false;
                }
                // Hidden at the end of use, while GameObjectToShowAfterUse below is revealed.
                if (GameObjectToHideAfterUse != null)
                {
                    GameObjectToHideAfterUse.SetActiveObjectHidden(true);
                }
                // The same tricked condition as at start decides whether LayerToChangeAux is
                // written back.
                if (ChangeLayerInLinkedTricked && Item.Tricked && Item.LinkedItemTrick != null && Item.LinkedItemTrick.Tricked)
                {
                    if (ItemToChangeLayer != null)
                    {
                        ItemToChangeLayer.AnimController.AnimationGUIDepth = LayerToChangeAux;
                    }
                    if (PawnToChangeLayer != null)
                    {
                        PawnToChangeLayer.AnimController.AnimationGUIDepth = LayerToChangeAux;
                    }
                }
                if (GameObjectToShowAfterUse != null)
                {
                    GameObjectToShowAfterUse.SetActiveObjectHidden(false);
                }
                TrickItem linkedTrickItem = null;
                if (ti != null && ti.LinkedItemTrick != null)
                {
                    linkedTrickItem = Item.LinkedItemTrick as TrickItem;
                }
                // A tricked linked item named "Harpoon" takes priority while harpoonAux is set,
                // and the flag is cleared so it plays once. Only the last branch sets Finished,
                // and canPostponeStop false always reaches it.
                if (ActionManager.Owner is Rottweiler && canPostponeStop && linkedTrickItem != null && linkedTrickItem.Tricked && linkedTrickItem.name.Equals("Harpoon") && Item.harpoonAux)
                {
                    Item.harpoonAux = false;
                    ActionManager.Owner.PlayAngryAnimation(linkedTrickItem);
                }
                else if (ActionManager.Owner is Rottweiler && canPostponeStop && ti != null && ti.IsTricked())
                {
                    ActionManager.Owner.PlayAngryAnimation(GetTrickedItem(ti));
                }
                else
                {
                    Finished = true;
                }
            }
        }

        private Item GetTrickedItem(TrickItem trickItem)
        {
            // The item itself is returned when it is tricked and not told to use DependsOn;
            // otherwise a tricked DependsOn yields the item when ForceFixOriginal is set, or
            // DependsOn when it is not; anything else yields null.
            if (trickItem.Tricked && !trickItem.UseDependsOnWhenTricked)
            {
                return Item;

            }
            else if (trickItem != null && trickItem.DependsOn != null && trickItem.DependsOn.Tricked)
            {
                if (trickItem.DependsOn.ForceFixOriginal)
                {
                    return trickItem;
                }
                else
                {
                    return trickItem.DependsOn;
                }
            }
            else
            {
                return null;
            }
        }

        /// <summary>
        /// Returns the PostponeAlarm setting unchanged.
        /// </summary>
        internal override bool IsAlarmPostponed()
        {
            return PostponeAlarm;
        }
    }
