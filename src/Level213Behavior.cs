/*
 * Moves Olga and the Rottweiler between draw depths around the picnic, and hides the bull when it
 * is activated. Update watches Olga's current animation and sends her to fence depth on
 * PicnicEnter and PicnicLeave. PicnicEnter or PicnicCrash by this actor sends the Rottweiler to
 * fence depth, and the first later animation other than PicnicLeave restores his own depth. The
 * call after that puts Olga at alerter depth and lets Update react to her next PicnicEnter.
 */
using UnityEngine;

public class Level213Behavior : ActorBehavior {
	public Item BoatCoinSlot;
	public Item BoatPicnic;
	public Item Bull;
	public Item BullControls;
	public Pawn Olga;
	public Pawn Rottweiler;
	
	string CurrentAnim;
	
	/// <summary>
	/// OneTime stops Update from setting Olga's depth every frame while PicnicEnter lasts.
	/// PlayAnimation clears it after the Rottweiler leaves.
	/// </summary>
	bool OneTime = false;
	bool OlgaLeave = false;
	bool RottLeave = false;
	bool RottLeft = false;
	
	bool BullHidden = false;
	bool ControlsAux = false;
	
	bool OlgaPicnicLeftAux = false;
		
	void Update()
	{
		if(Olga.AnimController.CurrentAnimation.Name.ToString() == AnimationState.PicnicEnter.ToString() && !OneTime)
		{
			OneTime = true;
			Olga.AnimController.AnimationGUIDepth = GUIDepth.LevelFence;	
		}
		
		if(Olga.AnimController.CurrentAnimation.Name.ToString() == AnimationState.PicnicLeave.ToString() && !OlgaPicnicLeftAux)
		{
			OlgaPicnicLeftAux = true;
			Olga.AnimController.AnimationGUIDepth = GUIDepth.LevelFence;	
		}
		
		// Clears OlgaPicnicLeftAux, so the next PicnicLeave moves her to fence depth again.
		if(Olga.AnimController.CurrentAnimation.Name.ToString() == AnimationState.Walk_Left.ToString() && OlgaPicnicLeftAux)
		{
			OlgaPicnicLeftAux = false;
			Olga.AnimController.AnimationGUIDepth = GUIDepth.Alerters;	
		}
		
	}
	
	internal override void PlayAnimation(string currentAnimation)
	{
		base.PlayAnimation(currentAnimation);
		
		if(RottLeft)
		{
			RottLeft = false;
			OneTime = false;
			Olga.AnimController.AnimationGUIDepth = GUIDepth.Alerters;
		}
		
		if(BullHidden)
		{
			BullHidden = false;
		}
		
		// Only the controls are shown again here; the bull stays hidden after BullActivateManip.
		if(ControlsAux)
		{
			ControlsAux = false;
			BullControls.SetObjectHidden(false);
		}
		
		if(RottLeave && currentAnimation != AnimationState.PicnicLeave.ToString())
		{
			RottLeave = false;
			Rottweiler.AnimController.AnimationGUIDepth = GUIDepth.Rottweiler;
			RottLeft = true;
		}
		
		if(currentAnimation == AnimationState.PicnicEnter.ToString() || currentAnimation == AnimationState.PicnicCrash.ToString())
		{
			Rottweiler.AnimController.AnimationGUIDepth = GUIDepth.LevelFence;
			RottLeave = true;
		}
		
		// BullHidden is cleared at the start of every call, so every BullActivateManip hides the
		// bull. The controls come back on the next animation.
		if(currentAnimation == AnimationState.BullActivateManip.ToString() && !BullHidden)
		{
			BullControls.SetObjectHidden(true);
			Bull.SetObjectHidden(true);
			BullHidden = true;
			
			ControlsAux = true;
		}
		
	}
	
	internal override void OnAdvanceFrame(int frameIndex)
	{
		base.OnAdvanceFrame(frameIndex);
	}
	
}
