/*
 * Flies a bird item away whenever Woody or the Rottweiler is in its zone and back once they leave.
 * When the glass is tricked, the bird instead stops short and is swapped for a dead bird. Update
 * only sets state flags and schedules work with Invoke after DelayTimeToMove. StartMovement,
 * GetBackMovement and StartMovementTricked each take one MoveTowards step of Speed * deltaTime. On
 * arrival, CanLeave and CanGoBack are flipped so only the opposite trip can start next. StopNow is
 * set when the bird gets home while the glass is tricked, and it moves Update into the tricked
 * branch.
 */
using UnityEngine;

public class BirdMovementBehavior : ActorBehavior {
	
	public float Speed = 1.8f;
	
	public ItemAnimationState FlyAnimation;
	public ItemAnimationState ReturnAnimation;
	
	public TrickItem Bird;
	public TrickItem Glass;
	public Item BirdDead;
	
	public float DelayTimeToMove;
	
	/// <summary>
	/// Fixed world targets. Arrival is tested with Vector3 equality, which MoveTowards does reach
	/// because it lands exactly on the target once the remaining distance is within one step.
	/// </summary>
	private Vector3 StartPosition = new Vector3(-2.318666f, 1.763572f, -0.04999953f);
	private Vector3 EndPosition = new Vector3(-7.8f, 2.5f, -0.04999953f);
	private Vector3 EndPositionTricked = new Vector3(-5.5f, 1.763572f, -0.04999953f);
	
	internal bool CanLeave = true;
	
	internal bool OneTimeLeaveAux;
	internal bool OneTimeLeaveTrickedAux;
	internal bool OneTimeComeBackAux;
	internal bool CanGoBack;
	internal bool IsLeaving;
	internal bool IsReturning;
	internal bool StopMovementTricked;
	internal bool OnlyOnceTricked;
	internal bool StopNow;
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
		
		if(!StopNow){
			if(GameInfo.Instance.Woody.Zone == Bird.Zone || GameInfo.Instance.Rottweiler.Zone == Bird.Zone){
				// OneTimeLeaveAux starts the leave animation only once per visit; CanGoBack being
				// false means the bird is still at its start point.
				if(!OneTimeLeaveAux && !CanGoBack){
				
					IsLeaving = true;
					OneTimeComeBackAux = false;
					OneTimeLeaveAux = true;
					
					Bird.PlayItemAnimation(ItemAnimationState.N2TrickItemUseNormal);
				}
			} else if (GameInfo.Instance.Woody.Zone != Bird.Zone || GameInfo.Instance.Rottweiler.Zone != Bird.Zone){
				// Reached when neither Woody nor the Rottweiler shares the bird's zone; only a
				// bird that has finished leaving (CanGoBack) starts back.
				if(!OneTimeComeBackAux && CanGoBack){
					Bird.enabled = true;
					
					IsReturning = true;
					OneTimeLeaveAux = false;
					OneTimeComeBackAux = true;
					
					Bird.PlayItemAnimation(ItemAnimationState.N2TrickItemUseTricked);
				}
			}
			
			// Invoke is issued on every frame these flags hold, so one movement step runs, after
			// the delay, for each such frame.
			if(CanLeave && IsLeaving && !CanGoBack){
				Invoke("StartMovement", DelayTimeToMove);
			} else if (CanGoBack && IsReturning && !CanLeave){
				Invoke("GetBackMovement", DelayTimeToMove);
			}
		} else if (Glass.Tricked && CanLeave && !IsLeaving){
			if(GameInfo.Instance.Woody.Zone == Bird.Zone || GameInfo.Instance.Rottweiler.Zone == Bird.Zone){
				if(!OneTimeLeaveTrickedAux){
					OneTimeLeaveTrickedAux = true;
					Bird.PlayItemAnimation(ItemAnimationState.N2TrickItemIdleTricked);
				}
				if(!StopMovementTricked){
					Invoke("StartMovementTricked", DelayTimeToMove);
				}
			}
		}	
	}
	
	void StartMovement(){
		if(Bird.transform.position == EndPosition){
			
			IsLeaving = false;
			CanGoBack = true;
			CanLeave = false;
			// Disabling the Bird item component while it is away; the return branch in Update
			// enables it again.
			Bird.enabled = false;
		} else if (Bird.transform.position != EndPosition){
			float stepSpeed = Speed * Time.deltaTime;
			
			Bird.transform.position = Vector3.MoveTowards(Bird.transform.position, EndPosition, stepSpeed);
		}
	}
	
	void StartMovementTricked(){
		if(Bird.transform.position != EndPositionTricked && !StopMovementTricked){
			float stepSpeed = Speed * Time.deltaTime;
			
			Bird.transform.position = Vector3.MoveTowards(Bird.transform.position, EndPositionTricked, stepSpeed);
		} else if (!OnlyOnceTricked){
			OnlyOnceTricked = true;
			StopMovementTricked = true;
			
			Invoke("ActivateDeadBird", 2);
		}
	}
	
	void ActivateDeadBird(){
		Bird.gameObject.SetActive(false);
		BirdDead.gameObject.SetActive(true);
	}
	
	void GetBackMovement(){
		if(Bird.transform.position == StartPosition){
			
			if(Glass.Tricked)
				StopNow = true;
			
			IsReturning = false;
			CanLeave = true;
			CanGoBack = false;
			Bird.ReturnToIdleAnimation();
			// Clears the steps that Update queued while returning, so none run after arrival.
			CancelInvoke();
		} else if (Bird.transform.position != StartPosition){
			float stepSpeed = Speed * Time.deltaTime;
			
			Bird.transform.position = Vector3.MoveTowards(Bird.transform.position, StartPosition, stepSpeed);
		}
	}
}
