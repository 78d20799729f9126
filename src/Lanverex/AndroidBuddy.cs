/*
 * Keeps one persistent MonoBehaviour as the C# side of a native Android plugin. It forwards
 * permission calls to AndroidBuddyPermissions, exposes device info from AndroidDeviceInfo, and
 * calls static Java interface methods for settings, toasts and local notifications. Native code
 * reports permission results by calling AndroidPermissionCallback by name; that method parses them
 * and raises a static event. The advertising ID arrives through AndroidDeviceInfo's static event
 * and is re-raised once through this class's own event.
 */
using UnityEngine;
using Lanverex;
using System;
using System.Collections.Generic;


namespace Lanverex {
	public class AndroidBuddy : MonoBehaviour
	{
		private static AndroidBuddy instance = null;
		public const string ROOT_ACTIVITY_NAME = "com.lanverex.androidbuddy.AndroidBuddyActivity";

		public static event Action<List<AndroidPermissionRequestResult>> OnAndroidPermissionCallback;
		public static event Action<string> OnGoogleAdvertisingIdRetrieved;

	    /// <summary>
	    /// Looks for an existing component first and otherwise creates a GameObject with one. Awake
	    /// runs during that creation, so the helpers exist before the getter returns. Only a newly
	    /// created object is marked DontDestroyOnLoad.
	    /// </summary>
	    public static AndroidBuddy Instance
	    {
	        get
			{
				if (instance == null) 
				{
					instance = FindObjectOfType(typeof(AndroidBuddy)) as AndroidBuddy;
					if (instance == null)
				    {
						var go = new GameObject("AndroidBuddy", typeof(AndroidBuddy));
						instance = go.GetComponent<AndroidBuddy>();
                        DontDestroyOnLoad(instance.gameObject);
				    }
				}
				return instance;
			}
	    }

	    private AndroidBuddyPermissions androidBuddyPerms;
	    private AndroidDeviceInfo androidDeviceInfo;

		private void Awake() {
			// Subscribes before AndroidDeviceInfo is constructed, because its constructor starts
			// the ID coroutine, which runs up to its first yield at once and may raise the event
			// during construction.
			AndroidDeviceInfo.OnInternalGaidRetrieved += OnGaidRetrieved;
			
			this.androidDeviceInfo = new AndroidDeviceInfo(this);

			this.androidBuddyPerms = new AndroidBuddyPermissions();
		}

		void OnDestroy() {
			AndroidDeviceInfo.OnInternalGaidRetrieved -= OnGaidRetrieved;
		}

		private void OnGaidRetrieved(string gaid) {
			// Unsubscribes on the first delivery, so only the first ID is forwarded.
			AndroidDeviceInfo.OnInternalGaidRetrieved -= OnGaidRetrieved;

			Debug.Log("AndroidBuddy OnGaidRetrieved");

			if (OnGoogleAdvertisingIdRetrieved != null) {
				Debug.Log("AndroidBuddy OnGaidRetrieved, not null");
				OnGoogleAdvertisingIdRetrieved(gaid);
			}
		}

		public void ControlledInitialize() {
		}

		public enum ToastDuration {
			SHORT,
			LONG
		}

		/* ANDROID DEVICE INFO AND STUFF */
		public string AppVersionName { get { return this.androidDeviceInfo.AppVersionName; } }
		/// <summary>
		/// The device-info getters read through to androidDeviceInfo, which Awake creates; any
		/// value a failed native lookup left unset reads as null.
		/// </summary>
		public string AppVersionCode { get { return this.androidDeviceInfo.AppVersionCode; } }
		public string PackageName { get { return this.androidDeviceInfo.PackageName; } }
		public string AndroidId { get { return this.androidDeviceInfo.AndroidId; } }
		/// <summary>
		/// This stays null until the retry coroutine gets a non-empty ID;
		/// OnGoogleAdvertisingIdRetrieved signals when it is set.
		/// </summary>
		public string GoogleAdvertisingId { get { return this.androidDeviceInfo.GoogleAdvertisingId; } }

		/* ANDROID BUDDY PERMS */
		public AndroidBuddyPermissions.StatusResponse GetAndroidPermissionStatus(string permission) {
			return this.androidBuddyPerms.GetAndroidPermissionStatus(permission);
		}

		public void RequestAndroidPermissions(string[] permissions) {
			this.androidBuddyPerms.RequestAndroidPermissions(permissions);
		}


		public void GotoAppSettings() {
			// Reads the activity from the activity class's static field and passes it to the Java
			// interface's static method; the using blocks dispose the Java references.
			using (AndroidJavaClass unityClass = new AndroidJavaClass(ROOT_ACTIVITY_NAME))
			using (AndroidJavaClass unityInterface = new AndroidJavaClass("com.lanverex.androidbuddy.UnityInterface"))
			using (AndroidJavaObject unityActivity = unityClass.GetStatic<AndroidJavaObject>("activity"))
			{
				unityInterface.CallStatic("gotoAppSettings", unityActivity);
			}

		}

		/* Native Toast */
		public void ShowToast(string message, ToastDuration duration) {
			using (AndroidJavaClass unityClass = new AndroidJavaClass(ROOT_ACTIVITY_NAME))
			using (AndroidJavaClass unityInterface = new AndroidJavaClass("com.lanverex.androidbuddy.UnityInterface"))
			using (AndroidJavaObject unityActivity = unityClass.GetStatic<AndroidJavaObject>("activity"))
			{
				// The enum is sent as its ordinal: SHORT is 0 and LONG is 1.
				unityInterface.CallStatic("showToast", unityActivity, message, (int)duration);
			}
		}

		//Local Notifications
		public void ScheduleLocalNotification(string title, string message, int delayInSeconds)
		{
			using (AndroidJavaClass unityClass = new AndroidJavaClass (ROOT_ACTIVITY_NAME))
			using (AndroidJavaClass unityInterface = new AndroidJavaClass ("com.lanverex.androidbuddy.UnityInterface"))
			using (AndroidJavaObject unityActivity = unityClass.GetStatic<AndroidJavaObject> ("activity")) {
				// The delay is passed in seconds as given, with no range check on the C# side.
				unityInterface.CallStatic ("scheduleLocalNotification", unityActivity, title, message, delayInSeconds);
			}
		}

		public void SetLocalNotificationCustomIcon(string iconResourceName) {
			using (AndroidJavaClass unityInterface = new AndroidJavaClass("com.lanverex.androidbuddy.UnityInterface"))
			{
				unityInterface.CallStatic("setCustomIconResourceNamme", iconResourceName);
			}
		}

		public void SetLocalNotificationCustomSound(string soundResourceName) {
			using (AndroidJavaClass unityInterface = new AndroidJavaClass("com.lanverex.androidbuddy.UnityInterface"))
			{
				unityInterface.CallStatic("setCustomSoundResourceNamme", soundResourceName);
			}
		}

		//Method called by native
		public void AndroidPermissionCallback(string jsonMsg) {
			Debug.Log("AndroidBuddyPermissions - Response received from requesting native permissions: " + jsonMsg);

			// Parsing is skipped entirely when nothing is subscribed.
			if (AndroidBuddy.OnAndroidPermissionCallback != null) {
				var requestResult = new List<AndroidPermissionRequestResult>();

				// The payload is JSON objects joined by '|', each with Permission and RawStatus;
				// e.g. two joined objects become two list entries in the order received.
				var permissionsResults = jsonMsg.Split('|');
				foreach(var permResult in permissionsResults) {
					// JsonUtility fills only the public fields; NeverAskAgain is a property and is
					// set below.
					AndroidPermissionRequestResult result = JsonUtility.FromJson<AndroidPermissionRequestResult>(permResult);

					if (result.Status == AndroidBuddyPermissions.NativeAndroidPermissionStatus.PERMISSION_DENIED) {
						// A denial with no rationale to show is treated as permanent, and the
						// result is flagged so that handlers can send the user to app settings.
						if (!androidBuddyPerms.GetAndroidShouldShowPermissionRationale(result.Permission)) {
							result.NeverAskAgain = true;
						}
					}

					requestResult.Add(result);
				}
				AndroidBuddy.OnAndroidPermissionCallback(requestResult);
			}
		}
	}
}
