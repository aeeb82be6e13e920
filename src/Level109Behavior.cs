/*
 * Hides the pig during FeedPig until the next animation. If the teeth are tricked and the
 * Rottweiler's active action is on an item named "Teeth", it sets the teeth to the empty cup on
 * frame 5 of TakeInventory.
 */
using UnityEngine;

public class Level109Behavior : ActorBehavior {
	
	public Item AlarmClock;
	public Item Teeth;
	
	public Item Pig;
	
	private string CurrentAnim;
	private bool TeethAux;
	private bool PigAux;
	
	internal override void PlayAnimation(string currentAnimation){
		base.PlayAnimation(currentAnimation);
		
		CurrentAnim = currentAnimation;
		
		// Clearing TeethAux on each new animation lets the empty cup trigger fire again in a later
		// TakeInventory.
		if(TeethAux){
			TeethAux = false;
		}
		if(PigAux){
			PigAux = false;
			Pig.SetObjectHidden(false);
		}
		
		if(currentAnimation == AnimationState.FeedPig.ToString()){
			PigAux = true;
			Pig.SetObjectHidden(true);
		}
	}
	
	internal override void OnAdvanceFrame(int frameIndex)
	{
		base.OnAdvanceFrame(frameIndex);
				
		// Each nested test guards the next: Actions is indexed by ActiveActionIndex only after
		// ActionManager and Actions are known to be non-null.
		if(Teeth.Tricked)
			if(CurrentAnim == AnimationState.TakeInventory.ToString())
				if(GameInfo.Instance.Rottweiler.ActionManager != null)
					if(GameInfo.Instance.Rottweiler.ActionManager.Actions != null)
						if(GameInfo.Instance.Rottweiler.ActionManager.Actions[GameInfo.Instance.Rottweiler.ActionManager.ActiveActionIndex].Item.name.Equals("Teeth")){
							// ActiveActionIndex - 1 > 0 needs an active index of at least 2;
							// TeethAux keeps the switch to one call per animation.
							if(frameIndex == 5 && GameInfo.Instance.Rottweiler.ActionManager.ActiveActionIndex-1 > 0 && !TeethAux){//Delay until running athe next tricked animation
								Teeth.AnimController.PlayAnimationDirectly(ItemAnimationState.TeethCupEmpty);
								TeethAux = true;
							}
		}
	}
}
