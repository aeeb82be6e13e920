/// <summary>
/// Three anger levels, with Level1 as zero through Level3 as two.
/// </summary>
public enum RottweilerAngerLevel
{
	Level1,
	Level2,
	Level3
}
