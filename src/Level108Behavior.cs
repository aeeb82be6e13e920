/*
 * Hides the sun lotion from frame 8 of SunBathLotion until the next animation starts.
 */
using UnityEngine;

public class Level108Behavior : ActorBehavior{
	public TrickItem SunLotion;
	
	private string CurrentAnim;
	private bool SunLotionAux;
	
	// Update is called once per frame
	void Update () {
	
	}
	
	internal override void PlayAnimation(string currentAnimation)
	{
		base.PlayAnimation(currentAnimation);
		
		CurrentAnim = currentAnimation;
		
		if(SunLotionAux){
			SunLotionAux = false;
			SunLotion.gameObject.SetActive(true);
		}
	}
	
	internal override void OnAdvanceFrame(int frameIndex)
	{
		base.OnAdvanceFrame(frameIndex);
				
		// SunLotionAux makes the hide run once per playback and tells PlayAnimation to reactivate
		// the lotion.
		if(CurrentAnim == AnimationState.SunBathLotion.ToString() && frameIndex == 8 && !SunLotionAux){
			SunLotionAux = true;
			
			SunLotion.gameObject.SetActive(false);
		}
		
	}
}
