/*
 * Finds the ItemAnimationController in this object or its children at Start. PlayAnimation loops a
 * state on it, and StopAnimation hides it.
 */
using UnityEngine;

public class ScriptMarker : MonoBehaviour
{
	internal ItemAnimationController AnimController;

	private void Start()
	{
		AnimController = base.gameObject.GetComponentInChildren<ItemAnimationController>();
	}

	public void PlayAnimation(ItemAnimationState MarkerAnimation)
	{
		AnimController.PlayLoopingAnimation(MarkerAnimation);
	}

	public void StopAnimation()
	{
		AnimController.Hidden = true;
	}
}
