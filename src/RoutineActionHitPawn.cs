/*
 * The owner plays HitPawnSequence once it is in Target's zone and GetDistance1D is under
 * MaximumPawnDistanceToAction. While the step runs, the target is hidden unless Olga is the target
 * with a positive DelayToiletBehavior211. Stopping unhides the target and resumes its angry
 * animation.
 */
using System;
using UnityEngine;

[Serializable]
public class RoutineActionHitPawn : RoutineAction
{
    public  AnimationState[] HitPawnSequence;
    private int              OlgaActionIndex;
    private int              RottItemIndex;

    internal override bool IsAtActionLocation(Pawn pawn)
    {
        return Target.Zone == pawn.Zone && Helpers.GetDistance1D(pawn.transform.position, Target.transform.position) <
               MaximumPawnDistanceToAction;
    }

    protected override void OnActionStarted(RoutineAction PrevAction)
    {
        base.OnActionStarted(PrevAction);
        // When Olga is the target and her delay is positive, InvokeWCBehavior211 runs and the item
        // of her first action is shown, instead of Olga being hidden.
        if (GameInfo.Instance.Olga == Target && GameInfo.Instance.Olga.DelayToiletBehavior211 > 0f)
        {
            GameInfo.Instance.Olga.InvokeWCBehavior211(Target);
            GameInfo.Instance.Olga.ActionManager.Actions[0].Item.SetObjectHidden(false);
        }
        else
            Target.AnimController.Hidden = true;
        // This runs whether or not Olga is the target. If the item of her active action has
        // ShowItemWhenAffected set, that item is shown.
        OlgaActionIndex = GameInfo.Instance.Olga.ActionManager.getActiveIndex;
        if (GameInfo.Instance.Olga.ActionManager.Actions[OlgaActionIndex].Item.ShowItemWhenAffected)
        {
            GameInfo.Instance.Olga.ActionManager.Actions[OlgaActionIndex].Item.SetObjectHidden(false);
        }

        ActionManager.Owner.AnimController.PlayAnimationSequence(HitPawnSequence);
    }

    protected override void OnActionStopped(RoutineAction NextAction)
    {
        base.OnActionStopped(NextAction);
        Target.AnimController.Hidden = false;
        Target.ContinueAngryAnimation();
    }
}
