/// <summary>
/// Three value kinds, Int, Float and String, numbered zero to two.
/// </summary>
public enum SettingType {
	Int,
	Float,
	String
}
