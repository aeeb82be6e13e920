/*
 * Hides and shows the mug at set frames of the animation that is playing, turning its collider off
 * with it so it cannot be clicked while hidden. PlayAnimation only records the animation name;
 * OnAdvanceFrame compares that name and the frame index against three fixed points.
 */
using UnityEngine;

public class MugBehavior : ActorBehavior
{

	public Item Captain;
	public Item Mug;

	private string currentAnimationState;

	internal override void PlayAnimation(string currentAnimation)
    {
		base.PlayAnimation(currentAnimation);

		// Kept so OnAdvanceFrame, which only gets a frame index, knows which animation the frame
		// belongs to.
		currentAnimationState = currentAnimation;
    }

	internal override void OnAdvanceFrame(int frameIndex)
	{
		// In the normal idle the mug is gone from frame 25 until frame 57; other frames leave it
		// as it is.
		if(currentAnimationState == ItemAnimationState.N2TrickItemIdleNormal.ToString() && frameIndex == 25)
        {
			Mug.SetObjectHidden(true);
			Mug.GetComponent<Collider>().enabled = false;
		}
		else if (currentAnimationState == ItemAnimationState.N2TrickItemIdleNormal.ToString() && frameIndex == 57)
		{
			Mug.SetObjectHidden(false);
			Mug.GetComponent<Collider>().enabled = true;
		}
		else if (currentAnimationState == ItemAnimationState.N2TrickItemIdleTricked.ToString() && frameIndex == 15)
		{
			Mug.SetObjectHidden(true);
			Mug.GetComponent<Collider>().enabled = false;
		}
	}
}
