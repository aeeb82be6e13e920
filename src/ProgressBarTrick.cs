/*
 * Draws a standalone percentage bar over this object that fills from 0 to 100% over Duration
 * seconds each time it is enabled. Update advances the timer and turns the label black near the
 * middle of the fill. OnGUI draws an empty texture and then the full texture clipped to the
 * current fraction, with the percent label on top.
 */
using UnityEngine;
using System;

public class ProgressBarTrick : MonoBehaviour {
	public Texture ProgressBarEmpty;
	public Texture ProgressBarFull;
	public Rect DeltaProgressRect;
	
	public float Duration;
	
	private float Progress;
	public GUIStyle DataStyle;
	
	public GUIDepth TexturesGUIDepth;
	public GUIDepth HUDGUIDepth;

	private float SecondsCount;
	
	private float CalculatedtHeight;
	private float CalculatedtWidth;
	private float FontSize = 16f;
	private float DefaultHeight = 768;
	private float DefaultWidth = 1024;
	private Color TextColor;
	
	// Use this for initialization
	void Awake() {
		//Adjust screen resolution
		Helpers.AdjustRectangle(ref DeltaProgressRect);
		// Caches the style's starting text colour so OnEnable can undo the change Update makes.
		TextColor = DataStyle.normal.textColor;
	}
	
	/// <summary>
	/// Font, text colour and timer are reset on each enable so the bar restarts at 0% every time it is shown.
	/// </summary>
	void OnEnable(){
		DataStyle.fontSize = (int)CalculateFontSize(0) + 3;
		DataStyle.normal.textColor = TextColor;
		
		Progress = 0;//Current progress
		SecondsCount = 0;
	}
	// Update is called once per frame
	void Update () {
		// Example: Duration 2 and 0.5 seconds counted gives Progress 0.25; once past Duration it
		// stays at 1.
		SecondsCount +=Time.deltaTime;
		
		if(SecondsCount <= Duration){
			Progress = SecondsCount / Duration;
		} else {
			Progress = 1;
		}
		
		//Change text style
		if(Progress > 0.49f && Progress < 0.58f)
			DataStyle.normal.textColor = Color.Lerp(Color.white, Color.black, 1);
	}
	
	void OnGUI(){
		int prog = Mathf.RoundToInt(Progress * 100);
		string iProgressData = prog + "%";//Progress -> from 0 to 1
		
		Vector2 ProgressPosition;
		ProgressPosition = Camera.main.WorldToScreenPoint(transform.position);
		
		GUI.depth = (int)TexturesGUIDepth;
		
		// Unlike ProgressBar, the position offset and the bar size both come from
		// DeltaProgressRect.
		GUI.BeginGroup(new Rect(ProgressPosition.x + DeltaProgressRect.x, Screen.height - ProgressPosition.y + DeltaProgressRect.y,
		                        DeltaProgressRect.width,
		                        DeltaProgressRect.height));
		GUI.DrawTexture(new Rect(0,
		                         0,
		                         DeltaProgressRect.width,
		                         DeltaProgressRect.height),
		                ProgressBarEmpty);
		GUI.BeginGroup(new Rect(0,
		                        0,
		                        DeltaProgressRect.width * Mathf.Clamp01(Progress),
		                        DeltaProgressRect.height));
		GUI.DrawTexture(new Rect(0,
		                         0,
		                         DeltaProgressRect.width,
		                         DeltaProgressRect.height),
		                ProgressBarFull);
		GUI.EndGroup();
		
		Helpers.DrawLabel(new Rect(0f, 0f, 
		                           DeltaProgressRect.width, 
		                           DeltaProgressRect.height),
		                prog + "%",
		                DataStyle);
		
		GUI.EndGroup();
	}
	
	/// <summary>
	/// Scales by screen width only: 1024 pixels gives 10, so OnEnable sets 13; 2048 gives 20 + 3 =
	/// 23.
	/// </summary>
	float CalculateFontSize(int adjust){
		CalculatedtWidth = Screen.width/ DefaultWidth;
		FontSize = (CalculatedtWidth) * 10;
		return FontSize - adjust;
	}
}
