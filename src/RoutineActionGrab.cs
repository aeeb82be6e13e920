/*
 * Plays the owner's GrabSequence. When the sequence ends, the item's active object is hidden, the
 * owner records the item as FixingItem, and UseFixingItemAction starts as an urgent action. The
 * cast means the owner must be a Rottweiler. IsAlarmPostponed reports PostponeAlarm.
 */
using System;
using UnityEngine;

[Serializable]
public class RoutineActionGrab : RoutineAction
{
    public AnimationState[]     GrabSequence;
    public RoutineActionUseFixingItem UseFixingItemAction;
    public bool                 PostponeAlarm;

    protected override void OnActionStarted(RoutineAction PrevAction)
    {
        base.OnActionStarted(PrevAction);
        ActionManager.Owner.AnimController.PlayAnimationSequence(GrabSequence, OnSequenceEnded);
    }

    protected bool OnSequenceEnded()
    {
        Item.SetActiveObjectHidden(true);
        ((Rottweiler) ActionManager.Owner).FixingItem = Item;
        ActionManager.StartUrgentAction(UseFixingItemAction, null);
        return false;
    }

    internal override bool IsAlarmPostponed()
    {
        return PostponeAlarm;
    }
}
