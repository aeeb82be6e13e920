/*
 * Holds the data for movement routes. A Path is an ordered list of Step records, and each Step
 * describes one target location together with what is reached there, such as a door, a transition,
 * an item or another zone. The constructors set the flag fields that match the target kind, so
 * readers can test IsPortal, IsTransition, IsItem or TransferToZone instead of checking types.
 */
using UnityEngine;
using System.Collections.Generic;

namespace nfh
{
    public class Path
    {
        internal List<Step> Steps;

        internal Path()
        {
            Steps = new List<Step>();
        }
    }
}

class Step
{
    internal Door TargetDoor;
    internal Vector3 TargetLocation;
    internal bool IsPortal;

    internal bool IsItem;
    internal Item Target;
    internal bool IsUp;
    internal bool IsTransition;
    internal Transition TargetTransition;

    internal Zone EndZone;
    internal bool TransferToZone;
    internal bool ComplexMove;
    internal bool ItemOverrideY;

    private Step()
    {

    }

    internal Step(Vector3 targetLoc)
    {
        TargetLocation = targetLoc;
    }

    internal Step(Vector3 targetLoc, bool complexMove, Door door)
        : this(targetLoc)
    {
        ComplexMove = complexMove;

        // TargetTransition stays null unless the door is a Transition; TargetDoor and the kind
        // flags are left unset by this constructor.
        TargetTransition = door as Transition;
    }

    internal Step(Vector3 targetLoc, Zone endZone)
        : this(targetLoc)
    {
        TransferToZone = true;
        EndZone = endZone;
    }

    internal Step(Vector3 targetLoc, bool complexMove, Zone endZone)
        : this(targetLoc)
    {
        ComplexMove = complexMove;
        TransferToZone = true;
        EndZone = endZone;
    }

    internal Step(Door targetDoor)
        :this(targetDoor.transform.position)
    {

        // A Transition gets its own step kind, and only plain doors record IsUp.
        if (targetDoor is Transition)
        {
            IsTransition = true;
            Target = TargetDoor = TargetTransition = targetDoor as Transition;
        }
        else
        {
            IsPortal = true;
            Target = TargetDoor = targetDoor;
            IsUp = targetDoor.ShouldWalkUp;
        }
    }

    internal Step(Item target)
        :this(target.TargetLocation)
    {
        IsItem = true;
        Target = target;
        IsUp = target.ShouldWalkUp;
        ItemOverrideY = target.ComplexMove;
    }


    internal Step(Item target, Vector3 deltaLocation)
        : this(target.TargetLocation + deltaLocation)
    {
        IsItem = true;
        Target = target;
        IsUp = target.ShouldWalkUp;
        ItemOverrideY = target.ComplexMove;
    }

}
