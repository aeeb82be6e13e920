/*
 * Walks the owner to where NextAction takes place and reports finished on arrival. Bubble icons
 * and urgency come from NextAction, and IsAtActionLocation is always true because walking there is
 * the step itself. On start, movement resumes and a goal is set in this order: the item's zone and
 * target location, else the move-only zone and location, else the target pawn's position. Items
 * and targets use the urgent variant when NextAction.Urgent is set. Stopping zeroes velocity and
 * pauses movement.
 */
using System;
using UnityEngine;

public class RoutineActionMove : RoutineAction
{
           /// <summary>
           /// Must be set before the step starts, because OnActionStarted, Finished and both icon
           /// properties read it without a null check.
           /// </summary>
           internal RoutineAction NextAction;

           internal bool RottPosStored;
           Door RottweilerLastDoor;
           Vector3 RottPos;

    internal override Texture BubbleIcon
    {
        get { return NextAction.BubbleIcon; }
    }

    internal override Texture BubbleMotherIcon
    {
        get { return NextAction.BubbleMotherIcon; }
    }

    internal override bool IsAtActionLocation(Pawn pawn)
    {
        return true;
    }

    internal override bool IsUrgent()
    {
        if (NextAction != null && NextAction.IsUrgent())
            return true;
        return base.IsUrgent();
    }

    protected override void OnActionStarted(RoutineAction PrevAction)
    {
        base.OnActionStarted(PrevAction);
        // Cleared on each start so that SameZone stores a fresh position and door for this move.
        RottPosStored = false;
        ActionManager.Owner.ContinueMovement();
        if (NextAction.Item != null)
        {
            if (NextAction.Urgent)
                ActionManager.Owner.MoveToGoalUrgent(NextAction.Item, NextAction.Item.Zone,
                                                     NextAction.Item.TargetLocation);
            else
                ActionManager.Owner.MoveToGoal(NextAction.Item, NextAction.Item.Zone, NextAction.Item.TargetLocation, false);
        }
        else if (NextAction.MoveOnly)
            ActionManager.Owner.MoveToGoal((Item) null, NextAction.MoveZone, NextAction.MoveLocation, false);
        else if (NextAction.Urgent)
        {
            ActionManager.Owner.MoveToGoalUrgent(NextAction.Target, NextAction.Target.Zone,
                                                 NextAction.Target.transform.position);
        }
        else
            ActionManager.Owner.MoveToGoal(NextAction.Target, NextAction.Target.Zone,
                                           NextAction.Target.transform.position);
        // Only a TrickItem gets PlayReady, and only after the movement goal has been issued.
        var trickItem = NextAction.Item as TrickItem;
        if (trickItem != null)
            trickItem.PlayReady();
    }

    protected override void OnActionStopped(RoutineAction NextAction)
    {
        base.OnActionStopped(NextAction);
        ActionManager.Owner.Velocity = Vector3.zero;
        ActionManager.Owner.PauseMovement();
    }

    /// <summary>
    /// The arrival rules mirror the three goal kinds. Item steps need use range, and target steps
    /// need x within MaximumPawnDistanceToAction; both also require the owner not to be passing a
    /// door. Move-only steps need the matching zone and x within MoveThreshold, with no door check.
    /// </summary>
    internal override bool Finished
    {
        get
        {
            if (ForceFinished)
                return true;
            if (NextAction.Item != null)
                return NextAction.Item.IsAtUseRange(ActionManager.Owner) && !ActionManager.Owner.IsPassingDoor();
            if (NextAction.MoveOnly)
                return Mathf.Abs(ActionManager.Owner.transform.position.x - NextAction.MoveLocation.x) <
                       NextAction.MoveThreshold && NextAction.MoveZone == ActionManager.Owner.Zone;
            return Mathf.Abs(ActionManager.Owner.transform.position.x - NextAction.Target.transform.position.x) <
                   NextAction.MaximumPawnDistanceToAction && !ActionManager.Owner.IsPassingDoor();
        }
    }

    /// <summary>
    /// Only for the "Dog" and "Chili" items and only when urgent. The first call stores position
    /// and last door; it returns true once x and y both reach the door's exit offset added to that
    /// position, then clears RottPosStored for the next use.
    /// </summary>
    internal bool SameZone()
    {
        if (NextAction.Item != null && NextAction.Item.Zone == ActionManager.Owner.Zone && !ActionManager.Owner.IsPassingDoor())
        {
            if (NextAction.Item.name.Equals("Dog") || NextAction.Item.name.Equals("Chili"))
            {
                if (IsUrgent())
                {
                    if (!RottPosStored)
                    {
                        RottPosStored = true;
                        RottPos = ActionManager.Owner.transform.position;
                        RottweilerLastDoor = ActionManager.Owner.RottLastDoor;
                    }

                    // Example: a stored x of 2.0 and an exit offset x of 1.5 need the owner at x
                    // 3.5 or more, and y is tested the same way. Until both hold, the stored
                    // values stay in place across calls.
                    if (ActionManager.Owner.transform.position.x >= RottweilerLastDoor.RottweilerExitLocation.x + RottPos.x)
                    {
                        if (ActionManager.Owner.transform.position.y >= RottweilerLastDoor.RottweilerExitLocation.y + RottPos.y)
                        {
                            RottPosStored = false;
                            return true;
                        }
                            
                    }
                }
            }
        }
        return false;
    }
}
