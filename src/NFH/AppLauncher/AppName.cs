/*
 * Two app identifiers, NFH1 and NFH2, numbered zero and one.
 */
namespace NFH.AppLauncher
{
	public enum AppName
	{
		NFH1,
		NFH2
	}
}
