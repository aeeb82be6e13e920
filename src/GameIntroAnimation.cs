/*
 * Plays the startup splash sequence: a coroutine steps State through two company logos, the game
 * logo and a final start prompt, and OnGUI draws whatever State selects. Company, game-message and
 * start-prompt drawing is scaled from a 1024x768 layout through GUI.matrix. Escape or either mouse
 * button skips to EnterGame, and the static Finished flag makes any later enable skip the intro at
 * once.
 */
using UnityEngine;
using System.Collections;

public class GameIntroAnimation : MonoBehaviour
{
	public Rect BackgroundRect;
	public Texture Background;
	public GUIStyle MessageStyle;
	
	public Rect CompanyRect;
	public Texture CompanyLogo;
	
	public Rect CompanyRect2;
	public Texture CompanyLogo2;
	
	public Rect CompanyMessageRect;
	public string CompanyMessage;
	public float CompanyTime = 1.0f;

	public float Company2Time = 2.0f;
	public float Company3Time = 2.0f;
	
	public Rect GameRect;
	public Texture GameLogo;
	
	public Rect GameMessageRect;
	public string GameMessage;
	public float GameTime = 1.0f;
	
	public Rect StartRect;
	public string StartMessage;
	public string MobileStartMessage;
	public GUIStyle StartStyle;

	private GameIntroAnimationState State;

	private enum GameIntroAnimationState {
		None,
		Company,
		Game,
		Start,
		Company2,
		Company3,
	}

	/// <summary>
	/// Being static, the flag outlives this instance. It is set only when the player skips, not
	/// when the sequence reaches Start.
	/// </summary>
	private static bool Finished;

	private float DefaultHeight = 768f;
	private float DefaultWidth = 1024f;

	void Start()
	{
		State = GameIntroAnimationState.None;
		StartMessage = LocalizationManager.GetString(StartMessage);
		MobileStartMessage = LocalizationManager.GetString(MobileStartMessage);
		CompanyMessage = LocalizationManager.GetString(CompanyMessage);
		GameMessage = LocalizationManager.GetString(GameMessage);

		Helpers.AdjustRectangle(ref BackgroundRect);
		Helpers.AdjustRectangle(ref GameRect);

		StartCoroutine(DoIntroLogic());
	}

	private void OnGUI()
	{
		if (Event.current.type != EventType.Repaint) { return; }

		if (State != GameIntroAnimationState.None) RenderBackground();
		switch (State)
		{
		case GameIntroAnimationState.Company: 
			RenderCompany(1);
			break;
		case GameIntroAnimationState.Company2: 
			RenderCompany(2);
			break;
		case GameIntroAnimationState.Game: 
			RenderGame();
			break;
		case GameIntroAnimationState.Start: 
			RenderGame(); 
			RenderStart();
			break;
		}
	}

	private void RenderBackground()
	{
		GUI.DrawTexture(BackgroundRect, Background);
	}

	private void OnEnable()
	{
		if ( Finished )
		{
			EnterGame();
		}
	}

	private void Update()
	{
		if ( Input.GetKeyUp(KeyCode.Escape) 
		    || InputManager.GetMouseButtonUp(0) || InputManager.GetMouseButtonUp(1) )
		{
			if ( ! Finished )
			{
				Finished = true;
				
				EnterGame();
			}
		}
	}

	/// <summary>
	/// Clears input, stops the sequence coroutine so State cannot change again, and disables the
	/// component so OnGUI and Update stop.
	/// </summary>
	private void EnterGame()
	{
		InputManager.ClearInput();
		StopAllCoroutines();
		State = GameIntroAnimationState.None;
		enabled = false;
	}

	private void RenderCompany(int number)
	{
		// Scales the 1024x768 layout to the screen, for example by 0.5 horizontally at 512 wide;
		// resetting to identity afterwards leaves later GUI drawing unscaled.
		GUI.matrix = Matrix4x4.TRS(new Vector3(0, 0, 0),
		                           Quaternion.identity, new Vector3(Screen.width / DefaultWidth, Screen.height / DefaultHeight, 1));
		switch (number)
		{
		case 1:
				GUI.DrawTexture(CompanyRect, CompanyLogo);
				Helpers.DrawLabel(CompanyMessageRect, CompanyMessage, MessageStyle);
				break;
		case 2:
				GUI.DrawTexture(CompanyRect2, CompanyLogo2);
				Helpers.DrawLabel(CompanyMessageRect, CompanyMessage, MessageStyle);
				break;
		}

		GUI.matrix = Matrix4x4.identity;
	}

	private void RenderGame()
	{
		// The logo is drawn before the matrix is set, at GameRect as adjusted by
		// Helpers.AdjustRectangle; only the message goes through the scaling matrix.
		GUI.DrawTexture(GameRect, GameLogo);

		GUI.matrix = Matrix4x4.TRS(new Vector3(0, 0, 0),
		                           Quaternion.identity, new Vector3(Screen.width / DefaultWidth, Screen.height / DefaultHeight, 1));
	
		Helpers.DrawLabel(GameMessageRect, GameMessage, MessageStyle);

		GUI.matrix = Matrix4x4.identity;
	}

	private void RenderStart()
	{
		GUI.matrix = Matrix4x4.TRS(new Vector3(0, 0, 0),
		                           Quaternion.identity, new Vector3(Screen.width / DefaultWidth, Screen.height / DefaultHeight, 1));
		
		// The start state draws MobileStartMessage, not StartMessage.
		Helpers.DrawLabel(StartRect, MobileStartMessage, StartStyle);

		GUI.matrix = Matrix4x4.identity;
	}

	/// <summary>
	/// Holds each state for its inspector time, by default Company for 1 s, Company2 for 2 s and
	/// Game for 1 s; Start then stays until the player skips.
	/// </summary>
	private IEnumerator DoIntroLogic()
	{
		State = GameIntroAnimationState.Company;
		yield return new WaitForSeconds(CompanyTime);
		State = GameIntroAnimationState.Company2;
		yield return new WaitForSeconds(Company2Time);
		State = GameIntroAnimationState.Game;
		yield return new WaitForSeconds(GameTime);
		State = GameIntroAnimationState.Start;

			
	}
}
