/*
 * A Door with flags for a downward or upward transition.
 */
using UnityEngine;

public class Transition : Door
{
	public bool TransitionDownwards;
	public bool TransitionUpwards;
}
