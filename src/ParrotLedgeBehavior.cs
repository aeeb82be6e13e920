/*
 * Moves the rottweiler onto and off the parrot ledge as its routine reaches the ledge or the Aztec
 * throne. Going to the ledge saves its height delta and swaps the draw depths of the dog and the
 * fence; going to the throne after a ledge action puts all of it back. OnStartRoutineAction must
 * have run for the ledge action for the throne branch to restore anything.
 */
using UnityEngine;

public class ParrotLedgeBehavior : RoutineBehavior
{
    public Item ParrotLedge;
    public Item ParrotCrap;
    public Item AztecThrone;
    public Vector3 LedgeStartLocation;
    public Vector3 LedgeEndLocation;
    public Rottweiler Rottweiler;
    public Item Fence;

    /// <summary>
    /// Height delta used while on the ledge; the dog's own value is saved in OriginalHeightDelta
    /// and put back at the throne.
    /// </summary>
    public float LedgeHeightDelta;

    /// <summary>
    /// Set when a routine action starts, and true only if that action's item is the parrot ledge.
    /// </summary>
    protected bool IsJumpingFromLedge;

    protected float OriginalHeightDelta;

    public override void OnStartRoutineAction(RoutineAction startedAction)
    {
        base.OnStartRoutineAction(startedAction);
        // Each new action overwrites the flag, so it reflects only the action most recently
        // started.
        this.IsJumpingFromLedge = (startedAction.Item == this.ParrotLedge);
    }

    public override void OnMoveToRoutineAction(RoutineAction targetAction)
    {
        // A move with no item changes nothing here and goes straight to the base call.
        if (targetAction.Item != null)
        {
            if (targetAction.Item == this.ParrotLedge)
            {
                this.Rottweiler.transform.position = this.LedgeStartLocation;
                // The dog's own value is read before it is overwritten, so the throne branch can
                // restore it.
                this.OriginalHeightDelta = this.Rottweiler.PlayerHeightDelta;
                this.Rottweiler.PlayerHeightDelta = this.LedgeHeightDelta;
                this.Rottweiler.AnimController.AnimationGUIDepth = GUIDepth.Woody;
                this.Fence.AnimController.AnimationGUIDepth = GUIDepth.Rottweiler;
                this.ParrotLedge.SetPrimed(true);
                if (this.ParrotLedge.Tricked)
                {
                    // The crap appears only when the ledge is already tricked;
                    // ParrotLedgeJumpBehavior deactivates it again at frame 5 of CliffCrash.
                    ParrotCrap.gameObject.SetActive(true);
                }
            }
            else if (targetAction.Item == this.AztecThrone && this.IsJumpingFromLedge)
            {
                this.Rottweiler.transform.position = this.LedgeEndLocation;
                this.Rottweiler.PlayerHeightDelta = this.OriginalHeightDelta;
                this.Rottweiler.AnimController.AnimationGUIDepth = GUIDepth.Rottweiler;
                this.Fence.AnimController.AnimationGUIDepth = GUIDepth.LevelFence;
                this.ParrotLedge.SetPrimed(false);
            }
        }
        // The base hook runs after the position and depth changes, so anything it does sees the
        // new state.
        base.OnMoveToRoutineAction(targetAction);
    }
}
