/*
 * Mother's hit on Woody uses the same x-distance check as RoutineActionHitWoody. Mother pauses
 * without being moved to empty space, plays a randomly chosen sequence and sets IsPlayingWoodyHit;
 * then Woody is hidden and the manager is frozen.
 */
using System;
using UnityEngine;

[Serializable]
public class RoutineActionMotherHitWoody : RoutineAction
{
    public AnimationState[] Sequence1;
    public AnimationState[] Sequence2;
    public AnimationState[] Sequence3;
    public AnimationState[] Sequence4;

    internal override bool IsAtActionLocation(Pawn pawn)
    {
        return Mathf.Abs(pawn.transform.position.x - Target.transform.position.x) <= MaximumPawnDistanceToAction;
    }

    protected override void OnActionStarted(RoutineAction PrevAction)
    {
        base.OnActionStarted(PrevAction);
        GameInfo.Instance.Mother.PauseMovement();
        GameInfo.Instance.Mother.AnimController.PlayAnimationSequence(GetRandomSequence());
        GameInfo.Instance.Mother.IsPlayingWoodyHit = true;
        GameInfo.Instance.Woody.AnimController.Hidden    = true;
        ActionManager.Freeze();
    }

    private AnimationState[] GetRandomSequence()
    {
        // As in RoutineActionHitWoody, of the values 0–99, 26 select Sequence1, 25 each select
        // Sequence2 and Sequence3, and 24 select Sequence4.
        int randomValue = UnityEngine.Random.Range(0, 100);
        if (randomValue <= 25)
            return Sequence1;
        if (randomValue <= 50)
            return Sequence2;
        if (randomValue <= 75)
            return Sequence3;
        return Sequence4;
    }
}
