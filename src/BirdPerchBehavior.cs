/*
 * Keeps a perch animation running for TimeToStopAnimation seconds after StartAnimation plays, then
 * tells Olga's animation controller to ignore its infinite loop once.
 */
using UnityEngine;

public class BirdPerchBehavior : ActorBehavior
{
	public AnimationState StartAnimation;
	
	public Olga Olga;
	
	public float TimeToStopAnimation = 3.0f;
	/// <summary>
	/// -1 marks that no timing is in progress; Update ignores values not above 0.
	/// </summary>
	private float StartTime = -1;

	// Use this for initialization
	void Start()
	{
		// Update stays off until PlayAnimation sees StartAnimation and enables it.
		enabled = false;
	}
	
	internal override void PlayAnimation(string currentAnimation)
	{
		base.PlayAnimation(currentAnimation);
		
		if(currentAnimation == StartAnimation.ToString())
		{
			enabled = true;
			StartTime = Time.time;
		}
	}
	
	// Update is called once per frame
	void Update()
	{
		if(StartTime > 0)
		{
			if(Time.time - StartTime >= TimeToStopAnimation)
			{
				enabled = false;
				StartTime = -1;
				
				Olga.AnimController.SetIgnoreInfiniteLoopOnce();
			}
		}
	}
}
