/*
 * Shows the bridge rail again when an animation sequence ends after BridgeLook or BridgeLeave has
 * played. Both flags are set before the base call, and each is cleared once it has acted.
 */
using UnityEngine;

public class Level202Behavior : ActorBehavior {
	
	public Item BridgeRail;
	bool ToggleBridgeLook = false;
	bool ToggleBridgeLeave = false;
	
	internal override void PlayAnimation(string currentAnimation)
	{
		if(currentAnimation == AnimationState.BridgeLook.ToString())
		{		
			ToggleBridgeLook = true;
		}
		
		if(currentAnimation == AnimationState.BridgeLeave.ToString())
		{		
			ToggleBridgeLeave = true;
		}

		base.PlayAnimation(currentAnimation);
	}
	
	internal override void OnAnimationSequenceEnded()
	{
		base.OnAnimationSequenceEnded();
		
		if(ToggleBridgeLook)
		{
			BridgeRail.SetObjectHidden(false);
			
			ToggleBridgeLook = false;
		}	
		
		if(ToggleBridgeLeave)
		{
			BridgeRail.SetObjectHidden(false);
			
			ToggleBridgeLeave = false;
		}
	}
}
