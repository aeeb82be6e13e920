	/*
	 * A routine step that holds the owner in place, pauses its movement and alarm, and loops a
	 * fear animation until the step stops and everything resumes.
	 */
	using System;

	[Serializable]
	public class RoutineActionWaitInFear : RoutineAction
	{
		public AnimationState FearAnimation;

		/// <summary>
		/// Always true, so the step starts wherever the pawn currently is.
		/// </summary>
		internal override bool IsAtActionLocation (Pawn pawn)
		{
			return true;
		}

		protected override void OnActionStarted (RoutineAction PrevAction)
		{
			base.OnActionStarted (PrevAction);
            ActionManager.Owner.PauseMovement();
            ActionManager.Owner.PostponeAlarm();
			ActionManager.Owner.AnimController.PlayLoopingAnimation (FearAnimation);
		}

		protected override void OnActionStopped( RoutineAction NextAction )
		{
			base.OnActionStopped (NextAction);
            ActionManager.Owner.ContinueMovement();
            ActionManager.Owner.ContinueAlarm();
			ActionManager.Owner.AnimController.SwitchToStandAnimation ();
		}
	}
