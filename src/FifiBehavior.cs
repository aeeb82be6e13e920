/*
 * Walks the TakeFifi sprite from StartPosition to EndPosition while Fifi is tricked, then switches
 * it to a second looping animation. Untricking resets the walk. PlayAnimation hides or shows
 * TakeFifi around the FifiTakeLeft and FixLow animations.
 */
using UnityEngine;


public class FifiBehavior : ActorBehavior{
	
	public TrickItem Fifi;
	public TrickItem TakeFifi;
	public float FifiSpeed = 1.0f;
	
	private bool TakeFifiArrived;
	
	private float stepSpeed;
	
	private Vector3 StartPosition = new Vector3(5.09f, -3.049f, -0.04999987f);
	private Vector3 EndPosition = new Vector3(-1.0f, -3.049f, -0.04999987f);
	private bool PlayAnimationAux;
	
	private bool AfterFix;
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
		// TakeFifiArrived latches once the walk reaches EndPosition, so the movement branch stops
		// while Fifi stays tricked.
		if(Fifi.Tricked && !TakeFifiArrived){
			// PlayAnimationAux makes the reveal, the UseOnce flag and the first loop start once
			// per tricked period.
			if(!PlayAnimationAux){
				TakeFifi.SetObjectHidden(false);
				Fifi.UseOnce = true;
				TakeFifi.AnimController.PlayLoopingAnimation(ItemAnimationState.N2TrickItemExtra1);
				PlayAnimationAux = true;
			}
			StartMovement();
		} else if (!Fifi.Tricked){
			Fifi.UseOnce = false;
			PlayAnimationAux = false;
			TakeFifiArrived = false;
			TakeFifi.transform.position = StartPosition;
		}
	}
	
	/// <summary>
	/// AfterFix defers the restore by one call: the animation after FixLow sets Fifi back to idle
	/// and hides TakeFifi again.
	/// </summary>
	internal override void PlayAnimation(string currentAnimation)
	{
		if(AfterFix){
			AfterFix = false;
			Fifi.AnimController.PlayLoopingAnimation(Fifi.IdleNormal);
			TakeFifi.SetObjectHidden(true);
		}
		
		if(currentAnimation == AnimationState.FifiTakeLeft.ToString() && Fifi.Tricked){
			TakeFifi.SetObjectHidden(true);
		}
		else if(currentAnimation == AnimationState.FixLow.ToString()){
			AfterFix = true;
			TakeFifi.SetObjectHidden(false);
		}
	}
	
	internal override void OnAdvanceFrame(int frameIndex)
	{
		base.OnAdvanceFrame(frameIndex);
	}
	
	void StartMovement(){
		if(TakeFifi.transform.position == EndPosition){
			TakeFifiArrived = true;
			TakeFifi.AnimController.PlayLoopingAnimation(ItemAnimationState.N2TrickItemExtra2);
		} else if (TakeFifi.transform.position != EndPosition){
			// MoveTowards lands exactly on EndPosition when within one step, which lets the
			// equality test above succeed.
			stepSpeed = FifiSpeed * Time.deltaTime;
			
			TakeFifi.transform.position = Vector3.MoveTowards(TakeFifi.transform.position, EndPosition, stepSpeed);
		}
	}
}
