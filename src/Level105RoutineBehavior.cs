/*
 * While the Rottweiler routine runs, starting the piano action turns off AlarmNextAction and
 * heading to the stink plant turns it on.
 */
using UnityEngine;

public class Level105RoutineBehavior : RoutineBehavior
{
	public Item Piano;
	public Item PlantStink;
	
	public override void OnStartRoutineAction (RoutineAction startedAction)
	{
		base.OnStartRoutineAction (startedAction);
	// Each base call runs before the flag is changed; only the single following statement is
	// conditional.
	if(startedAction.Item == Piano)
		
			GameInfo.Instance.Rottweiler.ActionManager.AlarmNextAction = false;
	}
	
	
	public override void OnMoveToRoutineAction (RoutineAction targetAction)
	{
		base.OnMoveToRoutineAction (targetAction);
	if(targetAction.Item == PlantStink)
		
			GameInfo.Instance.Rottweiler.ActionManager.AlarmNextAction = true;
	}
}
