/// <summary>
/// Eight tooltip states numbered zero to seven, with End declared last.
/// </summary>
public enum TooltipState {
	Examine,
	Open,
	Hide,
	LookAt,
	Use,
	UseWith,
	GoTo,
	End
}
