/*
 * The Mother pawn registers with GameInfo, starts her ActionManager 1.5 seconds after CanStart,
 * and walks to items using her own offsets from each item and door transition. When she catches
 * Woody, her behaviors are told first, then the current action is dropped for the urgent hit
 * action. The end of the hit sequence is reported to GameInfo instead of going through the normal
 * sequence end. Her walking animations are chosen from the direction of the next move point.
 */
using UnityEngine;
using nfh;

public class Mother : Pawn {
    public ActionManager ActionManager;
    public RoutineActionMotherHitWoody HitWoodyAction;


    internal bool IsPlayingWoodyHit = false;
    internal bool MovingToHitWoody = false;
    private float DelayStart = 1.5f;
    private Woody Woody;

    public bool IgnoreWoody;

    protected override void Start() {
        base.Start();
        Woody = GameInfo.Instance.Woody;
        GameInfo.Instance.Mother = this;
        IsSleeping = false;
    }

    protected override void CheckMoveLocationY() { // faz mesma coisa que Pawn, mas caso haja deslocamento na porta devido a uma animacao
        base.CheckMoveLocationY();
        // Only complex steps with a transition get the extra offset, added on top of the location
        // the base class has just set.
        if (MovePath.Steps[MoveIndex].ComplexMove) {
            if (MovePath.Steps[MoveIndex].TargetTransition != null)
                MoveLocation += MovePath.Steps[MoveIndex].TargetTransition.DeltaMotherLocation;
        }
    }

    protected override void AddItemStep(ref Path path, Item targetItem) {
        // Doors keep the base path logic, and any other item becomes a single step aimed at the
        // item plus DeltaMotherLocation.
        if (targetItem is Door) {
            base.AddItemStep(ref path, targetItem);
        } else {
            path.Steps.Add(new Step(targetItem, targetItem.DeltaMotherLocation));
        }
    }

    internal override void OnDoorEnterAnimationFinished(Door door) {
        base.OnDoorEnterAnimationFinished(door);
        // Set after the base handling, so she ends at the door position plus
        // DeltaMotherExitLocation.
        transform.position = door.transform.position + door.DeltaMotherExitLocation;
    }

    protected override void PlayDoorEnterAnimation(Door door) {
        base.PlayDoorEnterAnimation(door);
        door.PlayMotherEnterAnimation(this);
    }

    protected override void PlayDoorLeaveAnimation(Door door) {
        base.PlayDoorLeaveAnimation(door);
        door.PlayMotherLeaveAnimation(this);
    }

    protected override void Update() {
        base.Update();
        if (CanStart) {
            // Once DelayStart drops to zero or below, this test fails, so StartFirstAction runs
            // once; at 60 frames per second that is about 90 frames.
            if (DelayStart > 0f) {
                DelayStart -= Time.deltaTime;
                if (DelayStart <= 0)
                    ActionManager.StartFirstAction();
            }
        }
    }

    protected override bool OnAnimationSequenceEnded() {
        // Returning false while the hit plays skips the base handling.
        if (IsPlayingWoodyHit) {
            GameInfo.Instance.FinishAnimationEnded();
            return false;
        }
        return base.OnAnimationSequenceEnded();
    }

    internal override ActionManager GetActionManager() {
        return ActionManager;
    }

    internal bool CanSeeWoody() {
        // With no Behavior she always counts as seeing Woody.
        return (Behavior == null) ? true : Behavior.CanSeeWoody();
    }
    public void OnCaughtWoody() {
        BehaviorOnCaughtWoody();
        HitWoody();
    }
    private void BehaviorOnCaughtWoody() {
        if (Behavior != null)
            Behavior.OnCaughtWoody();
        // SecondaryBehaviors must not be null here, and each entry is called after the main
        // Behavior.
        for (int i = 0; i < SecondaryBehaviors.Length; i++) {
            SecondaryBehaviors[i].OnCaughtWoody();
        }
    }
    internal void HitWoody() {
        ActionManager.Unfreeze(true);// desbloqueia acao Bloqueante do SchBehavior
        ActionManager.StopCurrentAction();// para a acao Bloqueante do SchBehavior (pois tem um Freeze no final dela, que nao sera usado)
        // The same action object is reused, so its target and urgency are reset on every hit.
        HitWoodyAction.Target = Woody;
        HitWoodyAction.Urgent = false;
        ActionManager.StartUrgentAction(HitWoodyAction);
        MovingToHitWoody = true;
    }

    internal void Freeze() {
        AnimController.SwitchToStandAnimation();
        PauseMovement();
    }

    internal void MoveToEmptySpace() {
        Door targetDoor = null;
        foreach (var door in Zone.Doors) {
            if (!door.ShouldWalkUp) {
                if (targetDoor == null || Mathf.Abs((GameInfo.Instance.Woody.transform.position - door.transform.position).magnitude) <
                    Mathf.Abs((GameInfo.Instance.Woody.transform.position - targetDoor.transform.position).magnitude))
                    targetDoor = door;
            }
        }
        if (targetDoor != null) {
            gameObject.transform.position = GameInfo.Instance.Woody.transform.position;
        }
    }

    protected override void UpdateWalkingAnimation() {
        // Picks the animation from the dominant axis of the direction to MoveLocation, running
        // when InUrgentMove is set. Ties go horizontal: (0.6, -0.8) gives Down, (0.7071, 0.7071)
        // gives Right, and a zero vector at the target gives Left.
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
}
