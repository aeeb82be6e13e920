/*
 * Adjusts the draw depths of Olga and the Kid each frame and reacts to animation names in the
 * sand-castle trick. It shows and hides the beach logo and the castle, makes the Kid cry, and
 * moves the Rottweiler. Three animations are watched by name: the destroy animation, BeachLogo and
 * SandCastleFall. The follow-up work for BeachLogo is deferred through a flag to the next
 * PlayAnimation call. The Aux flags make each depth reset run once, when its condition ends,
 * instead of every frame.
 */
using UnityEngine;

public class SandCastleBehavior : ActorBehavior {
    public AnimationState DestroyCastleAnimation;
    public Kid Kid;
    public Pawn Rottweiler;
    public Item BeachLogo, SandCastle;
    public Zone SameZone;
    /// <summary>
    /// Offset added once to the Rottweiler's position when the BeachLogo step completes.
    /// </summary>
    private Vector3 RottAngryPos = new Vector3(-2.5f, -0.5f, 0);
    private bool IsBeachLogoAnim;
    private string CurrentAnim;
    private bool OlgaUpdateAux;
    private bool KidUpdateAux;
    private bool SandCastleAux;

    void Update()
    {
        // Olga is drawn at LevelFence depth only while she, the Rottweiler and SameZone all share
        // one zone.
        if (GameInfo.Instance.Rottweiler.Zone == SameZone && GameInfo.Instance.Olga.Zone == GameInfo.Instance.Rottweiler.Zone)
        {
            GameInfo.Instance.Olga.AnimController.AnimationGUIDepth = GUIDepth.LevelFence;
            OlgaUpdateAux = true;
        }
        else if(OlgaUpdateAux)
        {
            GameInfo.Instance.Olga.AnimController.AnimationGUIDepth = GUIDepth.Alerters;
            OlgaUpdateAux = false;
        }

        // The Kid goes behind the HUD while Olga plays the lift animation and returns to
        // FrontDoors depth afterward.
        if (GameInfo.Instance.Olga.AnimController.CurrentAnimation.Name == AnimationState.SandCastleLiftOlga)
        {
            Kid.AnimController.AnimationGUIDepth = GUIDepth.BackHUD;
            KidUpdateAux = true;
        }
        else if(KidUpdateAux)
        {
            Kid.AnimController.AnimationGUIDepth = GUIDepth.FrontDoors;
            KidUpdateAux = false;
        }
    }
    
    internal override void PlayAnimation(string currentAnimation)
    {
        base.PlayAnimation(currentAnimation);
        CurrentAnim = currentAnimation;
        
        // Set when BeachLogo starts and handled here on the next PlayAnimation call, so this runs
        // when the animation after BeachLogo begins.
        if (IsBeachLogoAnim)
        {
            IsBeachLogoAnim = false;
            BeachLogo.SetObjectHidden(false);
            BeachLogo.SetPrimed(true);
            SandCastle.Locked = true;
            Rottweiler.transform.position += RottAngryPos;

            // Acts on GameInfo's Rottweiler, while the position shift above uses the Rottweiler
            // field.
            GameInfo.Instance.Rottweiler.ActionManager.RemoveActionByIndex(4);
            GameInfo.Instance.Rottweiler.ActionManager.ActiveActionIndex--;
        }
        if(currentAnimation == DestroyCastleAnimation.ToString())
        {
            Kid.StartCrying();
        }
        if(currentAnimation == AnimationState.BeachLogo.ToString())
        {
            BeachLogo.SetObjectHidden(true);
            SandCastle.SetObjectHidden(false);
            SandCastle.SetPrimed(true);
            IsBeachLogoAnim = true;
        }
        if (currentAnimation == AnimationState.SandCastleFall.ToString())
        {
            Kid.AnimController.AnimationGUIDepth = GUIDepth.Rottweiler;
        }
        

    }

    internal override void OnAdvanceFrame(int frameIndex)
    {
        base.OnAdvanceFrame(frameIndex);

        // On frame 8 of the SplashCrayfish animation, the castle switches to its idle loop.
        if (frameIndex == 8 && CurrentAnim == AnimationState.SplashCrayfish.ToString())
        {
            SandCastle.AnimController.PlayLoopingAnimation(ItemAnimationState.N2TrickItemIdleNormal);
        }
    }
}
