/// <summary>
/// Door type defines the type of room door.
/// </summary>
public enum DoorType
{
    /// <summary>
    /// These name the wall a door sits on: back, left or right.
    /// </summary>
    DT_Back,
    DT_Left,
    DT_Right,
};
