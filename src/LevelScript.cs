/*
 * Runs a tutorial as an ordered list of steps. When initialized, each LevelScriptAction registers
 * one completion target (an item, door, zone or map location) with the item or with Woody, and
 * restarts its hint animations. Complete clears that target, applies the lock and unlock lists and
 * can unfreeze the Rottweiler. LevelScript keeps the current step's index and draws its arrow,
 * sign, message box and director faces on each repaint. CompleteCurrentAction fires
 * OnCompleteCurrentAction, completes the step, initializes the next one and calls ForceWinGame
 * after the last.
 */
using UnityEngine;

[System.Serializable]
public class LevelScriptAction
{
	/// <summary>
	/// Passed on as Woody's ScriptLocationThreshold, and used only when the step targets a plain
	/// location.
	/// </summary>
	public float Threshold = 0.03f;

	public bool Completed;

	public Vector2 Location;

	public Item Item;

	public bool CompleteOnLookAt;

	public Door Door;

	public Zone Zone;

	public string Description;

	public string DescriptionMobile;

	public string AlternateDescription;

	public string AlternateDescriptionMobile;

	public bool UseAlternateDescriptionOnTrick;

	public bool UseAlternateDescriptionOnRottweilerAction;

	public Texture Texture;

	public bool SmallDescription;

	public Door[] DoorsToUnlock;

	public Door[] DoorsToLock;

	public Item[] ItemsToUnlock;

	public Item[] ItemsToLock;

	public bool UnfreezeNeighbor;

	public Vector3 AnimOffset;

	public bool DrawArrow;

	public bool DrawArrowRight;

	public bool DrawSign;

	public bool ForceAdvanceAction;

	public int ActionIndexAfterForceAdvanceAction;

	LevelScript LevelScript;

	internal bool UseAlternateDescription;

	/// <summary>
	/// Returns the Item's world position when an Item is set; otherwise returns Location widened to
	/// a Vector3 with z of 0.
	/// </summary>
	internal Vector3 ActionLocation
	{
		get
		{
			if (Item != null)
				return Item.transform.position;
			else
				return Location;
		}
	}

	internal void Initialize(LevelScript script)
	{
		LevelScript = script;
		Completed = false;
		// The keys are replaced in place by their localized text.
		Description = LocalizationManager.GetString(Description);
		DescriptionMobile = LocalizationManager.GetString(DescriptionMobile);		
		AlternateDescription = LocalizationManager.GetString(AlternateDescription);
		AlternateDescriptionMobile = LocalizationManager.GetString(AlternateDescriptionMobile);

		// Only the first non-null of Item, Door and Zone is registered, with a location as
		// fallback; Complete checks them in the same order so it clears the same target.
		if (Item != null)
		{
			Item.SignalScript = true;
			Item.SignalOnLookAt = CompleteOnLookAt;
		}
		else if (Door != null)
		{
			GameInfo.Instance.Woody.SignalScriptDoor = Door;
		}
		else if (Zone != null)
		{
			GameInfo.Instance.Woody.SignalScriptZone = Zone;
		}
		else
		{
			GameInfo.Instance.Woody.SignalScriptOnLocation = true;
			GameInfo.Instance.Woody.ScriptLocation = Location;
			GameInfo.Instance.Woody.ScriptLocationThreshold = Threshold;
		}

		if (DrawArrow)
			LevelScript.ArrowAnim.Restart();

		if (DrawArrowRight)
			LevelScript.ArrowRightAnim.Restart();

		if (DrawSign)
			LevelScript.SignAnim.Restart();
	}

	internal void Complete()
	{
		Completed = true;
		if (Item != null)
		{
			Item.SignalScript = false;
			Item.SignalOnLookAt = false;
		}
		else if (Door != null)
		{
			GameInfo.Instance.Woody.SignalScriptDoor = null;
			LevelScript.StopWoody();
		}
		else if (Zone != null)
		{
			GameInfo.Instance.Woody.SignalScriptZone = null;
		}
		else
		{
			GameInfo.Instance.Woody.SignalScriptOnLocation = false;
			LevelScript.StopWoody();
		}

		for (int i = 0; i < DoorsToUnlock.Length; i ++)
		{
			DoorsToUnlock[i].Unlock();
		}
		for (int i = 0; i < ItemsToUnlock.Length; i ++)
		{
			ItemsToUnlock[i].Locked = false;

			if (ItemsToUnlock[i].MouseOverSystemForTutorial)
			{
				ItemsToUnlock[i].SetMouseOverNotLocked();
			}
		}
		if(ItemsToLock != null){
			for (int i = 0; i < ItemsToLock.Length; i ++)
			{
				ItemsToLock[i].Locked = true;
				
			}
		}
		if(DoorsToLock != null){
			for (int i = 0; i < DoorsToLock.Length; i ++)
			{
				DoorsToLock[i].Locked = true;		
				
			}
		}

		// Forwards the force-advance flag and the target index to the Rottweiler's ActionManager.
		if (UnfreezeNeighbor)
			GameInfo.Instance.Rottweiler.ActionManager.Unfreeze(true, ForceAdvanceAction, ActionIndexAfterForceAdvanceAction);

		UseAlternateDescription = false;
	}

	/// <summary>
	/// Returns only the mobile texts; the desktop Description fields are localized but never read
	/// here.
	/// </summary>
	internal string GetDescription()
	{
		if (!UseAlternateDescription)
			return DescriptionMobile;
		return AlternateDescriptionMobile;
	}
}

public class LevelScript : MonoBehaviour
{

	public HUDAnimation ArrowAnim;

	public HUDAnimation ArrowRightAnim;

	public HUDAnimation SignAnim;


    public Texture[] Arrow;

    public Texture[] ArrowRight;

    public Texture[] Sign;

	public LevelScriptAction[] Actions;

	public Texture MessageBackground;

    public Texture MessageBackgroundSmall;

	public Rect MessageRect;

	public Rect DescriptionRect;

    public Rect DescriptionRectSmall;

	public GUIStyle MessageStyle;

	public GUIDepth depth = GUIDepth.BackHUD;

	protected DirectorAnimation DirectorAnimation;

	internal int ActionIndex;

    public ArrowSignDepth arrowSignDepth;

	/// <summary>
	/// Becomes null once ActionIndex passes the last action, which stops OnGUI from drawing hints.
	/// </summary>
	internal LevelScriptAction CurrentAction
	{
		get
		{
			return ActionIndex < Actions.Length ? Actions[ActionIndex] : null;
		}
	}

	private float FontSize = 16f;
	private float DefaultHeight = 768.0f;
	private float DefaultWidth = 1024.0f;
	private float CalculatedtHeight;
	private float CalculatedtWidth;
	private float SignWidth;
	private float SignHeight;
	private float ArrowSize;

	public delegate void EventManager();
	public static event EventManager OnCompleteCurrentAction;

	void Start()
	{
		MessageStyle.fontSize = (int) CalculateFontSize(1);
		ArrowAnim.Initialize();
		ArrowRightAnim.Initialize();
		SignAnim.Initialize();
		// With an empty Actions list no step is initialized, and CurrentAction is null from the
		// start.
		if (Actions.Length > 0)
		{
			ActionIndex = 0;
			CurrentAction.Initialize(this);
		}

		DirectorAnimation = gameObject.GetComponentInChildren<DirectorAnimation>();
		DirectorAnimation.Restart();

		Helpers.AdjustRectangle(ref MessageRect);
		Helpers.AdjustRectangle(ref DescriptionRect);
		Helpers.AdjustRectangle(ref DescriptionRectSmall);
	}

	public float CalculateFontSize(int adjust){
		CalculatedtWidth  = Screen.width/DefaultWidth;
		CalculatedtHeight = Screen.height/DefaultHeight;
		FontSize  = (CalculatedtWidth + CalculatedtHeight) * 10.0f;
		return FontSize - adjust;
	}

	void OnGUI()
	{
		Helpers.SetGUIDepth(depth);
		if (Event.current.type == EventType.Repaint && CurrentAction != null && !GameInfo.Instance.Woody.HasAnyMenuOpen())
		{
			// Converts the step's world point plus AnimOffset to screen space; GUI y runs
			// downward, so the Rect uses Screen.height minus pos.y.
			Vector3 pos = Camera.main.WorldToScreenPoint(CurrentAction.ActionLocation + CurrentAction.AnimOffset);
			Rect rect = new Rect(pos.x, Screen.height - pos.y, 0, 0);
			if (CurrentAction.DrawArrow)
			{
				// Integer arithmetic scales 64 px at a height of 768, so a 1080-high screen gives
				// 1080 * 64 / 768 = 90.
				ArrowSize = (Screen.height * 64/768);
				rect.width = ArrowSize;
				rect.height = ArrowSize;
				ArrowAnim.Update();
				GUI.DrawTexture(rect, Arrow[ArrowAnim.Frame]);
			}

			if (CurrentAction.DrawArrowRight)
			{
				ArrowSize = (Screen.height * 64/768);
				rect.width = ArrowSize;
				rect.height = ArrowSize;
				ArrowRightAnim.Update();
				GUI.DrawTexture(rect, ArrowRight[ArrowRightAnim.Frame]);
			}

			if (CurrentAction.DrawSign)
			{
				// The sign scales from 128x64 at 1024x768, for example to 240x90 at 1920x1080.
				SignWidth = (Screen.width * 128/1024);
				SignHeight = (Screen.height * 64/768);
				rect.width = SignWidth;
				rect.height = SignHeight;
				SignAnim.Update();
				GUI.DrawTexture(rect, Sign[SignAnim.Frame]);
			}

			if (!Actions[ActionIndex].SmallDescription)
			{
				GUI.DrawTexture(MessageRect, MessageBackground);
				// Literal backslash-n sequences in the localized text become real line breaks.
				Helpers.DrawLabel(DescriptionRect, CurrentAction.GetDescription().Replace("\\n", "\n"), MessageStyle);
			}
			else if (Actions[ActionIndex].SmallDescription)
			{
				GUI.DrawTexture(MessageRect, MessageBackgroundSmall);
				Helpers.DrawLabel(DescriptionRectSmall, CurrentAction.GetDescription().Replace("\\n", "\n"), MessageStyle);
			}

			DirectorAnimation.DrawFaces();
		}
	}

	/// <summary>
	/// Subscribers run before the step is completed, so CurrentAction still points at the step
	/// being finished.
	/// </summary>
	internal void CompleteCurrentAction()
	{
		if(OnCompleteCurrentAction != null)OnCompleteCurrentAction();
		
		CurrentAction.Complete();
		DirectorAnimation.StartDirectorAnimation = true;
		// After the last step, ActionIndex equals Actions.Length, CurrentAction becomes null and
		// the game is forced to a win.
		ActionIndex ++;
		if (ActionIndex < Actions.Length)
		{
			CurrentAction.Initialize(this);
		}
		else
		{
			WinGame();
		}
	}

	internal void FreezeNeighbor()
	{
		GameInfo.Instance.Rottweiler.Freeze();
	}

	internal void ContinueNeighbor()
	{
		GameInfo.Instance.Rottweiler.ContinueMovement();
	}
	
	internal void WakeAlerter()
	{
		GameInfo.Instance.Alerter.WakeUp();
	}

	/// <summary>
	/// Stops and then resumes movement before switching to the standing animation; Complete calls
	/// this for door and location steps.
	/// </summary>
	internal void StopWoody()
	{
		GameInfo.Instance.Woody.StopMovement();
		GameInfo.Instance.Woody.ContinueMovement();
		GameInfo.Instance.Woody.AnimController.SwitchToStandAnimation();
	}

	private void WinGame()
	{
		GameInfo.Instance.ForceWinGame();
	}

	/// <summary>
	/// The GameInfo flag follows this component's enabled state, and the null check covers enabling
	/// or disabling while no GameInfo instance exists.
	/// </summary>
	private void OnEnable()
	{
		if (GameInfo.Instance != null)
		{
			GameInfo.Instance.IsTutorialEnabled = true;
		}
	}

	private void OnDisable()
	{
		if (GameInfo.Instance != null)
		{
			GameInfo.Instance.IsTutorialEnabled = false;
		}
	}
}
