/*
 * Coordinates the rottweiler's pistol trick with the sleeping mother and handles several items
 * that appear and vanish around the rottweiler's animations. When the dog plays its tricked first
 * animation on TargetItem, or finishes a sequence on it, the class raises OnMotherSleep, which
 * MotherSleepBehaviour answers by forcing the mother to sleep. It also listens to
 * MotherSleepBehaviour's sit and wake events to trim or restore the dog's pistol animations.
 * Bucket and hatch changes use flags read by the next PlayAnimation calls, so their order of
 * checks decides how long each item stays shown.
 */
using UnityEngine;

public class RottweilerMotherBehaviour : ActorBehavior
{
    public AnimationState FirstAnimTricked;

    public Rottweiler TargetRottweiler;

    public Mother TargetMother;

    public TrickItem TargetItem;

    public TrickItem TargetItemMother;

    public TrickItem Hatch;

    public Item Bucket;

    public Item Fish;

    internal bool ShowerAux;

    internal bool BucketAux;

    internal bool HatchCarpetAux;

    internal bool HatchCrashAux;

    internal bool HatchClose;

    private string currentAnimationState;

    /// <summary>
    /// One-step animation list written by deleteAnimation when the mother sits.
    /// </summary>
    internal AnimationState[] RottUseAuxDelete = new AnimationState[1];

    /// <summary>
    /// Two-step animation list written by addAnimation when the mother wakes.
    /// </summary>
    internal AnimationState[] RottUseAuxAdd = new AnimationState[2];

    /// <summary>
    /// Set whenever TargetItem is hidden here, so OnAnimationSequenceEnded knows to show it again.
    /// </summary>
    private bool TargetItemHidden;

    public delegate void MotherToSleep();

    public static event RottweilerMotherBehaviour.MotherToSleep OnMotherSleep;

    internal override void PlayAnimation(string currentAnimation)
    {
		base.PlayAnimation(currentAnimation);
        // Stored so OnAdvanceFrame can match frame 65 against FirstAnimTricked.
        currentAnimationState = currentAnimation;
		// All three must hold: the dog is using TargetItem, the item is tricked and this is its
		// tricked first animation.
		if(this.TargetRottweiler.ActionManager.CurrentAction.Item == this.TargetItem && this.TargetItem.Tricked && currentAnimation == this.FirstAnimTricked.ToString())
        {
			this.TargetItem.SetObjectHidden(true);
			TargetItemHidden = true;
			// Marks the mother's item as tricked before raising the event, so subscribers that
			// read its trick state see the new value.
			this.TargetItemMother.Tricked = true;

			if (OnMotherSleep != null)
			{
				OnMotherSleep();
			}
		}
        if (currentAnimation == AnimationState.PistolPlay.ToString())
        {
			TargetItemHidden = true;
			this.TargetItem.SetObjectHidden(true);
		}
        if (currentAnimation == AnimationState.WaitWatch.ToString())
        {
			this.TargetRottweiler.AnimController.SetIgnoreInfiniteLoop(false);
		}
		
        if (currentAnimation == AnimationState.BucketCrash.ToString())
        {
            this.Bucket.SetObjectHidden(true);
        }

        // BucketAux was set by a tricked WaitInFear on the previous call; the bucket then moves
        // from Items depth back to Rottweiler depth.
        if (this.BucketAux)
        {
			this.BucketAux = false;
			this.Bucket.AnimController.AnimationGUIDepth = GUIDepth.Rottweiler;
		}
		// The bucket hidden by BucketCrash is shown again and drawn at Items depth for this one
		// animation.
		if (currentAnimation == AnimationState.WaitInFear.ToString() && !this.BucketAux && this.Bucket.Tricked)
        {
			this.Bucket.SetObjectHidden(false);
			this.Bucket.AnimController.AnimationGUIDepth = GUIDepth.Items;
            BucketAux = true;
		}
        // HatchClose is checked before HatchCarpetAux, so the hatch shown by the carpet branch
        // stays visible for one full animation and is hidden on the call after.
        if (HatchClose)
        {
            HatchClose = false;
            this.Hatch.SetObjectHidden(true);
        }
        if (HatchCarpetAux)
        {
            HatchCarpetAux = false;
            this.Hatch.SetObjectHidden(false);
            this.Hatch.AnimController.PlayAnimationDirectly(ItemAnimationState.N2TrickItemIdleNormal);
            HatchClose = true;
        }
        if (HatchCrashAux)
        {
            HatchCrashAux = false;
            this.Hatch.SetObjectHidden(false);
            // A tricked HatchCrash shows the hatch in the idle state named here when the next
            // animation starts, and this class does not hide it again.
            this.Hatch.AnimController.PlayAnimationDirectly(ItemAnimationState.N2TrickItemIdleFuckedup);
        }
        if (currentAnimation == AnimationState.HatchCarpet.ToString() && Hatch.Tricked)
        {
            HatchCarpetAux = true;
        }
        if (currentAnimation == AnimationState.HatchCrash.ToString() && Hatch.Tricked)
        {
            HatchCrashAux = true;
        }
        // This reads the Fish component's enabled flag, not whether its game object is active.
        if (currentAnimation == AnimationState.RottComeBackHatch.ToString() && this.Fish.enabled)
        {
            Fish.SetObjectHidden(false);
        }
    }
    internal override void OnAnimationSequenceEnded()
	{
		base.OnAnimationSequenceEnded();
		// Ending any sequence while the dog's action is on TargetItem raises OnMotherSleep,
		// tricked or not.
		if (this.TargetRottweiler.ActionManager.CurrentAction.Item == this.TargetItem)
		{
			if (RottweilerMotherBehaviour.OnMotherSleep != null)
			{
				RottweilerMotherBehaviour.OnMotherSleep();
			}
		}
		// Shows TargetItem again after it was hidden by the tricked first animation or by
		// PistolPlay.
		if (TargetItemHidden)
        {
			TargetItemHidden = false;
			this.TargetItem.SetObjectHidden(false);
		}
	}
	private void OnEnable()
	{
		// Both handlers run on each OnMotherSit, UnFreeze first, as delegates run in the order
		// they were added.
		MotherSleepBehaviour.OnMotherSit += this.UnFreeze;
		MotherSleepBehaviour.OnMotherSit += this.deleteAnimation;
		MotherSleepBehaviour.OnMotherWake += this.addAnimation;
	}
	private void OnDisable()
	{
		MotherSleepBehaviour.OnMotherSit -= this.UnFreeze;
		MotherSleepBehaviour.OnMotherSit -= this.deleteAnimation;
		MotherSleepBehaviour.OnMotherWake -= this.addAnimation;
	}
	private void UnFreeze()
	{
		// Lets the rottweiler's looping animation end once the mother has sat down.
		this.TargetRottweiler.AnimController.SetIgnoreInfiniteLoop(true);
	}
	/// <summary>
	/// On waking, the untricked use animation becomes WaitWatch then PistolPlay, or the tricked one
	/// becomes WaitWatch then PistolFire.
	/// </summary>
	private void addAnimation()
	{
		if(this.TargetItem.Tricked == false)
		{
			this.RottUseAuxAdd[0] = AnimationState.WaitWatch;
			this.RottUseAuxAdd[1] = AnimationState.PistolPlay;
			this.TargetItem.RottweilerUseAnimation = this.RottUseAuxAdd;
		}
		else
		{
			this.RottUseAuxAdd[0] = AnimationState.WaitWatch;
			this.RottUseAuxAdd[1] = AnimationState.PistolFire;
			this.TargetItem.RottweilerUseTrickedAnimation = this.RottUseAuxAdd;
		}
	} 
	/// <summary>
	/// When the mother sits, the untricked list drops to PistolPlay only if the dog is not using
	/// the item right then; the tricked list drops to PistolFire alone either way.
	/// </summary>
	private void deleteAnimation()
	{
		if (this.TargetRottweiler.ActionManager.CurrentAction.Item != this.TargetItem && this.TargetItem.Tricked == false)
		{
			this.RottUseAuxDelete[0] = AnimationState.PistolPlay;
			this.TargetItem.RottweilerUseAnimation = this.RottUseAuxDelete;
		}
		else if (this.TargetItem.Tricked == true)
		{
			this.RottUseAuxDelete[0] = AnimationState.PistolFire;
			this.TargetItem.RottweilerUseTrickedAnimation = this.RottUseAuxDelete;
		}
	}

	internal override void OnAdvanceFrame(int frameIndex)
	{
		// At frame 65 of the tricked first animation the mother leaves her loop once and plays the
		// pistol-shot crash.
		if (currentAnimationState == FirstAnimTricked.ToString() && frameIndex == 65)
		{
			this.TargetMother.AnimController.SetIgnoreInfiniteLoopOnce();
			this.TargetMother.AnimController.PlaySingleAnimation(AnimationState.MotherPistolShotCrash);
		}
	}
}
