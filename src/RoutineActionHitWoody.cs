/*
 * The Rottweiler's hit on Woody becomes available once the pawn's x is within
 * MaximumPawnDistanceToAction of Target's x. On start, the Rottweiler pauses, moves to empty
 * space, plays one of four randomly chosen sequences and sets IsPlayingWoodyHit; then Woody is
 * hidden and this action manager is frozen.
 */
using System;
using UnityEngine;

[Serializable]
public class RoutineActionHitWoody : RoutineAction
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

        GameInfo.Instance.Rottweiler.PauseMovement();
        GameInfo.Instance.Rottweiler.MoveToEmptySpace();
        GameInfo.Instance.Rottweiler.AnimController.PlayAnimationSequence(GetRandomSequence());
        GameInfo.Instance.Rottweiler.IsPlayingWoodyHit = true;
        GameInfo.Instance.Woody.AnimController.Hidden  = true;
        ActionManager.Freeze();
    }

    private AnimationState[] GetRandomSequence()
    {
        // Range(0, 100) yields 0 to 99. Values 0–25 pick Sequence1 (26 values), 26–50 pick
        // Sequence2, 51–75 pick Sequence3, and 76–99 pick Sequence4 (24 values).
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
