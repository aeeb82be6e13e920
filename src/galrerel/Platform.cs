/*
 * Ten platform values; UNKNOWN is zero, so it is the default.
 */
namespace galrerel {

public enum Platform {
	UNKNOWN,
	ANDROID,
	IOS,
	WINDOWS_PHONE_8,
	WINDOWS_RT,
	LINUX,
	PS4,
	XBOX_ONE,
	EDITOR,
	ALL,
}

}
