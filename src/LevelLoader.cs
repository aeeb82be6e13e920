/*
 * Loads scenes asynchronously and draws a loading screen with a progress bar while they load.
 * LoadLevel chooses the route. From the entry or transition scene it loads the target directly.
 * From any other scene it loads the transition scene and stores the target in
 * LevelTransition.NextLevelName, which LevelTransition later passes back to LoadLevel. When
 * activation was held back, OnGUI releases it once the load reaches 0.9 and the ad manager reports
 * completion.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class LevelLoader : MonoBehaviour
{
	public Texture LoadingTexture;

	public Rect LoadingRect;

	public Texture ProgressBarEmpty;

	public Texture ProgressBarFull;

	public Rect ProgressRect;

	public string EntryLevelName;

	public string TransitionLevelName;

	public Rect DataRect;

	public string DataString;

	public GUIStyle DataStyle;

	private AsyncOperation LoadingOperation;

	public bool IsLoadingLevel;

	internal bool IsTransitioning;

	private float FontSize = 16f;
	private float DefaultHeight = 768.0f;
	private float DefaultWidth = 1024.0f;
	private float CalculatedtHeight;
	private float CalculatedtWidth;

	private void Start()
	{
		// Example: at 1920x1080, CalculateFontSize(0) gives (1.875 + 1.40625) * 10 = 32.81, which
		// truncates to 32, and adding 3 gives 35.
		DataStyle.fontSize = (int) CalculateFontSize(0) + 3;
		Helpers.AdjustRectangle(ref LoadingRect);
		Helpers.AdjustRectangle(ref ProgressRect);
		Helpers.AdjustRectangle(ref DataRect);
		DataString = LocalizationManager.GetString(DataString);
		IsLoadingLevel = false;
	}

	/// <summary>
	/// Sums the width and height ratios to the 1024x768 reference and multiplies by ten, so the
	/// reference screen yields 20 before adjust is subtracted.
	/// </summary>
	public float CalculateFontSize(int adjust){
		CalculatedtWidth  = Screen.width/DefaultWidth;
		CalculatedtHeight = Screen.height/DefaultHeight;
		FontSize  = (CalculatedtWidth + CalculatedtHeight) * 10.0f;
		return FontSize - adjust;
	}

	private void Awake()
	{
		IsLoadingLevel = false;
	}

	public void LoadLevel(string level, bool showAdd = false)
	{
		if (string.IsNullOrEmpty(level))
		{
			print("can't load null level");
			return;
		}

		//disable menu to prevent multiple open and close
		if (GameInfo.Instance != null && GameInfo.Instance.Woody != null)
		{
			GameInfo.Instance.Woody.InGameMenu.Disable();
		}

		IsLoadingLevel = true;
		if (Application.loadedLevelName != EntryLevelName && Application.loadedLevelName != TransitionLevelName)
		{
			IsTransitioning = true;
			LoadingOperation = SceneManager.LoadSceneAsync(TransitionLevelName, LoadSceneMode.Single);
			// With activation held back, Unity stops the async load at 0.9 progress, and OnGUI
			// releases it once AdManager.Instance.AddCompleted is true.
			if (showAdd)
			{
				LoadingOperation.allowSceneActivation = false;
			}
			else
			{
				LoadingOperation.allowSceneActivation = true;
			}
			LevelTransition.NextLevelName = level;
		}
		else
		{
			IsTransitioning = false;
			LoadingOperation = SceneManager.LoadSceneAsync(level, LoadSceneMode.Single);
			if (showAdd)
			{
				LoadingOperation.allowSceneActivation = false;
			}
			else
			{
				LoadingOperation.allowSceneActivation = true;
			}
			// Cleared because the direct route needs no transition target.
			LevelTransition.NextLevelName = null;
		}
	}

	public void LoadLevelBlocking(string level)
	{
		if (LoadingTexture != null)
			Graphics.DrawTexture(LoadingRect, LoadingTexture);
		else
			Debug.LogWarning("Loading Texture is null!");
		IsLoadingLevel = true;
		SceneManager.LoadScene(level);
	}

	private void OnGUI()
	{
		Helpers.SetGUIDepth(GUIDepth.BackHUD);

		if (Event.current.type != EventType.Repaint)
		{
			return;
		}

		if (IsLoadingLevel)
		{
			// IsTransitioning stays true after the transition load finishes, so this branch keeps
			// drawing while there is an operation; after activation is released it is null.
			if (LoadingOperation != null && (IsTransitioning || !LoadingOperation.isDone))
			{
				GUI.DrawTexture(LoadingRect, LoadingTexture);
				GUI.DrawTexture(new Rect(ProgressRect.x, ProgressRect.y, ProgressRect.width, ProgressRect.height), ProgressBarEmpty);
				// The group clips the full bar to the loaded fraction, so progress 0.5 shows the
				// left half of ProgressBarFull.
				GUI.BeginGroup(new Rect(ProgressRect.x, ProgressRect.y, ProgressRect.width * Mathf.Clamp01(LoadingOperation.progress), ProgressRect.height));
				GUI.DrawTexture(new Rect(0, 0, ProgressRect.width, ProgressRect.height), ProgressBarFull);
				GUI.EndGroup();

				if (LoadingOperation.progress >= 0.9f && !LoadingOperation.allowSceneActivation && AdManager.Instance.AddCompleted)
				{
					LoadingOperation.allowSceneActivation = true;
					IsLoadingLevel = false;
					LoadingOperation = null;
				}

				Helpers.DrawLabel(DataRect, DataString, DataStyle);
			}
			else
			{
				// There is no operation, or a direct load has finished, so the loading screen
				// stops drawing.
				IsLoadingLevel = false;
				LoadingOperation = null;
			}
		}
	}
}
