/// <summary>
/// Nine language values, numbered zero to eight in declared order.
/// </summary>
public enum Language
{
	Lang,
	NEW_LANG_SP,
	NEW_LANG_FR,
	NEW_LANG_DE,
	NEW_LANG_IT,
	NEW_LANG_PL,
	NEW_LANG_HU,
	NEW_LANG_CH,
	NEW_LANG_RU
}
