/*
 * Steers the tutorial camera through two tricks on the Rottweiler with a small state machine.
 * Start waits for the first trick, MumSmearedTrick follows it until it ends, Hold waits for the
 * marble trick at a door, and MarbleTrick follows that trick. Update moves between states,
 * LateUpdate snaps the camera to the Rottweiler while a trick is active, and OnGUI draws the
 * camera overlay in the same cases.
 */
using UnityEngine;

public class TutorialScriptCamera : MonoBehaviour
{
	public TrickItem MumSmeared;
	public TrickItem Marble;

	public Texture CameraOverlay;

	public Rect CameraOverlayRect;

	protected enum RottweilerState
	{
		Start,
		MumSmearedTrick,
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

	bool trickDone = false;

	// Update is called once per frame
	void Update ()
	{
		if (State != RottweilerState.End)
		{
			// A game that is ending or has ended overrides any state, and End has no exit.
			if (GameInfo.Instance.GameEnding || GameInfo.Instance.GameEnded)
			{
				State = RottweilerState.End;
				
			}
		}

		switch (State)
		{
			case RottweilerState.Start:
				// Waits for the first trick, so a walk before it does not use up the trick's camera.
				if (Rottweiler.Velocity.magnitude > 0 && MumSmeared.IsTricked())
				{
					State = RottweilerState.MumSmearedTrick;
				}
			break;
			case RottweilerState.MumSmearedTrick:
				if (!MumSmeared.IsTricked())
				{
					State = RottweilerState.Hold;
				}
			break;
			case RottweilerState.Hold:
				if (Rottweiler.IsPassingDoor() && Marble.IsTricked())
				{
					State = RottweilerState.MarbleTrick;
				}
				break;
			case RottweilerState.End:
			break;
		}
	}

	/// <summary>
	/// Runs after every Update of the frame, so the snap uses the state set in this frame.
	/// </summary>
	void LateUpdate()
	{
		switch (State)
		{
			case RottweilerState.MumSmearedTrick:
				if (MumSmeared.IsTricked() && !Rottweiler.IsPassingDoor())
				{
					GameInfo.Instance.GameCamera.SnapToRottweilerImmediate();
				}
				break;

			case RottweilerState.MarbleTrick:
				if (Marble.IsTricked())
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
			case RottweilerState.MumSmearedTrick:
				if (MumSmeared.IsTricked())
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

	/// <summary>
	/// True for the whole of both following states, even while the trick itself is not active.
	/// </summary>
	public bool IsFollowingRottweiler()
	{
		return State == RottweilerState.MarbleTrick || State == RottweilerState.MumSmearedTrick;
	}
}
