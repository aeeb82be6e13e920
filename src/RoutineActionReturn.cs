/*
 * Plays ReturnSequence on the owner. When the sequence ends, the item is shown again, the
 * Rottweiler owner's FixingItem is cleared, and the step is forced to finish, which ends it even
 * when Duration is zero.
 */
using System;
using UnityEngine;

[Serializable]
public class RoutineActionReturn : RoutineAction
{
    public AnimationState[]         ReturnSequence;

    protected override void OnActionStarted(RoutineAction PrevAction)
    {
        base.OnActionStarted(PrevAction);
        ActionManager.Owner.AnimController.PlayAnimationSequence(ReturnSequence, OnSequenceEnded);
    }

    protected bool OnSequenceEnded()
    {
        Item.SetObjectHidden(false);
        ((Rottweiler) ActionManager.Owner).FixingItem = null;
        Finished                                      = true;
        return false;
    }
}
