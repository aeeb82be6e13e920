/*
 * Picks the Rottweiler's toilet animation. When tricked or out of paper (ToiletPaper's inventory
 * null or empty), it plays an alternative sequence and returns false; otherwise it uses the normal
 * sequence and returns true.
 */
using UnityEngine;

public class Toilet : TrickItem
{
	public SearchItem ToiletPaper;
	public AnimationState[] RottweilerNoPaperAnimation;
	
	protected override bool PlayAnimation(Pawn pawn)
	{
		if (Tricked)
		{
			pawn.AnimController.PlayAnimationSequence(RottweilerUseTrickedAnimation);
			return false;
		}
		else if (ToiletPaper.InventoryItems == null || ToiletPaper.InventoryItems.Length == 0)
		{
			pawn.AnimController.PlayAnimationSequence(RottweilerNoPaperAnimation);
			return false;
		}
		else
		{
			pawn.AnimController.PlayAnimationSequence(RottweilerUseAnimation);
			return true;
		}
	}
}
