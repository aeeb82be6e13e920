/*
 * Hides the toilet paper and disables its collider during fixed frame windows of two rice
 * animations, then shows it again. It remembers the last animation name so OnAdvanceFrame knows
 * which window applies.
 */
using UnityEngine;

public class ToiletBehavior : ActorBehavior {

    public Item Paper;
    public Item Toilet;
    string currentAnimationState;

    internal override void PlayAnimation(string currentAnimation)
    {
        base.PlayAnimation(currentAnimation);
        this.currentAnimationState = currentAnimation;
    }

    internal override void OnAdvanceFrame(int frameIndex)
    {
        // RiceToiletPaper hides the paper at frame 100 and restores it at frame 120; the match is
        // on exact frame indices.
        if (currentAnimationState == AnimationState.RiceToiletPaper.ToString() && frameIndex == 100)
        {
            Paper.SetObjectHidden(true);
            Paper.GetComponent<Collider>().enabled = false;
        }
        else if (currentAnimationState == AnimationState.RiceToiletPaper.ToString() && frameIndex == 120)
        {
            Paper.SetObjectHidden(false);
            Paper.GetComponent<Collider>().enabled = true;
        }


        // The chili variant uses a later, longer window, from frame 120 to frame 180.
        if (currentAnimationState == AnimationState.RiceToiletPaperChili.ToString() && frameIndex == 120)
        {
            Paper.SetObjectHidden(true);
            Paper.GetComponent<Collider>().enabled = false;
        }
        else if (currentAnimationState == AnimationState.RiceToiletPaperChili.ToString() && frameIndex == 180)
        {
            Paper.SetObjectHidden(false);
            Paper.GetComponent<Collider>().enabled = true;
        }

    }
}
