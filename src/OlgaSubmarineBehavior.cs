/*
 * Turns off the submarine's box collider when the actor starts the TowelLaydown animation.
 */
using System;
using UnityEngine;

public class OlgaSubmarineBehavior : ActorBehavior
{
	public Item Submarine;

	internal override void PlayAnimation(string currentAnimation)
	{
		base.PlayAnimation(currentAnimation);
        if (currentAnimation.Equals(AnimationState.TowelLaydown.ToString()))
        {
			// Nothing in this class turns the collider on again.
			Submarine.GetComponent<BoxCollider>().enabled = false;
		}
	}
}
