/// <summary>
/// Character, language, popover, popup, screen, transition and screen-position choices, where most
/// enums use -1 or -2 for "none" or "all" entries that sit outside the real index range.
/// </summary>
public enum ECharacterType
{
	NONE = -2,
	ALL = -1,
	TALTATOR = 0,
	CARGO = 1,
	ROGER = 2,
	ROSIE = 3,
}

public enum ELanguage
{
	English = 0,
	French = 1,
	Italian = 2,
	German = 3,
	Spanish = 4,
}

public enum EPopoverScreenType
{
	NONE = -1,
	CONNECTION = 0,
	FORGOT_PASSWORD = 1,
	SIGNUP = 2,
	PICTURE = 3,
	LOADING = 4,
}

public enum EPopupScreenType
{
	NONE = -1,
	ONE_BUTTON = 0,
}

public enum EScreenType
{
	NONE = -1,
	LOGIN = 0,
	MAIN = 1,
	AR = 2,
	PICTURES = 3,
	ACCOUNT = 4,
	PASSWORD = 5,
	NO_POSTER = 6,
	DEBUG = 7,
	DEBUG_PASSWORD = 8,
	DEBUG_CREATE_USER = 9,
	DEBUG_ACTIVATE_USER = 10,
	DEBUG_SOCIAL = 11,
	/// <summary>
	/// COUNT equals the twelve real screens LOGIN (0) through DEBUG_SOCIAL (11), so it can bound
	/// loops or size arrays indexed by screen.
	/// </summary>
	COUNT = 12,
}

public enum ETransitionType
{
	NONE = -1,
	CROSSFADE = 0,
	HORIZONTAL = 1,
}

/// <summary>
/// Values run row by row over a three-by-three grid, so value = row * 3 + column, e.g. LowerRight =
/// 2 * 3 + 2 = 8.
/// </summary>
public enum ScreenPosition
{
	UpperLeft = 0,
	UpperMiddle = 1,
	UpperRight = 2,
	Left = 3,
	Middle = 4,
	Right = 5,
	LowerLeft = 6,
	LowerMiddle = 7,
	LowerRight = 8,
}
