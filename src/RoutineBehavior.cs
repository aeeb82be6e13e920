/*
 * Base class for routine scripts, with two empty virtual hooks for the start of a routine action
 * and for moving to one.
 */
using UnityEngine;

public class RoutineBehavior : MonoBehaviour
{
    /// <summary>
    /// Both hooks are empty here, so a subclass that does not override one ignores that event.
    /// </summary>
    public virtual void OnStartRoutineAction(RoutineAction startedAction){}

    public virtual void OnMoveToRoutineAction(RoutineAction targetAction){}
}
