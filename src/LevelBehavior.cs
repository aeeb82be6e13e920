/*
 * Base class for level scripts, with one virtual hook that does nothing until a subclass overrides
 * it.
 */
using UnityEngine;

public class LevelBehavior : MonoBehaviour
{
	/// <summary>
	/// The base version is empty, so a subclass that does not override it does nothing when this is
	/// called.
	/// </summary>
	internal virtual void OnLevelStarted()
	{
	}
}
