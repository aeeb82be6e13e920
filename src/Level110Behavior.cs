/*
 * Keeps the steak table in step with the actor: SitSteakEat switches it to its eating animation,
 * and whatever animation plays next switches it back to empty.
 */
using UnityEngine;

public class Level110Behavior : ActorBehavior {
	internal override void PlayAnimation(string currentAnimation)
	{
		base.PlayAnimation(currentAnimation);
		if(LastWasEatingAnimation)
		{
			SteakTable.PlayItemAnimation(ItemAnimationState.SteakTableEmpty);
			LastWasEatingAnimation = false;
		}
		if(currentAnimation.Equals(AnimationState.SitSteakEat.ToString()))
		{
			LastWasEatingAnimation = true;
			SteakTable.PlayItemAnimation(ItemAnimationState.SteakTableEating);
		}
	}
	
	public TrickItem SteakTable;
	bool LastWasEatingAnimation;
}
