/*
 * Three view states with explicit values zero, one and two.
 */
namespace galrerel {

public enum ViewState {
	VIEWSTATE_FULLSCREEN = 0,
	VIEWSTATE_FILLED = 1,
	VIEWSTATE_SNAPPED = 2,
}

}
