/// <summary>
/// Game mode defines the game's appearance flavor.
/// </summary>
public enum GameMode
{
    /// <summary>
    /// These two values select the visual flavour the game uses.
    /// </summary>
    Classic,
    Modern,
};
