/// <summary>
/// Member names are lowercase, so ToString() yields lowercase text.
/// </summary>
public enum FacebookProfileImageSize
{
	large = 0,
	normal = 1,
	small = 2,
	square = 3,
}

namespace NativeDialogModes
{
	public enum eModes
	{
		WEBVIEW_DIALOG_MODE = 0,
		FAST_APP_SWITCH_SHARE_DIALOG = 1,
	}
}
