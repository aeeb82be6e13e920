/*
 * Animates a door as pawns pass through it and reports each finished enter or leave clip back to
 * the passing pawn. A Play…Enter or Play…Leave call records the pawn in PassingPawn, enables the
 * animation controller and plays the clip. When the clip ends, the controller calls
 * OnAnimationEnded, which disables the controller, notifies the pawn, restarts the idle loop and
 * clears PassingPawn. Without a controller the end handler runs at once, inside the same call.
 * Linked doors expose each other's passing pawn, and unlocking switches the idle loop to its
 * alternate clip.
 */
using UnityEngine;
using System;

public class Door : Item
{
    /// <summary>
    /// Paired door; GetPassingPawn reads its PassingPawn when this door has none.
    /// </summary>
    public Door LinkTo;
    public DoorType DoorType;
    
    public ItemAnimationState RottweilerEnterAnimation;
    public ItemAnimationState RottweilerLeaveAnimation;
    public ItemAnimationState WoodyEnterAnimation;
    public ItemAnimationState WoodyLeaveAnimation;
    public ItemAnimationState OlgaEnterAnimation;
    public ItemAnimationState OlgaLeaveAnimation;
    public ItemAnimationState MotherEnterAnimation;
    public ItemAnimationState MotherLeaveAnimation;
    public ItemAnimationState IdleAnimation;
    /// <summary>
    /// Looped instead of IdleAnimation once UseAlternateIdleAnimation is set, which Unlock does;
    /// NONE in either field means that no idle clip is started.
    /// </summary>
    public ItemAnimationState AlternateIdleAnimation;

    /// <summary>
    /// Set through SetOnPawnLeftDelegate and called by each leave method right after its clip
    /// starts, not when it ends; its return value is ignored.
    /// </summary>
    private Func<bool> OnPawnLeft;
    /// <summary>
    /// Pawn whose enter or leave clip is running; PlayAnimation sets it and OnAnimationEnded sets
    /// it back to null as its last step.
    /// </summary>
    internal Pawn PassingPawn;

    /// <summary>
    /// When true, ReturnToIdleAnimation does nothing, so after a passage the controller stays
    /// disabled.
    /// </summary>
    public bool IgnoreIdleAnimation;

    public bool ExitDoor;
    public AnimationState ExitAnimation;
    public Vector3 DeltaExitLocation;
    public Vector3 DeltaMotherExitLocation;

    public Vector3 RottweilerExitLocation;

    public bool TemporalLock;

    public bool NFH2Stairs;

    internal bool UseAlternateIdleAnimation;
    public bool DisableOnStart;

    public Pawn PassingPawnTransitionNFH2;

    protected override void Start()
    {
        base.Start();
        
        if (AnimController != null)
        {
            // Registered before the first idle clip so that the end of every single clip reaches
            // OnAnimationEnded.
            AnimController.SetSingleAnimationEndedDelegate(OnAnimationEnded);
            ReturnToIdleAnimation();
        }

        // Deactivated only after the delegate and idle loop are set up.
        if(DisableOnStart)
            gameObject.SetActive(false);
    }

    public void SetOnPawnLeftDelegate(Func<bool> onPawnLeft)
    {
        OnPawnLeft = onPawnLeft;
    }

	//========= Enter
	internal void PlayWoodyEnterAnimation(Pawn pawn)
	{
		PlayAnimation(WoodyEnterAnimation, pawn);
	}
	
	internal void PlayRottweilerEnterAnimation(Pawn pawn)
	{
		PlayAnimation(RottweilerEnterAnimation, pawn);
	}
	
	internal void PlayOlgaEnterAnimation(Pawn pawn)
	{
		PlayAnimation(OlgaEnterAnimation, pawn);
	}

    internal void PlayMotherEnterAnimation(Pawn pawn)
    {
        PlayAnimation(MotherEnterAnimation, pawn);
    }

	
	//========= Leave
	
	internal void PlayWoodyLeaveAnimation(Pawn pawn)
	{
		PlayAnimation(WoodyLeaveAnimation, pawn);
		// Runs after PlayAnimation returns; without a controller OnAnimationEnded has already run
		// by then and PassingPawn is already null.
		if (OnPawnLeft != null)
			OnPawnLeft.Invoke();
	}
	
	internal void PlayRottweilerLeaveAnimation(Pawn pawn)
	{
		PlayAnimation(RottweilerLeaveAnimation, pawn);
		if (OnPawnLeft != null)
			OnPawnLeft.Invoke();
	}
	
	internal void PlayOlgaLeaveAnimation(Pawn pawn)
	{
		PlayAnimation(OlgaLeaveAnimation, pawn);
		if (OnPawnLeft != null)
			OnPawnLeft.Invoke();
	}

    internal void PlayMotherLeaveAnimation(Pawn pawn)
    {
        PlayAnimation(MotherLeaveAnimation, pawn);
        if (OnPawnLeft != null)
            OnPawnLeft.Invoke();
    }

    private void PlayAnimation(ItemAnimationState anim, Pawn pawn)
    {
        // Stored before playing because, with no controller, OnAnimationEnded runs synchronously
        // and needs the pawn to notify.
        PassingPawn = pawn;
        if (AnimController != null)
        {
            EnableAnimationController();
            AnimController.PlaySingleAnimation(anim);
        }
        else
        {
            // A missing controller is treated as a clip that finished instantly.
            OnAnimationEnded(anim);
        }
    }

    /// <summary>
    /// Returns false for every state; a state outside the listed cases only clears PassingPawn and
    /// leaves the controller disabled.
    /// </summary>
    private bool OnAnimationEnded(ItemAnimationState anim)
    {
        // ReturnToIdleAnimation below enables the controller again only when IgnoreIdleAnimation
        // is false.
        if (AnimController != null)
            DisableAnimationController();

        switch (anim)
        {
            case ItemAnimationState.WoodyDoorBackEnter:
            case ItemAnimationState.WoodyDoorLeftEnter:
            case ItemAnimationState.WoodyDoorRightEnter:
            case ItemAnimationState.RottweilerDoorBackEnter:
            case ItemAnimationState.RottweilerDoorLeftEnter:
            case ItemAnimationState.RottweilerDoorRightEnter:
            case ItemAnimationState.MotherDoorBackEnter:
            case ItemAnimationState.MotherDoorLeftEnter:
            case ItemAnimationState.MotherDoorRightEnter:
                // The pawn is notified while PassingPawn still holds it, so during the callback
                // IsOtherPawnPassing still sees the door as taken by that pawn.
                if (PassingPawn != null)
                    PassingPawn.OnDoorEnterAnimationFinished(this);
                ReturnToIdleAnimation();
                break;
            case ItemAnimationState.WoodyDoorBackLeave:
            case ItemAnimationState.WoodyDoorLeftLeave:
            case ItemAnimationState.WoodyDoorRightLeave:
            case ItemAnimationState.RottweilerDoorBackLeave:
            case ItemAnimationState.RottweilerDoorLeftLeave:
            case ItemAnimationState.RottweilerDoorRightLeave:
            case ItemAnimationState.MotherDoorBackLeave:
            case ItemAnimationState.MotherDoorLeftLeave:
            case ItemAnimationState.MotherDoorRightLeave:
                if (PassingPawn != null)
                    PassingPawn.OnDoorLeaveAnimationFinished(this);
                ReturnToIdleAnimation();
                break;
        }
        PassingPawn = null;
        return false;
    }

    private void EnableAnimationController()
    {
        AnimController.enabled = true;
    }

    private void DisableAnimationController()
    {
        AnimController.enabled = false;
    }

    internal void Unlock()
    {
        // Acts only on a locked door, so repeated calls neither reset the mouse-over state nor
        // restart the idle loop.
        if (Locked)
        {
            SetMouseOverNotLocked();
            Locked = false;
            UseAlternateIdleAnimation = true;
            ReturnToIdleAnimation();
        }
    }

    private void ReturnToIdleAnimation()
    {
        if (AnimController != null)
        {
			if(!IgnoreIdleAnimation)
            {
	            EnableAnimationController();
                
	            // The controller is enabled even when the chosen clip is NONE; for example, with
	            // the flag false and IdleAnimation NONE, the alternate clip is not tried and
	            // nothing loops.
	            if (!UseAlternateIdleAnimation && IdleAnimation != ItemAnimationState.NONE)
	                AnimController.PlayLoopingAnimation(IdleAnimation);
	            else if (UseAlternateIdleAnimation && AlternateIdleAnimation != ItemAnimationState.NONE)
	                AnimController.PlayLoopingAnimation(AlternateIdleAnimation);
			}
        }
    }

    internal bool IsOtherPawnPassing(Pawn pawn)
    {
        // True only while a pawn other than the given one is mid-passage; a null argument gives
        // true whenever anyone is passing.
        return PassingPawn != null && PassingPawn != pawn;
    }

    protected override bool CanWoodyUse(Pawn pawn)
    {
        if (Locked)
        {
            // A locked door stops Woody in the Stand_Down pose, shows the door's description and
            // reports the door as unusable.
            Woody.AnimController.PlayLoopingAnimation(AnimationState.Stand_Down);
            ShowItemTooltip(DescriptionString);
            Woody.ClearTooltip();
            return false;
        }
        return base.CanWoodyUse(pawn);
    }

    internal Pawn GetPassingPawn()
    {
		if(PassingPawn != null)
		    return PassingPawn;
		// Either door of a pair thus reports a pawn passing through the other; the result is null
		// when neither has one.
		return LinkTo.PassingPawn;
    }
}
