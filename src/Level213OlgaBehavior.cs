/*
 * Reacts to each new animation of the actor it is attached to, adjusting the bull, its controls
 * and Olga. A matching animation can set a flag, and the next animation clears it and restores the
 * item, so each change lasts exactly one animation. The restore checks run before the matching
 * cases, and the first matching case returns, so at most one case acts per call.
 */
using UnityEngine;

public class Level213OlgaBehavior : ActorBehavior
{
	public Item Bull;

	public Item BullControls;

	public Pawn Rottweiler;

	private string CurrentAnim;

	private bool OneTime;

	private bool BullAux;

	private bool OlgaHit;

	internal override void PlayAnimation(string currentAnimation)
	{
		base.PlayAnimation(currentAnimation);
        if (this.BullAux)
        {
            // A BullCrash on the previous call set this flag, so the bull is shown again once any
            // following animation starts.
            this.BullAux = false;
            this.Bull.SetObjectHidden(false);
        }
        if (this.OlgaHit)
        {
            this.OlgaHit = false;
            this.BullControls.AnimController.AnimationGUIDepth = GUIDepth.FrontDoors;
        }
        if (currentAnimation == AnimationState.BullCrash.ToString())
        {
            // This class never hides the bull; it only arranges for it to be shown when the
            // animation after BullCrash starts.
            this.BullAux = true;
            return;
        }
        if (currentAnimation == AnimationState.Workout.ToString())
        {
            GameInfo.Instance.Olga.AnimController.AnimationGUIDepth = GUIDepth.LevelFenceBack;
            return;
        }
        // Both conditions must hold: a HitPawn while the bull is untricked leaves the controls at
        // their current depth.
        if (currentAnimation == AnimationState.HitPawn.ToString() && this.Bull.Tricked)
        {
            // The controls are drawn at Items depth for this one animation; the restore block
            // above puts them back at FrontDoors on the next call.
            this.OlgaHit = true;
            this.BullControls.AnimController.AnimationGUIDepth = GUIDepth.Items;
            return;
        }
    }
}
