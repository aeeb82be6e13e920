using UnityEngine;
using System;
using Object = UnityEngine.Object;

/// <summary>
/// This class contains the animation sequence for every item in a scenario.
/// The constructor provides the following parameters:
/// AnimationSequence = the name of the animation sequence
/// ShowObjectOnLastIndex = indicates whether to show object after animation sequence 
/// HideItemOnStartIndex = the gameobject to hide before the animation sequence
/// ShowItemOnLastIndex = the gameobject to show after the animation sequence
/// AnimationStartIndex = the start index of the animation sequence.
/// AnimationLastIndex = the end index of the animation sequence.
/// AnimationStartIndexItem = the start index of the animation sequence of the item in the action manager.
/// AnimationLastIndexItem = the end index of the animation sequence of the item in the action manager.
/// HideObjectOnStartIndex = indicates whether to hide object before using item.
/// FreezeWoodyOnIndex -1 means it's a few item. zero means it involves an item in action manager.
/// It freezes Woody on a specific index of the animation sequence
/// </summary>
[System.Serializable]
public class AnimationSequenceControl
{
    /// <summary>
    /// Serialized settings for one item's sequence, read by code elsewhere through the getters
    /// below.
    /// </summary>
    [SerializeField]
    private AnimationSequenceState AnimationSequence;
    [SerializeField]
    private bool ShowObjectOnLastIndex;
    [SerializeField]
    private Item HideItemOnStartIndex;
    [SerializeField]
    private Item ShowItemOnLastIndex;
    [SerializeField]
    private int AnimationStartIndex;
    [SerializeField]
    private int AnimationLastIndex;
    [SerializeField]
    private int AnimationStartIndexItem;
    [SerializeField]
    private int AnimationLastIndexItem;
    [SerializeField]
    private bool HideObjectOnStartIndex = true;
    /// <summary>
    /// Defaults to -1, which the getter notes means one item; 0 involves the ActionManager item.
    /// </summary>
    [SerializeField]
    private int FreezeWoodyOnIndex = -1;

    /// <summary>
    /// Constructor function
    /// </summary>
    /// <param name="state"></param>
    /// <param name="hideOnStart"></param>
    /// <param name="showOnEnd"></param>
    /// <param name="animStart"></param>
    /// <param name="animEnd"></param>
    /// <param name="freezeWoodyIndex"></param>
    public AnimationSequenceControl(AnimationSequenceState state, bool hideOnStart, bool showOnEnd, int animStart, int animEnd, int freezeWoodyIndex)
    {
        AnimationSequence = state;
        HideObjectOnStartIndex = hideOnStart;
        ShowObjectOnLastIndex = showOnEnd;
        // The item start and end indices are not set here and stay 0 unless serialized data fills
        // them.
        AnimationStartIndex = animStart;
        AnimationLastIndex = animEnd;
        FreezeWoodyOnIndex = freezeWoodyIndex;
    }

    /// <summary>
    /// This function returns the name of the animation sequence
    /// </summary>
    /// <returns></returns>
    public AnimationSequenceState GetAnimationSequence()
    {
        return AnimationSequence;
    }

    /// <summary>
    /// This function indicates whether to hide the gameobject before the animation
    /// sequence
    /// </summary>
    /// <returns></returns>
    public bool IsHideObjectOnStartIndex()
    {
        return HideObjectOnStartIndex;
    }

    /// <summary>
    /// This function indicates whether to show the gameobject after the animation sequence
    /// </summary>
    /// <returns></returns>
    public bool IsShowObjectOnLastIndex()
    {
        return ShowObjectOnLastIndex;
    }

    /// <summary>
    /// This function returns the start index of the animation sequence
    /// </summary>
    /// <returns></returns>
    public int GetAnimationStartIndex()
    {
        return AnimationStartIndex;
    }

    /// <summary>
    /// This function returns the end index of the animation sequence
    /// </summary>
    /// <returns></returns>
    public int GetAnimationEndIndex()
    {
        return AnimationLastIndex;
    }

    /// <summary>
    /// This function returns the start index of the animation sequence of the item
    /// </summary>
    /// <returns></returns>
    public int GetAnimationStartIndexItem()
    {
        return AnimationStartIndexItem;
    }

    /// <summary>
    /// This function returns the end index of the animation sequence of the item
    /// </summary>
    /// <returns></returns>
    public int GetAnimationEndIndexItem()
    {
        return AnimationLastIndexItem;
    }

    /// <summary>
    /// This function returns the index of the animation sequence to freeze Woody.
    /// -1 means it's an animation control sequence for one item.
    /// 0 means it's an animation control seqeunce involving item in ActionManager
    /// </summary>
    /// <returns></returns>
    public int GetFreezeWoodyOnIndex()
    {
        return FreezeWoodyOnIndex;
    }

    /// <summary>
    /// This function returns the item to hide on start index
    /// </summary>
    /// <returns></returns>
    public Item GetHideItemOnStartIndex()
    {
        return HideItemOnStartIndex;
    }

    /// <summary>
    /// This function returns the item to show on last index
    /// </summary>
    /// <returns></returns>
    public Item GetShowItemOnLastIndex()
    {
        return ShowItemOnLastIndex;
    }
}
