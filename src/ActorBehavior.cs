using UnityEngine;

// This class is the parent level behaviour, all the projects behaviour classes will extend this class.
// Its only purpose to thing is to be the parent of all level specific behaviours.
public class ActorBehavior : MonoBehaviour
{
	/// <summary>
	/// Holds the last animation name passed to PlayAnimation, for subclasses that react to it.
	/// </summary>
	protected string CurrentAnimation;
	
	internal virtual void PlayAnimation(string currentAnimation)
	{
		CurrentAnimation = currentAnimation;
	}
	
	internal virtual void OnAdvanceFrame(int frameIndex)
	{	
	}
	
	internal virtual bool OnPlayAngryAnimation()
	{
		return false;
	}
	
	internal virtual void OnAnimationSequenceEnded(){		
	}

	/// <summary>
	/// Defaults let the pawn see Woody and check far surprise actions unless a level overrides
	/// them.
	/// </summary>
	internal virtual bool CanSeeWoody(){
		return true;
	}
	internal virtual void OnCaughtWoody(){	
	}
	
	internal virtual bool CanCheckSurpriseActionFar()
	{
		return true;
	}
}
