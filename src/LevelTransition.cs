/*
 * Runs the short stop in the transition scene. When that scene loads, a timer of LoadTimer seconds
 * starts. When the timer runs out, the target that LevelLoader stored in NextLevelName is passed
 * back to LoadLevel, which loads it directly because the call comes from the transition scene.
 * Meanwhile OnGUI draws a loading screen whose bar is fixed at 80 percent.
 */
using UnityEngine;

public class LevelTransition : MonoBehaviour {
	public float LoadTimer = 0.1f;
	public string TransitionLevelName;
	public Texture LoadingTexture;
	public Rect LoadingRect;

	public Texture ProgressBarEmpty;
	public Texture ProgressBarFull;
	public Rect ProgressRect;

	public Rect DataRect;
	public string DataString;
	public GUIStyle DataStyle;

	float TransitionTimer;

	/// <summary>
	/// Static so that it survives the scene change; LevelLoader.LoadLevel sets it before the
	/// transition scene loads.
	/// </summary>
	internal static string NextLevelName;

	private float FontSize = 16f;
	private float DefaultHeight = 768.0f;
	private float DefaultWidth = 1024.0f;
	private float CalculatedtHeight;
	private float CalculatedtWidth;

	void Awake()
	{
	}

	void Start()
	{
		DataStyle.fontSize = (int) CalculateFontSize(0) + 3;
		Helpers.AdjustRectangle(ref LoadingRect);
		Helpers.AdjustRectangle(ref ProgressRect);
		Helpers.AdjustRectangle(ref DataRect);
		DataString = LocalizationManager.GetString(DataString);
	}

	public float CalculateFontSize(int adjust){
		CalculatedtWidth  = Screen.width/DefaultWidth;
		CalculatedtHeight = Screen.height/DefaultHeight;
		FontSize  = (CalculatedtWidth + CalculatedtHeight) * 10.0f;
		return FontSize - adjust;
	}

	void OnLevelWasLoaded(int level)
	{
		if (Application.loadedLevelName == TransitionLevelName)
		{
			// A LoadTimer of zero or less never starts the countdown, because Update counts down
			// only while the timer is above zero.
			TransitionTimer = LoadTimer;
		}
	}

	void Update()
	{
		if (TransitionTimer > 0.0f)
		{
			TransitionTimer -= Time.deltaTime;
			if (TransitionTimer <= 0.0f)
			{
				LoadNextLevel();
			}
		}
	}

	void OnGUI()
	{
		Helpers.SetGUIDepth(GUIDepth.BackHUD);

		if (Event.current.type != EventType.Repaint)
		{
			return;
		}

		GUI.DrawTexture(LoadingRect, LoadingTexture);
		GUI.DrawTexture(new Rect(ProgressRect.x, ProgressRect.y, ProgressRect.width, ProgressRect.height), ProgressBarEmpty);
		GUI.BeginGroup(new Rect(ProgressRect.x, ProgressRect.y, ProgressRect.width * 0.8f, ProgressRect.height));
		GUI.DrawTexture(new Rect(0, 0, ProgressRect.width, ProgressRect.height), ProgressBarFull);
		GUI.EndGroup();

		Helpers.DrawLabel(DataRect, DataString, DataStyle);
	}

	void LoadNextLevel()
	{
		Level.CurrentLevel.LevelLoader.LoadLevel(NextLevelName);
	}
}
