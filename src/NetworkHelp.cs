/*
 * Offers two ways to test whether a web page can be reached: a blocking call that reports success
 * when response headers come back, and a coroutine that reports through a callback whether its
 * request finished without error.
 */
using System;
using System.Collections;
using System.IO;
using System.Net;
using UnityEngine;

public static class NetworkHelp
{
	// The page that the coroutine check fetches.
	public static string ConnectionCheckUrl = "http://google.com";

	public static bool CheckInternetConnection()
	{
		WebClient webClient = null;
		Stream stream = null;
		try
		{
			webClient = new WebClient();
			stream = webClient.OpenRead("http://www.google.com");
			return webClient.ResponseHeaders != null && webClient.ResponseHeaders.Count > 0;
		}
		catch
		{
			// Any exception thrown while opening the page counts as no connection.
			return false;
		}
		finally
		{
			if (webClient != null)
			{
				webClient.Dispose();
			}
			if (stream != null)
			{
				stream.Dispose();
			}
		}
	}

	public static IEnumerator CheckInternetConnection(Action<bool> action)
	{
		WWW www = new WWW(ConnectionCheckUrl);
		yield return www;
		if (www.error != null)
		{
			action(false);
		}
		else
		{
			action(true);
		}
	}
}
