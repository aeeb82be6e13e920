/*
 * Draws Olga at level-fence depth while BuffetFlirt or BuffetCrash plays, then moves her to
 * front-doors depth on the next animation this actor plays.
 */
using UnityEngine;

public class Level201Behavior : ActorBehavior
{
	public Item Table;
	public Item CapHat;
	
	public Pawn Olga;
	
	internal bool TableAux = false;
	internal bool OlgaFrozen = false;
	internal bool LookAround = false;

	internal override void PlayAnimation(string currentAnimation)
	{
		base.PlayAnimation(currentAnimation);
		
		// Set by the buffet branch below during the previous call.
		if(TableAux)
		{
			Olga.AnimController.AnimationGUIDepth = GUIDepth.FrontDoors;
			
			TableAux = false;
		}
		
		if(currentAnimation == AnimationState.BuffetFlirt.ToString() || currentAnimation == AnimationState.BuffetCrash.ToString() )
		{
			Olga.AnimController.AnimationGUIDepth = GUIDepth.LevelFence;
			TableAux = true;
		}
	}
}
