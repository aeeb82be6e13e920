/*
 * During the ledge-fall animation, from frame StartFallIndex on, pulls the rottweiler toward one
 * fixed point on each animation frame. PlayAnimation records whether the fall animation is
 * playing; OnAdvanceFrame does the movement.
 */
using UnityEngine;

public class ParrotLedgeFallBehavior : ActorBehavior
{
    public Rottweiler Rottweiler;
    public Vector3 Acceleration;

    protected bool IsInFallAnimation;
    public AnimationState LedgeFallAnimation = AnimationState.CliffCrash;
    public int StartFallIndex = 40;

    internal override void PlayAnimation(string currentAnimation)
    {
        base.PlayAnimation(currentAnimation);
        // Every new animation rewrites the flag, so movement stops as soon as any other animation
        // starts.
        this.IsInFallAnimation = (currentAnimation == this.LedgeFallAnimation.ToString());
    }

    internal override void OnAdvanceFrame(int frameIndex)
    {
        base.OnAdvanceFrame(frameIndex);
        if (this.IsInFallAnimation && frameIndex >= this.StartFallIndex)
        {
            // The target works out to (5.7, -4.25, -0.05). MoveTowards moves at most
            // Acceleration.magnitude * Time.deltaTime per call and never past the target; with
            // magnitude 5 and deltaTime 0.02 a call moves 0.1 units.
            this.Rottweiler.transform.position = Vector3.MoveTowards(this.Rottweiler.transform.position, new Vector3(5.7f, -3.6f, -0.05f) + Vector3.up * -0.65f, Acceleration.magnitude * Time.deltaTime);
        }
    }
}
