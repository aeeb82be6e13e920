/*
 * A surprise started in place, since IsAtActionLocation is always true. It pauses movement and the
 * alarm, may enable the trick camera, and plays the item's right or left surprise sequence
 * depending on IsMovingRight. It then shifts the owner by SurpriseDeltaLocation. Stopping resumes
 * movement and the alarm and checks a pending alarm on the Rottweiler owner.
 */
using System;
using UnityEngine;

[Serializable]
public class RoutineActionSurpriseNear : RoutineAction
{
    internal override bool IsAtActionLocation(Pawn pawn)
    {
        return true;
    }

    protected override void OnActionStarted(RoutineAction PrevAction)
    {
        base.OnActionStarted(PrevAction);
        ActionManager.Owner.PauseMovement();
        ActionManager.Owner.PostponeAlarm();
        if (Level.IsTrickCameraEnabled())
            GameInfo.Instance.StartTrickCamera = true;

        if (ActionManager.Owner.IsMovingRight())
            ActionManager.Owner.AnimController.PlayAnimationSequence(Item.SurpriseSequenceRight);
        else
            ActionManager.Owner.AnimController.PlayAnimationSequence(Item.SurpriseSequenceLeft);
        // The offset is added once per start and is not reversed when the step stops.
        ActionManager.Owner.transform.position += Item.SurpriseDeltaLocation;
    }

    protected override void OnActionStopped(RoutineAction NextAction)
    {
        base.OnActionStopped(NextAction);
        ActionManager.Owner.ContinueMovement();
        ActionManager.Owner.ContinueAlarm();
        (ActionManager.Owner as Rottweiler).CheckPendingAlarm(null);
    }

    internal override void StopAction(bool canPostponeStop)
    {
        if (canPostponeStop && Item.Tricked)
            ActionManager.Owner.PlayAngryAnimation(Item);
        else
            Finished = true;
    }
}
