/*
 * Adjusts positions and props as the actor's animations change. CartPullGrease shifts Olga by an
 * offset, and WaitInFear shows the kart and shifts the Rottweiler on the next animation. A vase
 * crash while the jade necklace is tricked plays the necklace's use animation at frame 1.
 */
using UnityEngine;



public class Level204Behavior : ActorBehavior
{
    private string currentAnimationState;
	
	public Pawn Olga;
	public Pawn Rottweiler;
	public Item Kart;
	
	public TrickItem JadeNeckless;
	private bool IsJadeNecklessTricked = false;
	
	internal bool RottPosAux = false;
		
	/// <summary>
	/// Each offset moves one unit along negative x. Both are added to the current position rather
	/// than assigned, so repeated triggers accumulate.
	/// </summary>
	internal Vector3 OlgaPullOffset = new Vector3(-1.0f,0.0f,0.0f);
	internal Vector3 RottPos = new Vector3(-1.0f,0.0f,0.0f);

	internal override void PlayAnimation(string currentAnimation)
	{	
		currentAnimationState = currentAnimation;
		
		base.PlayAnimation(currentAnimation);

		if(RottPosAux)
		{
			RottPosAux = false;
			Rottweiler.transform.position = Rottweiler.transform.position + RottPos;
		}
		
		if(currentAnimation == AnimationState.CartPullGrease.ToString())
		{
			Olga.transform.position = Olga.transform.position + OlgaPullOffset;
		}
		
		if(currentAnimation == AnimationState.WaitInFear.ToString())
		{
			Kart.SetObjectHidden(false);
			
			RottPosAux = true;
		}
		
		if(currentAnimation.Equals(AnimationState.VaseCrash.ToString()) || currentAnimation.Equals(AnimationState.VaseCrashLong.ToString()))
		{
			if(JadeNeckless.Tricked)
			{
				IsJadeNecklessTricked = true;
			}
			
		}
		
	}
	
	internal override void OnAnimationSequenceEnded()
	{	
		base.OnAnimationSequenceEnded();
	}
	
	internal override void OnAdvanceFrame(int frameIndex)
	{
		base.OnAdvanceFrame(frameIndex);
		
		if(IsJadeNecklessTricked)
		{
			// The flag stays set until OnAdvanceFrame sees frame index 1, then it is cleared, so
			// the necklace animation plays once per crash.
			if(frameIndex == 1)
			{				
				JadeNeckless.PlayItemAnimation(ItemAnimationState.N2TrickItemUseNormal);
				IsJadeNecklessTricked = false;
			}
		}
	}
	
}
