/*
 * Plays the gramophone record sound in step with the Rottweiler taking the gramophone, and keeps
 * both sound sources at the level's audio volume. Each TakeInventory animation played while the
 * Rottweiler's current action targets the gramophone advances a counter that starts at -1. The
 * second take activates the scratch or the normal sound object, depending on whether the
 * gramophone is tricked. The third take deactivates both and restarts the cycle.
 */
using UnityEngine;

public class Level114Behavior : ActorBehavior {

	string CurrentAnim;
	
	public Item Gramaphone;
	public GameObject GramaphoneNormalSound;
	public GameObject GramaphoneScratchSound;
	bool GramaphoneNormalAux = false;
	bool GramaphoneScratchAux = false;
	AudioSource GramaphoneNormalSoundAS;
	AudioSource GramaphoneScratchSoundAS;
	private const float GRAMAPHONE_VOLUME = 1.0f;
	
	
	/// <summary>
	/// Starts at -1, so the first take only raises it to 0 and starts nothing.
	/// </summary>
	int count = -1;
				
	void Start () 
	{
		if(GramaphoneNormalSound != null)
		{
			GramaphoneNormalSoundAS = GramaphoneNormalSound.GetComponent<AudioSource>();
			if(GramaphoneNormalSoundAS != null)
			{
				GramaphoneNormalSoundAS.volume = GetGramaphoneVolume();
			}
		}
		
		if(GramaphoneScratchSound != null)
		{
			GramaphoneScratchSoundAS = GramaphoneScratchSound.GetComponent<AudioSource>();
			if(GramaphoneScratchSoundAS != null)
			{
				GramaphoneScratchSoundAS.volume = GetGramaphoneVolume();
			}
		}	
	}
	
	void Update()
	{
		// The volume is refreshed every frame only when both sources were found in Start, so a
		// change to the level's audio setting applies while a sound plays.
		if(GramaphoneNormalSoundAS != null && GramaphoneScratchSoundAS != null)
		{
			GramaphoneNormalSoundAS.volume = GetGramaphoneVolume();
			GramaphoneScratchSoundAS.volume = GetGramaphoneVolume();
		}
	}
	
	float GetGramaphoneVolume() 
	{
		// Zero when audio is disabled; otherwise, for example, 1.0 * 0.6 gives 0.6.
		return GRAMAPHONE_VOLUME * Level.AudioLevel * (Level.AudioEnabled ? 1 : 0);
	}

	
	
	internal override void PlayAnimation(string currentAnimation)
	{
		base.PlayAnimation(currentAnimation);
		
		CurrentAnim = currentAnimation;
		
		if(GameInfo.Instance.Rottweiler.ActionManager.CurrentAction != null && GameInfo.Instance.Rottweiler.ActionManager.CurrentAction.Item != null && GameInfo.Instance.Rottweiler.ActionManager.CurrentAction.Item == Gramaphone && currentAnimation == AnimationState.TakeInventory.ToString())
		{
			count++;
		
			// Second take: start the record, scratched if the gramophone was tricked. Third take:
			// stop the sound and reset the cycle to -1.
			if(count == 1)
			{
				GramaphoneNormalAux = true;
				if(Gramaphone.Tricked)
				{
					GramaphoneScratchSound.gameObject.SetActive(true);
				}
				else
				{
					GramaphoneNormalSound.gameObject.SetActive(true);
				}
			}
			else if(count == 2)
			{
				count = -1;
				GramaphoneNormalAux = false;
				GramaphoneNormalSound.gameObject.SetActive(false);
				if(GramaphoneScratchSound != null)
				{
					GramaphoneScratchSound.gameObject.SetActive(false);
				}
			}
		}
	}
	
	internal override void OnAdvanceFrame(int frameIndex)
	{
		base.OnAdvanceFrame(frameIndex);
	}
	
	internal override void OnAnimationSequenceEnded()
	{
		base.OnAnimationSequenceEnded();
	}
}
