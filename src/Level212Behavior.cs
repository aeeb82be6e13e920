/*
 * Passes animation and frame events to the base actor behavior and records the latest animation
 * name.
 */
using UnityEngine;

public class Level212Behavior : ActorBehavior {
	string CurrentAnim;
	
	public Item FireChannel;
	
	internal override void PlayAnimation(string currentAnimation)
	{
		base.PlayAnimation(currentAnimation);
		
		CurrentAnim = currentAnimation;
		
		if(currentAnimation == AnimationState.CowCrash.ToString())
		{
			
		}
	}
	
	internal override void OnAdvanceFrame(int frameIndex)
	{
		base.OnAdvanceFrame(frameIndex);

	}
}
