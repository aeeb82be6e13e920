/*
 * Adds no members, so it behaves exactly as the base Control.
 */
using UnityEngine;

public class ControlLabel : Control {

}
