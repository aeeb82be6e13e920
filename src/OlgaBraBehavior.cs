/*
 * Shows the bra search item when the actor plays PutAnimation and hides it when it plays
 * TakeAnimation. Both the collider and the renderer change together, so the item can only be
 * clicked while it is visible.
 */
using UnityEngine;

public class OlgaBraBehavior : ActorBehavior
{
    public SearchItem TargetItem;

    public AnimationState PutAnimation = AnimationState.OlgaShowerPutBra;

    public AnimationState TakeAnimation = AnimationState.OlgaShowerTakeBra;

    internal override void PlayAnimation(string currentAnimation)
    {
        base.PlayAnimation(currentAnimation);
        // This compares CurrentAnimation inherited from the base class, not the parameter passed
        // in.
        if (CurrentAnimation == PutAnimation.ToString())
        {
            this.TargetItem.GetComponent<Collider>().enabled = true;
            this.TargetItem.AnimController.Hidden = false;
            // Playing the normal idle here makes the item appear in its resting state rather than
            // in the frame it had when hidden.
            this.TargetItem.PlaySpecialAnimation(ItemAnimationState.N2TrickItemIdleNormal);
            return;
        }
        if (CurrentAnimation == TakeAnimation.ToString())
        {
            this.TargetItem.GetComponent<Collider>().enabled = false;
            this.TargetItem.AnimController.Hidden = true;
        }
    }
}
