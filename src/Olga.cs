/*
 * The Olga pawn is built like the Mother: she registers with GameInfo, starts her ActionManager
 * 1.5 seconds after CanStart, and reaches items and door transitions with her own Olga offsets.
 * When using an item she can snap to its x position, and the end of an item's animation stops her
 * current action. A delayed call hides another pawn for the toilet behavior.
 */
using UnityEngine;

public class Olga : Pawn {
    public ActionManager ActionManager;
    public float DelayToiletBehavior211;


    internal AnimationInstance<AnimationState> animationAuxOlga;  //usado para palco e guitarra
    internal AnimationInstance<AnimationState> animationWorkoutOlga;
    internal AnimationInstance<AnimationState> animationWaitPicnicOlga;
    internal AnimationInstance<AnimationState> animationWorkoutOlga2;

    private Pawn targetPawn;
    private float DelayStart = 1.5f;


    protected override void Start() {
        base.Start();
        GameInfo.Instance.Olga = this;
    }

    protected override void Update() {
        base.Update();
        if (CanStart) {
            // Counts down only while CanStart is set, and the first action starts once, when
            // DelayStart first reaches zero.
            if (DelayStart > 0f) {
                DelayStart -= Time.deltaTime;
                if (DelayStart <= 0f)
                    ActionManager.StartFirstAction();
            }
        }
    }

    protected override void UpdateWalkingAnimation() {
        // Same direction rules as the Mother: the dominant axis wins, ties go horizontal, and
        // urgent moves run.
        Vector3 dir = (MoveLocation - transform.position).normalized;
        if (Mathf.Abs(dir.x) >= Mathf.Abs(dir.y)) {
            if (dir.x > 0) {
                if (InUrgentMove) {
                    AnimController.PlayLoopingAnimation(AnimationState.Run_Right);
                } else {
                    AnimController.PlayLoopingAnimation(AnimationState.Walk_Right);
                }
            } else {
                if (InUrgentMove) {
                    AnimController.PlayLoopingAnimation(AnimationState.Run_Left);
                } else {
                    AnimController.PlayLoopingAnimation(AnimationState.Walk_Left);
                }
            }
        } else {
            if (dir.y > 0) {
                if (InUrgentMove) {
                    AnimController.PlayLoopingAnimation(AnimationState.Run_Up);
                } else {
                    AnimController.PlayLoopingAnimation(AnimationState.Walk_Up);
                }
            } else {
                if (InUrgentMove) {
                    AnimController.PlayLoopingAnimation(AnimationState.Run_Down);
                } else {
                    AnimController.PlayLoopingAnimation(AnimationState.Walk_Down);
                }
            }
        }
    }

    protected override void PlayDoorEnterAnimation(Door door) {
        base.PlayDoorEnterAnimation(door);
        door.PlayOlgaEnterAnimation(this);
    }

    protected override void PlayDoorLeaveAnimation(Door door) {
        base.PlayDoorLeaveAnimation(door);
        door.PlayOlgaLeaveAnimation(this);
    }

    internal override ActionManager GetActionManager() {
        return ActionManager;
    }

    protected override void AddItemStep(ref nfh.Path path, Item targetItem) {
        // Non-door items become one step aimed at the item plus DeltaOlgaLocation, while doors use
        // the base logic.
        if (targetItem is Door) {
            base.AddItemStep(ref path, targetItem);
        } else {
            path.Steps.Add(new Step(targetItem, targetItem.DeltaOlgaLocation));
        }
    }

    protected override void CheckMoveLocationY() { // faz mesma coisa que Pawn, mas caso haja deslocamento na porta devido a uma animacao
        base.CheckMoveLocationY();
        // Adds the transition's Olga offset after the base class sets MoveLocation, for complex
        // steps only.
        if (MovePath.Steps[MoveIndex].ComplexMove) {
            if (MovePath.Steps[MoveIndex].TargetTransition != null)
                MoveLocation += MovePath.Steps[MoveIndex].TargetTransition.DeltaOlgaLocation;
        }
    }

    protected override void TryUseItem() {
        base.TryUseItem();
        // Read from the current step after the base call; only x is snapped, and y and z stay.
        Item targetItem = MovePath.Steps[MoveIndex].Target;
        if (targetItem.SetOlgaXOnUse) {
            transform.position = new Vector3(targetItem.transform.position.x, transform.position.y, transform.position.z);
        }
    }
    internal bool OnItemAnimationSequenceEnded() {
        // CurrentAction must be set when an item's sequence ends.
        ActionManager.CurrentAction.StopAction(true);
        return true;
    }

    internal void InvokeWCBehavior211(Pawn target) {
        // Only one target is kept, so a second call before the delay ends makes both pending calls
        // hide the newer target.
        targetPawn = target;
        // Invoke finds the method by its name string, so renaming WCBehavior211 requires changing
        // this string too.
        Invoke("WCBehavior211", DelayToiletBehavior211);
    }
    private void WCBehavior211() {
        targetPawn.AnimController.Hidden = true;
    }
}
