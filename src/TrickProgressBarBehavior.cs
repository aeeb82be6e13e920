using UnityEngine;

/// <summary>
/// Shows the item's trick progress bar while SawSofa plays and hides it on any other animation.
/// </summary>
public class TrickProgressBarBehavior : ActorBehavior {

    public TrickItem Item;
    private bool IsPlaying;
    internal override void PlayAnimation(string currentAnimation)
    {
        base.PlayAnimation(currentAnimation);
        if (currentAnimation == AnimationState.SawSofa.ToString())
        {
            if (Item.TrickProgressBar != null && IsPlaying == false)
            {
                // IsPlaying keeps a repeated SawSofa call from activating the bar again.
                IsPlaying = true;
                Item.TrickProgressBar.SetActive(true);
            }
        }
        else if (currentAnimation != AnimationState.SawSofa.ToString() && Item.TrickProgressBar != null)
        {
            Item.TrickProgressBar.SetActive(false);
            IsPlaying = false;
        }
    }
}
