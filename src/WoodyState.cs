/// <summary>
/// Two states: Hover is zero and the default, Action is one.
/// </summary>
public enum WoodyState {
	Hover,
	Action
}
