// Stand-in for the Unity engine (UnityEngine): Screen, Handheld, SystemInfo, the Android bridge, WWW, AssetBundle.
// Plain: a fixed 1280x720 screen; no movie is played (the call logs the movie and returns at once, the movie done); the Android bridge does nothing and answers default
// values. WWW makes a real HTTP request (through .NET's HttpClient); its error and bytes come from the answer, which a
// coroutine that yields on it waits for. WWW.EscapeURL escapes for real.
using System;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;

namespace UnityEngine
{
	public static class Screen
	{
		public static int width { get { return 1280; } }
		public static int height { get { return 720; } }
		public static void SetResolution(int width, int height, bool fullscreen) { }
	}

	public static class SystemInfo
	{
		public static int systemMemorySize { get { return 4096; } }
	}

	public enum FullScreenMovieControlMode { CancelOnInput = 2, Hidden = 3 }

	public enum FullScreenMovieScalingMode { AspectFill = 2 }

	public enum AndroidActivityIndicatorStyle { Large = 0 }

	public static class Handheld
	{
		public static bool PlayFullScreenMovie(string path, Color bgColor, FullScreenMovieControlMode controlMode, FullScreenMovieScalingMode scalingMode)
		{
			Debug.Log("Movie '" + path + "': none is played here");
			return true;
		}
		public static void SetActivityIndicatorStyle(AndroidActivityIndicatorStyle style) { }
		public static void StartActivityIndicator() { }
		public static void StopActivityIndicator() { }
	}

	public class AndroidJavaObject : IDisposable
	{
		internal AndroidJavaObject() { }

		public FieldType GetStatic<FieldType>(string fieldName) { return default(FieldType); }
		public void CallStatic(string methodName, params object[] args) { }
		public ReturnType CallStatic<ReturnType>(string methodName, params object[] args) { return default(ReturnType); }
		public ReturnType Call<ReturnType>(string methodName, params object[] args) { return default(ReturnType); }
		public void Dispose() { }
	}

	public class AndroidJavaClass : AndroidJavaObject
	{
		public AndroidJavaClass(string className) { }
	}

	public class AssetBundle : Object
	{
		public Object[] LoadAllAssets() { return new Object[0]; }
	}

	public class WWW : CustomYieldInstruction
	{
		static readonly HttpClient s_client = new HttpClient();
		readonly Task m_request;
		string m_error;
		byte[] m_bytes = new byte[0];

		public WWW(string url) { m_request = Get(url); }

		async Task Get(string url)
		{
			try
			{
				using (HttpResponseMessage response = await s_client.GetAsync(url))
				{
					m_bytes = await response.Content.ReadAsByteArrayAsync();
					if (!response.IsSuccessStatusCode) m_error = (int)response.StatusCode + " " + response.ReasonPhrase;
				}
			}
			catch (Exception e)
			{
				m_error = e.Message;
			}
		}

		public static WWW LoadFromCacheOrDownload(string url, int version) { return new WWW(url); }

		public bool isDone { get { return m_request.IsCompleted; } }
		public string error { get { return m_error; } }
		public byte[] bytes { get { return m_bytes; } }
		public AssetBundle assetBundle { get { return null; } }
		// A coroutine that yields on it resumes the next frame with the answer: that frame waits for it to come.
		public override bool keepWaiting { get { m_request.Wait(); return false; } }

		public static string EscapeURL(string s)
		{
			if (s == null) return null;
			StringBuilder sb = new StringBuilder();
			foreach (byte b in Encoding.UTF8.GetBytes(s))
			{
				if (b == ' ') sb.Append('+');
				else if (b <= 0x20 || b >= 0x7f || "@&;:<>=?\"'/\\!#%+$,{}|^[]`".IndexOf((char)b) >= 0) sb.Append('%').Append(b.ToString("x2"));
				else sb.Append((char)b);
			}
			return sb.ToString();
		}
	}
}
