/*
 * Counts MotherHitNeighbor animations and, from the second onward, sets fixed movement deltas on
 * two of the mother's animation entries, repeating the same assignment on each later hit.
 */
using UnityEngine;

public class Level206MotherBehavior : ActorBehavior {
	
	int HitNeighborCount = 0;
	int SleepTime = 0;
	
	internal override void PlayAnimation(string currentAnimation)
	{	
		if(currentAnimation.Equals(AnimationState.MotherHitNeighbor.ToString()))
		{
			HitNeighborCount++;
			
			if(HitNeighborCount >= 2)
			{
				AdjustMotherAnimations();
			}
		}
	}
	
	void AdjustMotherAnimations()
	{
		Mother mother = GameInfo.Instance.Mother;
		
		if(mother != null)
		{
			mother.AnimController.Animations[23].DeltaLocation.x = -12.5f;
		
			mother.AnimController.Animations[23].DeltaLocation.y = -6.1f;
			mother.AnimController.Animations[33].DeltaLocation.y = -5.7f;
	
		}
		
	}
	
}
