/*
 * Switches a TV between a looping on state and a broken state. A use hides TVOn, shows TVBad and
 * loops TVBad; Fix restores the TVOn visuals and animation.
 */
using UnityEngine;

public class Television : TrickItem
{
	public GameObject TVBad;
	public GameObject TVOn;
	
	protected override void Start()
	{
		base.Start();
		AnimController.PlayLoopingAnimation(ItemAnimationState.TVOn);
	}
	
	internal override void OnUseAnimationCompleted ()
	{
		base.OnUseAnimationCompleted ();
		TVOn.SetActive(false);
		TVBad.SetActive(true);
		AnimController.PlayLoopingAnimation(ItemAnimationState.TVBad);
	}
	
	internal override void Fix()
	{
		base.Fix();
		TVOn.SetActive(true);
		TVBad.SetActive(false);
		AnimController.PlayLoopingAnimation(ItemAnimationState.TVOn);
	}
}
