// Stand-in for the Google Play OBB downloader plugin (GooglePlayDownloader). Plain: not running on Android, no
// external storage and no expansion files; nothing is downloaded.
public class GooglePlayDownloader
{
	public static bool RunningOnAndroid()
	{
		return false;
	}

	public static string GetExpansionFilePath()
	{
		return null;
	}

	public static string GetMainOBBPath(string expansionFilePath)
	{
		return null;
	}

	public static void DeleteOldMainOBBs(string expansionFilePath)
	{
	}

	public static void FetchOBB()
	{
	}
}
