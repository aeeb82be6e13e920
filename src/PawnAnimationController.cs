/*
 * Drives pawn sprite animations. It looks animations up by name in Animations, and a typed lookup
 * loads a missing sheet on demand. When a single animation ends with no sequence left and no end
 * callback returns true, the base calls SwitchToStandAnimation, which picks a stand or wait
 * animation from the direction of the state that ended. PlaySingleAnimation feeds that choice
 * through PrevAnimState. Awake only writes inspector-selected diagnostics to the log.
 */
using UnityEngine;
using System;

[System.Serializable]
public class PawnAnimationController : AnimationControllerBase<AnimationState>
{
    public PawnAnimationInstance[] Animations;
    public bool LogAnimationsOnStartup = false;
    public bool SearchAnimationOnStartup = false;
    public AnimationState SearchAnimation;
    public bool SearchAnimationFileOnStartup = false;
    public String SearchAnimationFileName;

    public AnimationState StandDownAnimation = AnimationState.Stand_Down;
    public AnimationState StandLeftAnimation = AnimationState.Stand_Left;
    public AnimationState StandRightAnimation = AnimationState.Stand_Right;
    public AnimationState StandUpAnimation = AnimationState.Stand_Up;
    public AnimationState WaitWatch = AnimationState.WaitWatch;
    public AnimationState WaitInFear = AnimationState.WaitInFear;

    private void Awake()
    {
        if (LogAnimationsOnStartup)
        {
            // Owner may not be assigned yet at Awake, so the component's own name is the fallback.
            String ownerName = Owner == null ? name : Owner.name;
            Debug.Log("---- Listing all animations for: " + ownerName);
            for (int i = 0; i < Animations.Length; i++)
            {
                Debug.Log("Loading: " + Animations[i].Name + " at index " + i);
            }
            Debug.Log("---- Finished listing all animations for: " + ownerName);
        }

        if (SearchAnimationOnStartup)
        {
            bool found = false;
            // The loop does not stop at the first hit, so every index holding the name is logged,
            // which exposes duplicates.
            for (int i = 0; i < Animations.Length; i++)
            {
                if (Animations[i].Name == SearchAnimation)
                {
                    found = true;
                    Debug.Log(SearchAnimation.ToString() + " found at index: " + i);
                }
            }
            if (!found)
            {
                Debug.Log(SearchAnimation.ToString() + " not found!");
            }
        }
        if (SearchAnimationFileOnStartup)
        {
            bool found = false;
            for (int i = 0; i < Animations.Length; i++)
            {
                // The match is a case-insensitive substring test, so "door" also matches a file
                // such as "BackDoor_Open".
                if (Animations[i].TextureFileName.ToLower().Contains(SearchAnimationFileName.ToLower()))
                {
                    found = true;
                    Debug.Log(SearchAnimationFileName + " found at index: " + i);
                }
            }
            if (!found)
            {
                Debug.Log(SearchAnimationFileName + " not found!");
            }
        }

    }

    internal override void SwitchToStandAnimation()
    {
        //reset woody's zone passing state when it has finished passing to another zone
        if (Owner is Woody)
        {
           // The zone-passing fields are cleared only when both flags are set; the block check
           // below runs for every Woody.
           if(((Woody)Owner).DonePassingToOtherZone && ((Woody)Owner).NFH2Path)
            {
                ((Woody)Owner).GoZone = null;
                ((Woody)Owner).DoorClicked = null;
                ((Woody)Owner).DonePassingToOtherZone = false;
                Debug.Log("Tive de forçar DonePassingToOtherZone a False");

            }
            ((Woody)Owner).CheckForTheBlockWhenUsedItem();
        } 
    

        //stop running, start standing
        ((Pawn)Owner).ContinueMovement();
        base.SwitchToStandAnimation();
        AnimationState directionState;
        // After a single animation, its own name is not directional, so the state recorded in
        // PrevAnimState is used instead.
        if (IsPlayingSingleAnimation())
        {
            directionState = PrevAnimState;
		}
        else
        {
            directionState = AnimState;
        }
        // Walk, Stand, Run and RunWC of one direction all lead to that direction's configurable
        // stand animation. For example, Run_Left leads to StandLeftAnimation.
        switch (directionState)
        {
            case AnimationState.Walk_Down:
            case AnimationState.Stand_Down:
            case AnimationState.Run_Down:
            case AnimationState.RunWCDown:
                {
                    // PlayLoopingAnimation clears any sequence, and it restarts nothing if the
                    // same name is already current.
                    PlayLoopingAnimation(StandDownAnimation);
                    break;
                }
            case AnimationState.Walk_Left:
            case AnimationState.Stand_Left:
            case AnimationState.Run_Left:
            case AnimationState.RunWCLeft:
                {
                    PlayLoopingAnimation(StandLeftAnimation);
                    break;
                }
            case AnimationState.Walk_Right:
            case AnimationState.Stand_Right:
            case AnimationState.Run_Right:
            case AnimationState.RunWCRight:
                {
                    PlayLoopingAnimation(StandRightAnimation);
                    break;
                }
            case AnimationState.Walk_Up:
            case AnimationState.Stand_Up:
            case AnimationState.Run_Up:
            case AnimationState.RunWCUp:
                {
                    PlayLoopingAnimation(StandUpAnimation);
                    break;
                }
            case AnimationState.WaitWatch:
                {
                    PlayLoopingAnimation(WaitWatch);
                    break;
                }
            case AnimationState.WaitInFear:
                {
                    // The untyped lookup ignores the Single or Looping type, and it always
                    // reinitializes the animation from its start frame.
                    PlayAnimationDirectly(WaitInFear);
                    break;
                }
            default:
                {
                    // Any state with no direction, such as one recorded from a non-movement
                    // animation, ends here as an exception.
                    throw new Exception("Stand with nothing before " + directionState);
                }
        }
    }

    protected override AnimationInstance<AnimationState> GetAnimation(AnimationState animationState, AnimationType animationType)
    {
        for (int i = 0; i < Animations.Length; i++)
        {
            if (Animations[i].Name == animationState)
            {
                if (IgnoreAnimationType || Animations[i].Type == animationType)
                {
                    // The sheet is loaded on first use. Because LoadTexture also runs Initialize,
                    // the pattern file and sounds are read again on each load.
                    if (Animations[i].SheetTexture == null)
                    {
                        Animations[i].LoadTexture(BaseAnimationPath, this);
                    }
                    return Animations[i];
                }
            }
        }
        return base.GetAnimation(animationState, animationType);
    }

    protected override AnimationInstance<AnimationState> GetAnimation(AnimationState animationState)
    {
        for (int i = 0; i < Animations.Length; i++)
        {
            if (Animations[i].Name == animationState)
            {
                // Unlike the typed lookup, this one does not load the sheet, so a caller may get
                // an instance whose SheetTexture is still null.
                return Animations[i];
            }
        }
        return base.GetAnimation(animationState);
    }

    internal override void PlaySingleAnimation(AnimationState animationState)
    {
        base.PlaySingleAnimation(animationState);
        // The typed lookup returns a Looping entry here only when IgnoreAnimationType is set. Only
        // then is the name recorded for SwitchToStandAnimation.
        if (CurrentAnimation.Type == AnimationType.Looping)
        {
            PrevAnimState = CurrentAnimation.Name;
        }
    }

    internal bool IsRunning()
    {
        if (CurrentAnimation != null)
        {
            // This check depends on Run_Down through Run_Up being declared consecutively in
            // AnimationState. The walking and standing checks rely on the same ordering for their
            // ranges.
            return (CurrentAnimation.Name >= AnimationState.Run_Down && CurrentAnimation.Name <= AnimationState.Run_Up);
        }
        else
        {
            return false;
        }
    }

    internal bool IsWalking()
    {
        if (CurrentAnimation != null)
        {
            return (CurrentAnimation.Name >= AnimationState.Walk_Down && CurrentAnimation.Name <= AnimationState.Walk_Up);
        }
        else
        {
            return false;
        }
    }

    internal bool IsStanding()
    {
        return (CurrentAnimation.Name >= AnimationState.Stand_Down && CurrentAnimation.Name <= AnimationState.Stand_Up);
    }

    /// <summary>
    /// Indicate if the character is either in running or walking state
    /// </summary>
    /// <returns></returns>
    internal bool IsMoving()
    {
        return IsWalking() || IsRunning();
    }

    internal void LoadAnimationTextureAsync(AnimationState animationState)
    {
        AnimationInstance<AnimationState> instance = GetAnimation(animationState);
        if (instance != null)
        {
            // LoadTextureAsync returns early when the sheet is already set; otherwise it schedules
            // only the load and initializes at once.
            instance.LoadTextureAsync(BaseAnimationPath, this);
        }
        else
        {
            Debug.Log("Null animation while loading: " + animationState.ToString() + " owner is: " + Owner.name);
        }
    }

    internal void UnloadAnimationTexture(AnimationState animationState)
    {
        AnimationInstance<AnimationState> instance = GetAnimation(animationState);
        if (instance != null)
        {
            // UnloadTexture clears the reference at once and schedules the asset unload, so a
            // later typed lookup reloads the sheet synchronously.
            instance.UnloadTexture();
        }
        else
        {
            Debug.Log("Null animation while unloading: " + animationState.ToString() + " owner is: " + Owner.name);
        }
    }
}
