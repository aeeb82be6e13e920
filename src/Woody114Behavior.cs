using UnityEngine;

/// <summary>
/// Stops Woody's movement when the whistle animation starts, if Woody exists.
/// </summary>
public class Woody114Behavior : ActorBehavior
{
    public AnimationState WhistleAnimation;

    internal override void PlayAnimation(string currentAnimation)
    {
        base.PlayAnimation(currentAnimation);

        if (currentAnimation.Equals(WhistleAnimation.ToString())
            && GameInfo.Instance.Woody != null)
        {
            GameInfo.Instance.Woody.StopMovement();
        }

    }
}
