/*
 * Item-typed animation instance; all behaviour comes from AnimationInstance.
 */
using UnityEngine;

[System.Serializable]
public class ItemAnimationInstance : AnimationInstance<ItemAnimationState>
{

}
