/*
 * Draws the in-game HUD with Unity's immediate-mode GUI: the backgrounds, a paged inventory strip
 * with hover descriptions, action buttons, the angry meter with the whistle animation, the trick
 * slots and statue, the character face animations with think bubbles, the timer and the
 * end-of-game scoreboard. Start scales the font sizes, finds the characters by tag and builds the
 * trick slots in the 800x600 design. It then converts every design rect to screen pixels and loads
 * the frame textures from colon-separated name lists. OnGUI draws only on repaint events and
 * refreshes MousePosition, which CheckClick later hit-tests against the same rects. Other code
 * drives the faces through the Play methods and sets tooltip text through SetTooltip, and
 * ColoredTooltip freezes that text until it is cleared.
 */
using System;
using UnityEngine;

public class HUD : MonoBehaviour
{
	internal enum ButtonState
	{
		Hover,
		Normal,
		Pressed
	}

	/// <summary>
	/// Minimum number of seconds between recomputations of the filled meter rect in DrawAngryMeter;
	/// between updates the last computed rect is redrawn unchanged.
	/// </summary>
	private const float UpdateAngryMeterInterval = 0.1f;
	private const float CheckClickDelta = 0.1f;

	/// <summary>
	/// Design resolution that every inspector rect is authored in; AdjustRectangles rescales them
	/// from it, and InitializeTricks uses it to turn pixel y values back into design units.
	/// </summary>
	public const float DefaultScreenWidth = 800;
	public const float DefaultScreenHeight = 600;

	public Texture AngryMeterEmpty;
	public Rect AngryMeterEmptyRect;
	public Texture AngryMeterFull;
	public Rect AngryMeterFullRect;
	/// <summary>
	/// Texture coordinates for the partial meter draw; the full-height value is set before scaling
	/// so the meter draws in full until its first update.
	/// </summary>
	private Rect AngryMeterFullUVRect;
	/// <summary>
	/// Pixel height and top of the full meter, captured after scaling, so each update shrinks from
	/// the full-size rect and not from the rect shrunk last time.
	/// </summary>
	private float AngryMeterOriginalHeight;
	private float AngryMeterOriginalTop;

	private float LastUpdateAngryMeterTime;

	protected Texture[] Whistle;
	public TextAsset WhistleFileNames;
	public Rect WhistleRect;
	/// <summary>
	/// One rect per whistle frame, built in Start after WhistleRect is scaled; width and height are
	/// the mean of WhistleRect and the frame texture, e.g. a 40-wide rect and a 60-wide frame give
	/// 50.
	/// </summary>
	protected Rect[] WhistleRects;
	public HUDAnimation WhistleAnim;

	public Texture TrickEmpty;
	public Texture TrickFull;
	public Texture[] TrickDoneAnimation;
	public Rect TrickRect;
	/// <summary>
	/// One slot per trick (GameInfo.TotalTricksCount), built in InitializeTricks in design units
	/// and turned into pixels by AdjustRectangles; slot i draws full when i &lt;
	/// CompletedTricksCount.
	/// </summary>
	internal Rect[] TricksRects;

	/// <summary>
	/// Vertical step between trick slots; InitializeTricks overwrites it in place with the
	/// screen-scaled value, so running that method again would scale it twice.
	/// </summary>
	public float TotalTrickHeight = 53;
	public Rect TrickDoneAdjustRect;

	public HUDAnimation TrickAnim;

	public Texture[] Statue;
	public Rect StatueRect;
	public int StatueIndex;
	public HUDAnimation StatueAnim;
	public Rect AngryCountRect;

	public Texture WoodyLives;
	public Rect WoodyLivesRect;

	public Rect TimeRect;//20:00
	public Rect TimeShadowRect;
	public GUIStyle TimeStyle;
	public GUIStyle TimeShadowStyle;

	public Texture MainBackground;
	public Rect MainBackgroundRect;
	public Texture AlternateBackground;
	public Rect AlternateBackgroundRect;
	public Texture RottweilerOnlyBackground;
	public Rect RottweilerOnlyBackgroundRect;
	public Texture RottweilerAndMotherBackground;
	public Rect RottweilerAndMotherBackgroundRect;

	protected Texture[] WoodyFace;
	public TextAsset WoodyFileNames;
	public Rect WoodyFaceRect;
	public Texture WoodyBackground;
	public Rect WoodyBackgroundRect;

	public Texture WoodyMobileBackground;
	public Rect WoodyMobileBackgroundRect;

	/// <summary>
	/// The animation DrawCharacters advances and draws for the Woody face; InitializeHUDAnims sets
	/// it through PlayWoodyIdle before the first OnGUI, and the Play methods swap it.
	/// </summary>
	internal HUDAnimation WoodyActiveAnim;
	public HUDAnimation WoodyIdleAnim;
	public HUDAnimation WoodyLaughAnim;

	protected Texture[] RottweilerFaces;
	public TextAsset RottweilerFileNames;
	public Rect RottweilerFaceRect;

	public Texture RottweilerThinkBubble;
	public Rect RottweilerThinkBubbleRect;
	public Rect RottweilerThinkBubbleIconRect;

	internal HUDAnimation RottweilerActiveAnim;
	public HUDAnimation RottweilerAngry1Anim;
	public HUDAnimation RottweilerAngry2Anim;
	public HUDAnimation RottweilerAngry3Anim;
	public HUDAnimation RottweilerBlindAnim;
	public HUDAnimation RottweilerIdleAnim;
	public HUDAnimation RottweilerSleepAnim;

	protected Texture[] MotherFaces;
	public TextAsset MotherFileNames;
	public Rect MotherFaceRect;

	public Texture MotherThinkBubble;
	public Rect MotherThinkBubbleRect;
	public Rect MotherThinkBubbleIconRect;

	internal HUDAnimation MotherActiveAnim;
	public HUDAnimation MotherIdleAnim;
	public HUDAnimation MotherBlindAnim;
	public HUDAnimation MotherAngryAnim;
	public HUDAnimation MotherSleepAnim;

	public Texture[] PowerButtons;
	public Rect PowerRect;
	public Texture[] CompleteEpisodeButtons;
	public HUDAnimation CompleteEpisodeAnim;
	public Rect CompleteRect;

	public int MaxInventoryItemsDisplayed = 5;
	public Texture[] InventoryPrevious;
	public Texture[] InventoryNext;
	public Rect[] InventoryRects;
	public Rect InventoryNextRect;
	public Rect InventoryPreviousRect;
	/// <summary>
	/// Input.mousePosition plus MouseDelta, refreshed at the start of each repaint by DrawHUD;
	/// CheckClick and the hover tests read this cached value.
	/// </summary>
	internal Vector3 MousePosition;
	public Vector3 MouseDelta;
	protected float LastClickCheckTime;
	/// <summary>
	/// Index of the first inventory item in the visible strip: slot i shows item i +
	/// DisplayedItemsBegin. It is kept at 0 or above by CheckDisplayedItemsBegin.
	/// </summary>
	protected int DisplayedItemsBegin;

	public Texture OriginalScoreboard;
	public Texture NewScoreboard;
	public Rect NewScoreRect;
	public Rect OriginalScoreRect;
	public Rect ViewerRatingRect;
	public Rect TrickRatioRect;
	public GUIStyle ScoreStyle;
	public Texture ScoreButton;
	public Texture ScoreButtonHover;
	public Rect RestartButtonRect;
	public Rect OkButtonRect;
	public GUIStyle ScoreStyleHover;
	public string OkMessage;
	public Rect OkMessageRect;
	public string RestartMessage;
	public Rect RestartMessageRect;
	public Rect RatingRatioRect;
	public GUIStyle RatingStyle;

	public Texture TextBubbleTexture;
	public Rect TextBubbleRect;
	public Texture LongTextBubbleTexture;
	public Rect LongTextBubbleRect;

	public Rect TooltipRect;
	public Rect TooltipMotherRect;
	public GUIStyle TooltipStyle;
	public GUIStyle ColoredTooltipStyle;
	public GUIStyle DescriptionStyle;

	/// <summary>
	/// Chooses the long bubble texture and rect in DrawDescription; set by ShowItemTooltip.
	/// </summary>
	protected bool UseLongDescriptionBubble;

	/// <summary>
	/// Drawn by DrawTooltip when not null, then emptied on each repaint unless ColoredTooltip is
	/// set, so hover code has to call SetTooltip every frame to keep the text shown.
	/// </summary>
	internal string Tooltip;
	/// <summary>
	/// While true, SetTooltip ignores new text and DrawTooltip uses ColoredTooltipStyle;
	/// MakePermanentTooltip sets it and ClearPermanentTooltip resets it.
	/// </summary>
	internal bool ColoredTooltip;

	/// <summary>
	/// Hover tracking is by inventory type: the description bubble appears once the same type has
	/// been under the cursor for longer than InventoryTooltipHoverInterval seconds.
	/// </summary>
	protected float InventoryHoverStart;
	protected float InventoryHoverStartDelta;
	protected InventoryType HoverInventory;

	protected Rottweiler Rottweiler;
	protected Mother Mother;
	protected Woody Woody;

	public float InventoryTooltipHoverInterval = 1f;
	protected Vector3 DescriptionPosition;
	/// <summary>
	/// Set by ShowItemTooltip; while true, DrawDescription draws the bubble over
	/// DescriptionPosition on every repaint.
	/// </summary>
	internal bool ShowDescription;
	protected string DescriptionString;
	/// <summary>
	/// Guards the one-time Initialize(false) call in DrawInventory's normal-icon branch.
	/// </summary>
	internal bool OnlyOnce = false;

	/// <summary>
	/// Last state accepted by SetTooltip; MakePermanentTooltip will not freeze a tooltip whose
	/// state is GoTo.
	/// </summary>
	private TooltipState CurrentTooltipState = TooltipState.GoTo;

	/// <summary>
	/// DrawAngryMeter treats this value as a percentage in the range 0 to 100.
	/// </summary>
	protected float AngryPercent
	{
		get
		{
			return Rottweiler.AngryMeter;
		}
	}

	/// <summary>
	/// Mirrors mouse button 0 on every Update.
	/// </summary>
	bool IsButtonDownMouseLeftPressed = false;

	public LevelDataGUIRenderer AdjustTextSize;
	public bool EndGame = false;

	public HUD() {}

	private bool SneakPressed = false;

	protected int TricksDone;
	protected int TricksRequired;
	protected int TricksTotal;

	public bool DisableRottweilerThinkBubble = false;
	public bool DisableMotherThinkBubble = false;

	public Texture[] SneakButtons;
	public HUDAnimation SneakButtonsAnim;
	public Rect SneakRect;
	public Texture[] InfoButtons;
	public HUDAnimation InfoButtonsAnim;
	public Rect InfoRect;
	public AudioClip WhistlingSound;
	public Texture2D TrickCameraBackground;
	public Rect TrickCameraBackgroundRect;

    Touch touch;
	/// <summary>
	/// Update sets the flag and adds Time.deltaTime while touch 0 is held; only CheckClick resets
	/// both, so the time is the hold length since the last check.
	/// </summary>
	private bool HasFingerPressed = false;
	private float TimeSinceLastFingerPressed = 0f;

	private bool CanClickMobile = false;

	/// <summary>
	/// The order matters here. InitializeTricks must run before AdjustRectangles, because it
	/// produces TricksRects, StatueRect and AngryCountRect in design units. AdjustRectangles must
	/// run before WhistleRects is built, because those rects come from the scaled WhistleRect.
	/// </summary>
	protected virtual void Start ()
	{
		DisableRottweilerThinkBubble = false;
		DisableMotherThinkBubble = false;
		
		// Font sizes come from AdjustTextSize for the current screen; the two time styles get 3
		// points more than level 0.
		DescriptionStyle.fontSize = (int)AdjustTextSize.CalculateFontSizeDescription(0);
		TooltipStyle.fontSize = (int)AdjustTextSize.CalculateFontSize(2);
		ColoredTooltipStyle.fontSize = (int)AdjustTextSize.CalculateFontSize(2);
		ScoreStyle.fontSize = (int)AdjustTextSize.CalculateFontSize(2);
		ScoreStyleHover.fontSize = (int)AdjustTextSize.CalculateFontSize(2);
		RatingStyle.fontSize = (int)AdjustTextSize.CalculateFontSize(0);
		TimeStyle.fontSize = (int)AdjustTextSize.CalculateFontSize(0) + 3;
		TimeShadowStyle.fontSize = (int)AdjustTextSize.CalculateFontSize(0) + 3;
		OkMessage = LocalizationManager.GetString("OK_MESSAGE");
		RestartMessage = LocalizationManager.GetString("RESTART_MESSAGE");

		InitializeCharacters();
		InitializeTricks();
		InitializeHUDAnims();
		AdjustRectangles();
		// Each animation's Frame indexes these arrays directly in the draw methods, so every
		// animation's frame range has to stay below the number of names in its list.
		LoadTextures("Textures/GUI/ingame2/woody_mb/", WoodyFileNames.text, ref WoodyFace);
		LoadTextures("Textures/GUI/ingame2/neighbor/", RottweilerFileNames.text, ref RottweilerFaces);
		LoadTextures("Textures/GUI/ingame2/mother/", MotherFileNames.text, ref MotherFaces);
		LoadTextures("Textures/GUI/main/", WhistleFileNames.text, ref Whistle);
		WhistleRects = new Rect[Whistle.Length];
		for(int i = 0; i < Whistle.Length; i++)
			WhistleRects[i] = new Rect(WhistleRect.xMin, WhistleRect.yMin, (WhistleRect.width + Whistle[i].width)/2, (WhistleRect.height + Whistle[i].height)/2);
	
		// With no Woody in GameInfo, Level.MenuLoader is left as it was.
		if(GameInfo.Instance.Woody != null)
		{
			if(GameInfo.Instance.Woody.NFH2Path)
				Level.MenuLoader = 2;
			else
				Level.MenuLoader = 1;
		}

		SneakPressed = GameInfo.Instance.Woody != null && GameInfo.Instance.Woody.IsSneaking();
	}

	/// <summary>
	/// Runs every frame, separately from OnGUI: it records the mouse state and, for touch, how long
	/// finger 0 has stayed down (Began, Stationary or Moved). Holding for 0.4 s before CheckClick
	/// runs takes its long-press branch.
	/// </summary>
	protected void Update()
	{
		if(Input.GetMouseButton(0))
	    	IsButtonDownMouseLeftPressed = true;
	    else
	    	IsButtonDownMouseLeftPressed = false;


	    #region ON_MOBILE_FINGER_PRESSED_HUD
		if(Input.touchCount > 0)
    	{
    		if(Input.GetTouch(0).phase == TouchPhase.Began || 
    			Input.GetTouch(0).phase == TouchPhase.Stationary || 
    			Input.GetTouch(0).phase == TouchPhase.Moved)
    		{
				HasFingerPressed = true;
				TimeSinceLastFingerPressed += Time.deltaTime;
    		}
    	}
    	#endregion
	}

	/// <summary>
	/// Initializes every configured animation, then selects the idle loop for the three faces so
	/// the active animation fields are set before DrawCharacters first runs.
	/// </summary>
	private void InitializeHUDAnims()
	{
		WhistleAnim.Initialize();
		TrickAnim.Initialize();
		StatueAnim.Initialize();

		WoodyIdleAnim.Initialize();
		WoodyLaughAnim.Initialize();

		RottweilerIdleAnim.Initialize();
		RottweilerSleepAnim.Initialize();
		RottweilerAngry1Anim.Initialize();
		RottweilerAngry2Anim.Initialize();
		RottweilerAngry3Anim.Initialize();
		RottweilerBlindAnim.Initialize();

		MotherIdleAnim.Initialize();
		MotherBlindAnim.Initialize();
		MotherAngryAnim.Initialize();
		MotherSleepAnim.Initialize();

		PlayRottweilerIdle();
		PlayWoodyIdle();
		PlayMotherIdle();
	}

	/// <summary>
	/// Picks a bottom y, a scale and two factors from the trick count (under 6, 6–7, 8–9, 10 or
	/// more), then stacks the slots upward by TotalTrickHeight. Example at a height of 600 with 4
	/// tricks: yMin = 375 − 53 = 322 and the scale is 1.1. The slot y values are then 354.2, 295.9,
	/// 237.6 and 179.3 in design units.
	/// </summary>
	private void InitializeTricks()
	{
		float yMin;
		float airAdjust = 0;
		float ScaleTricks = 1f;
		float xAdjust = 0.65f;
		float yAdjust  = 0.75f;
		// Converts the design step to pixels, e.g. 53 becomes 106 on a 1200-pixel-high screen.
		TotalTrickHeight = (TotalTrickHeight * Screen.height) / DefaultScreenHeight;
		if (GameInfo.Instance.TotalTricksCount%2 == 10)
		{
			ScaleTricks = 1f;
			yMin = Screen.height - (((GameInfo.Instance.TotalTricksCount-1) / 2) * TotalTrickHeight);
		}
		else if(GameInfo.Instance.TotalTricksCount < 6)
		{
			yMin = (Screen.height/1.6f) - (((GameInfo.Instance.TotalTricksCount - 2) / 2) * TotalTrickHeight);
			if(GameInfo.Instance.TotalTricksCount == 4)
			{
				ScaleTricks = 1.1f;
				yAdjust = 0.73f;
			}
			else
				ScaleTricks = 1f;
		}
		else if(GameInfo.Instance.TotalTricksCount <= 7)
		{
			yMin = (Screen.height/1.6f) - (((GameInfo.Instance.TotalTricksCount - 4) / 2) * TotalTrickHeight);
			if(GameInfo.Instance.TotalTricksCount == 6)
			{
				ScaleTricks = 1.1f;
				xAdjust = 0.55f;
				yAdjust = 0.65f;
			}
			else
			{
				ScaleTricks = 1.1f;
				xAdjust = 0.4f;
				yAdjust = 0.55f;
			}
		}
		else if(GameInfo.Instance.TotalTricksCount <= 9)
		{
			yAdjust = 0.4f;
			xAdjust = 0.2f;
			ScaleTricks = 1f;
			yMin = (Screen.height/1.3f) - (((GameInfo.Instance.TotalTricksCount - 4) / 2) * TotalTrickHeight);
			airAdjust = yMin*0.06f;
		}
		else
		{
			yAdjust = 0.3f;
			xAdjust = 0.055f;
			ScaleTricks = 1f;
			yMin = Screen.height - ((GameInfo.Instance.TotalTricksCount / 2) * TotalTrickHeight);
			airAdjust = yMin*0.07f;
		}
		// TotalTricksCount must be at least 1, because AngryCountRect and StatueRect below are
		// anchored on the last slot.
		TricksRects = new Rect[GameInfo.Instance.TotalTricksCount];
		for(int i = 0; i < TricksRects.Length; i++)
		{
			// The y stored is in the 800x600 design, times the scale, not pixels; AdjustRectangles
			// later turns it into pixels along with the other design-space rects.
			TricksRects[i] = new Rect(TrickRect.x, (yMin/Screen.height)*DefaultScreenHeight*ScaleTricks, TrickRect.width, TrickRect.height);
			yMin -= TotalTrickHeight;
		}

		// Moves the angry count 2% of its own x further left.
		float xxAdjust =  AngryCountRect.x*0.02f;
		float yyAdjust = yMin * 0.1f;
		// Anchored to the last (highest) trick slot, whose y is still in the design here, then
		// scaled by yAdjust before AdjustRectangles converts it.
		AngryCountRect = new Rect(AngryCountRect.x-xxAdjust, TricksRects[TricksRects.Length - 1].y*yAdjust, AngryCountRect.width, AngryCountRect.height);
		// The statue's y is the top slot's design y times xAdjust, e.g. 179.3 × 0.65 ≈ 116.5 in
		// the 4-trick case.
		StatueRect = new Rect(StatueRect.x, TricksRects[TricksRects.Length - 1].y*xAdjust, StatueRect.width, StatueRect.height);
	}

	/// <summary>
	/// Scales every HUD rect in place from the 800x600 design to the current screen. A new
	/// design-space rect has to be added here, or it is drawn at its unscaled values.
	/// TrickCameraBackgroundRect goes through Helpers.AdjustRectangle instead, which takes no
	/// design size.
	/// </summary>
	private void AdjustRectangles()
	{
		ResetAngryMeterUVRect();
		Helpers.AdjustRectangleRelatizeSize(ref AngryMeterEmptyRect, DefaultScreenWidth, DefaultScreenHeight);
		Helpers.AdjustRectangleRelatizeSize(ref AngryMeterFullRect, DefaultScreenWidth, DefaultScreenHeight);
		Helpers.AdjustRectangleRelatizeSize(ref MainBackgroundRect, DefaultScreenWidth, DefaultScreenHeight);
		Helpers.AdjustRectangleRelatizeSize(ref AlternateBackgroundRect, DefaultScreenWidth, DefaultScreenHeight);
		Helpers.AdjustRectangleRelatizeSize(ref RottweilerOnlyBackgroundRect, DefaultScreenWidth, DefaultScreenHeight);
		Helpers.AdjustRectangleRelatizeSize(ref RottweilerAndMotherBackgroundRect, DefaultScreenWidth, DefaultScreenHeight);
		Helpers.AdjustRectangleRelatizeSize(ref WoodyBackgroundRect, DefaultScreenWidth, DefaultScreenHeight);
		Helpers.AdjustRectangleRelatizeSize(ref WoodyMobileBackgroundRect, DefaultScreenWidth, DefaultScreenHeight);
		Helpers.AdjustRectangleRelatizeSize(ref PowerRect, DefaultScreenWidth, DefaultScreenHeight);
		Helpers.AdjustRectangleRelatizeSize(ref CompleteRect, DefaultScreenWidth, DefaultScreenHeight);
		Helpers.AdjustRectangleRelatizeSize(ref WoodyFaceRect, DefaultScreenWidth, DefaultScreenHeight);
		Helpers.AdjustRectangleRelatizeSize(ref RottweilerFaceRect, DefaultScreenWidth, DefaultScreenHeight);
		Helpers.AdjustRectangleRelatizeSize(ref MotherFaceRect, DefaultScreenWidth, DefaultScreenHeight);
		for(int i = 0; i < TricksRects.Length; i++)
			Helpers.AdjustRectangleRelatizeSize(ref TricksRects[i], DefaultScreenWidth, DefaultScreenHeight);
		Helpers.AdjustRectangleRelatizeSize(ref TrickDoneAdjustRect, DefaultScreenWidth, DefaultScreenHeight);
		Helpers.AdjustRectangleRelatizeSize(ref StatueRect, DefaultScreenWidth, DefaultScreenHeight);
		Helpers.AdjustRectangleRelatizeSize(ref AngryCountRect, DefaultScreenWidth, DefaultScreenHeight);
		Helpers.AdjustRectangleRelatizeSize(ref WhistleRect, DefaultScreenWidth, DefaultScreenHeight);
		Helpers.AdjustRectangleRelatizeSize(ref WoodyLivesRect, DefaultScreenWidth, DefaultScreenHeight);
		Helpers.AdjustRectangleRelatizeSize(ref RottweilerThinkBubbleRect, DefaultScreenWidth, DefaultScreenHeight);
		Helpers.AdjustRectangleRelatizeSize(ref RottweilerThinkBubbleIconRect, DefaultScreenWidth, DefaultScreenHeight);
		Helpers.AdjustRectangleRelatizeSize(ref TimeRect, DefaultScreenWidth, DefaultScreenHeight);
		Helpers.AdjustRectangleRelatizeSize(ref TimeShadowRect, DefaultScreenWidth, DefaultScreenHeight);
		Helpers.AdjustRectangleRelatizeSize(ref MotherThinkBubbleRect, DefaultScreenWidth, DefaultScreenHeight);
		Helpers.AdjustRectangleRelatizeSize(ref MotherThinkBubbleIconRect, DefaultScreenWidth, DefaultScreenHeight);
		for(int i = 0; i < InventoryRects.Length; i++)
			Helpers.AdjustRectangleRelatizeSize(ref InventoryRects[i], DefaultScreenWidth, DefaultScreenHeight);
		Helpers.AdjustRectangleRelatizeSize(ref InventoryNextRect, DefaultScreenWidth, DefaultScreenHeight);
		Helpers.AdjustRectangleRelatizeSize(ref InventoryPreviousRect, DefaultScreenWidth, DefaultScreenHeight);
		Helpers.AdjustRectangleRelatizeSize(ref OriginalScoreRect, DefaultScreenWidth, DefaultScreenHeight);
		Helpers.AdjustRectangleRelatizeSize(ref NewScoreRect, DefaultScreenWidth, DefaultScreenHeight);
		Helpers.AdjustRectangleRelatizeSize(ref TrickRatioRect, DefaultScreenWidth, DefaultScreenHeight);
		Helpers.AdjustRectangleRelatizeSize(ref ViewerRatingRect, DefaultScreenWidth, DefaultScreenHeight);
		Helpers.AdjustRectangleRelatizeSize(ref RestartButtonRect, DefaultScreenWidth, DefaultScreenHeight);
		Helpers.AdjustRectangleRelatizeSize(ref OkButtonRect, DefaultScreenWidth, DefaultScreenHeight);
		Helpers.AdjustRectangleRelatizeSize(ref OkMessageRect, DefaultScreenWidth, DefaultScreenHeight);
		Helpers.AdjustRectangleRelatizeSize(ref RestartMessageRect, DefaultScreenWidth, DefaultScreenHeight);
		Helpers.AdjustRectangleRelatizeSize(ref RatingRatioRect, DefaultScreenWidth, DefaultScreenHeight);
		Helpers.AdjustRectangleRelatizeSize(ref TooltipRect, DefaultScreenWidth, DefaultScreenHeight);
		Helpers.AdjustRectangleRelatizeSize(ref TooltipMotherRect, DefaultScreenWidth, DefaultScreenHeight);
		Helpers.AdjustRectangleRelatizeSize(ref TextBubbleRect, DefaultScreenWidth, DefaultScreenHeight);
		Helpers.AdjustRectangleRelatizeSize(ref LongTextBubbleRect, DefaultScreenWidth, DefaultScreenHeight);
		Helpers.AdjustRectangle(ref TrickCameraBackgroundRect);

		// Captured after scaling, so DrawAngryMeter's fill computation works in pixels.
		AngryMeterOriginalHeight = AngryMeterFullRect.height;
		AngryMeterOriginalTop = AngryMeterFullRect.yMin;
		Helpers.AdjustRectangleRelatizeSize(ref SneakRect, DefaultScreenWidth, DefaultScreenHeight);
		Helpers.AdjustRectangleRelatizeSize(ref InfoRect, DefaultScreenWidth, DefaultScreenHeight);
	}

	/// <summary>
	/// Splits on ':' and drops empty entries, so "a::b" loads two textures, then loads basePath +
	/// name from Resources. A name that does not resolve leaves a null entry, and the whole array
	/// is replaced.
	/// </summary>
	public void LoadTextures(string basePath, string fileNames, ref Texture[] textures)
	{
		string [] names = fileNames.Split(new char[] {':'}, StringSplitOptions.RemoveEmptyEntries);
		textures = new Texture[names.Length];
		for(int i = 0; i < names.Length; i++)
		{
			textures[i] = (Texture)Resources.Load(basePath + names[i]);
		}
	}

	private void ResetAngryMeterUVRect()
	{
		AngryMeterFullUVRect = new Rect(0, 0, 1, 1);
	}

	/// <summary>
	/// Each character is found by tag, and its component is taken from that object or its children;
	/// a missing tag leaves the field null. A Mother switches the tooltip to TooltipMotherRect
	/// before AdjustRectangles scales both.
	/// </summary>
	private void InitializeCharacters()
	{
		GameObject go = GameObject.FindGameObjectWithTag("Player");
		if(go != null)
			Woody = go.GetComponentInChildren<Woody>();
		go = GameObject.FindGameObjectWithTag("Rottweiler");
		if(go != null)
			Rottweiler = go.GetComponentInChildren<Rottweiler>();
		go = GameObject.FindGameObjectWithTag("Mother");
		if(go != null)
		{
			Mother = go.GetComponentInChildren<Mother>();
			TooltipRect = TooltipMotherRect;
		}
	}

	/// <summary>
	/// Non-repaint events are skipped, so the HUD draws once per frame and handles no GUI input
	/// here; clicks go through CheckClick.
	/// </summary>
	void OnGUI()
	{
		Helpers.SetGUIDepth(GUIDepth.HUD);
		if(Event.current.type != EventType.repaint)
			return;
		DrawHUD();
		TrickCameraHUD();
	}

	/// <summary>
	/// Call order is draw order, so later elements lie on top; the description bubble comes first
	/// and can be covered by the base. Trick slots and the timer are left out in tutorial levels.
	/// </summary>
	private void DrawHUD()
	{
		MousePosition = Input.mousePosition + MouseDelta;
		if(ShowDescription)
			DrawDescription();
		DrawBase();
		DrawInventoryItems();
		if(Tooltip != null)
			DrawTooltip();
		// A plain tooltip lasts one repaint; a frozen (colored) one survives until
		// ClearPermanentTooltip.
		if(!ColoredTooltip)
			Tooltip = string.Empty;
		DrawButtons();
		DrawAngryMeter();
		
		if(!Level.CurrentLevel.IsTutorial)
		{
			DrawTricks();
			DrawTime();
		}
		DrawCharacters();
		DrawLives();
		DrawExtra();
		DrawScore();
		DrawAngryCount();
	}
	/// <summary>
	/// Shows "x" followed by the tick count in the time style, only when a Rottweiler exists, the
	/// count is not suppressed and NFH2Path is off.
	/// </summary>
	private void DrawAngryCount()
	{
		if(GameInfo.Instance.Rottweiler != null && !GameInfo.Instance.DontShowAngryCount && !GameInfo.Instance.Woody.NFH2Path)
			Helpers.DrawLabel(AngryCountRect, "x"+GameInfo.Instance.Rottweiler.AngryCountTicks, TimeStyle);
	}

	/// <summary>
	/// Projects the world point to the screen and flips y, because screen y counts up from the
	/// bottom while GUI rects count down. The bubble is centred and raised by 1.25 of its height.
	/// Example: point (400, 200) on a 600-high screen with a 100x40 bubble gives x 350 and y 350.
	/// </summary>
	private void DrawDescription()
	{
		Vector3 position =  Camera.main.WorldToScreenPoint(DescriptionPosition) ;
		Texture texture;
		Rect rect;
		if(UseLongDescriptionBubble)
		{
			texture = LongTextBubbleTexture;
			rect = LongTextBubbleRect;
		} else
		{
			texture = TextBubbleTexture;
			rect = TextBubbleRect;
		}
		rect = new Rect(position.x - rect.width / 2, Screen.height - position.y - (rect.height * 1.25f), rect.width, rect.height);
		Graphics.DrawTexture(rect, texture);
		Helpers.DrawLabel(rect, DescriptionString, DescriptionStyle);
	}

	/// <summary>
	/// Only stores the request; DrawDescription paints it on each repaint while ShowDescription
	/// stays true.
	/// </summary>
	internal void ShowItemTooltip(String tooltip, Vector3 position, bool useLongBubble)
	{
		ShowDescription = true;
		DescriptionString = tooltip;
		DescriptionPosition = position;
		UseLongDescriptionBubble = useLongBubble;
	}

	/// <summary>
	/// Drawn only once the game has ended; Classic mode adds the rating, trick ratio and viewer
	/// rating. The Restart and OK buttons switch to the hover texture and style under
	/// MousePosition, using the same rects CheckClick tests.
	/// </summary>
	public void DrawScore()
	{
		if(GameInfo.Instance.GameEnded)
		{
			if(GameInfo.Instance.GameMode == GameMode.Classic)
			{
				Graphics.DrawTexture(OriginalScoreRect, OriginalScoreboard);
				GUI.TextField(RatingRatioRect, GameInfo.Instance.Rating, RatingStyle);
				GUI.TextField(TrickRatioRect, GameInfo.Instance.TrickRatio, ScoreStyle);
				GUI.TextField(ViewerRatingRect, GameInfo.Instance.ViewerRating, ScoreStyle);
			}else
				Graphics.DrawTexture(NewScoreRect, NewScoreboard);

			if(Helpers.PointInRect(MousePosition, RestartButtonRect))
			{
				Graphics.DrawTexture(RestartButtonRect, ScoreButtonHover);
				GUI.TextField(RestartMessageRect, RestartMessage, ScoreStyleHover);
			} else
			{
				Graphics.DrawTexture(RestartButtonRect, ScoreButton);
				GUI.TextField(RestartMessageRect, RestartMessage, ScoreStyle);
			}

			if(Helpers.PointInRect(MousePosition, OkButtonRect))
			{
				Graphics.DrawTexture(OkButtonRect, ScoreButtonHover);
				GUI.TextField(OkMessageRect, OkMessage, ScoreStyleHover);
			} else
			{
				Graphics.DrawTexture(OkButtonRect, ScoreButton);
				GUI.TextField(OkMessageRect, OkMessage, ScoreStyle);
			}
			return;
		}
	}

	private void DrawLives()
	{
		if(GameInfo.Instance.GameMode == GameMode.Modern)
			Graphics.DrawTexture(WoodyLivesRect, WoodyLives);
	}

	/// <summary>
	/// Empty hook for subclasses, drawn after the lives and before the score.
	/// </summary>
	protected virtual void DrawExtra()
	{
	}

	/// <summary>
	/// Power is always enabled and Complete Episode only once CompletedTricksCount reaches
	/// WinningTricksCount. Sneak and Info need exactly three textures, because DrawActionButton
	/// indexes 0 to 2.
	/// </summary>
	private void DrawButtons()
	{
		DrawActionButton(true, PowerButtons, PowerRect);
		DrawActionButton(GameInfo.Instance.CompletedTricksCount >= GameInfo.Instance.WinningTricksCount, CompleteEpisodeButtons, CompleteRect);
		if(SneakButtons != null && SneakButtons.Length == 3)
			DrawActionButton(true, SneakButtons, SneakRect, true);
		if(InfoButtons != null && InfoButtons.Length == 3)
			DrawActionButton(true, InfoButtons, InfoRect, false, true);
	}

	protected virtual void DrawInventoryItems()
	{
		DrawNavigationArrows();
		DrawInventory();
	}

	/// <summary>
	/// Previous is enabled when the strip is scrolled, and Next when items lie past the window,
	/// e.g. 7 items, 5 shown and begin 2 gives 2 + 5 &lt; 7, which is false, so Next is disabled.
	/// </summary>
	protected virtual void DrawNavigationArrows()
	{
		DrawActionButton(DisplayedItemsBegin > 0, InventoryPrevious, InventoryPreviousRect);
		DrawActionButton(DisplayedItemsBegin + MaxInventoryItemsDisplayed < Woody.InvManager.InventoryItems.Count, InventoryNext, InventoryNextRect);
	}

	/// <summary>
	/// A disabled button draws nothing. When the pointer is over the button and a touch is active,
	/// the pressed texture is drawn: index 2, or index 0 for Sneak. Ended or Canceled touch phases
	/// draw nothing that frame. Otherwise Sneak shows index 2 while MbSneakToggle is on and index 1
	/// when it is off, and other buttons show index 1. Info raises ShowInteractionIcon during a
	/// Stationary touch and lowers it when not pressed.
	/// </summary>
	protected virtual void DrawActionButton(bool enabled, Texture[] textures, Rect rect, bool SneakBtn = false, bool InfoBtn = false)
	{
		if(enabled)
		{
			if(Helpers.PointInRect(MousePosition, rect)
			&& !GameInfo.Instance.GameEnding
			&& !Level.CurrentLevel.IsExitConfirmationShown
			&& Input.touchCount > 0)
			{
				touch = Input.GetTouch(0);
		    	switch(touch.phase)
				{
				case TouchPhase.Began:
					if(SneakBtn)
						GUI.DrawTexture(rect, textures[0]);
					else
					{
						GUI.DrawTexture(rect, textures[2]);
					}
					break;

				case TouchPhase.Stationary:
					if(SneakBtn)
						GUI.DrawTexture(rect, textures[0]);
					else
					{
						GUI.DrawTexture(rect, textures[2]);
					}
					if(InfoBtn && GameInfo.Instance != null)
						GameInfo.Instance.ShowInteractionIcon = true;
					break;

				case TouchPhase.Moved:
					if(SneakBtn)
					{
						GUI.DrawTexture(rect, textures[0]);
					}
					else
					{
						GUI.DrawTexture(rect, textures[2]);
					}
					break;
				}
			}
			else if(SneakBtn)
			{
				if(GameInfo.Instance.Woody.MbSneakToggle)
					GUI.DrawTexture(rect, textures[2]);
				else
					GUI.DrawTexture(rect, textures[1]);
			} else 
			{
				GUI.DrawTexture(rect, textures[1]);
				if(InfoBtn && GameInfo.Instance != null)
					GameInfo.Instance.ShowInteractionIcon = false;
			}
		}
	}

	/// <summary>
	/// Scrolls so the newest items are visible, e.g. 7 items and 5 slots give begin 2; with no more
	/// items than slots, the position is unchanged.
	/// </summary>
	internal void OnInventoryAdded()
	{
		if(Woody.InvManager.InventoryItems.Count > InventoryRects.Length)
			DisplayedItemsBegin = Woody.InvManager.InventoryItems.Count - InventoryRects.Length;

		CheckDisplayedItemsBegin();
	}

	/// <summary>
	/// Pulls the window back when it would run past the end, e.g. 6 items and 5 slots with begin 2
	/// give 1; with 3 items, 3 − 5 = −2 is clamped to 0.
	/// </summary>
	internal void OnInventoryRemoved()
	{
		if(DisplayedItemsBegin >= Woody.InvManager.InventoryItems.Count - InventoryRects.Length)
			DisplayedItemsBegin = Woody.InvManager.InventoryItems.Count - InventoryRects.Length;

		CheckDisplayedItemsBegin();
	}

	private void CheckDisplayedItemsBegin()
	{
		if(DisplayedItemsBegin < 0)
			DisplayedItemsBegin = 0;
	}

	/// <summary>
	/// Chooses one icon per visible slot. The selected item shows its pressed icon and a UseWith
	/// tooltip, unless its item refuses OnIconPressed or the game is ending; in that case it is
	/// deselected and shows the normal icon. A hovered item shows its hover icon, and a tooltip
	/// only if nothing is selected. A second pass times hovering for the description bubble.
	/// </summary>
	protected virtual void DrawInventory()
	{
		bool somethingHover = false;
		for(int i = 0; i < InventoryRects.Length && i + DisplayedItemsBegin < Woody.InvManager.InventoryItems.Count; i++)
		{
			if(Woody.InvManager.CurrentInventory == Woody.InvManager.InventoryItems[i + DisplayedItemsBegin])
			{
				if(Woody.InvManager.CurrentInventory.Item == null || (Woody.InvManager.CurrentInventory.Item.OnIconPressed() && !GameInfo.Instance.GameEnding))
				{
					if(Woody.HoverItem == null)
						SetTooltip(TooltipState.UseWith, Woody.InvManager.InventoryItems[i + DisplayedItemsBegin].NameString, Woody.EmptyUseString);
					else
						SetTooltip(TooltipState.UseWith, Woody.InvManager.InventoryItems[i + DisplayedItemsBegin].NameString, Woody.HoverItem.GetNameString());
					Graphics.DrawTexture(InventoryRects[i], Woody.InvManager.InventoryItems[i + DisplayedItemsBegin].IconPres);
				} 
				else 
				{
					Woody.InvManager.SetCurrentInventory(null);
					Graphics.DrawTexture(InventoryRects[i], Woody.InvManager.InventoryItems[i + DisplayedItemsBegin].IconNorm);
				}
			}
			else if (Helpers.PointInRect(MousePosition, InventoryRects[i])&& !GameInfo.Instance.GameEnding)
			{
				if(Woody.InvManager.CurrentInventory == null)
					SetTooltip(TooltipState.UseWith, Woody.InvManager.InventoryItems[i + DisplayedItemsBegin].NameString, Woody.EmptyUseString);
				Graphics.DrawTexture(InventoryRects[i], Woody.InvManager.InventoryItems[i + DisplayedItemsBegin].IconHov);
			}
			else
			{
				if(!OnlyOnce)
				{
					OnlyOnce = true;
					if(Woody.InvManager.FirstInventoryItem)
						Woody.InvManager.InventoryItems[i].Initialize(false);
				}
				Graphics.DrawTexture(InventoryRects[i], Woody.InvManager.InventoryItems[i + DisplayedItemsBegin].IconNorm);
			}

			if (Helpers.PointInRect(MousePosition, InventoryRects[i])&& !GameInfo.Instance.GameEnding)
			{
				somethingHover = true;
				Inventory item = Woody.InvManager.InventoryItems[i + DisplayedItemsBegin];
				InventoryType inventoryType = item.Type;
				// Since hover is tracked by type, moving between two items of the same type keeps
				// the timer running; a new type restarts it.
				if(inventoryType == HoverInventory)
				{
					if(Time.time - InventoryHoverStart > InventoryTooltipHoverInterval && !string.IsNullOrEmpty(item.DescriptionString))
					{
						Rect descriptionRect;
						// The bubble is shifted left by width/2.5, or only width/4 for the first
						// slot; a 200-wide bubble moves 80 or 50 pixels.
						float xOffset = 2.5f;
						if(i == 0)
							xOffset = 4f;
						if(item.LongDescription)
						{
							descriptionRect = new Rect(InventoryRects[i].xMin - (LongTextBubbleRect.width / xOffset), InventoryRects[i].yMin - LongTextBubbleRect.height, LongTextBubbleRect.width, LongTextBubbleRect.height);
							Graphics.DrawTexture(descriptionRect, LongTextBubbleTexture);
						} else
						{
							descriptionRect = new Rect(InventoryRects[i].xMin - (TextBubbleRect.width / xOffset), InventoryRects[i].yMin - TextBubbleRect.height, TextBubbleRect.width, TextBubbleRect.height);
							Graphics.DrawTexture(descriptionRect, TextBubbleTexture);
						}
						Helpers.DrawLabel(descriptionRect, item.DescriptionString, DescriptionStyle);
					}
				}
				else
				{
					HoverInventory = inventoryType;
					InventoryHoverStart = Time.time;
				}
			}
		}
		// Resets tracking once the cursor leaves the strip, so the next hover starts a fresh
		// delay.
		if(!somethingHover)
			HoverInventory = InventoryType.IT_NONE;
	}

	/// <summary>
	/// Ignored entirely while ColoredTooltip is set, including the state. Examine, Open, Hide and
	/// UseWith need two args, the others need one, and GoTo empties the text. Example:
	/// UseWith("Hammer", "Door") gives Woody.UseString + "Hammer" + Woody.WithString + "Door".
	/// </summary>
	internal void SetTooltip(TooltipState TooltipState, params string[] args)
	{
		if(!ColoredTooltip)
		{
			CurrentTooltipState = TooltipState;

			switch(TooltipState)
			{
				case TooltipState.Examine:
					Tooltip = args[0] + args[1];
					break;
				case TooltipState.Open:
					Tooltip = args[0] + args[1];
					break;
				case TooltipState.Hide:
					Tooltip = args[0] + args[1];
					break;
				case TooltipState.LookAt:
					Tooltip = Woody.LookAtString + args[0];
					break;
				case TooltipState.Use:
					Tooltip = Woody.UseString + args[0];
					break;
				case TooltipState.UseWith:
					Tooltip = Woody.UseString + args[0] + Woody.WithString + args[1];
					break;
				case TooltipState.GoTo:
					Tooltip = string.Empty;
					break;
				case TooltipState.End:
					Tooltip = Woody.EndString + args[0];
					break;
				default:
					break;
			}
		}

		if (string.IsNullOrEmpty(Tooltip))
			return;
	}

	/// <summary>
	/// Unfreezes first so that text set during UpdateHover is accepted, then freezes it again
	/// unless the state is GoTo.
	/// </summary>
	private void UpdateTooltip()
	{
		ClearPermanentTooltip();
		Woody.MouseCursor.UpdateHover(true);
		MakePermanentTooltip();
	}

	internal void MakePermanentTooltip()
	{
		if(CurrentTooltipState != TooltipState.GoTo)
			ColoredTooltip = true;
	}

	internal void ClearPermanentTooltip()
	{
		ColoredTooltip = false;
	}

	protected virtual void DrawTooltip()
	{
		if(ColoredTooltip)
			GUI.TextArea(TooltipRect, Tooltip, ColoredTooltipStyle);
		else
			GUI.TextArea(TooltipRect, Tooltip, TooltipStyle);
	}

	/// <summary>
	/// Without a Mother it draws the main and Rottweiler-only backgrounds; with one, the alternate
	/// and combined backgrounds. The mobile Woody background is drawn in both cases.
	/// </summary>
	protected virtual void DrawBase()
	{
		if(Mother == null)
		{
			Graphics.DrawTexture(MainBackgroundRect, MainBackground);
			Graphics.DrawTexture(RottweilerOnlyBackgroundRect, RottweilerOnlyBackground);
		}
		else
		{
			Graphics.DrawTexture(AlternateBackgroundRect, AlternateBackground);
			Graphics.DrawTexture(RottweilerAndMotherBackgroundRect, RottweilerAndMotherBackground);
		}

		Graphics.DrawTexture(WoodyMobileBackgroundRect, WoodyMobileBackground);
	}

	/// <summary>
	/// Truncates TimeSeconds to whole seconds and formats it as mm:ss, e.g. 125.7 becomes "02:05".
	/// The shadow is drawn first so the main label lies over it. Untimed games show "--:--", and
	/// nothing is shown when NFH2Path is on.
	/// </summary>
	protected virtual void DrawTime()
	{
		if(Level.TimedGame)
		{	
			int seconds;
			seconds = (int)GameInfo.Instance.TimeSeconds;
			string minutes, secs;
			minutes = (seconds / 60).ToString("00");
			secs = (seconds % 60).ToString("00");
			if(!GameInfo.Instance.Woody.NFH2Path)
			{
				Helpers.DrawLabel(TimeShadowRect, minutes+ ":" + secs, TimeShadowStyle);
				Helpers.DrawLabel(TimeRect, minutes+ ":" + secs, TimeStyle);
			}
		}
		else if(!GameInfo.Instance.Woody.NFH2Path)
		{
			Helpers.DrawLabel(TimeShadowRect, "--:--", TimeShadowStyle);
			Helpers.DrawLabel(TimeRect, "--:--", TimeStyle);
		}
	}

	/// <summary>
	/// Advances each active face animation once per repaint and draws its frame. A think bubble's
	/// icon prefers the action's BubbleIconActive; without one, the Rottweiler uses BubbleIcon and
	/// the Mother uses BubbleMotherIcon.
	/// </summary>
	protected virtual void DrawCharacters()
	{
		WoodyActiveAnim.Update();
		Graphics.DrawTexture(WoodyFaceRect, WoodyFace[WoodyActiveAnim.Frame]);

		RottweilerActiveAnim.Update();
		Graphics.DrawTexture(RottweilerFaceRect, RottweilerFaces[RottweilerActiveAnim.Frame]);
		
		if(!DisableRottweilerThinkBubble)
		{
			Graphics.DrawTexture(RottweilerThinkBubbleRect, RottweilerThinkBubble);

			if(Rottweiler != null && Rottweiler.ActionManager.CurrentAction!= null)
			{
				if(Rottweiler.ActionManager.CurrentAction.BubbleIconActive == null)
					Graphics.DrawTexture(RottweilerThinkBubbleIconRect, Rottweiler.ActionManager.CurrentAction.BubbleIcon);
				else
					Graphics.DrawTexture(RottweilerThinkBubbleIconRect, Rottweiler.ActionManager.CurrentAction.BubbleIconActive);
			}
		}

		if(Mother != null)
		{
			MotherActiveAnim.Update();
			Graphics.DrawTexture(MotherFaceRect, MotherFaces[MotherActiveAnim.Frame]);
		
			if(!DisableMotherThinkBubble)
			{
				Graphics.DrawTexture(MotherThinkBubbleRect, MotherThinkBubble);

				if(Mother.ActionManager != null && Mother.ActionManager.CurrentAction != null)
				{
					if(Mother.ActionManager.CurrentAction.BubbleIconActive == null)
						Graphics.DrawTexture(MotherThinkBubbleIconRect, Mother.ActionManager.CurrentAction.BubbleMotherIcon);	
					else
						Graphics.DrawTexture(MotherThinkBubbleIconRect, Mother.ActionManager.CurrentAction.BubbleIconActive);
				}
			}
		}
	}

	/// <summary>
	/// While TrickAnim runs, the newest completed slot skips its full texture and gets the
	/// animation frame, offset by TrickDoneAdjustRect. Example: 3 completed gives slots 0 and 1
	/// full, the animation at slot 2 and later slots empty. CompletedTricksCount must then be at
	/// least 1.
	/// </summary>
	protected virtual void DrawTricks()
	{
		for(int i = 0; i < TricksRects.Length;i++)
		{
			if(i < GameInfo.Instance.CompletedTricksCount)
			{
				if(i < GameInfo.Instance.CompletedTricksCount-1 || !TrickAnim.Running)
					Graphics.DrawTexture(TricksRects[i], TrickFull);
			}				
			else
				Graphics.DrawTexture(TricksRects[i], TrickEmpty);
		}
		if(TrickAnim.Running)
		{
			TrickAnim.Update();
			Rect rect = new Rect(TricksRects[GameInfo.Instance.CompletedTricksCount-1].xMin + TrickDoneAdjustRect.xMin, TricksRects[GameInfo.Instance.CompletedTricksCount-1].yMin + TrickDoneAdjustRect.yMin, TrickDoneAdjustRect.width, TrickDoneAdjustRect.height);
			Graphics.DrawTexture(rect, TrickDoneAnimation[TrickAnim.Frame]);
		}

		StatueAnim.Update();
		Graphics.DrawTexture(StatueRect, Statue[StatueAnim.Frame]);
	}

	/// <summary>
	/// The full texture is cropped from the bottom. The top moves down by the unfilled share and
	/// the height becomes the filled share, e.g. top 100, height 200 and a meter of 25 give top 250
	/// and height 50. A UV rect starting at v = 0 takes the matching lower part of the texture.
	/// </summary>
	protected virtual void DrawAngryMeter()
	{
		if(Rottweiler != null)
		{
			Graphics.DrawTexture(AngryMeterEmptyRect, AngryMeterEmpty);
			if(Rottweiler.AngryMeter > 0)
			{
				if(Time.time - LastUpdateAngryMeterTime > UpdateAngryMeterInterval)
				{
					AngryMeterFullRect = new Rect(AngryMeterFullRect.xMin, AngryMeterOriginalTop + (AngryMeterOriginalHeight*(100-Rottweiler.AngryMeter)/100), AngryMeterFullRect.width, (AngryMeterOriginalHeight * Rottweiler.AngryMeter)/100);
					AngryMeterFullUVRect = new Rect(0, 0, 1, Rottweiler.AngryMeter/100);
					LastUpdateAngryMeterTime = Time.time;
				}
				Graphics.DrawTexture(AngryMeterFullRect, AngryMeterFull, AngryMeterFullUVRect, 0, 0, 0, 0);
			}
			WhistleAnim.Update();
			Graphics.DrawTexture(WhistleRects[WhistleAnim.Frame], Whistle[WhistleAnim.Frame]);
		}
	}

	/// <summary>
	/// Returns true when the HUD consumed the click, and the checks run in priority order. While
	/// the game is ending, only the scoreboard buttons (Classic, ended, menu closed) and Power
	/// respond. Otherwise, clicking an unselected slot selects it. Any other click first applies
	/// the selected item, refreshes the tooltip and deselects, and only then tests the remaining
	/// buttons and faces.
	/// </summary>
	internal bool CheckClick()
	{
		if(Level.CurrentLevel.IsExitConfirmationShown) return false;

		if(GameInfo.Instance.GameEnding)
		{
			if(GameInfo.Instance.GameEnded && GameInfo.Instance.GameMode == GameMode.Classic && !Woody.InGameMenu.enabled)
			{
				if(Helpers.PointInRect(MousePosition, RestartButtonRect))
				{
					Level.CurrentLevel.LevelLoader.LoadLevel(Application.loadedLevelName, false);
					return true;
				}
				else if(Helpers.PointInRect(MousePosition, OkButtonRect))
				{
					Level.OpenLevelSelection = true;
					Level.CurrentLevel.LevelLoader.LoadLevel(GameInfo.Instance.EntryLevel, false);
					return true;
				}
			}

			if(Helpers.PointInRect(MousePosition, PowerRect))
			{
				Woody.ToggleMenu();
				return true;
			}

			return false;
		}

		for(int i = 0; i < InventoryRects.Length && i + DisplayedItemsBegin < Woody.InvManager.InventoryItems.Count; i++)
		{
			if(Helpers.PointInRect(MousePosition, InventoryRects[i]) && Woody.InvManager.CurrentInventory != Woody.InvManager.InventoryItems[i + DisplayedItemsBegin])
			{
				LastClickCheckTime = Time.time;
				Woody.SetCurrentInventory(Woody.InvManager.InventoryItems[i + DisplayedItemsBegin]);
				SetTooltip(TooltipState.UseWith, Woody.InvManager.InventoryItems[i + DisplayedItemsBegin].NameString, Woody.EmptyUseString);
				return true;
			}
		}
		
		LastClickCheckTime = Time.time;
		Woody.SetUsedInventory(Woody.InvManager.CurrentInventory);
		UpdateTooltip();
		Woody.SetCurrentInventory(null);
		Woody.MouseCursor.UpdateHover(true);
		if(Woody.HoverItem == null)
			ClearPermanentTooltip();

		if(Helpers.PointInRect(MousePosition, InventoryPreviousRect) && DisplayedItemsBegin > 0)
		{
			DisplayedItemsBegin--;
			return true;
		}

		if(Helpers.PointInRect(MousePosition, InfoRect))
			return true;

		if(Helpers.PointInRect(MousePosition, SneakRect) && SneakButtons != null && SneakButtons.Length == 3 && !GameInfo.Instance.GameEnding && !Level.CurrentLevel.IsExitConfirmationShown)
		{
			if(GameInfo.Instance.Woody != null)
			{
				GameInfo.Instance.Woody.ToggleSneak();
			}

			return true;
		}
		if(Helpers.PointInRect(MousePosition, InventoryNextRect) && DisplayedItemsBegin + MaxInventoryItemsDisplayed < Woody.InvManager.InventoryItems.Count)
		{
			DisplayedItemsBegin++;
			return true;
		}
		if(Helpers.PointInRect(MousePosition, PowerRect))
		{
			Woody.ToggleMenu();
			return true;
		}
		if(Helpers.PointInRect(MousePosition, CompleteRect) && GameInfo.Instance.CompletedTricksCount >= GameInfo.Instance.WinningTricksCount)
		{
			GameInfo.Instance.FinishGameOnHUDClick();
			return true;
		}
		if(Helpers.PointInRect(MousePosition, WoodyFaceRect))
		{
			GameInfo.Instance.GameCamera.SnapToWoody();
			return true;
		}
		if(Helpers.PointInRect(MousePosition, RottweilerFaceRect))
		{
			GameInfo.Instance.GameCamera.SnapToRottweiler();
			return true;
		}
		if(Helpers.PointInRect(MousePosition, MotherFaceRect))
		{
			GameInfo.Instance.GameCamera.SnapToMother();
			return true;
		}
		
		#region ALWAYS_CLEAR_ON_MOBILE_TAP
		// With no tracked touch, as with a mouse only, or a hold longer than 0.3 s, the tooltip is
		// cleared and true is returned; a shorter tap resets the tracking and returns false.
		if(!HasFingerPressed || (HasFingerPressed && TimeSinceLastFingerPressed > 0.3f))
		{
		  HasFingerPressed = false;
		  TimeSinceLastFingerPressed = 0f;
	      Woody.ClearTooltip();
		  return true;
		}

	  	HasFingerPressed = false;
	    TimeSinceLastFingerPressed = 0f;
		#endregion

		return false;
	}

	internal void PlayTrickDone()
	{
		TrickAnim.Restart();
	}

	internal void PlayStatueAchieved()
	{
		StatueAnim.Restart();
	}

	/// <summary>
	/// An unlisted level keeps the previous active animation and restarts it. PlayRottweilerIdle
	/// goes to Restart as the hook back to the idle loop, the same pattern as the other non-idle
	/// Play methods.
	/// </summary>
	internal void PlayRottweilerAngry(RottweilerAngerLevel level)
	{
		switch(level)
		{
			case RottweilerAngerLevel.Level1:
				RottweilerActiveAnim = RottweilerAngry1Anim;
				break;
			case RottweilerAngerLevel.Level2:
				RottweilerActiveAnim = RottweilerAngry2Anim;
				break;
			case RottweilerAngerLevel.Level3:
				RottweilerActiveAnim = RottweilerAngry3Anim;
				break;
		}
		RottweilerActiveAnim.Restart(PlayRottweilerIdle);
	}

	internal void PlayRottweilerSleep()
	{
		RottweilerActiveAnim = RottweilerSleepAnim;
		RottweilerActiveAnim.Restart(PlayRottweilerIdle);
	}

	internal void PlayRottweilerIdle()
	{
		RottweilerActiveAnim = RottweilerIdleAnim;
		RottweilerActiveAnim.Restart();
	}

	internal void PlayRottweilerBlind()
	{
		RottweilerActiveAnim = RottweilerBlindAnim;
		RottweilerActiveAnim.Restart(PlayRottweilerIdle);
	}

	internal void PlayWoodyIdle()
	{
		WoodyActiveAnim = WoodyIdleAnim;
		WoodyActiveAnim.Restart();
	}

	internal void PlayWoodyLaugh()
	{
		WoodyActiveAnim = WoodyLaughAnim;
		WoodyActiveAnim.Restart(PlayWoodyIdle);
	}

	internal void PlayMotherIdle()
	{
		MotherActiveAnim = MotherIdleAnim;
		MotherActiveAnim.Restart();
	}

	internal void PlayMotherBlind()
	{
		MotherActiveAnim = MotherBlindAnim;
		MotherActiveAnim.Restart(PlayMotherIdle);
	}

	internal void PlayMotherAngry()
	{
		MotherActiveAnim = MotherAngryAnim;
		MotherActiveAnim.Restart(PlayMotherIdle);
	}

	internal void PlayMotherSleep()
	{
		MotherActiveAnim = MotherSleepAnim;
		MotherActiveAnim.Restart(PlayMotherIdle);
	}

	internal void PlayCompleteEpisodeEnabled()
	{
		CompleteEpisodeAnim.Restart();
	}

	/// <summary>
	/// The sound is optional and plays at the HUD's transform position before the animation
	/// restarts.
	/// </summary>
	internal void PlayWhistle()
	{
		if(WhistlingSound != null)
			Helpers.PlaySound(WhistlingSound, transform.position, 1f, 0);
		WhistleAnim.Restart();
	}

	/// <summary>
	/// Called after DrawHUD in OnGUI, so the trick camera background covers the HUD when the trick
	/// camera is on.
	/// </summary>
	internal void TrickCameraHUD()
	{
		if(GameInfo.Instance != null && GameInfo.Instance.IsTrickCameraOn && TrickCameraBackground != null)
		{
			GUI.DrawTexture(TrickCameraBackgroundRect, TrickCameraBackground);
		}
	}
}
