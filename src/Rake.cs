/*
 * Plays the base animation only if doubly tricked; otherwise stops the Rottweiler's current
 * action.
 */
using UnityEngine;

public class Rake : TrickItem
{
	protected override bool PlayAnimation(Pawn pawn)
	{
		if(Tricked && CompoundTricked)
		{
			return base.PlayAnimation(pawn);
		}
		else
		{
			GameInfo.Instance.Rottweiler.ActionManager.StopCurrentAction(true);
			return true;
		}
	}
}
