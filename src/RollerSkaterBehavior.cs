/*
 * Drives a scripted roller-skate sequence for the rottweiler as a state machine advanced by
 * Update, animation callbacks and frame callbacks. A SlideSkate animation enables the component
 * and starts the skate. The dog then slides until it reaches WindowX, falls, waits FallDelay
 * seconds, and comes back from the entrance to the breath spot. There it catches its breath,
 * shouts at the roller skater and fixes it, and the script ends. Ending disables the component,
 * which stops Update, and unfreezes the dog and resumes its alarm.
 */
using System;
using UnityEngine;

public class RollerSkaterBehavior : ActorBehavior
{
    public Rottweiler Rottweiler;
    /// <summary>
    /// X position at which the slide ends and the fall begins.
    /// </summary>
    public float WindowX;
    public float FallDelay;
    public Zone EntranceZone;
    public Vector3 EntranceLocation;
    public Zone BreathZone;
    public Vector3 BreathLocation;
    public Vector3 Velocity;
    public int FallHideFrame;
    /// <summary>
    /// Tolerance used by IsAtLocation; the dog counts as at a spot when its x is less than this far
    /// away.
    /// </summary>
    public float MinXDelta = 0.3f;

    public AnimationState FallAnimation = AnimationState.FallWindow;
    public AnimationState BreathAnimation = AnimationState.Breath;
    public int BreathEndFrame;
    public Item RollerSkater;
    public Item Fish;

    private string CurrentAnim;

    private bool FishAux;

    /// <summary>
    /// Starts at ESS_Skate, the enum's first value, and only moves forward through the private step
    /// methods.
    /// </summary>
    private RollerSkaterBehavior.SkateState State;

	internal override void PlayAnimation(string currentAnimation)
    {
        base.PlayAnimation(currentAnimation);
        CurrentAnim = currentAnimation;
        // This compares the inherited CurrentAnimation, while CurrentAnim, stored above, is used
        // by the fish check in OnAdvanceFrame.
        if (this.CurrentAnimation == "SlideSkate")
        {
            this.Start();
        }
        else if (this.CurrentAnimation.StartsWith("Stand_") && this.IsAtLocation(this.BreathLocation.x) && this.State == RollerSkaterBehavior.SkateState.ESS_ComeBack)
        {
            this.Breath();
        }
        // The fish hidden at frame 1 of FeedFish becomes active again when the next animation
        // starts.
        if (FishAux)
        {
            FishAux = false;
            Fish.gameObject.SetActive(true);
        }
    }
    internal override void OnAdvanceFrame(int frameIndex)
    {
        base.OnAdvanceFrame(frameIndex);
        if (this.State == RollerSkaterBehavior.SkateState.ESS_Fall)
        {
            if (frameIndex == this.FallHideFrame)
            {
                // The dog is frozen at FallHideFrame of the fall animation and stays frozen until
                // End unfreezes it.
                this.Rottweiler.ScriptFreeze();
            }
        }
        else if (this.State == RollerSkaterBehavior.SkateState.ESS_Breath && frameIndex == this.BreathEndFrame)
        {
            this.Shout();
        }

        if (frameIndex == 1 && CurrentAnim == AnimationState.FeedFish.ToString() && FishAux == false)
        {
            FishAux = true;
            Fish.gameObject.SetActive(false);

        }
    }
    internal override void OnAnimationSequenceEnded()
    {
        base.OnAnimationSequenceEnded();
        if (this.State == RollerSkaterBehavior.SkateState.ESS_Shout)
        {
            this.End();
        }
    }

    /// <summary>
    /// Unity calls Update only while the component is enabled, so after End disables it nothing
    /// here runs.
    /// </summary>
    private void Update()
	{
		switch (this.State)
		{
		case RollerSkaterBehavior.SkateState.ESS_Skate:
			// IsAtLocation is checked before moving, so the dog stops as soon as it is within
			// MinXDelta of WindowX; a Velocity step larger than twice MinXDelta per frame could
			// pass over that window.
			if (this.IsAtLocation(this.WindowX))
			{
				this.Fall();
				return;
			}
			this.Rottweiler.transform.position += this.Velocity * Time.deltaTime;
			return;
		case RollerSkaterBehavior.SkateState.ESS_Fall:
			// FallDelay is counted down in place, so the first time it goes to zero or below
			// ComeBack runs once and the field stays spent.
			if (this.FallDelay > 0f)
			{
				this.FallDelay -= Time.deltaTime;
				if (this.FallDelay <= 0f)
				{
					this.ComeBack();
					return;
				}
			}
			break;
		default:
			return;
		}
	}
	/// <summary>
	/// When Unity calls Start the component is already enabled, so the body skips; it runs only
	/// when PlayAnimation calls it for SlideSkate on a disabled component.
	/// </summary>
	private void Start()
	{
		if (!base.enabled)
		{
			this.State = RollerSkaterBehavior.SkateState.ESS_Skate;
			base.enabled = true;
			this.RollerSkater.SetActiveObjectHidden(true);
		}
	}
	internal override bool CanCheckSurpriseActionFar()
	{
		return true;
	}
	/// <summary>
	/// The dog cannot notice Woody while it is falling or coming back.
	/// </summary>
	internal override bool CanSeeWoody()
	{
		return this.State != RollerSkaterBehavior.SkateState.ESS_Fall && this.State != RollerSkaterBehavior.SkateState.ESS_ComeBack;
	}
	/// <summary>
	/// Being caught ends the script from any state.
	/// </summary>
	internal override void OnCaughtWoody()
	{
		this.End();
	}
	private void Fall()
	{
		this.State = RollerSkaterBehavior.SkateState.ESS_Fall;
		this.Rottweiler.AnimController.PlaySingleAnimation(this.FallAnimation);
		// The alarm is postponed for the whole sequence and resumed in End.
		this.Rottweiler.PostponeAlarm();
	}
	private void ComeBack()
	{
		this.State = RollerSkaterBehavior.SkateState.ESS_ComeBack;
		this.Rottweiler.AnimController.Hidden = false;
		this.Rottweiler.ContinueMovement();
		// The dog reappears at the entrance and is sent urgently, with no item, to the breath
		// spot; Breath then starts from PlayAnimation when it stands there.
		this.Rottweiler.transform.position = this.EntranceLocation;
		this.Rottweiler.Zone = this.EntranceZone;
		Item item = null;
		this.Rottweiler.MoveToGoalUrgent(item, this.BreathZone, this.BreathLocation);
	}
	private void Breath()
	{
		this.State = RollerSkaterBehavior.SkateState.ESS_Breath;
		this.Rottweiler.AnimController.PlaySingleAnimation(this.BreathAnimation);
	}
	private void Shout()
	{
		this.State = RollerSkaterBehavior.SkateState.ESS_Shout;
		this.Rottweiler.PlayAngryAnimation(this.RollerSkater);
		this.RollerSkater.Fix();
	}
	private void End()
	{
		this.State = RollerSkaterBehavior.SkateState.ESS_Final;
		base.enabled = false;
		this.Rottweiler.ScriptUnfreeze();
		this.Rottweiler.ContinueAlarm();
	}
	/// <summary>
	/// For example, with x = 5, MinXDelta 0.3 and the dog at 4.75 the distance is 0.25, so this
	/// returns true; at 4.6 it is 0.4 and returns false.
	/// </summary>
	private bool IsAtLocation(float x)
	{
		return Mathf.Abs(this.Rottweiler.transform.position.x - x) < this.MinXDelta;
	}

	private enum SkateState
	{
		ESS_Skate,
		ESS_Fall,
		ESS_ComeBack,
		ESS_Breath,
		ESS_Shout,
		ESS_Final
	}
}
