/*
 * Reacts to animation changes and frames to hide and show level items around platform, seesaw and
 * rake animations. Hidden items are shown again on the next PlayAnimation call. The Magician plays
 * its tricked sequence when the platform hovers with both the platform and its linked trick
 * tricked.
 */
using UnityEngine;

public class IndianPlatformBehavior : ActorBehavior {
	
	public Item Kid;
	public Item IndianPlatform;
	
	public TrickItem Magician;
	
	public Item ArmsBowl;
	
	public Item Rake;
	
	private string CurrentAnim;
	
	private bool IsFallingPlatform;
	
	private bool RakeAux;
	
	// Update is called once per frame
	void Update () {
	
	}
	
	internal override void PlayAnimation(string currentAnimation){
		base.PlayAnimation(currentAnimation);
		
		CurrentAnim = currentAnimation;
		
		// Restores are checked before the new animation is examined, so an item hidden by one
		// animation reappears when the following animation starts.
		if(IsFallingPlatform){
			IsFallingPlatform = false;
			Kid.SetObjectHidden(false);
		}
		if(RakeAux){
			RakeAux = false;
			Rake.SetObjectHidden(false);
		}
		
		// The null check on LinkedItemTrick comes first so a platform without a link never reaches
		// its Tricked property.
		if(IndianPlatform.Tricked && IndianPlatform.LinkedItemTrick != null && 
			IndianPlatform.LinkedItemTrick.Tricked && 
			currentAnimation == AnimationState.PlatformHover.ToString()){
			Magician.AnimController.PlayAnimationSequence(Magician.UseTrickedSequence);
		}
		if(currentAnimation == AnimationState.SeesawCrash.ToString() || currentAnimation == AnimationState.SeesawShovelCrash.ToString()){
			IsFallingPlatform = true;
		}
		if(currentAnimation == AnimationState.RakeBazarCrash.ToString()){
			Rake.SetObjectHidden(true);
			RakeAux = true;
		}
	}
	
	internal override void OnAdvanceFrame(int frameIndex)
	{
		base.OnAdvanceFrame(frameIndex);
		
		// Frame 3 of TakeSnake sets the arms bowl to its normal idle loop.
		if(frameIndex == 3 && CurrentAnim == AnimationState.TakeSnake.ToString()){
			ArmsBowl.AnimController.PlayLoopingAnimation(ItemAnimationState.N2TrickItemIdleNormal);
		}
	}
}
