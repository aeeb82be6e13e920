/*
 * Starts a phone ring sound when Woody plays MobileCall and stops it when TalkPhone plays. It
 * keeps the ring volume in step with the level audio settings. Once the football has been tricked,
 * it replaces the Rottweiler's piano animation with PlayPianoLong.
 */
using UnityEngine;

public class Level105Behavior : ActorBehavior {

	public GameObject PhoneSound;
	public Item Phone;
	public Pawn Woody;
	
	public Item Piano;
	
	public Item Football;
	
	private string CurrentAnim;
	private bool PhoneAux;
	private bool oneTime;
	
	private AudioSource PhoneAudioSourceRef;
	
	
	internal AnimationState[] NewPianoAnimation = new AnimationState[1];
	
	private bool canPlayAudio = true;
	
	void Update(){
		// PhoneAux keeps the ring from restarting each frame; canPlayAudio stays false from
		// TalkPhone until any other animation plays.
		if(Woody.AnimController.CurrentAnimation.Name == AnimationState.MobileCall && !PhoneAux && canPlayAudio){
			PhoneAux = true;
			PhoneAudioSourceRef = PhoneSound.GetComponent<AudioSource>();
			PhoneSound.gameObject.SetActive(true);
		}
		
		//Change piano for Rottweiler only after football being kicked
		if(!oneTime){
			// oneTime makes the piano swap happen once; the array is assigned as the piano's whole
			// Rottweiler use list.
			if(Football.GotTricked){
				NewPianoAnimation[0] = AnimationState.PlayPianoLong;
				Piano.RottweilerUseAnimation = NewPianoAnimation;
				oneTime = true;
			}
		}
		
		// Volume follows Level.AudioLevel every frame while ringing, or is 0 when audio is off.
		if(PhoneAux && PhoneAudioSourceRef != null){
			if(Level.AudioEnabled)
					PhoneAudioSourceRef.volume = Level.AudioLevel;
				else
					PhoneAudioSourceRef.volume = 0f;
		}
		
	}
	
	internal override void PlayAnimation(string currentAnimation){
		base.PlayAnimation(currentAnimation);
		
		CurrentAnim = currentAnimation;
		
		if(currentAnimation == AnimationState.TalkPhone.ToString()){
			PhoneSound.gameObject.SetActive(false);
			PhoneAux = false;
			canPlayAudio = false;
		} else {
			canPlayAudio = true;
		}
	}
	
	internal override void OnAdvanceFrame(int frameIndex)
	{
		base.OnAdvanceFrame (frameIndex);
	}
}
