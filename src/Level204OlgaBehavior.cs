/*
 * Parks Olga at the kart after HitPawn: on the animation after HitPawn she is frozen, set to stand
 * and moved to a fixed position. Once the Rottweiler's current animation is FixMid, Update flags
 * her release, and the next animation this actor plays unfreezes her.
 */
using UnityEngine;

public class Level204OlgaBehavior : ActorBehavior
{
    private string currentAnimationState;
	
	public Pawn Olga;
	public Pawn Rottweiler;
	
	bool HitPawnFlag = false;
	bool OlgaKartReady = false;
	bool GoBackToKart = false;
	
	Vector3 OlgaPos = new Vector3(-4.314246f, -3.751539f, -0.01f);

	internal override void PlayAnimation(string currentAnimation)
	{
		base.PlayAnimation(currentAnimation);
		

		if(HitPawnFlag)
		{
			HitPawnFlag = false;
			Olga.AnimController.ActionManager.Frozen = true;
			Olga.AnimController.SwitchToStandAnimation();
			Olga.transform.position = OlgaPos;
			OlgaKartReady = true;
		}
		
		if(GoBackToKart)
		{
			GoBackToKart = false;
			Olga.AnimController.ActionManager.Frozen = false;
		}
		
		if(currentAnimation == AnimationState.HitPawn.ToString())
		{
			HitPawnFlag = true;
	
		}

	}
	void Update()
	{
		
		if(Rottweiler.AnimController.CurrentAnimation.Name.ToString() == AnimationState.FixMid.ToString() && OlgaKartReady)
		{
			OlgaKartReady = false;
			GoBackToKart = true;
		}
	}

}
