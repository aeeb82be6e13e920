/// <summary>
/// Ten setting keys numbered zero to nine; inserting one shifts later values.
/// </summary>
public enum SettingKey {
	AudioEnabled,
	AudioLevel,
	MusicEnabled,
	MusicLevel,
	TimedGame,
	TrickCamera,
	LastLoadedLevel,
	Language,
	LastLoadedLevel2,
	Sensibility,
}
