/*
 * Base step for an ActionManager's routine. StartAction clears the forced-finish flag, marks the
 * step active, refills TimeLeft from Duration and stores the manager, then calls the
 * OnActionStarted hook. StopAction(RoutineAction) clears Active before calling OnActionStopped.
 * Update counts TimeLeft down by frame time, and Finished reads that timer. The bubble icons come
 * from Item first, then from MoveZone for move-only steps, then from Target.
 */
using UnityEngine;

public class RoutineAction
{
    protected ActionManager ActionManager;
    internal bool           Active;

    public float Duration;
    public bool FreezeAfterCompletion;
    public bool ForceUseOriginalAction;
    protected float TimeLeft;

    internal RoutineAction OriginalAction;
    public float frozenDuration;
    internal Pawn Target;

    public Item Item;
    public float MaximumPawnDistanceToAction = 0.03f;
    protected bool  ForceFinished;
    public bool     Urgent;
    public bool     ContinueToNextAfterFinished;
    public bool     KeepAnimationsInMemory;
    public bool     MoveOnly;
    public Vector3  MoveLocation;
    public Zone     MoveZone;
    public float    MoveThreshold = 0.03f;

    internal virtual Texture BubbleIcon
    {
        get
        {
            if (Item != null)
                return Item.BubbleIcon;
            if (MoveOnly)
                return MoveZone.BubbleIcon;
            return Target.BubbleIcon;
        }
    }

    internal virtual Texture BubbleMotherIcon
    {
        get
        {
            if (Item != null)
            {
                if (Item.SpecialBubbleForMother)
                    return Item.BubbleMotherIcon;
                return Item.BubbleIcon;
            }
            if (MoveOnly)
                return MoveZone.BubbleIcon;
            return Target.BubbleIcon;
        }
    }

    internal Texture BubbleIconActive
    {
        get
        {
            if (Item != null)
                return Item.BubbleIconActive;
            return null;
        }
    }

    internal void StartAction(ActionManager manager, RoutineAction PrevAction)
    {
        ForceFinished = false;
        Active        = true;
        TimeLeft      = Duration;
        ActionManager = manager;
        OnActionStarted(PrevAction);
    }

    internal void StopAction(RoutineAction NextAction)
    {
        Active = false;
        OnActionStopped(NextAction);
    }

    internal virtual void AbortActiveMutex()
    {
    }

    protected virtual void OnActionStarted(RoutineAction PrevAction)
    {
    }

    protected virtual void OnActionStopped(RoutineAction NextAction)
    {
    }

    internal virtual void Update()
    {
        TimeLeft -= Time.deltaTime;
    }

    /// <summary>
    /// When Duration is above zero, the step ends once TimeLeft reaches zero or when it is forced
    /// to finish; otherwise only Finished = true ends it. Example: with Duration 2, after 2.1
    /// seconds of Update TimeLeft is -0.1, so Finished is true.
    /// </summary>
    internal virtual bool Finished
    {
        get
        {
            if (Duration > 0f)
                return ForceFinished || TimeLeft <= 0f;
            return ForceFinished;
        }
        set { ForceFinished = value; }
    }

    /// <summary>
    /// A move-only step needs the pawn in MoveZone with its x strictly within MoveThreshold of
    /// MoveLocation.x, and y is ignored. Other steps use Item.IsAtUseRange, so Item must be set.
    /// Example: x 1.00 against 1.02 with threshold 0.03 passes.
    /// </summary>
    internal virtual bool IsAtActionLocation(Pawn pawn)
    {
        if (!MoveOnly)
            return Item.IsAtUseRange(pawn);
        if (MoveZone != pawn.Zone)
            return false;
        return (Mathf.Abs(pawn.transform.position.x - MoveLocation.x) < MoveThreshold);
    }

    /// <summary>
    /// This base overload ignores canPostponeStop and forces Finished. Subclasses override it to
    /// delay the stop.
    /// </summary>
    internal virtual void StopAction(bool canPostponeStop)
    {
        Finished = true;
    }

    internal virtual bool IsUrgent()
    {
        return Urgent;
    }

    internal virtual bool IsAlarmPostponed()
    {
        return false;
    }
}
