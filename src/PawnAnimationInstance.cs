/*
 * Pawn-typed animation instance; all behaviour comes from AnimationInstance.
 */
using System;
using UnityEngine;

[System.Serializable]
public class PawnAnimationInstance : AnimationInstance<AnimationState>
{

}
