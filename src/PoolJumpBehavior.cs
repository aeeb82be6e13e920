/*
 * Hides and shows the pool board, awning, pole and mother around the pool animations. Some effects
 * are keyed to frames of PoolAwningFall. Others set a flag that the next PlayAnimation call reads
 * to undo the change, so a hidden mother or awning reappears when the following animation starts.
 */
using System;
using UnityEngine;

public class PoolJumpBehavior : ActorBehavior
{
	public AnimationState TargetAnimation;

	public int TargetFrameIndex;

	public Item PoolBoard;
	public Item PoolAwning;
	public Item  Pole;
	public Pawn Mother;
	public Pawn Rottweiler;
	private string CurrentAnim;
	private bool LastAnimation;
	private bool LastAnimationLinked;
	/// <summary>
	/// Where the rottweiler is placed when the animation after a linked CrashMother starts.
	/// </summary>
	private Vector3 RottPos = new Vector3(-3.2f, 1.2f, 0f);
    private bool PoolAwningAux;

    internal override void OnAdvanceFrame(int frameIndex)
	{
		base.OnAdvanceFrame(frameIndex);
		// Frame 3 of PoolAwningFall resets the pole to normal idle, and frame 6 enables the
		// awning's collider if it has one.
		if (frameIndex == 3 && CurrentAnim == AnimationState.PoolAwningFall.ToString())
		{
			Pole.AnimController.PlayAnimationDirectly(ItemAnimationState.N2TrickItemIdleNormal);
		}
		else if (frameIndex == 6 && CurrentAnim == AnimationState.PoolAwningFall.ToString() && PoolAwning.GetComponent<Collider>() != null)
		{
			PoolAwning.GetComponent<Collider>().enabled = true;
		}
	}
	internal override void PlayAnimation(string currentAnimation)
	{
		CurrentAnim = currentAnimation;
        // Set only by the tricked PoolGetOut case below and cleared on the next call.
        if (LastAnimation)
        {
            LastAnimation = false;
        }
        // Runs on the animation after a CrashMother where both board and awning were tricked: the
        // mother reappears and the rottweiler is moved to RottPos.
        if (LastAnimationLinked)
        {
            Mother.SetHidden(false);
            Rottweiler.transform.position = RottPos;
            LastAnimationLinked = false;
        }
        // The first of the two tricks: with only the board tricked, getting out removes the pole
        // and primes the awning for its own trick.
        if (currentAnimation == AnimationState.PoolGetOut.ToString() && PoolBoard.Tricked && !PoolAwning.Tricked)
        {
            LastAnimation = true;
            Pole.gameObject.SetActive(false);
            PoolAwning.SetPrimed(true);
        }
        if (currentAnimation == AnimationState.CrashMother.ToString() && PoolBoard.Tricked && PoolAwning.Tricked)
        {
            LastAnimationLinked = true;
            Mother.SetHidden(true);
        }
        if (currentAnimation.Equals(AnimationState.WaitWatch.ToString()))
        {
            this.Rottweiler.AnimController.SetIgnoreInfiniteLoop(false);
            PoolBoard.SetObjectHidden(false);
        }
        // The board is hidden while the dog dives or springs and shown again by the getting-out,
        // awning-fall and crash animations.
        if (currentAnimation.Equals(AnimationState.PoolDive.ToString()) || currentAnimation.Equals(AnimationState.PoolSpring.ToString()))
        {
            PoolBoard.SetObjectHidden(true);
        }
        if (currentAnimation.Equals(AnimationState.PoolGetOut.ToString()) || currentAnimation.Equals(AnimationState.PoolAwningFall.ToString()) || currentAnimation.Equals(AnimationState.CrashMother.ToString()))
        {
            PoolBoard.SetObjectHidden(false);
        }
        // Restores the awning hidden by an untricked PoolAwningFall. It runs before the check
        // below, so a second PoolAwningFall hides it again.
        if (this.PoolAwningAux)
        {
            this.PoolAwningAux = false;
            this.PoolAwning.SetObjectHidden(false);
        }
        if (currentAnimation.Equals(AnimationState.PoolAwningFall.ToString()) && !PoolAwning.Tricked)
        {
			this.PoolAwning.SetObjectHidden(true);
			this.PoolAwningAux = true;
		}
	}
}
