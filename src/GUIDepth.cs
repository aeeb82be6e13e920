/// <summary>
/// GUI depth defines the draw sequence of game components.
/// </summary>
public enum GUIDepth
{
    /// <summary>
    /// Members are listed from back to front, so higher values are drawn further back and lower
    /// values nearer the front. MouseIcon (1) is always on top.
    /// </summary>
    BackItems = 72,
    BackDoors = 64,
    Items = 32,
    ItemsFront = 24,
    Doors = 22,
    Alerters = 20,
    FrontDoors = 19,
    Rottweiler = 18,
    Woody = 16,
    LevelFenceBack = 14,
    LevelFence = 13,
    BackHUD = 12,
    HUD = 11,
    MainMenu = 10,
    Menu = 9,
    MainMenuControl = 8,
    MainMenuFont = 7,
    ConfirmMessage = 2,
    MouseIcon = 1,
};
