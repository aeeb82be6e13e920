/*
 * A variant of the tutorial camera sequence. Start turns to Dog once the Rottweiler moves, Dog
 * turns to Hold when the action manager reports StopDogAction, and Hold turns to MarbleTrick once
 * the marble is tricked, the fourth LevelScript action is complete and the Rottweiler stands
 * facing left. LateUpdate follows the Rottweiler in Dog and MarbleTrick except while it passes a
 * door, and OnGUI draws the overlay in those states.
 */
using UnityEngine;

public class TutorialScriptCameraIntro3 : MonoBehaviour
{
	public TrickItem Marble;
	public ActionManager RottActionManager;
	public LevelScript LevelScript;
	public Woody Woody;

	public Texture CameraOverlay;

	public Rect CameraOverlayRect;

	bool OnlyOneTime = false;

	protected enum RottweilerState
	{
		Start,
		Dog,
		Hold,
		MarbleTrick,
		End,
	}

	protected RottweilerState State;

	// Use this for initialization
	void Start ()
	{
		State = RottweilerState.Start;
		Helpers.AdjustRectangle(ref CameraOverlayRect);
	}

	Rottweiler Rottweiler
	{
		get
		{
			return GameInfo.Instance.Rottweiler;
		}
	}

	// Update is called once per frame
	void Update ()
	{

		// The first time the Rottweiler is frozen, the camera jumps to Woody and the flag is
		// cleared; OnlyOneTime keeps this from happening again.
		if (RottActionManager.FreezeNeighbour && !OnlyOneTime)
		{
			GameInfo.Instance.GameCamera.SnapToWoodyImmediate();
			RottActionManager.FreezeNeighbour = false;
			OnlyOneTime = true;
			
		}

		if (State != RottweilerState.End)
		{
			if (GameInfo.Instance.GameEnding || GameInfo.Instance.GameEnded)
			{
				State = RottweilerState.End;
				
			}
		}

		switch (State)
		{
			case RottweilerState.Start:
				if (Rottweiler.Velocity.magnitude > 0)
				{
					State = RottweilerState.Dog;
				}
			break;
			case RottweilerState.Dog:
				if (RottActionManager.StopDogAction)
				{
					State = RottweilerState.Hold;
				}
			break;
			case RottweilerState.Hold:
				// Actions[3] is the fourth step, so LevelScript needs at least four actions.
				if (Marble.IsTricked() && LevelScript.Actions[3].Completed && GameInfo.Instance.Rottweiler.AnimController.CurrentAnimation.Name == AnimationState.Stand_Left)
				{
					RottActionManager.FreezeNeighbour = false;
					// Clears the freeze and unfreezes with force advance on and action index 0, in
					// the same argument order that LevelScriptAction uses.
					RottActionManager.Unfreeze(true, true, 0);
					State = RottweilerState.MarbleTrick;
				}
				break;
			case RottweilerState.End:
			break;
		}
	}

	void LateUpdate()
	{
		switch (State)
		{
			case RottweilerState.Dog:
				
				if (!RottActionManager.StopDogAction && !GameInfo.Instance.Rottweiler.IsPassingDoor())
				{
					
					GameInfo.Instance.GameCamera.SnapToRottweilerImmediate();

				}
				break;

			case RottweilerState.MarbleTrick:
				if (Marble.IsTricked() && !GameInfo.Instance.Rottweiler.IsPassingDoor())
				{
					GameInfo.Instance.GameCamera.SnapToRottweilerImmediate();
				}
				break;
		}
	}

	void OnGUI()
	{
		Helpers.SetGUIDepth(GUIDepth.BackHUD);

		if (Event.current.type != EventType.Repaint)
		{
			return;
		}

		switch (State)
		{
			case RottweilerState.Dog:
				
				if (!RottActionManager.StopDogAction)
				{
					GUI.DrawTexture(CameraOverlayRect, CameraOverlay);
				}
				break;

			case RottweilerState.MarbleTrick:
				if (Marble.IsTricked())
				{
					GUI.DrawTexture(CameraOverlayRect, CameraOverlay);
				}
				break;
		}
	}

	public bool IsFollowingRottweiler()
	{
		return State == RottweilerState.MarbleTrick || State == RottweilerState.Dog;
	}
}
