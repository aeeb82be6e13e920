/*
 * Shows a drawing that the Rottweiler advances one stage per use, stepping through consecutive
 * drawing states and wrapping back to the first. The item starts hidden, and the first
 * RottweilerUse activates and reveals it. On each wrap a cleaning clip is put in front of the
 * Rottweiler's use animation. The next use plays it and then removes it again, so cleaning runs
 * once per cycle. Fix hides the item and restarts the sequence.
 */
using UnityEngine;

public class Drawing : TrickItem
{
    public string EmptyDrawingString;
    ItemAnimationState CurrentDrawingAnimation;

    bool AlwaysSmeared;

    bool DoneCleaning;

    AnimationState[] RottweilerNewUseAnimation = new AnimationState[2];
    AnimationState[] RottweilerUseAnimationReset = new AnimationState[1];

    protected override void Start()
    {
        base.Start();
        AnimController.Hidden = true;
        ResetCurrentAnimation();
    }

    protected override void LoadLocalizationData()
    {
        base.LoadLocalizationData();
        EmptyDrawingString = LocalizationManager.GetString(EmptyDrawingString);
    }

    internal override void Fix()
    {
        base.Fix();
        CurrentDrawingAnimation = ItemAnimationState.Drawing1;
        gameObject.SetActive(false);
        SkipAction = true;
        DoneCleaning = false;

        // Drops a pending cleaning prefix: the two-entry array [GoldCupClean, original] becomes
        // the one-entry array [original].
        if (RottweilerUseAnimation.Length > 1)
        {
            RottweilerUseAnimationReset[0] = RottweilerUseAnimation[1];
            RottweilerUseAnimation = RottweilerUseAnimationReset;
        }
    }

    public override bool RottweilerUse(Pawn pawn)
    {
        gameObject.SetActive(true);
        // The base use runs with the current use animation, so a prefix added on the previous wrap
        // plays on this use before it is removed below.
        bool usedAnimation = base.RottweilerUse(pawn);

        if (DoneCleaning)
        {
            DoneCleaning = false;
            ResetUseAnimation();
        }

        AnimController.Hidden = false;
        PlayItemAnimation(CurrentDrawingAnimation);

        if (pawn is Rottweiler)
        {
            // Relies on the drawing states being consecutive enum values that sit below
            // DrawingSmeared.
            CurrentDrawingAnimation++;
            // After Drawing6 is shown, the sequence wraps to Drawing1 and the
            // next use is prefixed with a cleaning animation.
            if (CurrentDrawingAnimation >= ItemAnimationState.DrawingSmeared)
            {
                ResetCurrentAnimation();

                // Builds [GoldCupClean, current first entry] after the base use has run, so the
                // prefix takes effect on the next use, and ResetUseAnimation later keeps entry 1.
                RottweilerNewUseAnimation[0] = AnimationState.GoldCupClean;
                RottweilerNewUseAnimation[1] = RottweilerUseAnimation[0];
                RottweilerUseAnimation = RottweilerNewUseAnimation;
                DoneCleaning = true;
            }
        }
        return usedAnimation;
    }

    /// <summary>
    /// Needs the two-entry array built on a wrap; DoneCleaning guards its only call here.
    /// </summary>
    private void ResetUseAnimation()
    {
        RottweilerUseAnimationReset[0] = RottweilerUseAnimation[1];
        RottweilerUseAnimation = RottweilerUseAnimationReset;
    }

    void ResetCurrentAnimation()
    {
        CurrentDrawingAnimation = ItemAnimationState.Drawing1;
    }

    protected override bool CanWoodyUse(Pawn pawn)
    {
        // A drawing that has not been revealed shows the empty-drawing text and refuses Woody.
        if (AnimController.Hidden)
        {
            CheckDescriptionTooltip();
            return false;
        }
        return base.CanWoodyUse(pawn);
    }

    protected override void CheckDescriptionTooltip()
    {
        if (AnimController.Hidden)
            ShowItemTooltip(EmptyDrawingString);
        else
            base.CheckDescriptionTooltip();
    }
}
