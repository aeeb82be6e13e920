/*
 * A kid pawn that changes its animation in Update according to one-shot flags set elsewhere,
 * clearing each flag as it acts on it so each change happens once. Starting to cry also ends the
 * infinite loop of Olga's current animation.
 */
using UnityEngine;


public class Kid : Pawn {
    public AnimationState Crying;
    public bool UseCryingSequence;
    public AnimationState[] CryingSequence;
    public AnimationState RemoteSequence;


    public AnimationState[] UseNormalSequence;
    public AnimationState[] UseTrickedSequence;
    public AnimationState[] UseLinkedTrickSequence;

    public Olga olga;

    internal bool KidStartCrying = false;
    internal bool UsingRemote = false;
    internal bool KidRemote;

    protected override void Update() {
        base.Update();
        if(KidStartCrying) {
            KidStartCrying = false;
            olga.AnimController.CurrentAnimation.InfiniteLoop = false;
            if(UseCryingSequence) {
                AnimController.PlayAnimationSequence(CryingSequence);
            } else {
                AnimController.PlayLoopingAnimation(Crying);
            }
        }else if (UsingRemote) {
            UsingRemote = false;
            AnimController.PlayLoopingAnimation(RemoteSequence);
        }if(KidRemote) {
            KidRemote = false;
            AnimController.PlayLoopingAnimation(DefaultAnimation);
        }
    }

    internal void StartCrying() {
        // Without UseCryingSequence this does nothing.
        if (UseCryingSequence) 
            AnimController.PlayAnimationSequence(CryingSequence);
    }
}
