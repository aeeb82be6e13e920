/// <summary>
/// Four pawn values numbered zero to three in declared order.
/// </summary>
public enum Pawns
{
	Rottweiler,
	Woody,
	Olga,
	Mother
}
