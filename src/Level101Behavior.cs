/*
 * Hides the binoculars during Rottweiler peep animations and restores them on the next animation.
 * After PeepTrick, the Rottweiler's first binocular use animation becomes RottLookNoBin.
 */
using UnityEngine;

public class Level101Behavior : ActorBehavior
{
	public TrickItem Binoculars;
	
	private string CurrentAnim;
	private bool PeepTrickAux;
	private bool BinoAux;
	private bool BinoAux1;
	
	internal override void PlayAnimation (string currentAnimation)
	{
		base.PlayAnimation(currentAnimation);
		
		CurrentAnim = currentAnimation;
		
		// The swap happens on the animation after PeepTrick; PeepTrick itself has already
		// deactivated the binoculars object.
		if(PeepTrickAux){
			PeepTrickAux = false;
			Binoculars.RottweilerUseAnimation[0] = AnimationState.RottLookNoBin;
		}
		if(BinoAux){
			BinoAux = false;
			Binoculars.SetObjectHidden(false);
		}
		
		if(currentAnimation == AnimationState.PeepTrick.ToString()){
			PeepTrickAux = true;
			Binoculars.gameObject.SetActive(false);
		}
		// PeepLoop only hides the binoculars; BinoAux shows them again when the next animation
		// starts.
		if(currentAnimation == AnimationState.PeepLoop.ToString()){
			Binoculars.SetObjectHidden(true);
			BinoAux = true;
		}
	}
}
