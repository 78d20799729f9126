// Stand-in for the Facebook SDK for Unity (Facebook.Unity). Nothing is sent and no one is ever logged in:
// Init marks the SDK initialized and calls its callback; a login request comes back cancelled.
using System.Collections.Generic;

namespace Facebook.Unity
{
	public delegate void InitDelegate();

	public delegate void HideUnityDelegate(bool isUnityShown);

	public delegate void FacebookDelegate<T>(T result) where T : IResult;

	public interface IResult
	{
		string Error { get; }
		bool Cancelled { get; }
		string RawResult { get; }
	}

	public interface ILoginResult : IResult
	{
	}

	public static class FB
	{
		public static bool IsInitialized { get; private set; }

		public static bool IsLoggedIn
		{
			get { return false; }
		}

		public static void Init(InitDelegate onInitComplete = null, HideUnityDelegate onHideUnity = null)
		{
			IsInitialized = true;
			if (onInitComplete != null)
				onInitComplete();
		}

		public static void LogInWithReadPermissions(IEnumerable<string> permissions = null, FacebookDelegate<ILoginResult> callback = null)
		{
			if (callback != null)
				callback(new CancelledLogin());
		}

		public static void LogInWithPublishPermissions(IEnumerable<string> permissions = null, FacebookDelegate<ILoginResult> callback = null)
		{
			if (callback != null)
				callback(new CancelledLogin());
		}

		public static void LogOut()
		{
		}

		class CancelledLogin : ILoginResult
		{
			public string Error
			{
				get { return null; }
			}

			public bool Cancelled
			{
				get { return true; }
			}

			public string RawResult
			{
				get { return string.Empty; }
			}
		}
	}
}
