/*
 * Manages visibility and draw depth for the toilets, the kid and the boat as the actor's
 * animations change. PukeFemale hides Olga and puts the kid at fence depth until WaitInFear2 shows
 * her again, and PukeMale hides the men's toilet for one animation. FallBoat switches the boat to
 * a different idle and disables its box collider on the next animation. LookAround shows the boat,
 * hides it on the next animation and shows it again on the one after.
 */
using UnityEngine;

public class Level211Behavior : ActorBehavior
{
	public Item ToiletWomen;
	public Item ToiletMen;
	
	public Item Sweets;
	
	public Item Kid;
	
	public Pawn Olga;
	
	bool ToiletMenAux = false;
	
	bool WaitInFearAux = false;
	
	string CurrentAnim;
	
	public TrickItem Boat;
	
	bool BoatAux = false;
	bool ShowBoat = false;
	bool BoatAux2 = false;
	
	int cont = 0;
	
	internal override void PlayAnimation(string currentAnimation)
	{
		base.PlayAnimation(currentAnimation);
		
		CurrentAnim = currentAnimation;
		
		if(ToiletMenAux)
		{
			ToiletMenAux = false;
			ToiletMen.SetObjectHidden(false);
		}
		
		if(BoatAux)
		{
			Boat.AnimController.PlayAnimationDirectly(Boat.IdleNormal);
			BoxCollider boatColl = Boat.GetComponent<BoxCollider>();
			if(boatColl != null)
			{
				boatColl.enabled = false;
			}
			BoatAux = false;
		}
		
		if(BoatAux2)
		{
			BoatAux2 = false;
			Boat.SetObjectHidden(false);
		}
		
		if(ShowBoat)
		{
			ShowBoat = false;
			Boat.SetObjectHidden(true);
			BoatAux2 = true;
		}
		
		if(currentAnimation == AnimationState.PukeFemale.ToString())
		{
			Olga.SetHidden(true);
			Kid.AnimController.AnimationGUIDepth = GUIDepth.LevelFence;
		}
		
		if(Olga.AnimController.CurrentAnimation.Name == AnimationState.HitPawn)
		{
			Kid.AnimController.AnimationGUIDepth = GUIDepth.FrontDoors;
		}
		
		if(currentAnimation == AnimationState.WaitInFear2.ToString())
		{
			Olga.SetHidden(false);
		}
		
		if(currentAnimation == AnimationState.PukeMale.ToString())
		{
			ToiletMen.SetObjectHidden(true);
			ToiletMenAux = true;
		}
		
		if(currentAnimation == AnimationState.FallBoat.ToString())
		{
			BoatAux = true;
			Boat.IdleNormal = ItemAnimationState.N2TrickItemIdleFuckedup;
		}
		
		if(currentAnimation == AnimationState.LookAround.ToString())
		{	
			ShowBoat = true;
			Boat.SetObjectHidden(false);
		}	
	}
	
	internal override void OnAdvanceFrame(int frameIndex)
	{
		base.OnAdvanceFrame(frameIndex);
		
		// cont is never reset, so the kid moves to alerter depth only the seventh time frame 3 is
		// reached during WaitInFear2.
		if(frameIndex == 3 && CurrentAnim == AnimationState.WaitInFear2.ToString())
		{
			cont++;
			if(cont == 7)
			{
				Kid.AnimController.AnimationGUIDepth = GUIDepth.Alerters;
			}
		}
		
	}
	
}
