/*
 * Collects app and device identifiers from native Android code on behalf of AndroidBuddy, which
 * constructs it in Awake. Version name, version code, package name and Android ID are read once,
 * synchronously, in the constructor and URL-escaped; a failure is logged and leaves the unread
 * values null. The advertising ID is polled on a coroutine hosted by the AndroidBuddy component,
 * retrying every second until it is non-empty, and is announced through a static event.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;

namespace Lanverex {
	public class AndroidDeviceInfo {
		public delegate void InternalGaidRetrieved(string gaid);
		/// <summary>
		/// The event is static, so subscribers must attach before the constructor runs to catch an
		/// ID found on the first try.
		/// </summary>
		public static event InternalGaidRetrieved OnInternalGaidRetrieved;
		private const string ANDROID_METHOD_GET_ANDROID_ID = "getAndroidId";
		private const string ANDROID_METHOD_GET_PACKAGE_NAME = "getPackageName";
		private const string ANDROID_METHOD_GET_VERSION_NAME = "getVersionName";
		private const string ANDROID_METHOD_GET_VERSION_CODE = "getVersionCode";


		public AndroidDeviceInfo(AndroidBuddy ab) {
			RetrieveDeviceInfo();

			// This class is not a MonoBehaviour, so the coroutine runs on the passed component and
			// stops with it.
			ab.StartCoroutine(RetrieveGaidRoutine(ab));
		}

		public string AppVersionName {
			get; private set;
		}
		public string AppVersionCode {
			get; private set;
		}
		public string PackageName {
			get; private set;
		}
		public string AndroidId {
			get; private set;
		}
		public string GoogleAdvertisingId {
			get; private set;
		}

		private IEnumerator RetrieveGaidRoutine(AndroidBuddy ab) {
			using (AndroidJavaClass androidClass_AndroidBuddyActivity = new AndroidJavaClass("com.lanverex.androidbuddy.AndroidBuddyActivity"))
			{
				var gaid = androidClass_AndroidBuddyActivity.CallStatic<string>("getGoogleAdId");

				if (!string.IsNullOrEmpty(gaid)) {
					this.GoogleAdvertisingId = gaid;
					Debug.Log("AndroidDeviceInfo RetrieveGaidRoutine: " + gaid);
					if (OnInternalGaidRetrieved != null) {
						Debug.Log("AndroidDeviceInfo RetrieveGaidRoutine's  not null " + gaid);
						OnInternalGaidRetrieved(gaid);
					}
				}

			}

			// Each retry starts a fresh coroutine instead of looping; e.g. an ID first available
			// on the third query arrives about two seconds after construction.
			if (string.IsNullOrEmpty(GoogleAdvertisingId)) {
				//Try again in a sec
				yield return new WaitForSeconds(1.0f);
				ab.StartCoroutine(RetrieveGaidRoutine(ab));
			}
		}

		/// <summary>
		/// Because of the escaping, values with spaces or reserved characters come back encoded
		/// rather than raw; a null input throws here and is caught in RetrieveDeviceInfo.
		/// </summary>
		private string SanitizeString(string s) {
			return WWW.EscapeURL(s.ToString());
		}

		private void RetrieveDeviceInfo() {
			try {
				using (AndroidJavaClass androidClass_DeviceInfo = new AndroidJavaClass("com.lanverex.androidbuddy.DeviceInfo"))
				using (AndroidJavaClass androidClass_AndroidBuddyActivity = new AndroidJavaClass("com.lanverex.androidbuddy.AndroidBuddyActivity"))
				using (AndroidJavaObject androidObject_activity = androidClass_AndroidBuddyActivity.GetStatic<AndroidJavaObject>("activity"))
				{
					// Each call runs only if the one before it succeeded; an exception stops the
					// rest, so the later properties stay null.
					this.AppVersionName = SanitizeString(androidClass_DeviceInfo.CallStatic<string>(ANDROID_METHOD_GET_VERSION_NAME, androidObject_activity));
					this.AppVersionCode = SanitizeString(androidClass_DeviceInfo.CallStatic<string>(ANDROID_METHOD_GET_VERSION_CODE, androidObject_activity));
					this.PackageName = SanitizeString(androidClass_DeviceInfo.CallStatic<string>(ANDROID_METHOD_GET_PACKAGE_NAME, androidObject_activity));
					this.AndroidId = SanitizeString(androidClass_DeviceInfo.CallStatic<string>(ANDROID_METHOD_GET_ANDROID_ID, androidObject_activity));
				}
			} catch (Exception e) {
				Debug.Log("AndroidDeviceInfo - error retrieving native info at setup: " + e.ToString());
			}
		}

		[Obsolete("Use Synchronouse instead")]
		private string GetGoogleAdvertisingIdSynchronous() {
			string googleAdvertisingId = string.Empty;

			try {
				using (AndroidJavaClass androidClass_UnityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
				using (AndroidJavaObject androidObject_activity = androidClass_UnityPlayer.GetStatic<AndroidJavaObject>("currentActivity"))
				using (AndroidJavaClass androidClass_advertisingClient = new AndroidJavaClass("com.google.android.gms.ads.identifier.AdvertisingIdClient"))
				using (AndroidJavaObject androidObject_advertisingInfo = androidClass_advertisingClient.CallStatic<AndroidJavaObject>("getAdvertisingIdInfo", androidObject_activity))
				{
					googleAdvertisingId = androidObject_advertisingInfo.Call<string>("getId").ToString();
					Debug.Log("GetGoogleAdvertisingIdSynchronous Got GAID: " + googleAdvertisingId);
				}
			} catch (Exception e) {
				Debug.Log("Could not retrieve GAID: " + e.Message);
				googleAdvertisingId = string.Empty;
			}

			return googleAdvertisingId;
		}
	}
}
