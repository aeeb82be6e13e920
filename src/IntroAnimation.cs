/*
 * Plays the level intro as a timed sequence: DoIntroLogic steps State through the enum, and OnGUI
 * draws and moves the logos and texts for whichever state is current. Escape or a mouse release
 * skips straight to StartGame. StartGame releases the characters and then disables this component.
 * Finished is static, so other code can see whether the intro is over.
 */
using System.Collections;
using UnityEngine;

public class IntroAnimation : MonoBehaviour
{
	private enum IntroAnimationState
	{
		None = 0,
		Company = 1,
		CompanyOutGameIn = 2,
		Game = 3,
		GameEpisodeIn = 4,
		GameEpisode = 5,
		GameEpisodeOut = 6,
		GameOut = 7
	}

	public Texture Background;

	public Rect BackgroundRect;

	public Texture CompanyLogo;

	public Rect CompanyRect;

	public Texture GameLogo;

	public Rect GameRect;

	public Rect TitleRect;

	public GUIStyle TitleStyle;

	/// <summary>
	/// Holds a localization key until StartAnimation replaces it with the translated text.
	/// </summary>
	private string Title = "IN";

	private string Episode;

	public Rect EpisodeRect;

	public GUIStyle EpisodeStyle;

	public float CompanyStaticTime;

	public float CompanyOutGameInTime;

	public float GameTime;

	public float GameEpisodeInTime;

	public float GameEpisodeTime;

	public float GameEpisodeOutTime;

	public float GameOutTime;

	public float CompanyOutSpeed;

	public float GameInSpeed;

	public float TitleInSpeed;

	public float EpisodeInSpeed;

	public float TitleOutSpeed;

	public float EpisodeOutSpeed;

	public float GameOutSpeed;

	public float GameInMax;

	private int TitleSize;

	private int EpisodeSize;

	private IntroAnimationState State;

	private int TitleInMin;

	private int EpisodeInMax;

	internal static bool Finished;

	public LevelDataGUIRenderer AdjustTextSize;

	public void StartAnimation()
	{
		// Font sizes are set even when the method returns early below.
		TitleStyle.fontSize = (int)AdjustTextSize.CalculateFontSize(0) + 5;
		EpisodeStyle.fontSize = (int)AdjustTextSize.CalculateFontSize(0) + 6;
		// Nothing is started during a level transition or when there is no Woody, and State stays
		// None, so nothing is drawn.
		if (Level.CurrentLevel.LevelLoader.IsTransitioning || GameInfo.Instance.Woody == null)
		{
			return;
		}
		State = IntroAnimationState.None;
		Finished = false;
		Helpers.AdjustRectangle(ref BackgroundRect);
		Helpers.AdjustRectangle(ref CompanyRect);
		Helpers.AdjustRectangle(ref GameRect);
		Helpers.AdjustRectangle(ref TitleRect);
		Helpers.AdjustRectangle(ref EpisodeRect);
		// Converts a fraction of the screen width into pixels in place. For example, 0.3 on a
		// 1280-pixel screen becomes 384.
		GameInMax = GameInMax * Screen.width;
		Title = LocalizationManager.GetString(Title);
		// The level index builds the key, for example index 3 gives "L3T".
		Episode = LocalizationManager.GetString("L" + GameInfo.Instance.GetGameOnlyLevelIndex() + "T");
		TitleSize = (int)TitleStyle.CalcSize(new GUIContent(Title)).x;
		EpisodeSize = (int)EpisodeStyle.CalcSize(new GUIContent(Episode)).x;
		// These are the centred x positions. With a 1280-pixel screen and a 200-pixel title, the
		// title stops at 540.
		TitleInMin = (Screen.width - TitleSize) / 2;
		EpisodeInMax = (Screen.width - EpisodeSize) / 2;
		StartCoroutine(DoIntroLogic());
	}

	private void Update()
	{
		if (Input.GetKeyUp(KeyCode.Escape) || InputManager.GetMouseButtonUp(0) || InputManager.GetMouseButtonUp(1))
		{
			StopIntroAnimation();
		}
	}

	private void OnGUI()
	{
		// The render methods move the rects by deltaTime, so drawing on other GUI events would
		// move them several times per frame.
		if (Event.current.type != EventType.Repaint)
		{
			return;
		}
		if (State != IntroAnimationState.None)
		{
			GUI.DrawTexture(BackgroundRect, Background);
		}
		switch (State)
		{
		case IntroAnimationState.Company:
			RenderCompany();
			break;
		case IntroAnimationState.CompanyOutGameIn:
			RenderCompanyOutGameIn();
			break;
		case IntroAnimationState.Game:
			RenderGame();
			break;
		case IntroAnimationState.GameEpisodeIn:
			RenderGameEpisodeIn();
			break;
		case IntroAnimationState.GameEpisode:
			RenderGameEpisode();
			break;
		case IntroAnimationState.GameEpisodeOut:
			RenderGameEpisodeOut();
			break;
		case IntroAnimationState.GameOut:
			RenderGameOut();
			break;
		}
	}

	private void RenderCompany()
	{
		GUI.DrawTexture(CompanyRect, CompanyLogo);
	}

	/// <summary>
	/// Moves x toward max and clamps it. For example, x=100, inc=400 and deltaTime 0.05 give 120,
	/// but with max 110 it stops at 110. If x is already at or past max, nothing changes.
	/// </summary>
	private void IncrementWithCap(ref Rect rect, float inc, float max)
	{
		if (rect.x < max)
		{
			rect.x += inc * Time.deltaTime;
			if (rect.x >= max)
			{
				rect.x = max;
			}
		}
	}

	private void DecrementWithCap(ref Rect rect, float dec, float min)
	{
		if (rect.x > min)
		{
			rect.x -= dec * Time.deltaTime;
			if (rect.x <= min)
			{
				rect.x = min;
			}
		}
	}

	private void RenderCompanyOutGameIn()
	{
		// The company logo slides down with no limit, while the game logo slides right until it
		// reaches GameInMax.
		CompanyRect.y += CompanyOutSpeed * Time.deltaTime;
		GUI.DrawTexture(CompanyRect, CompanyLogo);
		IncrementWithCap(ref GameRect, GameInSpeed, GameInMax);
		GUI.DrawTexture(GameRect, GameLogo);
	}

	private void RenderGame()
	{
		GUI.DrawTexture(GameRect, GameLogo);
	}

	private void RenderGameEpisodeIn()
	{
		GUI.DrawTexture(GameRect, GameLogo);
		// The title moves left to its centre while the episode text moves right to its centre.
		DecrementWithCap(ref TitleRect, TitleInSpeed, TitleInMin);
		Helpers.DrawLabel(TitleRect, Title, TitleStyle);
		IncrementWithCap(ref EpisodeRect, EpisodeInSpeed, EpisodeInMax);
		Helpers.DrawLabel(EpisodeRect, Episode, EpisodeStyle);
	}

	private void RenderGameEpisode()
	{
		GUI.DrawTexture(GameRect, GameLogo);
		Helpers.DrawLabel(TitleRect, Title, TitleStyle);
		Helpers.DrawLabel(EpisodeRect, Episode, EpisodeStyle);
	}

	private void RenderGameEpisodeOut()
	{
		GUI.DrawTexture(GameRect, GameLogo);
		// The out speeds have no cap, so the texts keep moving for as long as this state lasts.
		TitleRect.x += TitleOutSpeed * Time.deltaTime;
		Helpers.DrawLabel(TitleRect, Title, TitleStyle);
		EpisodeRect.x += EpisodeOutSpeed * Time.deltaTime;
		Helpers.DrawLabel(EpisodeRect, Episode, EpisodeStyle);
	}

	private void RenderGameOut()
	{
		GameRect.y += GameOutSpeed * Time.deltaTime;
		GUI.DrawTexture(GameRect, GameLogo);
	}

	private IEnumerator DoIntroLogic()
	{
		if (GameInfo.Instance.Rottweiler != null)
		{
			GameInfo.Instance.GameCamera.SnapToRottweilerImmediate();
		}
		State = IntroAnimationState.Company;
		// WaitForSeconds uses scaled time, so a timeScale of 0 holds the sequence in its current
		// state.
		yield return new WaitForSeconds(CompanyStaticTime);
		State = IntroAnimationState.CompanyOutGameIn;
		yield return new WaitForSeconds(CompanyOutGameInTime);
		State = IntroAnimationState.Game;
		yield return new WaitForSeconds(GameTime);
		State = IntroAnimationState.GameEpisodeIn;
		yield return new WaitForSeconds(GameEpisodeInTime);
		State = IntroAnimationState.GameEpisode;
		yield return new WaitForSeconds(GameEpisodeTime);
		State = IntroAnimationState.GameEpisodeOut;
		yield return new WaitForSeconds(GameEpisodeOutTime);
		State = IntroAnimationState.GameOut;
		yield return new WaitForSeconds(GameOutTime);
		StartGame();
	}

	/// <summary>
	/// Runs either at the end of DoIntroLogic or from a skip. The characters that are present get
	/// CanStart, and the camera moves to Woody.
	/// </summary>
	private void StartGame()
	{
		Finished = true;
		State = IntroAnimationState.None;
		GameInfo.Instance.Woody.CanStart = true;
		if (GameInfo.Instance.Rottweiler != null)
		{
			GameInfo.Instance.Rottweiler.CanStart = true;
		}
		if (GameInfo.Instance.Olga != null)
		{
			GameInfo.Instance.Olga.CanStart = true;
		}
		if (GameInfo.Instance.Alerter != null)
		{
			GameInfo.Instance.Alerter.CanStart = true;
		}
		if (GameInfo.Instance.Mother != null)
		{
			GameInfo.Instance.Mother.CanStart = true;
		}
		GameInfo.Instance.GameCamera.SnapToWoody();
		if (GameInfo.Instance.Woody.NFH2Path)
		{
			GameInfo.Instance.Woody.InputLocked = true;
			GameInfo.Instance.Woody.AnimController.PlaySingleAnimation(GameInfo.Instance.Woody.HelloAnimationNFH2);
		}
		if (GameInfo.Instance.ShowTutorialTextAfterIntro)
		{
			GameInfo.Instance.LevelScript.gameObject.SetActive(true);
		}
		if (Level.AudioEnabled)
		{
			Level.MusicPlayer.PlayEntranceMusic();
		}
		// Turning the component off stops Update, so further clicks no longer trigger a skip.
		base.enabled = false;
	}

	public void StopIntroAnimation()
	{
		// The Finished guard and StopAllCoroutines together make StartGame run only once. Without
		// them, the coroutine would call StartGame a second time later.
		if (!Finished)
		{
			InputManager.ClearInput();
			StopAllCoroutines();
			StartGame();
		}
	}
}
