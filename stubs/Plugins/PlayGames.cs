// Stand-in for the Google Play Games plugin for Unity (GooglePlayGames) and the Java binding types it ships
// (Com.Google.Android.Gms.Common.Api) that the game's own binding interfaces name. Not signed in: nothing is
// sent and every achievement report calls back false. Result and ResultCallback of that namespace are in the
// game's tree (src/Com/Google/Android/Gms/Common/Api).
using System;

namespace GooglePlayGames
{
	public class PlayGamesPlatform
	{
		static PlayGamesPlatform sInstance;

		public static PlayGamesPlatform Instance
		{
			get { return sInstance ?? (sInstance = new PlayGamesPlatform()); }
		}

		public static PlayGamesPlatform Activate()
		{
			return Instance;
		}

		public void IncrementAchievement(string achievementID, int steps, Action<bool> callback)
		{
			if (callback != null)
				callback(false);
		}
	}
}

namespace Com.Google.Android.Gms.Common.Api
{
	public class Status
	{
	}

	public class GoogleApiClient
	{
	}

	public class PendingResult<R>
	{
	}
}
