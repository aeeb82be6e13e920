/*
 * Drives the chair prop from the actor's animation changes: SurpriseNotFound shows the chair and
 * loops its assembly animation, and ChairAssemblyElectric with the chair book tricked makes the
 * next animation switch the chair to its ChairAssemblySAW loop.
 */
using UnityEngine;

public class Level113Behavior : ActorBehavior {

	string CurrentAnim;
	
	public TrickItem Chair;
	public TrickItem ChairBook;
	bool ChairAux = false;
	bool ChairAngryAux = false;
	
	bool ChairNotFoundAux = false;
	
	void Update()
	{
	
	}
	
	internal override void PlayAnimation(string currentAnimation)
	{
		base.PlayAnimation(currentAnimation);
		
		CurrentAnim = currentAnimation;
		
		if(ChairAux)
		{
			ChairAux = false;
		}
		
		// Set one call earlier by the electric branch below, so the SAW loop starts on the
		// animation after ChairAssemblyElectric.
		if(ChairAngryAux)
		{
			ChairAngryAux = false;
			Chair.AnimController.PlayLoopingAnimation(ItemAnimationState.ChairAssemblySAW);
		}
		
		if(CurrentAnim == AnimationState.ChairAssemblyElectric.ToString() && ChairBook.Tricked && !ChairAux)
		{
			ChairAux = true;
			ChairAngryAux = true;
		}
		
		if(ChairNotFoundAux)
		{
			ChairNotFoundAux = false;
		}
		
		if(CurrentAnim == AnimationState.SurpriseNotFound.ToString() && !ChairNotFoundAux)
		{
			ChairNotFoundAux = true;
			Chair.SetObjectHidden(false);
			Chair.AnimController.PlayLoopingAnimation(ItemAnimationState.ChairAssembly);
		}
		
	}
	
	internal override void OnAdvanceFrame(int frameIndex)
	{
		base.OnAdvanceFrame(frameIndex);
	}
	
}
