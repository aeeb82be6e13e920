/*
 * Hides level props while the actor's animation passes over them and shows them again when the
 * next animation starts, and it also times the cow's get-up and its dropping. Each trigger
 * animation hides its props and sets a flag, and the flag blocks at the top of PlayAnimation undo
 * the hiding on the following call. OnAdvanceFrame enables the dropping's collider at frame 27 of
 * the cow's primed animations.
 */
using UnityEngine;

public class Level208Behaviors : ActorBehavior 
{

	public Item FireChannel;
	public Item HotShoe;
	public Item TadjMahal;
	public Item Drain;
	public Item Coal;
	public Item Though;
	
	string CurrentAnim;
	
	bool FireChannelHide = false;
	bool ShoeAux = false;
	bool DrainAux = false;
	bool CoalAux = false;
	
	
	public TrickItem Cow;
	bool CowAux = false;
	bool CowGetUpAux = false;
	bool CowGetUpAux1 = false;
	
	public Item CowCrap;
	bool CowCrapAux = false;
	bool CowCrapAux1 = false;
	
	internal override void PlayAnimation(string currentAnimation)
	{
		base.PlayAnimation(currentAnimation);
		
		CurrentAnim = currentAnimation;
		
		if(FireChannelHide)
		{
			FireChannel.SetObjectHidden(false);
			FireChannelHide = false;
		}
		
		if(ShoeAux)
		{
			HotShoe.SetObjectHidden(false);
			ShoeAux = false;
		}
		
		if(DrainAux)
		{
			Drain.SetObjectHidden(false);
			DrainAux = false;
		}
		
		if(CoalAux)
		{
				CoalAux = false;
				Though.SetObjectHidden(false);
				Coal.SetObjectHidden(false);
		}
		
		if(CowAux)
		{
			CowAux = false;
			Cow.SetObjectHidden(false);
		}
		
		// CowGetUpAux1 is set below and never cleared in this class, so after the first CowRide
		// every later animation puts the cow back in its IdleNormal. This check comes first, so
		// the use animation still plays on the call that sets the flag.
		if(CowGetUpAux1)
		{
			Cow.AnimController.PlayAnimationDirectly(Cow.IdleNormal);
		}
		
		if(CowGetUpAux)
		{
			CowGetUpAux = false;
			Cow.AnimController.PlayAnimationDirectly(ItemAnimationState.N2TrickItemUseNormal);
			CowGetUpAux1 = true;
		}
		
		
		if(currentAnimation == AnimationState.FireChannelBurn.ToString())	
		{
			FireChannelHide = true;
		}
		
		if(currentAnimation == AnimationState.ShoeOff.ToString() || currentAnimation == AnimationState.ShoeOn.ToString() )
		{
			HotShoe.SetObjectHidden(true);
			ShoeAux = true;
		}
		
		if(currentAnimation == AnimationState.TadjMahalEnter.ToString())
		{
			TadjMahal.SetObjectHidden(true);
		}
		
		// Drain jumps also show the hot shoe in its normal idle loop, and they hide the drain
		// until the next animation.
		if(currentAnimation == AnimationState.DrainJump.ToString() || currentAnimation == AnimationState.DrainOpenJump.ToString())
		{
			HotShoe.SetObjectHidden(false);
			HotShoe.AnimController.PlayLoopingAnimation(ItemAnimationState.N2TrickItemIdleNormal);
			Drain.SetObjectHidden(true);
			DrainAux = true;
		}
		
		if(currentAnimation == AnimationState.CoalWalk.ToString() || currentAnimation == AnimationState.CoalFuelWalk.ToString() || currentAnimation == AnimationState.CoalHotFuelWalk.ToString() || currentAnimation == AnimationState.CoalHotWalk.ToString())
		{
			CoalAux = true;
			Though.SetObjectHidden(true);
			Coal.SetObjectHidden(true);
		}
		
		if(currentAnimation == AnimationState.CowCrash.ToString())
		{
			Cow.SetObjectHidden(true);
			CowAux = true;
		}
		
		if(currentAnimation == AnimationState.CowRide.ToString())
		{			
			CowGetUpAux = true;
		}
		
	}
	
	internal override void OnAdvanceFrame(int frameIndex)
	{
		base.OnAdvanceFrame(frameIndex);
		
		if(Cow.AnimController.CurrentAnimation.Name.ToString() == ItemAnimationState.N2TrickItemPrimedNormal.ToString() || Cow.AnimController.CurrentAnimation.Name.ToString() == ItemAnimationState.N2TrickItemPrimedTricked.ToString() )
		{	
				// CowCrapAux lets the collider be enabled only once per pass through frame 27. It
				// is re-armed below after something else disables the collider.
				if(Cow.AnimController.CurrentAnimation.CurrentFrame == 27 && !CowCrapAux)
				{
					CowCrapAux = true;
					CowCrap.GetComponent<Collider>().enabled = true;
					CowCrapAux1 = false;
				}
		}
		
		if(!CowCrap.GetComponent<Collider>().enabled && !CowCrapAux1)
		{
			CowCrapAux = false;
			CowCrapAux1 = true;
		}
		
	}
	
	internal override void OnAnimationSequenceEnded()
	{
		base.OnAnimationSequenceEnded();
	}
	
}
