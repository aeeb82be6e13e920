/*
 * Watches the mother's animations while she uses MotherItem and reports her sitting down and
 * waking up through two static events. In this document RottweilerMotherBehaviour subscribes to
 * both events, and in turn raises OnMotherSleep, which this class answers by forcing the mother
 * into a sleep sequence. RepeatSleep lets one extra sleep sequence play after the trick, and a
 * MotherHitNeighbor animation re-arms it. The subscription only exists while the component is
 * enabled.
 */
using System;
using UnityEngine;

public class MotherSleepBehaviour : ActorBehavior
{
    public AnimationState FirstAnimation;

    public AnimationState LastAnimation;

	public AnimationState TargetAnimation;

	public Mother TargetMother;

	public TrickItem MotherItem;

	public Rottweiler TargetRottweiler;

	public TrickItem TargetItem;

	public int TargetSequenceIndex;

    public bool RepeatSleep = true;

    internal AnimationState[] MotherUse = new AnimationState[6];

    internal AnimationState[] MotherUseAux = new AnimationState[6];

    internal override void PlayAnimation(string currentAnimation)
    {
		base.PlayAnimation(currentAnimation);
		// All sit and wake reporting happens only while the mother's current action is on
		// MotherItem; if TargetAnimation is the current animation, this whole block does nothing.
		if (this.TargetMother.ActionManager.CurrentAction.Item == this.MotherItem)
		{
			if (!(currentAnimation == this.TargetAnimation.ToString()))
			{
				if (currentAnimation == this.FirstAnimation.ToString())
				{
					// The event is static, so the call reaches subscribers on every instance; with
					// no subscribers the null check skips it.
					if (MotherSleepBehaviour.OnMotherSit != null)
					{
						MotherSleepBehaviour.OnMotherSit();
					}
                    // Once it has played, RepeatSleep stays false until a MotherHitNeighbor
                    // animation sets it back, so the extra sequence plays once per arming.
                    if (RepeatSleep && this.TargetItem.AlreadyTricked)
                    {
                        RepeatSleep = false;
                        ForceSleepAfterTrick();
                    }
                    // This runs after the OnMotherSit subscribers, which in
                    // RottweilerMotherBehaviour turn the infinite-loop ignore on for the
                    // rottweiler, not for the mother.
                    this.TargetMother.AnimController.SetIgnoreInfiniteLoop(false);
                }
                else if (currentAnimation == this.LastAnimation.ToString())
                {
                    if (MotherSleepBehaviour.OnMotherWake != null)
                    {
                        MotherSleepBehaviour.OnMotherWake();
                    }
                }
            }
        }
        // This check runs on every animation, whatever item the mother is using, and re-arms both
        // the extra sleep and MotherItem's trick.
        if (currentAnimation.Equals(AnimationState.MotherHitNeighbor.ToString()))
        {
            RepeatSleep = true;
            MotherItem.Tricked = false;
        }
    }
    private void OnEnable()
	{
		// Subscribing in OnEnable and removing in OnDisable keeps a disabled component from
		// reacting to the static event.
		RottweilerMotherBehaviour.OnMotherSleep += this.ForceSleep;
	}
	private void OnDisable()
	{
		RottweilerMotherBehaviour.OnMotherSleep -= this.ForceSleep;
	}
	/// <summary>
	/// The sequence depends on TargetItem's trick state: untricked plays the second-use sequence,
	/// tricked plays MotherItem's tricked-use sequence.
	/// </summary>
	private void ForceSleep()
	{
		if (!this.TargetItem.Tricked)
		{
			this.TargetMother.AnimController.PlayAnimationSequence(this.MotherItem.GetMotherSecondUseAnimation());
		}
		else
		{
			this.TargetMother.AnimController.PlayAnimationSequence(this.MotherItem.MotherUseTrickedAnimation);
		}
	}
    private void ForceSleepAfterTrick()
    {
        this.TargetMother.AnimController.PlayAnimationSequence(this.MotherItem.GetMotherExtraUseAnimation());
    }
    /// <summary>
    /// Both static events share this parameterless signature; OnMotherSit fires at FirstAnimation
    /// and OnMotherWake at LastAnimation.
    /// </summary>
    public delegate void RottweilerWait();
    public static event MotherSleepBehaviour.RottweilerWait OnMotherWake;
    public static event MotherSleepBehaviour.RottweilerWait OnMotherSit;
}
