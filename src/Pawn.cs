/*
 * Moves a game character through a level made of zones that are linked by doors, transitions and
 * usable items. A click point becomes a target by raycasting, the target becomes a Path of Steps
 * through Helpers.FindPath, and the pawn walks that path one step at a time. In each Update,
 * FindInput and ProcessMovement run WalkOnPath, which steers Velocity toward MoveLocation. Once
 * the pawn is close enough, the current step goes to MoveToItem, MoveToAdjacentZone or MoveToDoor,
 * and then TakeNextStep and AdvanceToNextMove load the next step. Passing a door takes several
 * frames: leave and enter animations hide the pawn, and OnDoorEnterAnimationFinished warps it and
 * changes its zone. The flags PortalMove, ItemMove, TransitionMove, MovingUp and MovingDown,
 * together with MoveIndex, carry state between these calls, and HasNeighborCaughtWoody and
 * HasMotherCaughtWoody test whether Woody shares a zone with the rottweiler or the mother.
 */
using System;
using UnityEngine;
using System.Linq;
using nfh;

public class Pawn : Actor
{

	//////////////////////////////////////////////////////
	//////////////////PUBLIC PROPERTIES//////////////////
	////////////////////////////////////////////////////

	public float Speed = 1.25f;
	/// <summary>
	/// SpeedSneaking replaces Speed as the per-frame movement multiplier while SneakFlag is set
	/// (see ProcessMovement).
	/// </summary>
	public float SpeedSneaking = 0.65f;

	/// <summary>
	/// Velocity magnitudes: ForceMagnitude for mostly horizontal walking and DoorForceMagnitude for
	/// vertical moves at doors, transitions and walk-up items. The Running variants are used
	/// instead while the pawn is in an urgent move.
	/// </summary>
	public float ForceMagnitude = 300f;
	public float DoorForceMagnitude = 80f;
	public float RunningForceMagnitude = 300f;
	public float RunningDoorForceMagnitude = 80f;

	public bool SneakFlag;

	/// <summary>
	/// Arrival radius for plain walking steps. MinDistToNextMove holds the radius for the current
	/// step, and AdvanceToNextMove replaces it with an item's UseDistance or ItemUseHeight on
	/// portal and item steps.
	/// </summary>
	private const float MinDistToWalkLocation = 0.03f;
	private float MinDistToNextMove;

	/// <summary>
	/// World-unit tolerances: the pawn counts as at its zone's floor height within 0.1 in y, and as
	/// lined up with a door or item within 0.1 in x.
	/// </summary>
	private const float ZoneYThreshold = 0.1f;
	private const float DoorDeltaXThreshold = 0.1f;
	private const float ItemDeltaXThreshold = 0.1f;
	
	/// <summary>
	/// Offset added to a door's position when the pawn is warped through it, so the pawn lands 0.3
	/// units below the door.
	/// </summary>
	public Vector3 DoorDistanceDelta = new Vector3 (0f, -0.3f, 0f);

	protected const float PortalInterval = 2f;

	/// <summary>
	/// -1 means no step has been taken yet. AdvanceToNextMove increments before reading, so the
	/// first step used is index 0.
	/// </summary>
	protected int MoveIndex = -1;

	public RoutineBehavior RoutineBehavior;

	/// <summary>
	/// Z coordinate given to the floor-level steps that BuildPathToTarget inserts at the front of a
	/// path.
	/// </summary>
	public float PawnZ = -0.01f;

	public bool AdjacentZonesEnabled;

	public bool DebugPath;
	public Texture DebugPathTexture;
	public Texture DebugMoveLocationTexture;

	public bool ShouldLogPath;

	/// <summary>
	/// PortalMove, ItemMove and TransitionMove each block the free-walking branch of WalkOnPath.
	/// MovingUp and MovingDown choose the vertical direction inside those modes.
	/// </summary>
	protected bool PortalMove;
	protected bool MovingUp;

	internal bool MovingDown;

	protected bool ItemMove;

	protected bool TransitionMove;

	protected Vector3 MoveLocation;

	protected Path MovePath;

	/// <summary>
	/// Gate for WalkOnPath. While it is false the pawn does not follow any path, even when movement
	/// is unpaused.
	/// </summary>
	protected bool MoveLocationChanged;

	protected bool UseCompleted;

	protected bool SearchingItem;

	protected bool TrickItem;

	protected bool SearchAnimation;

	internal bool InUrgentMove;

	internal bool FeelSick;

	/// <summary>
	/// When set, WalkOnPath skips one TakeNextStep on arrival and clears the flag.
	/// </summary>
	internal bool AdvanceToUrgentMove;

	public AnimationState HelloAnimation = AnimationState.Hello;
	public AnimationState HelloAnimationNFH2 = AnimationState.Entrance;
	public AnimationState DefaultAnimation = AnimationState.Stand_Down;

	public AnimationState FearAnimationLeft = AnimationState.FearLeft;
	public AnimationState FearAnimationRight = AnimationState.FearRight;

	public PawnAnimationController AnimController;

	protected bool MovementPaused;

	public AnimationState PortalDownAnimation;
	public AnimationState PortalUpAnimation;

	public float PlayerHeightDelta;

	private float TestAnimationTime;
	public float TestAnimationInterval;
	public AnimationState TestAnimationState;
	public AnimationType TestAnimationType;
	internal Vector3 Velocity;

	public float ZoneLevelThreshold;
	public float ItemUseHeightThreshold;

	public Item Toilet;
	/// <summary>
	/// Compared against Velocity.sqrMagnitude. Below it, normal (non-sneaking) movement does not
	/// move the transform.
	/// </summary>
	public float MinimumVelocitySquared;

	public bool FinishedEntrance;
	internal bool CanStart;

	public RoutineActionHitPawn HitPawnAction;
	public RoutineActionWaitInFear WaitInFearAction;

	protected bool IsWarping;

	bool WaitingforExitConfirmation;
	protected bool ExitConfirmationShown;

	/// <summary>
	/// Side of the current step's target x recorded when the step began; HasPassedTarget compares
	/// against it to detect overshoot.
	/// </summary>
	bool WasMovingLeft;

	protected Zone OldZone;

	protected bool AtDoorLocation;

	/// <summary>
	/// Makes MoveToDoor play the leave and enter animations on its next call without first climbing
	/// to the door's use height.
	/// </summary>
	bool UseDoorAtOnce;

	protected Door LastExitDoor;

	/// <summary>
	/// Set by PassDoor once the zone has changed partway through a transition, so
	/// MoveToAdjacentZone finishes at floor height instead of passing the door again.
	/// </summary>
	bool ExitingDoor;

	internal Door WarpDoor;

	/////////////////////////////// -----------------NFH2---
	internal float WoodyPositionY = 9999;
	/// <summary>
	/// Y window around Woody's height at click time, used by Update to detect that Woody has left
	/// its floor level. 9999 is the value before any click sets it.
	/// </summary>
	internal float NewWoodyPositionYNegative = 9999;
	internal float NewWoodyPositionYPositive = 9999;

	/// <summary>
	/// Half-width of that Y window.
	/// </summary>
	internal float Interval = 0.15f;

	public bool WaitWoodyGoToRott = false;
	public bool WrongZoneDescritionTooltip = false;
	///////////////////------------------

	protected override void Start ()
	{
		base.Start ();

		// Play default animation
		PlayDefaultAnimation ();

		// The animation controller gets its owner and action manager before the end-of-animation
		// callbacks are registered.
		AnimController.Owner = this;
		AnimController.ActionManager = GetActionManager ();

		AnimController.SetSingleAnimationEndedDelegate (OnSingleAnimationEnded);
		AnimController.SetAnimationSequenceEndedDelegate (OnAnimationSequenceEnded);

		TestAnimationTime = TestAnimationInterval;
	}

	protected virtual void PlayDefaultAnimation ()
	{
		AnimController.PlayLoopingAnimation (DefaultAnimation);
	}

	protected virtual bool OnAnimationSequenceEnded ()
	{
		return false;
	}

	protected virtual bool OnSingleAnimationEnded (AnimationState anim)
	{
		return false;
	}
	
	/// <summary>
	/// Zeroes Velocity and clears MoveLocationChanged as well as pausing, so after ContinueMovement
	/// the pawn stays idle until a new path is built.
	/// </summary>
	internal void StopMovement ()
	{
		PauseMovement ();
		Velocity = Vector3.zero;
		MoveLocationChanged = false;
	}

	internal void PauseMovement ()
	{
		MovementPaused = true;
	}

	internal void UnPauseMovement ()
	{
		MovementPaused = false;
	}

	internal void ContinueMovement ()
	{
		MovementPaused = false;
	}

	/// <summary>
	/// Leaves the pawn idle (no path being followed) but unpaused, ready for the next MoveToGoal.
	/// </summary>
	internal void RestartMovement ()
	{
		StopMovement ();
		ContinueMovement ();
	}

	internal void Stop ()
	{
		StopMovement ();
		ContinueMovement ();
	}

	internal bool AnimationsInProgress;
	
	//////////////////////////////////////////NFH2///////////////
	Item lastItem;
	Zone previousFrameZone;
	Zone originalZone;
	Zone auxZone;

	internal Door RottLastDoor;
	internal Zone GoZone;
	internal bool DonePassingToOtherZone;

	internal int cont = 0;

	/// <summary>
	/// Door Woody last clicked; set in GetMoveDestination, and together with GoZone it enables the
	/// Y-window tracking in Update.
	/// </summary>
	internal Door DoorClicked;

	internal bool GoingDown;

	internal Door DoorAux;
	internal Item ItemAux;
	/// <summary>
	/// Set in Update when Woody targets a walk-up item in its own zone. It pauses the Y-window
	/// tracking, lets BuildPathToTarget prepend a floor step for Woody, and is cleared when
	/// AdvanceToNextMove reaches step 1.
	/// </summary>
	internal bool FlagAux;

	public bool IsSleeping;
	bool AuxFlag;
	public bool PassingComplexMove = false;

	///////////////////////////////////////////

	protected override void Update ()
	{
		base.Update ();

		/////////////////////NFH2
		if (previousFrameZone != Zone) {
			// On any zone change since the last frame: a Woody that was mid complex move asks for
			// a catch check, the complex-move flag is cleared, and the transition it had claimed,
			// with its linked end, is released so other pawns can use it.
			if (this is Woody && PassingComplexMove) {
				
				CheckForNeighbour = true;
			}
			PassingComplexMove = false;

			if (TransitionEnter != null && TransitionEnter.LinkTo != null) {
				TransitionEnter.LinkTo.PassingPawnTransitionNFH2 = null;
			}
			if (TransitionEnter != null) {
				TransitionEnter.PassingPawnTransitionNFH2 = null;
			}
			TransitionEnter = null;
		}

		// The deferred catch check runs once and the request is then cleared.
		if (CheckForNeighbour) {
			HasNeighborCaughtWoody ();
			HasMotherCaughtWoody ();
			CheckForNeighbour = false;
		}


		if (ItemAux != null && ItemAux.ShouldWalkUp && this is Woody && ItemAux.Zone == Zone) {
			FlagAux = true;
		}
		/////////////////////

		previousFrameZone = Zone;
		
		// Only for Woody on an NFH2 path, while no zone pass has been recorded and FlagAux is off.
		if (GoZone != null || DoorClicked != null) {
			if (GameInfo.Instance.Woody.NFH2Path && this is Woody && !DonePassingToOtherZone && !FlagAux) { 
				WoodyPositionY = transform.position.y;
				// The window comes from GetMoveDestination. Example: a click at y = 2.0 gives
				// bounds 1.85 and 2.15; dropping to 1.8 sets GoingDown and DonePassingToOtherZone,
				// while rising to 2.2 sets only DonePassingToOtherZone. Each branch matches only a
				// lower bound of the same sign as y, and at exactly y = 0 nothing is set.
				if (WoodyPositionY > 0) {
					if (WoodyPositionY < NewWoodyPositionYNegative && NewWoodyPositionYNegative > 0) {
				
						GoingDown = true;
						DonePassingToOtherZone = true;
					} else if (WoodyPositionY > NewWoodyPositionYPositive && !DonePassingToOtherZone) {
						DonePassingToOtherZone = true;
					}
				} else if (WoodyPositionY < 0) {

					if (WoodyPositionY < NewWoodyPositionYNegative && NewWoodyPositionYNegative < 0) {
						GoingDown = true;
						DonePassingToOtherZone = true;
					} else if (WoodyPositionY > NewWoodyPositionYPositive && !DonePassingToOtherZone) {
						DonePassingToOtherZone = true;
					}
				}
			}
		}

		if (IntroAnimation.Finished && !(this is Woody)) {
			FindInput ();
		}

		// Non-Woody pawns always move here. Woody reads input and moves here only when dexterity
		// mode is off, so with it on this Update does not move Woody.
		if (!(this is Woody)) {
			ProcessMovement ();
		}

		if (this is Woody && !GameInfo.Instance.IsDexterityOn) {
			if (IntroAnimation.Finished) {
				FindInput ();
			}
			ProcessMovement ();
		}
	}
		
	protected virtual bool OnChangeZone ()
	{
		return false;
	}

	bool CheckForNeighbour;
	protected bool HasNeighborCaughtWoody ()
	{
		// Every listed condition must hold: both in the same zone, neither passing a door or mid
		// complex move, no blocking animation on either, Woody not hiding or passing to another
		// zone, and the rottweiler neither ignoring Woody nor asleep.
		if (GameInfo.Instance.Rottweiler != null 
			&& GameInfo.Instance.Woody.Zone == GameInfo.Instance.Rottweiler.Zone 
			&& !GameInfo.Instance.Woody.IsPassingDoor () 
			&& !GameInfo.Instance.Rottweiler.IsPassingDoor () 
			&& !GameInfo.Instance.Rottweiler.IgnoreWoody 
			&& !GameInfo.Instance.Woody.Hiding 
			&& !GameInfo.Instance.Rottweiler.AnimController.IsPlayingBlockingAnimation () 
			&& !GameInfo.Instance.Rottweiler.IsSleeping
			&& !GameInfo.Instance.Woody.AnimController.IsPlayingBlockingAnimation ()
			&& GameInfo.Instance.Woody.DonePassingToOtherZone == false

			&& GameInfo.Instance.Rottweiler.PassingComplexMove == false
			&& GameInfo.Instance.Woody.PassingComplexMove == false
			) {
			// gotCaught latches so that OnNeighborCaughtWoody fires only once, but the method
			// still returns true on every later call while the conditions hold.
			if (!GameInfo.Instance.gotCaught) {
				GameInfo.Instance.gotCaught = true;
				GameInfo.Instance	.OnNeighborCaughtWoody ();
			}
			return true;
		}
		return false;
	}

	protected bool HasMotherCaughtWoody ()
	{
		// Unlike the neighbour check, this one also needs Woody at floor height and the mother not
		// passing to another zone. It has no gotCaught latch, so OnMotherCaughtWoody is raised on
		// every call that matches.
		if (GameInfo.Instance.Mother != null 
			&& GameInfo.Instance.Woody.Zone == GameInfo.Instance.Mother.Zone 
			&& !GameInfo.Instance.Woody.IsPassingDoor () 
			&& !GameInfo.Instance.Mother.IsPassingDoor () 
			&& !GameInfo.Instance.Mother.IgnoreWoody 
			&& !GameInfo.Instance.Woody.Hiding 
			&& !GameInfo.Instance.Mother.AnimController.IsPlayingBlockingAnimation () 
			&& GameInfo.Instance.Woody.IsPawnAtZoneY ()
			&& !GameInfo.Instance.Mother.IsSleeping
			&& !GameInfo.Instance.Woody.AnimController.IsPlayingBlockingAnimation ()
			&& !GameInfo.Instance.Mother.IsSleeping 
			&& GameInfo.Instance.Woody.DonePassingToOtherZone == false
			&& GameInfo.Instance.Mother.DonePassingToOtherZone == false

			&& GameInfo.Instance.Mother.PassingComplexMove == false
			&& GameInfo.Instance.Woody.PassingComplexMove == false
			) {
			GameInfo.Instance.OnMotherCaughtWoody ();
			return true;
		}
		return false;
	}
	/////////////------------///

	protected virtual void FindInput ()
	{
	}

	/// <summary>
	/// Check the current MoveLocation and determine what objects need to be updated in the pawn
	/// </summary>
	protected bool MoveToLocation ()
	{
		// Casts from MoveLocation along the camera's forward axis, so the first collider behind
		// that point decides the target. Returns false when nothing is hit, the hit is not a valid
		// target, ShouldAbortMove vetoes the move, or no path is built.
		RaycastHit hitInfo;
		if (Physics.Raycast (MoveLocation, Camera.main.transform.rotation * Vector3.forward, out hitInfo)) {
			if (hitInfo.collider != null) {

				Zone targetZone;
				Vector3 targetLocation;
				Item targetItem;
				Door targetDoor;
				bool StopAtExitDoor;
				if (GetMoveDestination (hitInfo, out targetZone, out targetLocation, out targetItem, out targetDoor, out StopAtExitDoor)) {

					// Subclass hook that may rewrite the chosen target through its ref arguments,
					// or cancel the move.
					if (ShouldAbortMove (ref targetItem, ref targetDoor, ref targetZone, ref StopAtExitDoor, ref targetLocation)) {
						return false;
					}

					// A running portal or item move is ended before replanning.
					// EndPortalMove(true) neither changes zone nor takes the next step.
					if (PortalMove) {
						EndPortalMove (true);
					}

					if (ItemMove) {
						EndItemMove ();
					}

					MoveToGoal (targetItem, targetZone, targetLocation, StopAtExitDoor);

					return MovePath != null;
				}
			}
		}
		return false;
	}

	protected virtual bool ShouldAbortMove (ref Item targetItem, ref Door targetDoor, ref Zone targetZone, ref bool stopAtExitDoor, ref Vector3 targetLocation)
	{
		return false;
	}

	internal virtual void MoveToGoal (Item targetItem, Zone targetZone, Vector3 targetLocation, bool stopAtExitDoor)
	{
		// Every non-urgent move clears InUrgentMove. With stopAtExitDoor, the path to the target
		// is built with its final step removed, so the pawn halts before that step.
		InUrgentMove = false;
		if (stopAtExitDoor) {
			InternalMoveToDoor (targetItem, targetZone, targetLocation);
		} else {
			InternalMoveToGoal (targetItem, targetZone, targetLocation);
		}
	}

	internal void MoveToGoalUrgent (Item targetItem, Zone targetZone, Vector3 targetLocation)
	{
		InUrgentMove = true;
		InternalMoveToGoal (targetItem, targetZone, targetLocation);
	}

	internal virtual void MoveToGoal (Pawn targetPawn, Zone targetZone, Vector3 targetLocation)
	{
		InUrgentMove = false;
		InternalMoveToGoal (null, targetZone, targetLocation);
	}

	internal void MoveToGoalUrgent (Pawn targetPawn, Zone targetZone, Vector3 targetLocation)
	{
		InUrgentMove = true;
		InternalMoveToGoal (null, targetZone, targetLocation);
	}

	internal virtual void MoveToToilet (bool feelSick)
	{
		// Only records the flag here; subclasses add the actual move.
		FeelSick = feelSick;
	}

	protected void InternalMoveToDoor (Item targetItem, Zone targetZone, Vector3 targetLocation)
	{
		InitializePath ();
		
		ConstructDoorPath (targetItem, targetZone, targetLocation);
	}

	protected void InternalMoveToGoal (Item targetItem, Zone targetZone, Vector3 targetLocation)
	{
		InitializePath ();

		// An item target takes precedence. With neither an item nor a zone, no path is built and
		// MovePath keeps its previous value.
		if (targetItem != null) {
			ConstructItemPath (targetItem, targetZone, targetLocation);
		} else if (targetZone != null) {
			ConstructLocationPath (targetZone, targetLocation);
		}
	}

	private void InitializePath ()
	{
		// Puts the pawn back into walking mode at index -1, so the following AdvanceToNextMove
		// starts the new path at step 0.
		MoveLocationChanged = true;
		MoveIndex = -1;
		PortalMove = false;
		ItemMove = false;
		TransitionMove = false;
	}

	internal void ConstructDoorPath (Item targetItem, Zone targetZone, Vector3 targetLocation)
	{
		// AdvanceToNextMove loads step 0 right away. If the path is null it calls OnPathFinished,
		// which leaves the pawn idle.
		MovePath = BuildPathToDoor (targetZone, targetLocation, targetItem);
		
		AdvanceToNextMove ();
	}

	internal void ConstructItemPath (Item targetItem, Zone targetZone, Vector3 targetLocation)
	{
		MovePath = BuildPathToItem (targetZone, targetLocation, targetItem);

		if (ShouldLogPath) {
			LogPath ();
		}
		
		AdvanceToNextMove ();
	}

	private void LogPath ()
	{
		// Dumps each step's flags and targets to the Unity console when ShouldLogPath is set. A
		// step with no Target is logged as "no zone".
		Debug.Log ("Path log start------------------");

		if (MovePath != null) {
			Debug.Log ("Move Path steps count: " + MovePath.Steps.Count);

			foreach (Step step in MovePath.Steps) {
				Debug.Log (string.Format ("Step: Item: {0}, Portal: {1}, Location: {2}, Target: {3}, TargetDoor: {4}, Zone: {5}",
													 step.IsItem,
													 step.IsPortal,
													 step.TargetLocation,
													 step.Target,
													 step.TargetDoor,
													 step.Target == null ? "no zone" : step.Target.Zone.name));
			}
		} else {
			Debug.Log ("Move Path is null");
		}

		Debug.Log ("Path log end--------------------");
	}

	internal void ConstructLocationPath (Zone targetZone, Vector3 targetLocation)
	{
		MovePath = BuildPathToTarget (targetZone, targetLocation);
       
		if (ShouldLogPath) {
			LogPath ();

		}

		AdvanceToNextMove ();
	}
	
	protected bool GetMoveDestination (RaycastHit hitInfo, out Zone targetZone, out Vector3 targetLocation, out Item targetItem, out Door targetDoor, out bool StopAtExitDoor)
	{
		// Every out value gets a default first, so every early return leaves them defined. ItemAux
		// keeps the raw item under the click for Update's FlagAux test.
		targetDoor = null;
		StopAtExitDoor = false;
		targetLocation = Vector3.zero;
		DoorClicked = null;
		targetItem = Helpers.GetItemFromCollider (hitInfo.collider);
		ItemAux = targetItem;
		targetZone = null;

		// Subclass hook that may replace the item or preset the zone before classification.
		CheckTargetItem (ref targetItem, ref targetZone);

		// A usable item that is not a door: the pawn goes to it if ShouldGoToItem agrees.
		// Otherwise the won't-go animation plays, a wrong-zone tooltip is flagged, and no move
		// happens.
		if (targetItem != null && targetItem.CanUse && !(targetItem is Door)) {
			if (ShouldGoToItem (targetItem)) {
				targetZone = targetItem.Zone;
				targetLocation = targetItem.transform.position;
				if (GoZone != targetZone && !DonePassingToOtherZone) {
					GoZone = targetZone;
				}

				// Opens the Y window around the current height. The upper bound is not moved while
				// a zone pass is already recorded.
				NewWoodyPositionYNegative = transform.position.y - Interval;
				if (!DonePassingToOtherZone) {
					NewWoodyPositionYPositive = transform.position.y + Interval;
				}
				return true;
			} else 
			{
				WrongZoneDescritionTooltip = true;
				PlayWontGoAnimation ();
				targetZone = null;
				return false;
			}
		} 
		else {
			// target door
			targetItem = null;
			// Anything else is tried as a door; targetItem is cleared so a door is never treated
			// as an item on this branch.
			targetDoor = Helpers.GetDoorFromCollider (hitInfo.collider);

			if (targetDoor != null) {
			
				if (this is Woody) {
					// Woody refuses a locked Transition, and any door while an inventory item or
					// the knife is in use, playing the won't-go animation in the latter case.
					DoorClicked = targetDoor;
				} 

				if (this is Woody && targetDoor is Transition && targetDoor.Locked) 
				{
					targetDoor = null;
					return false;
				}

				if (this is Woody) 
				{
					if (targetDoor is Transition || targetDoor is Door) 
					{
						if (GameInfo.Instance.Woody.InvManager!= null && GameInfo.Instance.Woody.InvManager.UsedInventory !=null) 
						{
							if (GameInfo.Instance.Woody.InvManager.UsedInventory.Item != null || GameInfo.Instance.Woody.InvManager.UsedInventory.Type == InventoryType.IT2_Knife )
							{
								PlayWontGoAnimation ();
								targetDoor = null;
								return false;
							}
						}
					}
					
				}
				

				// Unlocked door in the pawn's own zone: the target is the linked door's zone and
				// position on the other side. Woody on a non-NFH2 path stops at the exit door.
				if (!targetDoor.Locked) {			
					if (targetDoor.Zone == Zone)
					{

						targetZone = targetDoor.LinkTo.Zone;
						targetLocation = targetDoor.LinkTo.transform.position;
						if (GoZone != targetZone && !DonePassingToOtherZone) {
							GoZone = targetZone;
						}

						NewWoodyPositionYNegative = transform.position.y - Interval;
						if (!DonePassingToOtherZone) {
							NewWoodyPositionYPositive = transform.position.y + Interval;
						}

						if (this is Woody && !GameInfo.Instance.Woody.NFH2Path) {
							StopAtExitDoor = true;
						}
						return true;
					} else 
					{
						// Unlocked door in another zone: the pawn walks to that door itself.
						if (GoZone != targetDoor.Zone && !DonePassingToOtherZone) {
							GoZone = targetDoor.Zone;
						}

						NewWoodyPositionYNegative = transform.position.y - Interval;

						if (!DonePassingToOtherZone) {
							NewWoodyPositionYPositive = transform.position.y + Interval;
						}
						targetZone = targetDoor.Zone;
						targetLocation = targetDoor.transform.position;
						return true;
					}
				} 
				else {
					// Locked door: the pawn walks to it. In its own zone it becomes the item
					// target, so the path ends with an item step at the door.
					targetZone = targetDoor.Zone;
					targetLocation = targetDoor.transform.position;

					if (GoZone != targetZone && !DonePassingToOtherZone) {
						GoZone = targetZone;
					}

					NewWoodyPositionYNegative = transform.position.y - Interval;
					if (!DonePassingToOtherZone) {
						NewWoodyPositionYPositive = transform.position.y + Interval;
					}

					if (targetZone != Zone) {
						return true;			// Door is in other zone, no need to change target
					}

					targetItem = targetDoor;
					targetDoor = null;
					return true;
				}
			}
		}

		// no item or door?
		// get zone:
		if (targetZone == null) {
			// No usable item or door: the zone under the click becomes the target and the hit
			// point the location. Only Woody updates GoZone and the Y window here.
			targetZone = Helpers.GetZoneFromCollider (hitInfo.collider);
		}
		if (targetZone != null) {
			if (this is Woody) {
				
				if (GoZone != targetZone && !DonePassingToOtherZone) {
					GoZone = targetZone;
				}

				NewWoodyPositionYNegative = transform.position.y - Interval;
				if (!DonePassingToOtherZone) {
					NewWoodyPositionYPositive = transform.position.y + Interval;
				}
			}


			targetLocation = hitInfo.point;
			return true;
		}

		// if we got here, the picked collider is not a vaild target
		return false;
	}

	protected virtual void CheckTargetItem (ref Item targetItem, ref Zone targetZone)
	{
	}

	protected virtual void PlayWontGoAnimation ()
	{
	}

	protected virtual bool ShouldGoToItem (Item targetItem)
	{
		return true;
	}

	protected Path BuildPathToTarget (Zone targetZone, Vector3 targetLocation)
	{
		// The current zone, DonePassingToOtherZone and GoZone all feed the pathfinder; a null
		// result passes straight through.
		Path path = Helpers.FindPath (Zone, targetZone, targetLocation, DonePassingToOtherZone, GoZone, this);

		
		if (path != null) {
			// Off floor height: if the first step's door is within 0.1 in x, its portal move
			// starts at once, climbing for walk-up doors and otherwise using the door immediately.
			// If not, a step at the current x and floor height is put first so the pawn returns to
			// floor level; Woody gets it only when FlagAux is set.
			if (!ShouldExitDoorNow (path)) {
				if (!IsPawnAtZoneY ()) {
					if (ShouldWalkDirectlyUpToDoor (path)) {
						PortalMove = true;
						MovingUp = path.Steps [0].TargetDoor.ShouldWalkUp;
						UseDoorAtOnce = !MovingUp;

					} else {
						if (!(this is Woody)) {
							path.Steps.Insert (0, new Step (new Vector3 (this.transform.position.x, Helpers.GetDefaultZoneY (this), PawnZ)));
						} else 
						{
							if(FlagAux) {
								path.Steps.Insert (0, new Step (new Vector3 (this.transform.position.x, Helpers.GetDefaultZoneY (this), PawnZ)));
							}
						}
					}
				}
			} else {
				// ShouldExitDoorNow starts the first step's door use immediately; MovingUp follows
				// that door's ShouldWalkUp, or is false when the step has no door.
				PortalMove = true;
				UseDoorAtOnce = true;
				if (path != null && path.Steps.Count > 0 && path.Steps [0].TargetDoor != null) {					
					MovingUp = path.Steps [0].TargetDoor.ShouldWalkUp;									
				} else {
					MovingUp = false;
				}
			}
		}

		return path;
	}

	private bool ShouldWalkDirectlyUpToDoor (Path path)
	{
		// True only when the first step targets a door that the pawn is already lined up with in
		// x.
		return path != null &&
		path.Steps.Count > 0 &&
		path.Steps [0].TargetDoor != null &&
		IsAtDoorLocation (path.Steps [0].TargetDoor);
	}

	internal bool IsPawnAtZoneY ()
	{
		// Example: floor y 1.0 and pawn y 1.05 gives 0.05 < 0.1, so the pawn counts as at floor
		// height; at 1.2 it does not.
		return Mathf.Abs (transform.position.y - Helpers.GetDefaultZoneY (this)) < ZoneYThreshold;
	}

	protected virtual bool ShouldExitDoorNow (Path path)
	{
		return false;
	}

	private bool IsAtDoorLocation (Door door)
	{
		return Mathf.Abs (transform.position.x - door.transform.position.x) < DoorDeltaXThreshold;
	}

	protected Path BuildPathToItem (Zone targetZone, Vector3 targetLocation, Item targetItem)
	{
		Path path = BuildPathToTarget (targetZone, targetLocation);
		if (path == null) {
			return null;
		}
		// Assumes a non-empty path. The last step, toward the raw target location, is replaced by
		// steps suited to the item.
		path.Steps.RemoveAt (path.Steps.Count - 1);

		// For a walk-up item the pawn first walks at floor height to the item's TargetLocation x,
		// unless it is already within 0.1 of the item's x.
		if (targetItem.ShouldWalkUp && !IsAtItemLocation (targetItem)) {
			path.Steps.Add (new Step (new Vector3 (targetItem.TargetLocation.x,
												  Helpers.GetDefaultZoneY (this),
												  targetItem.TargetLocation.z)));
		}

		// Subclasses may override how the final use step is added.
		AddItemStep (ref path, targetItem);

		return path;
	}

	private bool IsAtItemLocation (Item item)
	{
		return item != null && Mathf.Abs (transform.position.x - item.transform.position.x) < ItemDeltaXThreshold;
	}

	protected virtual void AddItemStep (ref Path path, Item targetItem)
	{
		path.Steps.Add (new Step (targetItem));
	}

	protected Path BuildPathToDoor (Zone targetZone, Vector3 targetLocation, Item targetItem)
	{
		Path path = BuildPathToTarget (targetZone, targetLocation);
		if (path == null) {
			return null;
		}
		
		// As in BuildPathToItem, the path must have at least one step; removing the last step
		// makes the pawn stop before it.
		path.Steps.RemoveAt (path.Steps.Count - 1);

		return path;
	}

	protected virtual void ProcessMovement ()
	{
		// A paused pawn neither updates its path nor moves.
		if (MovementPaused) {
			return;
		}

		WalkOnPath ();

		PostWalk ();

		// Example: Velocity 300 along x, deltaTime 0.02 and Speed 1.25 move the pawn 7.5 units.
		// When sneaking, the minimum-velocity test is skipped and SpeedSneaking is used instead.
		if (Velocity.sqrMagnitude > MinimumVelocitySquared && !SneakFlag) {
			transform.position += Velocity * Time.deltaTime * Speed;
		}

		if (SneakFlag) {
			transform.position += Velocity * Time.deltaTime * SpeedSneaking;
		}
	}

	protected virtual void PostWalk ()
	{
	}

	protected virtual bool IsUsingItem ()
	{
		return false;
	}

	protected virtual bool AnimationOverridesTransformation ()
	{
		return AnimController.CurrentAnimation.OverridesTransformation;
	}

	/// <summary>
	/// Debug overlay: each path step and the current MoveLocation are drawn as 32-pixel textures.
	/// Screen y is flipped because GUI coordinates start at the top.
	/// </summary>
	void OnGUI ()
	{
		if (DebugPath) {
			if (Event.current.type == EventType.Repaint) {
				if (MovePath != null) {
					foreach (Step step in MovePath.Steps) {
						Vector3 screenPos = Camera.main.WorldToScreenPoint (step.TargetLocation);
						Rect targetRect = new Rect (screenPos.x, Screen.height - screenPos.y, 32, 32);
						GUI.DrawTexture (targetRect, DebugPathTexture);
					}

					Vector3 moveLocPos = Camera.main.WorldToScreenPoint (MoveLocation);
					Rect moveLocRect = new Rect (moveLocPos.x, Screen.height - moveLocPos.y, 32, 32);
					GUI.DrawTexture (moveLocRect, DebugMoveLocationTexture);
				}
			}
		}
	}

	private void WalkOnPath ()
	{
		if (MoveLocationChanged) {
			float distance;
			Vector3 normalizedDirection;
			// Converting to Vector2 drops z, so distance and direction are measured in the x-y
			// plane only.
			Vector2 dir = MoveLocation - transform.position;

			distance = dir.magnitude;
			normalizedDirection = dir.normalized;

			// Free walking continues while the pawn is farther than the step's arrival radius, is
			// not in a portal, item or transition move, and has not crossed the target's x.
			if (distance > MinDistToNextMove && !PortalMove && !ItemMove && !TransitionMove && !HasPassedTarget ()) {
				// Mostly horizontal directions use the walking force, others the door force.
				// Example: a direction of (0.8, 0.6) with 300 gives (240, 180); a direction of
				// (0.6, 0.8) with 80 gives (48, 64).
				if (normalizedDirection.x != 0 && Mathf.Abs (normalizedDirection.x) > Mathf.Abs (normalizedDirection.y)) {
					
					if (!IsInUrgentMove ()) {
						Velocity = normalizedDirection * ForceMagnitude;
					} else {
						Velocity = normalizedDirection * RunningForceMagnitude;
					}
				} else if (normalizedDirection.y != 0) {
					
					if (!IsInUrgentMove ()) {
						Velocity = normalizedDirection * DoorForceMagnitude;
					} else {
						Velocity = normalizedDirection * RunningDoorForceMagnitude;
					}
				}
				UpdateWalking ();
			} else {
				// On arrival the handlers run in priority order; the first that returns true keeps
				// the current step for this frame.
				if (MoveToItem ()) {
					return;
				}

				if (AdjacentZonesEnabled && MoveToAdjacentZone ()) {
					return;
				}

				if (MoveToDoor ()) {
					return;
				}
				// One arrival frame is consumed without advancing when an urgent move has just
				// been set up.
				if (AdvanceToUrgentMove) {
					AdvanceToUrgentMove = false;
				} else {
					TakeNextStep ();
				}	
			}
		}
	}
	////////////////////////////////////NFH2///////////////////
	bool MoveTransitionNFH2 ()
	{
		// Looks at the next step first and then at the current one. If the transition or its
		// linked end is unclaimed, both are claimed for this pawn and false lets the move proceed.
		// If another pawn holds it, this pawn stops and stands, and true makes it wait.
		if (GameInfo.Instance.Woody.NFH2Path) {
			if (MoveIndex + 1 < MovePath.Steps.Count && MovePath.Steps [MoveIndex + 1].ComplexMove && MovePath.Steps [MoveIndex + 1].TargetTransition != null) {
				TransitionEnter = MovePath.Steps [MoveIndex + 1].TargetTransition;
				if (TransitionEnter != null && TransitionEnter.LinkTo != null) {
					if (TransitionEnter.PassingPawnTransitionNFH2 == null || TransitionEnter.LinkTo.PassingPawnTransitionNFH2 == null) {
						TransitionEnter.PassingPawnTransitionNFH2 = this;
						TransitionEnter.LinkTo.PassingPawnTransitionNFH2 = this;
					
						return false;
					}
				}
			} else if (MovePath.Steps [MoveIndex].ComplexMove && MovePath.Steps [MoveIndex].TargetTransition != null) {
			
				TransitionEnter = MovePath.Steps [MoveIndex].TargetTransition;
				if (TransitionEnter != null && TransitionEnter.LinkTo != null) {
					if (TransitionEnter.PassingPawnTransitionNFH2 == null || TransitionEnter.LinkTo.PassingPawnTransitionNFH2 == null) {
						TransitionEnter.PassingPawnTransitionNFH2 = this;
						TransitionEnter.LinkTo.PassingPawnTransitionNFH2 = this;
						return false;
					}
				}
			}
				

			if (TransitionEnter != null && TransitionEnter.PassingPawnTransitionNFH2 != null && TransitionEnter.PassingPawnTransitionNFH2 != this) {
				Velocity = Vector3.zero;
				AnimController.SwitchToStandAnimation ();
				return true;
			}
		}
		return false;
	}
	//////////////////
	bool CanPassTarget ()
	{
		// Passable targets let MoveToItem snap the pawn onto the target's x after it overshoots.
		return MovePath.Steps [MoveIndex].Target != null && MovePath.Steps [MoveIndex].Target.Passable;
	}

	bool HasPassedTarget ()
	{
		// Example: target x 5 with the pawn at 6 records moving left. Once the pawn's x drops
		// below 5 the sides differ and the target counts as passed. At exactly x 5 the pawn counts
		// as not left of the target.
		bool MovingLeft = MovePath.Steps [MoveIndex].TargetLocation.x < transform.position.x;
		return WasMovingLeft != MovingLeft;
	}

	protected virtual bool IsInUrgentMove ()
	{
		return InUrgentMove;
	}

	private void TakeNextStep ()
	{
		Velocity = Vector3.zero;

		// A step that hands over to another zone changes zone before the next step is loaded.
		if (MovePath.Steps [MoveIndex].TransferToZone) {
			ChangeZone (MovePath.Steps [MoveIndex].EndZone);
		}

		if (AdvanceToNextMove ()) {
			AtDoorLocation = false;
			LastExitDoor = null;

		} else {
			// The path is over: the entrance greeting plays until the entrance has finished,
			// otherwise the pawn stands. Clearing MoveLocationChanged stops WalkOnPath.
			if (!FinishedEntrance) {
				AnimController.PlaySingleAnimation (HelloAnimation);
			} else {
				AnimController.SwitchToStandAnimation ();
			}
			MoveLocationChanged = false;
		}
	}

	protected virtual void OnFinishedEntrance ()
	{
	}

	protected virtual void UpdateWalking ()
	{
	}

	protected bool AdvanceToNextMove ()
	{
		// Advances only while a later step exists; otherwise OnPathFinished runs and false is
		// returned.
		if (MovePath != null && MoveIndex < MovePath.Steps.Count - 1) {
			MoveIndex++;

			// Reaching step 1 means Woody's prepended floor step is done.
			if(MoveIndex == 1 && FlagAux) {
				FlagAux = false;

			}

			// On Woody's last step the Y window is reset around the current height and the
			// zone-pass record is cleared.
			if (MoveIndex == MovePath.Steps.Count - 1 && this is Woody) {
				NewWoodyPositionYNegative = transform.position.y - Interval;
				NewWoodyPositionYPositive = transform.position.y + Interval;
				DonePassingToOtherZone = false;
			}

			Helpers.FirstStepIndex = MoveIndex;
			UpdateMoveLocation ();
			CheckMoveLocationY ();

			// Update if we were on left side or right side
			WasMovingLeft = MovePath.Steps [MoveIndex].TargetLocation.x < transform.position.x;
			// Portal and item steps stop at the target's UseDistance, or at its ItemUseHeight when
			// the step goes up; other steps use 0.03.
			if (MovePath.Steps [MoveIndex].IsPortal || MovePath.Steps [MoveIndex].IsItem) {

				if (!MovePath.Steps [MoveIndex].IsUp) {
					MinDistToNextMove = MovePath.Steps [MoveIndex].Target.UseDistance;

				} else {
					MinDistToNextMove = MovePath.Steps [MoveIndex].Target.ItemUseHeight;
				}

			} else {
				MinDistToNextMove = MinDistToWalkLocation;
			}
				

			// The walking animation is skipped only on a horizontal portal step that starts within
			// three arrival radii. Example: with UseDistance 0.2, a pawn 0.5 away keeps its
			// animation, and one 1.0 away switches to walking.
			if (MovePath.Steps [MoveIndex].IsUp ||
				!MovePath.Steps [MoveIndex].IsPortal || 
				(Mathf.Abs (transform.position.x - MovePath.Steps [MoveIndex].TargetLocation.x) > MinDistToNextMove * 3)) {
				UpdateWalkingAnimation ();
			}


			return true;
		} else {
			OnPathFinished ();

			return false;
		}
	}

	protected virtual void CheckMoveLocationY ()
	{
		// Snaps the step's target height to the item's zone height or the floor, except in
		// transitions, complex moves and steps that override their own y.
		if (!TransitionMove
		    && !MovePath.Steps [MoveIndex].ComplexMove
		    && !MovePath.Steps [MoveIndex].ItemOverrideY) {
			if (MovePath.Steps [MoveIndex].Target != null) {
				MoveLocation.y = Helpers.GetItemZoneY (MovePath.Steps [MoveIndex].Target, this);
			} else {
				MoveLocation.y = Helpers.GetDefaultZoneY (this);
			}
		}
	}

	protected virtual void UpdateMoveLocation ()
	{
		MoveLocation = MovePath.Steps [MoveIndex].TargetLocation;
	}

	protected virtual void OnPathFinished ()
	{
		MoveLocationChanged = false;
		Velocity = Vector3.zero;
	}

	protected virtual void UpdateWalkingAnimation ()
	{
		Vector3 dir = (MoveLocation - transform.position).normalized;

		// Ties favour the horizontal animations, so a direction of (0.707, 0.707) plays
		// Walk_Right.
		if (Mathf.Abs (dir.x) >= Mathf.Abs (dir.y)) {
			if (dir.x > 0) {
				AnimController.PlayLoopingAnimation (AnimationState.Walk_Right, true);
			} else {
				AnimController.PlayLoopingAnimation (AnimationState.Walk_Left, true);
			}
		} else if (dir.y > 0) {
			AnimController.PlayLoopingAnimation (AnimationState.Walk_Up, true);
		} else {
			AnimController.PlayLoopingAnimation (AnimationState.Walk_Down, true);
		}
	}

	internal bool IsMovingRight ()
	{
		return (MoveLocation - transform.position).normalized.x > 0;
	}

	internal bool IsMoving ()
	{
		return AnimController.IsMoving ();
	}

	internal Door TransitionEnter;

	bool MoveToAdjacentZone ()
	{
		//////////////NFH2
		if (this as Woody) {
			// Because && binds tighter than ||, this reads (next step exists and is complex) or
			// (current step is complex). this as Woody is tested through Unity's object truth
			// check, so this branch is for Woody only.
			if (MoveIndex + 1 < MovePath.Steps.Count && MovePath.Steps [MoveIndex + 1].ComplexMove || MovePath.Steps [MoveIndex].ComplexMove) {
						
				if (MoveTransitionNFH2 ()) {
					return true;
				} 
				else if(GameInfo.Instance.CanRottweilerSeeWoody() && !GameInfo.Instance.gotCaught)
				{
				
					// Only Woody can be seen by the rottweiler while passing; gotCaught makes this
					// report once.
					GameInfo.Instance.gotCaught =true;
					GameInfo.Instance.OnNeighborCaughtWoody();
					return true;

				}
				else {
					PassingComplexMove = true;
				}
			} else {

				// Outside complex moves, any claimed transition is released.
				if (TransitionEnter != null && TransitionEnter.LinkTo != null) {
					TransitionEnter.LinkTo.PassingPawnTransitionNFH2 = null;
				}
				if (TransitionEnter != null) {
					TransitionEnter.PassingPawnTransitionNFH2 = null;
				}
				TransitionEnter = null;
				PassingComplexMove = false;
			}
		}   else {
				if (MoveIndex + 1 < MovePath.Steps.Count && MovePath.Steps [MoveIndex + 1].ComplexMove || MovePath.Steps [MoveIndex].ComplexMove) {
	
					if (MoveTransitionNFH2 ()) {
						return true;
					} else {
						PassingComplexMove = true;

					}
				} else {

					if (TransitionEnter != null && TransitionEnter.LinkTo != null) {
						TransitionEnter.LinkTo.PassingPawnTransitionNFH2 = null;
					}
					if (TransitionEnter != null) {
						TransitionEnter.PassingPawnTransitionNFH2 = null;
					}
					TransitionEnter = null;
					PassingComplexMove = false;
				}
			}
		
		///////////////////
		if (MovePath.Steps [MoveIndex].TargetDoor != null) {
			// The pawn waits standing while another pawn is passing through the step's door or its
			// linked door.
			if (MovePath.Steps [MoveIndex].TargetDoor.IsOtherPawnPassing (this) 
			    || MovePath.Steps [MoveIndex].TargetDoor.LinkTo.IsOtherPawnPassing (this)) {
				Velocity = Vector3.zero;
				AnimController.SwitchToStandAnimation ();
				return true;
			}
		}

		// While the exit confirmation is open the pawn holds at the door.
		if (WaitingforExitConfirmation) {
			return true;
		}

		// First frame of a transition step: the mode is entered and the direction is chosen.
		// Complex transitions set no direction here.
		if (MovePath.Steps [MoveIndex].IsTransition && !TransitionMove) {
			TransitionMove = true;

			if (MovePath.Steps [MoveIndex].TargetTransition.ComplexMove) {
				return true;
			} else if (MovePath.Steps [MoveIndex].TargetTransition.TransitionUpwards) {
				MovingUp = true;
				MovingDown = false;
			} else if (MovePath.Steps [MoveIndex].TargetTransition.TransitionDownwards) {
				MovingUp = false;
				MovingDown = true;
			}
			return true;
		}

		// Each frame the pawn moves vertically at door speed. A transition with neither direction
		// set throws.
		if (TransitionMove) {
			Vector3 direction = new Vector3 ();
			if (MovingUp) {
				if (AnimController.AnimState != GetPortalUpAnimation ()) {
					AnimController.PlayLoopingAnimation (GetPortalUpAnimation ());
				}
				direction = new Vector3 (0, 1, 0);
			} else if (MovingDown) {

				if (AnimController.AnimState != GetPortalDownAnimation ()) {
					AnimController.PlayLoopingAnimation (GetPortalDownAnimation ());
				}
				direction = new Vector3 (0, -1, 0);
			} else {
				throw new Exception ("Transition move not moving up or down.....");
			}

			if (!InUrgentMove) {
				Velocity = direction * DoorForceMagnitude;
			} else {
				Velocity = direction * RunningDoorForceMagnitude;
			}
		
			// At the door's use height the pawn passes to the linked door's zone. After that,
			// ExitingDoor makes it continue until floor height and then take the next step.
			if (!ExitingDoor && IsAtUseLocation (MovePath.Steps [MoveIndex].TargetDoor)) {
				PassDoor (MovePath.Steps [MoveIndex].TargetDoor.LinkTo);
			} else if (ExitingDoor && IsPawnAtZoneY ()) {
				EndAdjacentMove ();
			}
			return true;
		}
		// Nothing matched: the zone-change hook decides whether this step is consumed.
		return OnChangeZone ();
	}

	bool MoveToDoor ()
	{
		if (MovePath.Steps [MoveIndex].TargetDoor != null) {
			if (MovePath.Steps [MoveIndex].TargetDoor.IsOtherPawnPassing (this) 
		    	|| MovePath.Steps [MoveIndex].TargetDoor.LinkTo.IsOtherPawnPassing (this)) {
				Velocity = Vector3.zero;
				AnimController.SwitchToStandAnimation ();
				return true;
			}
		}

		if (WaitingforExitConfirmation) {
			return true;
		}

		// First frame at a portal step. Walk-up doors start a climb. An exit door after the
		// entrance first asks for confirmation, once. Other doors play the leave and enter
		// animations at once.
		if (MovePath.Steps [MoveIndex].IsPortal && !PortalMove) {
			PortalMove = true;

			if (MovePath.Steps [MoveIndex].TargetDoor.ShouldWalkUp) {
				MovingUp = true;

			} else {
				if (MovePath.Steps [MoveIndex].TargetDoor.ExitDoor && !ExitConfirmationShown && FinishedEntrance) {
					ExitConfirmationShown = true;
					ShowExitConfirmation ();
					return true;
				}

				PlayDoorLeaveAnimation (MovePath.Steps [MoveIndex].TargetDoor);

				PlayDoorEnterAnimation (MovePath.Steps [MoveIndex].TargetDoor.LinkTo);
			}

			return true;
		}

		// While PortalMove is set this returns true every frame, so WalkOnPath never advances past
		// the door until EndPortalMove clears it.
		if (PortalMove) {
			if (UseDoorAtOnce && !MovePath.Steps [MoveIndex].TargetDoor.ShouldWalkUp) {
				UseDoorAtOnce = false;

				PlayDoorLeaveAnimation (MovePath.Steps [MoveIndex].TargetDoor);

				PlayDoorEnterAnimation (MovePath.Steps [MoveIndex].TargetDoor.LinkTo);

			} else {
				// Climbing: the pawn moves up until it reaches the door's use height, then plays
				// the leave animation, which clears MovingUp and stops the climb.
				if (MovingUp) {
					if (AnimController.AnimState != GetPortalUpAnimation ()) {
						AnimController.PlayLoopingAnimation (GetPortalUpAnimation ());
					}

					if (!InUrgentMove) {
						Velocity = new Vector3 (0, 1, 0) * DoorForceMagnitude;
					} else {
						Velocity = new Vector3 (0, 1, 0) * RunningDoorForceMagnitude;
					}	

					if (IsAtUseLocation (MovePath.Steps [MoveIndex].TargetDoor) || UseDoorAtOnce) {
						UseDoorAtOnce = false;

						PlayDoorLeaveAnimation (MovePath.Steps [MoveIndex].TargetDoor);
				
					}
				} else if (MovingDown) {
					// Descending after coming out of a walk-up door, until the portal target
					// height is reached; EndPortalMove(false) then takes the next step.
					if (IsAtPortalTargetLocation ()) {
						EndPortalMove (false);
					} else {
						if (AnimController.AnimState != GetPortalDownAnimation ()) {
							AnimController.PlayLoopingAnimation (GetPortalDownAnimation ());
						}

						if (!InUrgentMove) {
							Velocity = new Vector3 (0, -1, 0) * DoorForceMagnitude;
						} else {
							
							Velocity = new Vector3 (0, -1, 0) * RunningDoorForceMagnitude;
						}
					}
				}
			}
			return true;
		}

		return OnChangeZone ();
	}
	
	protected virtual void ShowExitConfirmation ()
	{
		// Stops the pawn until AbortExit or ContinueExit resolves the prompt.
		WaitingforExitConfirmation = true;
		Velocity = Vector3.zero;
		PauseMovement ();
	}

	protected virtual AnimationState GetPortalDownAnimation ()
	{
		return PortalDownAnimation;
	}

	protected virtual AnimationState GetPortalUpAnimation ()
	{
		return PortalUpAnimation;
	}
		
	internal virtual void SetHidden (bool hidden)
	{
		AnimController.Hidden = hidden;
	}

	void EndAdjacentMove ()
	{
		// Clears the transition mode. Unless the zone-change hook consumes it, the path moves on
		// to the next step.
		ExitingDoor = false;
		TransitionMove = false;
		MovingUp = false;
		MovingDown = false;
		
		if (!OnChangeZone ()) {
			TakeNextStep ();
		}
	}

	protected void EndItemMove ()
	{
		MovingUp = false;
		MovingDown = false;
		ItemMove = false;
	}

	protected void EndPortalMove (bool abort)
	{
		// With abort set, only the flags are cleared; otherwise the zone-change hook or
		// TakeNextStep moves the path on.
		ExitingDoor = false;
		MovingUp = false;
		MovingDown = false;
		PortalMove = false;
		
		if (!abort && !OnChangeZone ()) {
			TakeNextStep ();
		}
	}

	internal void AbortExit ()
	{
		// Leaves the pawn standing with no path. The confirmation flags are reset so the next exit
		// attempt asks again.
		EndPortalMove (true);
		StopMovement ();
		ContinueMovement ();
		ExitConfirmationShown = false;
		WaitingforExitConfirmation = false;
		AnimController.SwitchToStandAnimation ();
	}

	internal void ContinueExit ()
	{
		// Clearing PortalMove while ExitConfirmationShown stays set makes the next MoveToDoor call
		// re-enter the portal step, skip the prompt and play the door animations.
		ContinueMovement ();
		PortalMove = false;
		WaitingforExitConfirmation = false;
	}

	protected virtual void WarpThroughDoor (Door targetDoor)
	{
		// The pawn is placed at the door's position plus DoorDistanceDelta before the zone
		// changes.
		transform.position = targetDoor.transform.position + DoorDistanceDelta;
		PassDoor (targetDoor);
	}

	void ChangeZone (Zone zone)
	{
		// The zone animations run before Zone is reassigned, so they see the old zone as Zone and
		// the new one as the argument.
		CrabAnimations (zone);
		ElephantAnimations (zone);
		Zone.RemoveActor (this);
		OldZone = Zone;
		Zone = zone;
		Zone.AddActor (this);
	}

	void ElephantAnimations (Zone zone)
	{

		//Trick items Elephant
		ItemAnimationState[] elephantSequence = new ItemAnimationState[2];  
		// Runs when Woody moves to a zone other than its primed AngryElephant behaviour's zone.
		// ElephantBehaviorAux makes it run once. The tricked or normal two-part sequence plays,
		// and ObjectToPrimeWhenPrimed is locked.
		if (GameInfo.Instance.Woody.ItemBehavior != null && zone != GameInfo.Instance.Woody.ItemBehavior.Zone && !GameInfo.Instance.Woody.ItemBehavior.ElephantBehaviorAux) {
			
			if (this is Woody && GameInfo.Instance.Woody.ItemBehavior != null && GameInfo.Instance.Woody.ItemBehavior.name.Equals ("AngryElephant") && GameInfo.Instance.Woody.ItemBehavior.Primed && GameInfo.Instance.Woody.ItemBehavior.Tricked) {
				
				GameInfo.Instance.Woody.ItemBehavior.ElephantBehaviorAux = true;
				elephantSequence [0] = ItemAnimationState.N2TrickItemPrimedTricked;
				elephantSequence [1] = ItemAnimationState.N2TrickItemIdleTricked;
				GameInfo.Instance.Woody.ItemBehavior.AnimController.PlayAnimationSequence (elephantSequence);

				GameInfo.Instance.Woody.ItemBehavior.ObjectToPrimeWhenPrimed.Locked = true;
			} else if (this is Woody && GameInfo.Instance.Woody.ItemBehavior != null && GameInfo.Instance.Woody.ItemBehavior.name.Equals ("AngryElephant") && GameInfo.Instance.Woody.ItemBehavior.Primed && !GameInfo.Instance.Woody.ItemBehavior.Tricked) {
				
				GameInfo.Instance.Woody.ItemBehavior.ElephantBehaviorAux = true;
				elephantSequence [0] = ItemAnimationState.N2TrickItemPrimedNormal;
				elephantSequence [1] = ItemAnimationState.N2TrickItemIdleNormal;
				GameInfo.Instance.Woody.ItemBehavior.AnimController.PlayAnimationSequence (elephantSequence);

				GameInfo.Instance.Woody.ItemBehavior.ObjectToPrimeWhenPrimed.Locked = true;
			}
		}
	}
	void CrabAnimations (Zone zone)
	{
//		Crabs NFH2
		if (this is Woody || this is Rottweiler) {
			// Only Woody and the rottweiler trigger these zone effects. Search items in the
			// entered zone play their enter animation and those in the left zone their leave
			// animation.
			DonePassingToOtherZone = false;
			foreach (SearchItem searchItem in zone.ZoneEnterSearch) {
				searchItem.PlayFullanimationZoneEnter ();			
			}
			foreach (SearchItem searchItem in Zone.ZoneLeaveSearch) {
				searchItem.PlayFullanimationZoneLeave ();
			}
			// On NFH2 paths, unprimed trick items also react to the zone being left and entered.
			if (GameInfo.Instance.Woody.NFH2Path) {
				foreach (TrickItem trickItem in Zone.ZoneLeave) {
					if (!trickItem.Primed) {
						trickItem.PlayZoneLeave ();
					}
				}
				foreach (TrickItem trickItem in zone.ZoneEnter) {
					if (!trickItem.Primed) {
						trickItem.PlayZoneEnter ();
					}
				}
			}
			// Entering Woody's signal zone completes the level script's current action.
			if (GameInfo.Instance.Woody.SignalScriptZone == zone) {
				GameInfo.Instance.LevelScript.CompleteCurrentAction ();
			}	

		}
	}
	

	private void PassDoor (Door targetDoor)
	{
		// The zone changes while the pawn is still inside the transition; ExitingDoor tells
		// MoveToAdjacentZone to finish at floor height.
		ChangeZone (targetDoor.Zone);
		ExitingDoor = true;
	}

	protected virtual bool IsAtPortalTargetLocation ()
	{
		// A path that ends on a portal step counts as arrived at once. Otherwise the test is
		// signed, so any height below floor plus ZoneLevelThreshold counts.
		if (MovePath.Steps [MovePath.Steps.Count - 1].IsPortal) {
			return true;
		}

		return transform.position.y - Helpers.GetDefaultZoneY (this) < ZoneLevelThreshold;
	}

	protected virtual void PlayDoorEnterAnimation (Door door)
	{
		// Items in the destination zone play their zone-enter animations, and Woody is hidden.
		door.Zone.PlayItemsZoneEnter ();

		if (this is Woody) {
			AnimController.Hidden = true;
		}
	}

	protected virtual void PlayDoorLeaveAnimation (Door door)
	{
		if (this is Woody) {
			AnimController.Hidden = true;
		}

		door.Zone.PlayItemsZoneLeave ();

		// Marks the pawn as warping, which makes IsPassingDoor true and holds off catch checks.
		// Clearing MovingUp ends any climb.
		IsWarping = true;
		WarpDoor = door;
		SetHidden (true);
		MovingUp = false;
	}

	internal virtual void OnDoorEnterAnimationFinished (Door enterDoor)
	{
		if (this is Woody) {
			AnimController.Hidden = false;
		}

		// AtDoorLocation and LastExitDoor record the door the pawn came out of. The warp places it
		// at that door and changes its zone.
		AtDoorLocation = enterDoor.ShouldWalkUp;
		LastExitDoor = enterDoor;
		if (this is Rottweiler) {
			RottLastDoor = enterDoor;
		}
		IsWarping = false;
		WarpDoor = null;
		WarpThroughDoor (enterDoor);
		AnimController.PlayLoopingAnimation (enterDoor.ExitAnimation);

		// Out of a walk-up door that does not end the path, the pawn descends to the floor first.
		// Otherwise the portal move ends and the next step is taken.
		if (enterDoor.ShouldWalkUp && !IsPathEnd (enterDoor)) {
			MovingDown = true;
		} else {
			EndPortalMove (false);
		}
		SetHidden (false);

		// Finish game when Woody arrives to exit door
		if (enterDoor.ExitDoor && FinishedEntrance && this is Woody) {
			// Woody coming out of an exit door after the entrance ends the game.
			GameInfo.Instance.FinishGameOnHUDClick ();
		}

		// Any other pawn checks for catching Woody right after arriving in a new zone.
		if (!(this is Woody)) {
			HasNeighborCaughtWoody ();
			HasMotherCaughtWoody ();
		}
	}

	private bool IsPathEnd (Door enterDoor)
	{
		// True when the path's last step targets the linked door of the door just entered, so no
		// descent is needed.
		if (enterDoor != null && MovePath != null && MovePath.Steps != null && MovePath.Steps [MovePath.Steps.Count - 1].TargetDoor == enterDoor.LinkTo) {
			return true;
		}

		return false;
	}

	internal virtual void OnDoorLeaveAnimationFinished (Door exitDoor)
	{
		// Only walk-up doors chain the enter animation here; other doors started both animations
		// together in MoveToDoor.
		if (exitDoor.ShouldWalkUp) {
			PlayDoorEnterAnimation (exitDoor.LinkTo);
		}
	}

	protected virtual bool IsAtUseLocation (Item item)
	{
		// Only vertical distance counts. Woody's tolerance also adds the item's
		// WoodyDeltaUseHeight.
		if (this is Woody) {
			return Mathf.Abs (transform.position.y - item.transform.position.y) < (ItemUseHeightThreshold + item.DeltaUseHeight + item.WoodyDeltaUseHeight);
		} else {
			return Mathf.Abs (transform.position.y - item.transform.position.y) < (ItemUseHeightThreshold + item.DeltaUseHeight);
		}
	}

	internal bool IsPassingDoor ()
	{
		return IsWarping;
	}

	internal bool IsMovingToAdjacentZone ()
	{
		return TransitionMove;
	}

	bool MoveToItem ()
	{
		// After overshooting a passable target (and not while climbing), the pawn is snapped to
		// the target's x.
		if (!MovingUp && HasPassedTarget () && CanPassTarget ()) {
			transform.position = new Vector3 (MovePath.Steps [MoveIndex].TargetLocation.x, transform.position.y, transform.position.z);
		}

		// First frame at an item step: items used from the floor are used at once, while walk-up
		// items start a climb. UseCompleted is reset so the pawn waits for this use.
		if (MovePath.Steps [MoveIndex].IsItem && !ItemMove) {
			ItemMove = true;
			if (!MovePath.Steps [MoveIndex].Target.ShouldWalkUp) {
				TryUseItem ();
			} else {
				MovingUp = true;
			}
			UseCompleted = false;

			return true;
		}

		// While the use is incomplete the pawn stays on this step. Once UseCompleted is true the
		// item mode ends and false lets WalkOnPath handle the step further.
		if (ItemMove) {
			if (!UseCompleted) {
				if (MovingUp) {
					Vector3 direction = Vector3.up;
					// Items flagged ShouldWalkDown are reached by moving down with the down
					// animation.
					if (MovePath.Steps [MoveIndex].Target.ShouldWalkDown) {
						direction = Vector3.down;

						if (AnimController.AnimState != GetPortalDownAnimation ()) {
							AnimController.PlayLoopingAnimation (GetPortalDownAnimation ());
						}
					} else if (AnimController.AnimState != GetPortalUpAnimation ()) {
						AnimController.PlayLoopingAnimation (GetPortalUpAnimation ());
					}
			
					if (!InUrgentMove) {
						Velocity = direction * DoorForceMagnitude;
					} else {
						Velocity = direction * RunningDoorForceMagnitude;
					}
				
				
					// The item is used once the pawn reaches its use height, and the climb stops.
					if (IsAtUseLocation (MovePath.Steps [MoveIndex].Target)) {
						TryUseItem ();
						MovingUp = false;
					}
				}

				return true;
			} else {
				ItemMove = false;
			}
		}

		return false;
	}

	protected virtual void TryUseItem ()
	{
		// The base use only halts the pawn; subclasses perform the use.
		Velocity = Vector3.zero;
	}

	public bool ClickCanceled {
		get;
		set;
	}

	internal virtual void PlayAngryAnimation (Item Item)
	{
	}

	internal virtual void OnUseEnded (RoutineActionUse routineActionUse, RoutineAction nextAction)
	{}

	internal virtual void PostponeAlarm ()
	{
	}

	internal virtual bool ContinueAlarm ()
	{
		return false;
	}

	internal void PlayFearAnimation (Pawn pawn)
	{
		// Movement stays paused after the fear animation until something unpauses it. The left
		// animation plays when the other pawn is to this pawn's left.
		Velocity = new Vector3 ();
		PauseMovement ();
		if (pawn.transform.position.x < transform.position.x) {
			AnimController.PlaySingleAnimation (FearAnimationLeft);
		} else {
			AnimController.PlaySingleAnimation (FearAnimationRight);
		}
	}

	internal void RunToHitPawn (Pawn p)
	{
		// HitPawnAction must be assigned; it is retargeted and started as an urgent action.
		HitPawnAction.Target = p;
		GetActionManager ().StartUrgentAction (HitPawnAction, null);
	}

	internal virtual void ContinueAngryAnimation ()
	{
	}
}
