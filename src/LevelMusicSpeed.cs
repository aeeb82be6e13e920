/// <summary>
/// Three music speeds: Slow is zero, Normal one, Fast two.
/// </summary>
public enum LevelMusicSpeed
{
	Slow,
	Normal,
	Fast
}
