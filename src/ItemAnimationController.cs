/*
 * Supplies item animations to the base controller. Awake loads every sheet up front, and the
 * lookups return the first entry in Animations whose name matches.
 */
using UnityEngine;
using System;

[System.Serializable]
public class ItemAnimationController : AnimationControllerBase<ItemAnimationState>
{
    public ItemAnimationInstance[] Animations;
    public bool LoadTexturesAsynchronously;

    private void Update()
    {
    }

    private void Awake()
    {
        for (int i = 0; i < Animations.Length; i++)
        {
            // With async loading, Initialize still runs now, but SheetTexture stays null until the
            // scheduled task runs, so the base controller skips drawing until then.
            if (LoadTexturesAsynchronously)
            {
                Animations[i].LoadTextureAsync(BaseAnimationPath, this);
            }
            else
            {
                Animations[i].LoadTexture(BaseAnimationPath, this);
            }
        }
    }

    protected override AnimationInstance<ItemAnimationState> GetAnimation(ItemAnimationState animationState, AnimationType animationType)
    {
        for (int i = 0; i < Animations.Length; i++)
        {
            if (Animations[i].Name == animationState)
            {
                // IgnoreAnimationType is set by PlayTestSequence, so a test sequence can play an
                // entry whether its type is Single or Looping.
                if (IgnoreAnimationType || Animations[i].Type == animationType)
                {
                    return Animations[i];
                }
            }
        }
        // The base returns null, which SetAnimation turns into an exception naming the state and
        // type.
        return base.GetAnimation(animationState, animationType);
    }

    protected override AnimationInstance<ItemAnimationState> GetAnimation(ItemAnimationState animationState)
    {
        for (int i = 0; i < Animations.Length; i++)
        {
            if (Animations[i].Name == animationState)
            {
                return Animations[i];
            }
        }
        return base.GetAnimation(animationState);
    }
}
