// Stand-in for the Unity engine (UnityEngine.Social, UnityEngine.SocialPlatforms, .Impl, .GameCenter).
// Plain: off iOS Unity's default platform is the Local one "which can be used for testing" (Social docs): its local
// user authenticates at once; every report and load calls back false, and the UIs show nothing.
using System;
using UnityEngine.SocialPlatforms;
using UnityEngine.SocialPlatforms.Impl;

namespace UnityEngine
{
	public static class Social
	{
		static ISocialPlatform s_Active;
		public static ISocialPlatform Active { get { return s_Active ?? (s_Active = new Local()); } set { s_Active = value; } }

		public static ILocalUser localUser { get { return Active.localUser; } }
		public static void ReportProgress(string achievementID, double progress, Action<bool> callback) { Active.ReportProgress(achievementID, progress, callback); }
		public static void ReportScore(long score, string board, Action<bool> callback) { Active.ReportScore(score, board, callback); }
		public static ILeaderboard CreateLeaderboard() { return Active.CreateLeaderboard(); }
		public static void ShowLeaderboardUI() { Active.ShowLeaderboardUI(); }
	}
}

namespace UnityEngine.SocialPlatforms
{
	public interface ISocialPlatform
	{
		ILocalUser localUser { get; }
		void ReportProgress(string achievementID, double progress, Action<bool> callback);
		void ReportScore(long score, string board, Action<bool> callback);
		ILeaderboard CreateLeaderboard();
		void ShowLeaderboardUI();
	}

	public interface ILocalUser
	{
		void Authenticate(Action<bool> callback);
	}

	public interface IScore
	{
		string leaderboardID { get; set; }
		string userID { get; }
		long value { get; set; }
		int rank { get; }
	}

	public enum UserScope { Global = 0, FriendsOnly = 1 }

	public struct Range
	{
		public int from;
		public int count;

		public Range(int fromValue, int valueCount) { from = fromValue; count = valueCount; }
	}

	public interface ILeaderboard
	{
		string id { get; set; }
		UserScope userScope { get; set; }
		Range range { get; set; }
		IScore localUserScore { get; }
		IScore[] scores { get; }
		void LoadScores(Action<bool> callback);
	}

	public class Local : ISocialPlatform
	{
		readonly LocalUser m_LocalUser = new LocalUser();

		public ILocalUser localUser { get { return m_LocalUser; } }
		public void ReportProgress(string achievementID, double progress, Action<bool> callback) { if (callback != null) callback(false); }
		public void ReportScore(long score, string board, Action<bool> callback) { if (callback != null) callback(false); }
		public ILeaderboard CreateLeaderboard() { return new Leaderboard(); }
		public void ShowLeaderboardUI() { }
	}
}

namespace UnityEngine.SocialPlatforms.Impl
{
	public class LocalUser : ILocalUser
	{
		public void Authenticate(Action<bool> callback) { if (callback != null) callback(true); }
	}

	public class Leaderboard : ILeaderboard
	{
		public string id { get; set; } = "Invalid";
		public UserScope userScope { get; set; }
		public Range range { get; set; } = new Range(1, 10);
		public IScore localUserScore { get { return null; } }
		public IScore[] scores { get { return new IScore[0]; } }
		public void LoadScores(Action<bool> callback) { if (callback != null) callback(false); }
	}
}

namespace UnityEngine.SocialPlatforms.GameCenter
{
	/// <summary>
	/// Unity's GameCenterPlatform implements ISocialPlatform and can be set as Social.Active, but
	/// this one implements no interface and holds only these two static calls.
	/// </summary>
	public class GameCenterPlatform
	{
		public static void ShowDefaultAchievementCompletionBanner(bool value) { }
		public static void ResetAllAchievements(Action<bool> callback) { if (callback != null) callback(false); }
	}
}
