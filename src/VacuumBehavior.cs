using UnityEngine;

/// <summary>
/// Shows carpet dust on the vacuum item after a dust-explosion animation and switches its looping
/// animation as the actor's animations change. It hides the item and disables itself when
/// Walk_Right plays. The checks use the base class's CurrentAnimation.
/// </summary>
public class VacuumBehavior : ActorBehavior
{
    public Item Vacuum;
    protected bool Dirty=false;
    protected bool StartCleaning=false;

    internal override void OnAdvanceFrame(int frameIndex)
    {
        base.OnAdvanceFrame(frameIndex);

        // The dust appears once, on frame 8 after Dirty is set. StartCleaning is never cleared, so
        // later frame 8s do nothing.
        if (Dirty)
        {
            if (!StartCleaning)
            {
                if (frameIndex == 8)
                {
                    StartCleaning = true;
                    
                    Vacuum.AnimController.Hidden = false;
                    Vacuum.AnimController.PlayLoopingAnimation(ItemAnimationState.CarpetDust);
                }
            }
        }
    }

    internal override void PlayAnimation(string currentAnimation)
    {
        base.PlayAnimation(currentAnimation);
        // Once Walk_Right has disabled the component, animation changes are ignored.
        if (!enabled)
        {
            return;
        }
        if (CurrentAnimation == "VacuumDustExplosion")
        {
            Dirty = true;
        }
        else if (Dirty)
        {
            // Any animation whose name starts with "Angry" switches the item to the vacuuming dust
            // loop.
            if (CurrentAnimation.StartsWith("Angry"))
            {
                Vacuum.AnimController.PlayLoopingAnimation(ItemAnimationState.CarpetDustVacuum);
            }
            else if (CurrentAnimation == "VacuumLoop")
            {
                Vacuum.AnimController.PlayLoopingAnimation(ItemAnimationState.CarpetDust);
            }
            else if (CurrentAnimation == "Walk_Right")
            {
                this.enabled = false;
                Vacuum.AnimController.PlayLoopingAnimation(ItemAnimationState.VacuumNormal);

                Vacuum.AnimController.Hidden = true;
            }
        }
    }
}
