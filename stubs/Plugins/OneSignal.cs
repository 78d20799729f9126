// Stand-in for the OneSignal push SDK. Nothing is sent: only the log-level names that the game's OneSignalPlatform
// interface uses.
public class OneSignal
{
	public enum LOG_LEVEL
	{
		NONE,
		FATAL,
		ERROR,
		WARN,
		INFO,
		DEBUG,
		VERBOSE
	}
}
