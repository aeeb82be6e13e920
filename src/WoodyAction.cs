/// <summary>
/// Eight actions numbered zero to seven; None is zero, the default value.
/// </summary>
public enum WoodyAction {
	None,
	Goto,
	Examine,
	Take,
	Use,
	UseWith,
	Hide,
	LookAt
}
