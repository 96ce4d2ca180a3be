/// <summary>
/// Failure codes only; zero, the default, is NO_APPLICATION_INSTALLED, so no member stands for
/// success.
/// </summary>
public enum InstaErrorCode
{
	NO_APPLICATION_INSTALLED = 0,
	USER_CANCELLED = 1,
	SYSTEM_VERSION_ERROR = 2,
	INTERNAL_EXCEPTION = 3,
}
