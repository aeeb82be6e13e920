/*
 * Runs the Fifi harpoon through a chain of stages tied to the launch pad trick. Update arms the
 * harpoon once the launch pad is tricked, and a FifiFire or FifiFireManip animation then hides it.
 * The following WaitInFear shows it in its tricked idle, and a FixMid marks the repair. The
 * animation after that clears OneTime, so Update can arm the harpoon again.
 */
using UnityEngine;

public class Level206Behavior : ActorBehavior 
{
	public Item Harpoon;
	public Item LaunchPad;
	public SearchItem FifiHarpoon;
	
	private string CurrentAnim;
	
	bool OneTime = false;
	bool FifiTricked = false;
	bool FifiTricked1 = false;
	bool FixLaunchPad = false;
	bool FixLaunchPad1 = false;
	bool ExecuteOnce = false;
	
	void Update()
	{
		if(LaunchPad.Tricked && !OneTime)
		{
			OneTime = true;
			FifiHarpoon.PrimedAnimation = ItemAnimationState.N2TrickItemExtra1;
			FifiHarpoon.AnimController.AnimationGUIDepth = GUIDepth.LevelFence;
			FifiTricked = true;
		}
	}
	
	internal override void PlayAnimation(string currentAnimation)
	{
		base.PlayAnimation(currentAnimation);
		 
		CurrentAnim = currentAnimation;
		
		// Checked before the FixMid branch below, so OneTime is reset one animation after FixMid,
		// not during it.
		if(FixLaunchPad1)
		{
			FixLaunchPad1 = false;
			OneTime = false;
		}
		
		if(FifiTricked1 && currentAnimation == AnimationState.WaitInFear.ToString())
		{
			FifiTricked1 = false;
			FifiHarpoon.PrimedAnimation = ItemAnimationState.N2TrickItemIdleTricked;
			FifiHarpoon.SetObjectHidden(false);
			FifiHarpoon.AnimController.PlayAnimationDirectly(FifiHarpoon.PrimedAnimation);
			FixLaunchPad = true;
		}
		
		if(FixLaunchPad && currentAnimation == AnimationState.FixMid.ToString())
		{
			FixLaunchPad = false;
			FixLaunchPad1 = true;
		}
		
		if(FifiTricked)
		{
			if(currentAnimation == AnimationState.FifiFire.ToString() || currentAnimation == AnimationState.FifiFireManip.ToString())
			{
				FifiHarpoon.AnimController.AnimationGUIDepth = GUIDepth.Items;
				FifiTricked = false;
				FifiHarpoon.SetObjectHidden(true);
				FifiTricked1 = true;
			}
		}
	}
	
	internal override void OnAdvanceFrame(int frameIndex)
	{
		base.OnAdvanceFrame(frameIndex);
	}
}
