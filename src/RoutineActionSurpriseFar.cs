/*
 * A surprise reaction to Item. A tricked item makes the owner play the angry animation and may
 * start the trick camera, a Neutral TrickItem is used directly, and any other item plays its
 * surprise animation. While the step is active, an Alerter item shows its mad bubble icon.
 * Stopping resumes movement and has the Rottweiler owner check a pending alarm.
 */
using System;
using UnityEngine;

[Serializable]
public class RoutineActionSurpriseFar : RoutineAction
{
    public bool         PostponeAlarm;

    internal override Texture BubbleIcon
    {
        get
        {
            if (Item != null)
            {
                if (Item is Alerter && Active)
                    return ((Alerter) Item).BubbleIconMad;
                return Item.BubbleIcon;
            }
            return Target.BubbleIcon;
        }
    }

    internal override Texture BubbleMotherIcon
    {
        get
        {
            if (Item != null)
            {
                if (Item is Alerter && Active)
                    return ((Alerter) Item).BubbleIconMad;
                return Item.BubbleIcon;
            }
            return Target.BubbleIcon;
        }
    }

    protected override void OnActionStarted(RoutineAction PrevAction)
    {
        base.OnActionStarted(PrevAction);
        if (Item != null)
        {
            if (Item.IsTricked())
            {
                ActionManager.Owner.PlayAngryAnimation(Item);
                if (Level.IsTrickCameraEnabled())
                    GameInfo.Instance.StartTrickCamera = true;
            }
            else if(Item is TrickItem && ((TrickItem) Item).Neutral)
            {
                Item.Use(ActionManager.Owner);
            }
            else
                Item.PlaySurpriseAnimation(ActionManager.Owner);
        }
    }

    protected override void OnActionStopped(RoutineAction NextAction)
    {
        base.OnActionStopped(NextAction);
        ActionManager.Owner.ContinueMovement();
        (ActionManager.Owner as Rottweiler).CheckPendingAlarm(null);
    }

    /// <summary>
    /// Tricked items get CheckDestroyWhenTricked first. When postponing is allowed and the item is
    /// tricked, only the angry animation replays and Finished is not set here; otherwise the step
    /// is forced to finish.
    /// </summary>
    internal override void StopAction(bool canPostponeStop)
    {
        if (Item != null && Item.Tricked)
            Item.CheckDestroyWhenTricked();
        if (canPostponeStop && Item != null && Item.Tricked)
            ActionManager.Owner.PlayAngryAnimation(Item);
        else
            Finished = true;
    }
}
