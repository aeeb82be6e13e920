using System;

/// <summary>
/// Animation type defines whether animation loops or stops at the end.
/// </summary>
public enum AnimationType
{
    /// <summary>
    /// Single stops at the last frame, and Looping starts again from the first frame.
    /// </summary>
    Single,
    Looping,
};
