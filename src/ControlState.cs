/// <summary>
/// Control state defines a control's visual state.
/// </summary>
public enum ControlState
{
    /// <summary>
    /// These are the states a control can be drawn in.
    /// </summary>
    Normal,
    Hover,
    Pressed,
};
