/*
 * Counts routine actions on the launch pad in cycles of three. If the pad was tricked at any start
 * within a cycle, the third start clears its trick and marks it unused.
 */
using UnityEngine;


public class Level206RoutineBehavior : RoutineBehavior
{	
	public Item Fifi;
	public Item LaunchPad;
	
	private bool Aux = false;
	private int LaunchCount = 0;

	public override void OnStartRoutineAction(RoutineAction startedAction)
	{	
		if (startedAction != null && startedAction.Item == LaunchPad)
		{
			LaunchCount++;
		}
		
		if (startedAction != null && startedAction.Item == LaunchPad && LaunchPad.Tricked == true)
		{
			Aux = true;
			
		}
		
		if (startedAction != null && Aux == true && startedAction.Item == LaunchPad && LaunchCount == 3)
		{
			
			Aux = false;
			LaunchCount = 0;
			LaunchPad.GotTricked = false;
			LaunchPad.SetUnUsed();
		}
		
		if (LaunchCount == 3)
		{
			LaunchCount = 0;
		}
	}
}
