/*
 * Shows a timed percentage bar over an item while its current animation sequence is inside a
 * configured index window. During that window the chosen pawn is marked sleeping, and for the
 * Mother or the Rottweiler the HUD face plays sleep or blind. Update looks the sequence up in
 * AnimationSequences, accumulates seconds into Progress and wakes the pawn when the index leaves
 * the window. It also wakes the pawn when a Mother or Rottweiler can see Woody, or an urgent
 * Mother action stops the bar. Pending flags make each sleep or wake happen once. RestoreVariables
 * resets them on enable and after an urgency.
 */
using UnityEngine;
using System;

/// <summary>
/// One bar setting: a sequence state, the index range from AnimationStartIndex up to but not
/// including AnimationEndIndex, and the seconds the bar takes to fill.
/// </summary>
[System.Serializable]
public class AnimationSequenceProperties{
	[SerializeField]
	AnimationSequenceState AnimationSequence;
	[SerializeField]
	int AnimationStartIndex;
	[SerializeField]
	int AnimationEndIndex;
	[SerializeField]
	float Duration;
	
	public AnimationSequenceProperties(AnimationSequenceState state, int startIndex, int endIndex, float duration){
		AnimationSequence = state;
		AnimationStartIndex = startIndex;
		AnimationEndIndex = endIndex;
		Duration = duration;
	}
	
	public AnimationSequenceState GetAnimationSequence(){
		return AnimationSequence;
	}
	
	public int GetAnimationStartIndex(){
		return AnimationStartIndex;
	}
	
	public int GetAnimationEndIndex(){
		return AnimationEndIndex;
	}
	
	public float GetDuration(){
		return Duration;
	}
}

/// <summary>
/// Actor decides which pawn is put to sleep; CorrespondingItem supplies the sequence and index that
/// drive the timer.
/// </summary>
public class ProgressBar : MonoBehaviour {
	public HUDProgressBar HUDProgress;
	public Item CorrespondingItem;
	public Texture ProgressBarEmpty;
	public Texture ProgressBarFull;
	public Rect ProgressRect;
	public Rect DeltaProgressRect;
	public Texture RottweilerHUDProgressFull;
	public Texture MotherHUDProgressFull;
	internal Texture SelectedHUDTexture;
	internal Rect PawnHUDRect;
	internal bool IsPawnHUDAnimation = false;
	
	public bool PlayPawnBlindAnimation = false;
	
	public Pawns Actor;
	public AnimationSequenceProperties[ ] AnimationSequences;
	internal int IndexOfSequenceAnimation;
	
	internal Pawn SelectedPawn;
	private float Progress;
	public GUIStyle DataStyle;
	private float FontSize = 16f;
	private float DefaultHeight = 768;
	private float DefaultWidth = 1024;
	
	public GUIDepth TexturesGUIDepth;
	public GUIDepth HUDGUIDepth;
	
	private float CalculatedtHeight;
	private float CalculatedtWidth;
    internal bool SleepPending = true;
	private bool WakeAfterSequencePending = true;
	private bool MotherWakePending = true;
	private bool RottweilerWakePending = true;
	internal bool Visible;
	internal float SecondsCount;
	internal bool StopProgressBar;
	
	public bool Mother210;

	// Use this for initialization
	void Start () {
		Visible = false;
		Progress = 0;
		// Base font size from CalculateFontSize, plus 3; for example, at 1024x768 this is 20 + 3 =
		// 23.
		DataStyle.fontSize = (int)CalculateFontSize(0) + 3;
		
		Helpers.AdjustRectangle(ref ProgressRect);
		Helpers.AdjustRectangle(ref DeltaProgressRect);
		
		// Woody and Olga get no HUD face; Rottweiler and Mother take their face rect and fill
		// texture from Woody's HUD.
		if (Actor == Pawns.Woody){
			SelectedPawn = GameInfo.Instance.Woody;
			IsPawnHUDAnimation = false;
		}
		if (Actor == Pawns.Rottweiler){
			SelectedPawn = GameInfo.Instance.Rottweiler;
			PawnHUDRect = GameInfo.Instance.Woody.HUD.RottweilerFaceRect;
			IsPawnHUDAnimation = true;
			SelectedHUDTexture = RottweilerHUDProgressFull;
		}
			
		if (Actor == Pawns.Mother){
			SelectedPawn = GameInfo.Instance.Mother;
			PawnHUDRect = GameInfo.Instance.Woody.HUD.MotherFaceRect;
			SelectedHUDTexture = MotherHUDProgressFull;
			IsPawnHUDAnimation = true;
		}
		if (Actor == Pawns.Olga){
			SelectedPawn = GameInfo.Instance.Olga;
			IsPawnHUDAnimation = false;
		}
	}
	
	/// <summary>
	/// Subscribing on enable and unsubscribing in OnDisable keeps these static events from calling
	/// a disabled bar.
	/// </summary>
	void OnEnable(){
		RestoreVariables();
		
		ActionManager.IsMotherUrgentAction += StopForUrgency;
		ActionManager.StopMotherUrgentAction += ResumeAfterUrgency;
		
		GameInfo.DisableProgressBar += DisableProgressBar;
	}
	
	void OnDisable(){
		ActionManager.IsMotherUrgentAction -= StopForUrgency;
		ActionManager.StopMotherUrgentAction -= ResumeAfterUrgency;
		
		GameInfo.DisableProgressBar -= DisableProgressBar;
	}
	
	// Update is called once per frame
	void Update() {	
		// Waking on sight or on StopProgressBar happens once. Unless Mother210 is set, the bar
		// object is then deactivated, and OnEnable will reset it when it returns.
		if(MotherWakePending && SelectedPawn is Mother){
			if(GameInfo.Instance.CanMotherSeeWoody() || StopProgressBar){
				MotherWakePending = false;
				SetSleeping(false);
				if(!Mother210)
					gameObject.SetActive(false);
			}
		}
		if(RottweilerWakePending && SelectedPawn is Rottweiler){
			if(GameInfo.Instance.CanRottweilerSeeWoody() || StopProgressBar){
				RottweilerWakePending = false;
				SetSleeping(false);
				if(!Mother210)
					gameObject.SetActive(false);
			}
		}
		
		// -1 means the item's current sequence has no entry, and nothing below runs.
		IndexOfSequenceAnimation = CheckAnimationSequenceState(CorrespondingItem.CurrentAnimationSequence);
		if(IndexOfSequenceAnimation != -1)
			if (CorrespondingItem.CurrentSequenceIndex >= AnimationSequences[IndexOfSequenceAnimation].GetAnimationStartIndex() 
				&& CorrespondingItem.CurrentSequenceIndex < AnimationSequences[IndexOfSequenceAnimation].GetAnimationEndIndex()){
				// Time accumulates only while the index is in the window.
				SecondsCount +=Time.deltaTime;
				
				// SleepPending is cleared inside SetSleeping, so sleep is applied only on the
				// first frame inside the window.
				if(SleepPending)
					SetSleeping(true);
				// Example: Duration 4 and 1 second counted gives Progress 0.25; past 4 seconds it
				// stays at 1.
				if(SecondsCount <= AnimationSequences[IndexOfSequenceAnimation].GetDuration()){
					Progress = SecondsCount / AnimationSequences[IndexOfSequenceAnimation].GetDuration();
				} else {
					Progress = 1;
				}
			} else if(WakeAfterSequencePending){
				if(Visible){
					WakeAfterSequencePending = false;
					SetSleeping(false);
					if(!Mother210)
						gameObject.SetActive(false);
				}
		}
	}
	
	/// <summary>
	/// Clears SleepPending even when waking, so once a bar has woken it does not sleep again until
	/// RestoreVariables.
	/// </summary>
	private void SetSleeping(bool value){		
		SleepPending = false;
		
		// The HUD component, the on-screen bar and the pawn's sleeping flag all follow the same
		// value.
		HUDProgress.enabled = value;
		
		Visible = value;
		
		SelectedPawn.IsSleeping = value;
		if (SelectedPawn is Rottweiler){
			if(value){
				if(PlayPawnBlindAnimation)
					GameInfo.Instance.Woody.HUD.PlayRottweilerBlind();
				else
					GameInfo.Instance.Woody.HUD.PlayRottweilerSleep();
				GameInfo.Instance.Woody.HUD.DisableRottweilerThinkBubble = true;
			} else {
				GameInfo.Instance.Woody.HUD.PlayRottweilerIdle();
				GameInfo.Instance.Woody.HUD.DisableRottweilerThinkBubble = false;
			}
		} else if(SelectedPawn is Mother){
			if(value){
				if(PlayPawnBlindAnimation)
					GameInfo.Instance.Woody.HUD.PlayMotherBlind();
				else
					GameInfo.Instance.Woody.HUD.PlayMotherSleep();
				GameInfo.Instance.Woody.HUD.DisableMotherThinkBubble = true;
			} else{
				GameInfo.Instance.Woody.HUD.PlayMotherIdle();
				GameInfo.Instance.Woody.HUD.DisableMotherThinkBubble = false;
			}
		}
	}
	
	private void ResumeAfterUrgency(){
		// -1 lies below any non-negative start index, so the window test fails until the item
		// advances its sequence again.
		CorrespondingItem.CurrentSequenceIndex = -1;
		
		RestoreVariables();
	}
	
	private void StopForUrgency(){
		// StopProgressBar makes Update's Mother or Rottweiler branch run its wake and deactivation
		// on the next frame.
		StopProgressBar = true;
		SetSleeping(false);
	}
	
	/// <summary>
	/// Scales against a 1024x768 base: (Screen.width/1024 + Screen.height/768) * 10, so 2048x1536
	/// gives 40 before adjust is subtracted.
	/// </summary>
	float CalculateFontSize(int adjust){
		CalculatedtWidth = Screen.width/ DefaultWidth;
		CalculatedtHeight = Screen.height/DefaultHeight;
		FontSize = (CalculatedtWidth + CalculatedtHeight) * 10;
		return FontSize - adjust;
	}
	
	void OnGUI(){
		if(Visible){
			int prog = Mathf.RoundToInt(Progress * 100);
			string iProgressData = prog + "%";//Progress -> from 0 to 1
			
			Vector2 ProgressPosition;
			// WorldToScreenPoint counts y from the bottom while GUI counts from the top, hence
			// Screen.height - y below.
			ProgressPosition = Camera.main.WorldToScreenPoint(transform.position);
			
			GUI.depth = (int)TexturesGUIDepth;
			
			GUI.BeginGroup(new Rect(ProgressPosition.x + DeltaProgressRect.x, Screen.height - ProgressPosition.y + DeltaProgressRect.y,
			                        ProgressRect.width,
			                        ProgressRect.height));
			GUI.DrawTexture(new Rect(0,
			                         0,
			                         ProgressRect.width,
			                         ProgressRect.height),
			                ProgressBarEmpty);
			// The inner group clips the full texture to the filled share; width 200 with Progress
			// 0.25 shows 50 pixels.
			GUI.BeginGroup(new Rect(0,
			                        0,
			                        ProgressRect.width * Mathf.Clamp01(Progress),
			                        ProgressRect.height));
			GUI.DrawTexture(new Rect(0,
			                         0,
			                         ProgressRect.width,
			                         ProgressRect.height),
			                ProgressBarFull);
			GUI.EndGroup();
			
			Helpers.DrawLabel(new Rect(0f, 0f, 
			                ProgressRect.width, 
			                ProgressRect.height),
			                prog + "%",
			                DataStyle);
			
			GUI.EndGroup();
		}
	}
	
	public Pawns GetActor(){
		return Actor;
	}
	
	/// <summary>
	/// Linear search returning the first entry whose state matches.
	/// </summary>
	private int CheckAnimationSequenceState(AnimationSequenceState CurrentState){
		for(int i = 0; i < AnimationSequences.Length; i++){
			if (AnimationSequences[i].GetAnimationSequence() == CurrentState){
				return i;
			}
		}
		return -1;
	}
	
	/// <summary>
	/// Returns the bar to hidden, empty and with every sleep and wake step pending.
	/// </summary>
	public void RestoreVariables(){
		Visible = false;
		Progress = 0;
		SleepPending = true;
		WakeAfterSequencePending = true;
		MotherWakePending = true;
		RottweilerWakePending = true;
		SecondsCount = 0;
		StopProgressBar = false;
	}
	
	/// <summary>
	/// Wakes the pawn and stops Update; OnGUI keeps running, but Visible is now false, so nothing
	/// is drawn.
	/// </summary>
	private void DisableProgressBar(){
		SetSleeping(false);
		enabled = false;
	}
	
	private void DrawProgressHUD(float progress){
		GUI.depth = (int)HUDGUIDepth;
		
		// Group height shrinks as Progress grows; at 0.25 on a 100 pixel face only the top 75
		// pixels of the texture show.
		GUI.BeginGroup(new Rect(PawnHUDRect.x,
		                        PawnHUDRect.y,
		                        PawnHUDRect.width,
		                        (1-Mathf.Clamp01(Progress)) * PawnHUDRect.height));
		GUI.DrawTexture(new Rect(0,
		                         0,
		                         PawnHUDRect.width,
		                         PawnHUDRect.height),
		                SelectedHUDTexture);
		GUI.EndGroup();
	}
	
	public float GetProgress(){
		return Progress;
	}
}
