/*
 * Lets Woody hide in an item and come out again. Using it calls Woody.Hide, can hide Woody's
 * sprite and plays the item's hide clip. Leave restores the idle clip and Woody's visibility and
 * plays Woody's leave animation. With UseAfterAnimation set, a finished use animation triggers
 * UseItem, except the one that completes right after Leave.
 */
using UnityEngine;

public class HideItem : Item
{
    public ItemAnimationState IdleAnim;
    public ItemAnimationState HideAnim;
    public AnimationState LeaveAnimation;

    public bool HideWoody;
    public bool UseAfterAnimation;
    protected bool WoodyLeaving;
    
    public HideItem()
    {
        Animation = AnimationState.Hide_In;
        WoodyAction = WoodyAction.Hide;
    }

    protected override void Start()
    {
        base.Start();
        if (AnimController != null && IdleAnim != ItemAnimationState.NONE)
            AnimController.PlayAnimationDirectly(IdleAnim);
    }

    protected override void InternalUse()
    {
        base.InternalUse();
        this.Woody.Hide(this);

        if (HideWoody)
            Woody.AnimController.Hidden = true;

        if (AnimController != null && HideAnim != ItemAnimationState.NONE)
            AnimController.PlayAnimationDirectly(HideAnim);
    }

    protected override bool ShouldUseAfterAnimationFinishes()
    {
        return UseAfterAnimation;
    }

    internal override void OnUseAnimationCompleted()
    {
        base.OnUseAnimationCompleted();
        // The completion that follows Leave only clears the flag, so coming out does not count as
        // a new use.
        if (WoodyLeaving)
            WoodyLeaving = false;
        else if (UseAfterAnimation)
            UseItem();
    }

    public void Leave()
    {
        // Woody is shown again once his leave animation finishes, and the item's active object is
        // hidden.
        if (HideDuringWoodyAnim)
        {
            Woody.ShowAfterFinishAnimation(this);
            SetActiveObjectHidden(true);
        }

        if(HideWoody)
            Woody.AnimController.Hidden = false;

        if (AnimController != null && IdleAnim != ItemAnimationState.NONE)
            AnimController.PlayAnimationDirectly(IdleAnim);

        Woody.AnimController.PlaySingleAnimation(LeaveAnimation);
        WoodyLeaving = true;
    }
}
