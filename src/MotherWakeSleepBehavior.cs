/*
 * When the mother reaches TargetAnimation, lets her leave her loop once and, unless the rottweiler
 * is busy with TargetItem, sends her to a chosen sequence. In both cases it restores the progress
 * bar two seconds later. While the component is enabled, an urgent mother action from
 * ActionManager resets the sequence override to zero.
 */
using UnityEngine;

public class MotherWakeSleepBehavior : ActorBehavior
{
	public AnimationState TargetAnimation;

	public Mother TargetMother;

	public Rottweiler TargetRottweiler;

	public TrickItem TargetItem;

	public int TargetSequenceIndex;

	public GameObject ProgressBar;
	private void OnEnable()
	{
		ActionManager.IsMotherUrgentAction += this.OnMotherUrgent;
	}
	private void OnDisable()
	{
		ActionManager.IsMotherUrgentAction -= this.OnMotherUrgent;
	}
	internal override void PlayAnimation(string currentAnimation)
	{
		base.PlayAnimation(currentAnimation);
		if (currentAnimation == this.TargetAnimation.ToString())
		{
			// Only when the rottweiler is not using TargetItem is the sequence override applied;
			// otherwise the mother only gets the one-time loop ignore.
			if (this.TargetRottweiler.ActionManager.CurrentAction.Item != this.TargetItem)
			{
				this.TargetMother.AnimController.SetIgnoreInfiniteLoopOnce();
				this.TargetMother.AnimController.SetSequenceOverride(this.TargetSequenceIndex);
                // Invoke finds the method by name, so renaming ProgressBarDelay without changing
                // this string stops the call.
                Invoke("ProgressBarDelay", 2f);
            }
			else
			{
				this.TargetMother.AnimController.SetIgnoreInfiniteLoopOnce();
                Invoke("ProgressBarDelay", 2f);
            }
        }
    }
    private void ProgressBarDelay()
    {
        // An unassigned ProgressBar skips the restore instead of calling GetComponent.
        if(this.ProgressBar != null)
            this.ProgressBar.GetComponent<ProgressBar>().RestoreVariables();
    }
    private void OnMotherUrgent()
	{
		if (this.TargetMother != null)
		{
			// Index zero is written whatever override TargetSequenceIndex set before.
			this.TargetMother.AnimController.SetSequenceOverride(0);
		}
	}
}
