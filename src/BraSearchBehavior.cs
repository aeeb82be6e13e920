/*
 * When the bra search item is used, Olga drops her mat action, gets a shower that plays only
 * TargetLoopAnimation, moves to her next action, and the bra stops being clickable.
 */
using UnityEngine;

public class BraSearchBehavior : SearchBehavior {
	
	public Olga TargetOlga;
	public SearchItem TargetBra;
	
	public TrickItem TargetMat;
	public TrickItem TargetShower;
	
	public AnimationState TargetLoopAnimation;
		
	internal override void OnSearchItemUsed (SearchItem searchItem)
	{
		base.OnSearchItemUsed (searchItem);
		
		if(searchItem == TargetBra)
		{
			// Removing the mat action before StartNextAction means the next action picked cannot
			// be the mat.
			TargetOlga.ActionManager.RemoveActionByItem(TargetMat);
			
			TargetShower.OlgaUseAnimation = new AnimationState[] {TargetLoopAnimation};
			
			TargetOlga.ActionManager.StartNextAction();
			
			TargetBra.GetComponent<Collider>().enabled = false;
			
		}
	}
}
