/*
 * When Woody is caught while the Rottweiler's current action targets the life boat, puts the boat
 * in its normal idle and sets CaughtWoody, after which Update shows the boat every frame.
 */
using UnityEngine;

public class Level211LifeBoatBehavior : ActorBehavior {
	
	public TrickItem LifeBoat;
	
	public bool CaughtWoody ;
	
	void Start()
	{
		CaughtWoody = false;
	}
	
	internal override void OnCaughtWoody()
	{
		base.OnCaughtWoody();
		
		if(GameInfo.Instance.Rottweiler.ActionManager != null)
		{
			
			if(GameInfo.Instance.Rottweiler.ActionManager.CurrentAction != null && GameInfo.Instance.Rottweiler.ActionManager.CurrentAction.Item == LifeBoat)
			{	
				LifeBoat.PlayItemAnimation (ItemAnimationState.N2TrickItemIdleNormal);
				LifeBoat.SetObjectHidden(false);
				CaughtWoody = true;
			}
		}
		
	}
	
	void Update()
	{
		if(CaughtWoody)
		{
			LifeBoat.SetObjectHidden(false);
		}
		
	}
}
