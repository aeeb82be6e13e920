using UnityEngine;
using System;

/// <summary>
/// Control the setting and playing of sprite sheet animations
/// </summary>
[System.Serializable]
public class AnimationControllerBase<T> : MonoBehaviour
{
    /// <summary>
    /// Signature for the static sequence index change event; it takes no arguments, so listeners
    /// must read any state they need themselves.
    /// </summary>
    public delegate void ActionManagerEvent();

    /// <summary>
    /// This indicates the state of the current animation
    /// </summary>
    public T AnimState
    {
        get
        {
            // With no animation set this yields default(T), which for an enum is its zero value
            // and cannot be told apart from a real state with that value.
            if (CurrentAnimation != null)
            {
                return CurrentAnimation.Name;
            }
            else
            {
                return default(T);
            }
        }
    }

    /// <summary>
    /// Static, so every controller of the same T raises it and every listener hears all of them.
    /// </summary>
    public static event ActionManagerEvent OnSequenceIndexChange;

    public GUIDepth AnimationGUIDepth = GUIDepth.Items;

    /// <summary>
    /// the current sprite sheet animation 
    /// </summary>
    internal AnimationInstance<T> CurrentAnimation;
    /// <summary>
    /// use this to directly override the sequence setting at the moment
    /// </summary>
    protected int SequenceOverride = -1;

    //Animation sequences
    protected T[] AnimationSequence;
    /// <summary>
    /// Index of the next sequence element to play, already advanced past the one currently showing.
    /// </summary>
    protected int SequenceIndex;

    protected T PrevAnimState;

    //Animation System
    protected float animationTime;

    //Spritesheet variables
    protected Vector2 spriteSheetCount;
    protected Vector2 spriteSheetOffset;

    /// <summary>
    /// Called when an animation completes
    /// </summary>
    protected Func<T, bool> OnAnimationEnded = null;
    /// <summary>
    /// Called when the animation sequence completes
    /// </summary>
    protected Func<bool> OnAnimationSequenceEnded = null;
    /// <summary>
    /// Called when the animation Blocking parameter is true and the animation completes
    /// </summary>
    protected Func<T, bool> OnBlockingAnimationEnded = null;
    /// <summary>
    /// Called when the current AnimationSequence is nearly at its end.
    /// Normally this is the second to last sequence element and includes blocking
    /// animations only.
    /// </summary>
    protected Func<bool> OnLastSequenceElementPlaying = null;

    /// <summary>
    /// When true, GetAnimation matches by name alone and a Looping entry does not restart at its
    /// end.
    /// </summary>
    protected bool IgnoreAnimationType = false;
    protected bool IgnoreInfiniteLoop = false;
    /// <summary>
    /// Set together with IgnoreInfiniteLoop; both are cleared the first time an infinite-loop
    /// animation reaches its end.
    /// </summary>
    protected bool IgnoreInfiniteLoopOnce = false;

    /// <summary>
    /// This is the action manager that uses this animation controller
    /// </summary>
    internal ActionManager ActionManager = null;

    /// <summary>
    /// When true the animation is not drawn
    /// </summary>
    internal bool Hidden;

    public void SetSingleAnimationEndedDelegate(Func<T, bool> onAnimationEnded)
    {
        OnAnimationEnded = onAnimationEnded;
    }

    public void SetBlockingAnimationEndedDelegate(Func<T, bool> onBlockingAnimationEnded)
    {
        OnBlockingAnimationEnded = onBlockingAnimationEnded;
    }

    public void SetAnimationSequenceEndedDelegate(Func<bool> onSequenceEnded)
    {
        OnAnimationSequenceEnded = onSequenceEnded;
    }

    public void SetLastSequenceElementPlayingDelegate(Func<bool> onLastSequenceElementPlaying)
    {
        OnLastSequenceElementPlaying = onLastSequenceElementPlaying;
    }

    private void Start()
    {
    }
    /// <summary>
    /// Unity calls this when the object is disposed
    /// </summary>
    private void OnDestroy()
    {
        // Runs on every controller destroyed, so destroying many controllers in one frame starts
        // that many unload passes.
        Resources.UnloadUnusedAssets();
    }

    /// <summary>
    /// This indicates whether to use different sounds for some of the animations
    /// </summary>
    public bool UseNFH2Sounds = false;

    /// <summary>
    /// Material assigned to the animations
    /// </summary>
    public Material AnimationMaterial;

    /// <summary>
    /// Textures in this folder will be loaded automatically during game
    /// </summary>
    public string BaseAnimationPath;

    /// <summary>
    /// the texture will be offset from the actual position
    /// </summary>
    public Vector2 DeltaLocation;

    /// <summary>
    /// Called once per Repaint event from OnGUI, so the draw happens every repaint while frame
    /// stepping follows animationTime.
    /// </summary>
    protected virtual void Refresh()
    {
        //update the animation if we should
        DrawAnimation();
        //update the animation time
        animationTime -= Time.deltaTime;
        // The sound is looked up by the index the frame had before advancing, so a sound set for
        // index 0 plays when the first frame finishes.
        if (animationTime <= 0)
        {
            //update the current animation
            PlaySound(CurrentAnimation.CurrentIndex);
            CurrentAnimation.AdvanceFrame();

            if (Owner != null)
            {
                Owner.BehaviorOnAdvanceFrame(CurrentAnimation.CurrentIndex);
            }

            //if we reached the end of this animation
            if (CurrentAnimation.ReachedEndFrame())
            {
                // Loops if either the instance is infinite or its type is Looping, unless the
                // matching ignore flag is set.
                if ((CurrentAnimation.InfiniteLoop && !IgnoreInfiniteLoop) ||
                     (CurrentAnimation.Type == AnimationType.Looping && !IgnoreAnimationType))
                {
                    //start from the first frame again
                    CurrentAnimation.LoopToStartFrame();
                }
                else
                {
                    // Clears the one-shot ignore so the next run of an infinite animation loops
                    // again.
                    if (CurrentAnimation.InfiniteLoop && IgnoreInfiniteLoopOnce)
                    {
                        IgnoreInfiniteLoopOnce = IgnoreInfiniteLoop = false;
                    }
                    if (CurrentAnimation.HoldOnLastFrame)
                    {
                        // Pattern animations keep the last pattern frame, since UpdateCurrentFrame
                        // leaves CurrentFrame unchanged once the index runs past the pattern.
                        if (!CurrentAnimation.UsePattern)
                        {
                            // AdvanceFrame left CurrentFrame at EndFrame + 1, so it is pulled back
                            // one to hold the last frame.
                            CurrentAnimation.CurrentFrame = CurrentAnimation.EndFrame;
                        }
                    }
                    else
                    {
                        StopSingleAnimation();
                    }
                }
            }
            // Adds to the time left rather than setting it, so any overshoot past zero carries
            // into the next frame; at 12 FPS with -0.01 left, the next wait is about 0.073 s.
            ResetAnimationTime();
        }
    }

    /// <summary>
    /// this is called when the animation time has elapsed
    /// and the next frame might be drawn on the next render
    /// </summary>
    private void ResetAnimationTime()
    {
        animationTime += 1.0f / CurrentAnimation.FrameRate;
        // Owner is used without a null check here, unlike in Refresh.
        if (Owner.ShouldSlowAnimations)
        {
            // The factor scales the whole remaining wait, so a factor of 2 at 10 FPS gives 0.2 s
            // per frame.
            animationTime *= Owner.SlowAnimationsFactor;
        }
    }

    private void DrawAnimation()
    {

        //width and height of the actual final rendering
        float renderWidth = CurrentAnimation.Width / CurrentAnimation.SheetColumns;
        // Width and Height are the scaled size of the whole sheet, so dividing by the grid gives
        // one cell; a sheet 800 wide with 4 columns draws cells 200 wide.
        float renderHeight = CurrentAnimation.Height / CurrentAnimation.SheetRows;

        //center in the world and convert to GUI coordinates
        Vector3 screenPos = Camera.main.WorldToScreenPoint(Owner.transform.position);

        /*draw rect; 
         * screenPos is from bottom left origin of the screen 
         * GUI is from top left origin of the screen so the convertion is done
         * by subtracting from the screen height
         */
        Rect sourceRect = new Rect(screenPos.x + (DeltaLocation.x + CurrentAnimation.DeltaLocation.x) * CurrentAnimation.Height / CurrentAnimation.OriginalHeight,
                                   Screen.height - screenPos.y + (DeltaLocation.y + CurrentAnimation.DeltaLocation.y) * CurrentAnimation.Height / CurrentAnimation.OriginalHeight,
                                   renderWidth, renderHeight);

        //calculate texture's dimensions
        float texWidth = 1.0f / CurrentAnimation.SheetColumns;
        // UV size of one cell; with 4 columns each frame spans 0.25 of the texture width.
        float texHeight = 1.0f / CurrentAnimation.SheetRows;

        //generate a rect from the current frame
        Rect destRect = new Rect(texWidth * (CurrentAnimation.CurrentFrame % CurrentAnimation.SheetColumns),
                                 1.0f - texHeight * (CurrentAnimation.CurrentFrame / CurrentAnimation.SheetColumns + 1),
                                 texWidth, texHeight);

        //draw the sprite, once its sheet is loaded
        if (CurrentAnimation.SheetTexture != null)
            Graphics.DrawTexture(sourceRect, CurrentAnimation.SheetTexture, destRect, 0, 0, 0, 0);
    }

    protected bool ShouldStopAction = false;

    private void OnGUI()
    {
        // The depth is set before the Hidden check, so it applies even when nothing is drawn.
        Helpers.SetGUIDepth(AnimationGUIDepth);
        if (!Hidden)
        {
            //Draw here
            if (Event.current.type == EventType.Repaint)
            {
                // Textures loaded asynchronously may still be null here, so Refresh keeps frames
                // and callbacks running and the branch below logs the missing sheet.
                if (CurrentAnimation != null && CurrentAnimation.SheetTexture != null)
                {
                    Refresh();
                }
                else if (CurrentAnimation != null)
                {
                    Refresh();
                    print(Owner.name + "'s current animation: " + CurrentAnimation.TextureFileName + " sheet is null");
                }
            }
        }
    }

    private void PlaySound(int frameNumber)
    {
        // Every sound whose Frame matches plays, so several sounds can share one frame.
        for (int i = 0; i < CurrentAnimation.Sounds.Length; i++)
        {
            if (CurrentAnimation.Sounds[i].Frame == frameNumber)
            {
                Helpers.PlaySound(CurrentAnimation.Sounds[i].Source, 
                                  Owner != null ? Owner.transform.position : transform.position,
                                  1f, 0.75f);
            }
        }
    }

    /// <summary>
    /// Empty in the base; the pawn controller overrides it to choose a standing pose.
    /// </summary>
    internal virtual void SwitchToStandAnimation()
    {
    }

    /// <summary>
    /// Set true to ignore looping animation properties only once
    /// </summary>
    internal void SetIgnoreInfiniteLoop(bool bIgnoreInfiniteLoop)
    {
        IgnoreInfiniteLoop = bIgnoreInfiniteLoop;
    }

    /// <summary>
    /// Set true to ignore infinite loop for this run only then sets it back to false
    /// </summary>
    internal void SetIgnoreInfiniteLoopOnce()
    {
        IgnoreInfiniteLoop = true;
        IgnoreInfiniteLoopOnce = true;
    }

    /// <summary>
    /// called when the animation needs use to stop the current action or animation
    /// </summary>
    protected virtual void StopSingleAnimation()
    {

        // While a sequence is still set, reaching the end of a single animation only moves to the
        // next element; end callbacks run once the sequence is finished.
        if (AnimationSequence != null && AnimationSequence.Length > 0)
        {
            PlayNextSequenceAnimation();
        }
        else
        {
            if (CurrentAnimation.HideOwnerOnAnimationEnd)
            {
                Hidden = true;
			}

            if (CurrentAnimation.ShowChildRenderersOnEnd)
            {
                 ((Rottweiler)Owner).ActionManager.CurrentAction.Item.SetChildRendererHidden(false);
            }

                // ShouldStopAction is set only when the last sequence element starts, so this
                // branch handles a lone animation or a stopped loop.
                if (!ShouldStopAction)
            {
                if (OnAnimationEnded != null)
                {
                    bool shouldStand = OnAnimationEnded(CurrentAnimation.Name);
                    // A true result means the callback took over, so no standing pose is chosen.
                    if (shouldStand) return;
                }
                if (CurrentAnimation.Blocking && OnBlockingAnimationEnded != null)
                {
                    bool shouldStand = OnBlockingAnimationEnded(CurrentAnimation.Name);
                    if (shouldStand) return;
                }

                SwitchToStandAnimation();
            }
            else
            {
                // Cleared first so a callback that starts a new sequence begins with the flag
                // reset.
                ShouldStopAction = false;
                if (AlternateOnSequenceEnded != null)
                {
                    // The alternate callback runs before the general one, and a true result from
                    // it skips both the general callback and stopping the action.
                    if (AlternateOnSequenceEnded()) // this is only set when I call PlayAnimationSequence
                        return;
                }
                if (OnAnimationSequenceEnded != null)
                {
                    if (OnAnimationSequenceEnded())
                        return;
                }

                //we are done ... stop the action
                if (ActionManager != null)
                {
                    // Reached only when no sequence callback returned true.
                    ActionManager.StopCurrentAction(true);
                }
            }
        }
    }

    /// <summary>
    /// sets the sequence index when next called
    /// </summary>
    internal void SetSequenceOverride(int sequenceOverride)
    {
        SequenceOverride = sequenceOverride;
    }


    /// <summary> 
    /// This funciton is called when an animation completes in a chain of animations to be played.
    /// Normally every animation is played this way (Chair, Toilet, ...)
    /// The sequence is randomly determined in the ActionManager, but it may be overriden
    /// just before calling SetAnimationSequence
    /// </summary>
    protected void PlayNextSequenceAnimation()
    {
        // A non-negative override replaces the index once and is then reset, so it affects only
        // this call.
        if (SequenceOverride >= 0)
        {
            SequenceIndex = SequenceOverride;
            SequenceOverride = -1;
        }

        //if my current item is the deck chair, then change animation set
        if (ActionManager != null &&
            ActionManager.CurrentAction != null &&
            ActionManager.CurrentAction.Item != null &&
            ActionManager.CurrentAction.Item.name.Equals("ChairAssembly") &&
            this.SequenceIndex == 1)
        {
            // GetComponent<TrickItem> runs on the result of GameObject.Find, which is null when no
            // object with that name exists.
            Item book = GameObject.Find("ChairAssemblyBook").GetComponent<TrickItem>();
            if (book != null)
            {
                if (book.GotTricked)
                {
                    this.ActionManager.CurrentAction.Item.SetObjectHidden(true);
                }
            }
        }


        //get the next animation
        T nextAnimation = AnimationSequence[SequenceIndex];
        // Matched by the enum member name as a string, so renaming that member changes which path
        // runs.
        String nextAnimationToString = AnimationSequence[SequenceIndex].ToString(); 

        if(Owner is Olga)
        {
            if(ActionManager != null)
            {
                if(nextAnimationToString.Equals("TowelSleep"))
                {
                    CurrentAnimation = GetAnimation(nextAnimation);

                    //Force Sleeping with inloopfinite true
                    GameInfo.Instance.Olga.AnimController.CurrentAnimation.InfiniteLoop = true;
                }
            }
        }
        // Advanced before the items are updated and the event fires, so they see the index of the
        // following element.
        ++SequenceIndex;

        if(Owner is Rottweiler)
        {
            if((ActionManager != null) && ActionManager.CurrentAction.Item != null)
            {
                ((Rottweiler)Owner).ActionManager.CurrentAction.Item.CurrentSequenceIndex = SequenceIndex;
            }
        }

        if (Owner is Mother)
        {
            if ((ActionManager != null) && ActionManager.CurrentAction.Item != null)
            {
                ((Mother)Owner).ActionManager.CurrentAction.Item.CurrentSequenceIndex = SequenceIndex;
            }
        }

        // Raised once per element played, including the first element played from
        // PlayAnimationSequence.
        if (OnSequenceIndexChange != null)
            OnSequenceIndexChange();

        //if we reached the end of the sequence ...
        if (SequenceIndex >= AnimationSequence.Length)
        {
            // Cleared before the last element plays, so when it ends StopSingleAnimation goes to
            // the end-of-sequence branch.
            AnimationSequence = null;
            //reset the sequence to trigger next action
            ShouldStopAction = true;

            if (OnLastSequenceElementPlaying != null)
            {
                //check end for Actions with a blocking step
                OnLastSequenceElementPlaying();
            }
        }

        //then play it
        PlaySingleAnimation(nextAnimation);
    }

    /// <summary>
    /// CurrentAnimation must be set before calling this.
    /// </summary>
    protected bool IsPlayingSingleAnimation()
    {
        return (CurrentAnimation.Type == AnimationType.Single);
    }

    internal void PlayTestSequence(T[] sequence)
    {
        // The flag is never reset here, so type matching stays off on this controller after a test
        // sequence.
        IgnoreAnimationType = true;
        PlayAnimationSequence(sequence);
    }

    internal void PlayAnimationSequence(T[] sequence, Func<bool> alternateOnSequenceEnded)
    {
        // The alternate callback is assigned after the first element starts, because
        // PlayAnimationSequence clears it.
        PlayAnimationSequence(sequence);
        AlternateOnSequenceEnded = alternateOnSequenceEnded;
    }

    internal void PlayAnimationSequence(T[] sequence)
    {
        // Cleared first so a callback from an earlier sequence cannot fire at the end of this one.
        AlternateOnSequenceEnded = null;
        AnimationSequence = sequence;
        SequenceIndex = 0;
        PlayNextSequenceAnimation();
    }

    protected Func<bool> AlternateOnSequenceEnded = null;

    internal virtual void PlayAnimationDirectly(T animationState)
    {
        SetAnimation(animationState);
    }

    internal virtual void PlaySingleAnimation(T animationState)
    {
        SetAnimation(animationState, AnimationType.Single);
    }

    internal void PlayLoopingAnimation(T animationState, bool abortIfPlaying)
    {
        if (abortIfPlaying)
        {
            if (CurrentAnimation != null)
            {
                // Names are compared by their string form, since T has no equality constraint.
                if (CurrentAnimation.Name.ToString() == animationState.ToString())
                {
                    return;
                }
            }
        }
        PlayLoopingAnimation(animationState);
    }

    internal void PlayLoopingAnimation(T animationState)
    {
        // Dropping the sequence makes this loop's end go to the end callbacks instead of a
        // sequence step.
        AnimationSequence = null;
        SetAnimation(animationState, AnimationType.Looping);
    }

    protected void SetAnimation(T animationState)
    {
        //find the requested animation
        CurrentAnimation = GetAnimation(animationState);
        if (CurrentAnimation == null)
        {
            // Casting a UnityEngine.Object to bool also treats a destroyed Owner as missing.
            throw new System.Exception(String.Format("No direct animation found !!! \tState: {0} \tItem: {1}", animationState, (bool)Owner ? Owner.name : "None"));
        }
        InitializeCurrentAnimation();
    }

    protected void SetAnimation(T animationState, AnimationType animationType)
    {
        // A single animation always restarts from the start frame, while a looping one with the
        // same name continues without a reset.
        if (CurrentAnimation == null ||
            animationType == AnimationType.Single ||
            CurrentAnimation.Name.ToString() != animationState.ToString())
        {
            //find the requested animation
            CurrentAnimation = GetAnimation(animationState, animationType);

            if (CurrentAnimation == null)
            {
                throw new System.Exception(String.Format("No animation found !!! \tState: {0}, Type: {1}, Owner: {2}", animationState, animationType, GetOwnerNameSafe()));
            }

            InitializeCurrentAnimation();
        }
    }

    private string GetOwnerNameSafe()
    {
        return Owner != null ? Owner.name : "null";
    }

    protected void InitializeCurrentAnimation()
    {
        // Zero makes the next Refresh advance the first frame at once and then add one frame of
        // time.
        animationTime = 0.0f;

        CurrentAnimation.SetStartFrame();

        if (Owner != null)
        {
            Owner.BehaviorPlayAnimation(CurrentAnimation.Name.ToString());
        }
    }

    /// <summary>
    /// override this method if you need to use animation type when checking for animations
    /// </summary>
    protected virtual AnimationInstance<T> GetAnimation(T animationState, AnimationType animationType)
    {
        // The base finds nothing, so SetAnimation throws unless a subclass supplies the animation.
        return null;
    }

    /// <summary>
    /// override this method if you need to use animation type when checking for animations
    /// </summary>
    protected virtual AnimationInstance<T> GetAnimation(T animationState)
    {
        return null;
    }

    /// <summary>
    /// The owner actor
    /// </summary>
    internal Actor Owner = null;

    internal bool IsPlayingBlockingAnimation()
    {
        // Throws if no animation has been set yet.
        return CurrentAnimation.Blocking;
    }

    internal bool IsPlaying(T anim)
    {
        if (CurrentAnimation != null && CurrentAnimation.Name.ToString() == anim.ToString())
            return true;
        return false;
    }
}
