/*
 * Wraps the Java interface's permission calls (status lookup, request and rationale check),
 * passing each one the activity read from the AndroidBuddy activity class's static field. A
 * request returns nothing here; its results come back later through
 * AndroidBuddy.AndroidPermissionCallback. The nested classes hold Android manifest permission and
 * permission-group name strings.
 */
using UnityEngine;

namespace Lanverex {
	public class AndroidBuddyPermissions {
		/// <summary>
		/// These are the integer codes returned by getPermissionStatus, cast directly; a code
		/// outside -1 to 2 becomes an unnamed enum value.
		/// </summary>
		public enum StatusResponse {
			PLATFORM_NOT_SUPPORTED = -1,
			PERMISSION_RESPONSE_GRANTED = 0,
			PERMISSION_RESPONSE_PROVIDE_RATIONALE = 1,
			PERMISSION_RESPONSE_CAN_REQUEST = 2
		}

		/// <summary>
		/// These are the values of RawStatus in callback results; only DENIED triggers the
		/// rationale check in AndroidBuddy.
		/// </summary>
		public enum NativeAndroidPermissionStatus {
			PERMISSION_GRANTED = 0,
			PERMISSION_DENIED = -1
		}

	    public class Permissions {
			public const string GET_ACCOUNTS = "android.permission.GET_ACCOUNTS";
			public const string READ_EXTERNAL_STORAGE = "android.permission.READ_EXTERNAL_STORAGE";
			public const string WRITE_EXTERNAL_STORAGE = "android.permission.WRITE_EXTERNAL_STORAGE";
			public const string READ_CONTACTS = "android.permission.READ_CONTACTS";
			public const string ACCESS_COARSE_LOCATION = "android.permission.ACCESS_COARSE_LOCATION";
			public const string ACCESS_FINE_LOCATION = "android.permission.ACCESS_FINE_LOCATION";
			public const string ACCESS_NETWORK_STATE = "android.permission.ACCESS_NETWORK_STATE";
			public const string ACCESS_WIFI_STATE = "android.permission.ACCESS_WIFI_STATE";
			public const string CAMERA = "android.permission.CAMERA";
			public const string GET_TASKS = "android.permission.GET_TASKS";
			public const string INTERNET = "android.permission.INTERNET";
			public const string READ_PHONE_STATE = "android.permission.READ_PHONE_STATE";
			public const string SEND_SMS = "android.permission.SEND_SMS";
	    }

	    public class PermissionGroups {
			public const string CALENDAR = "android.permission-group.CALENDAR";
			public const string CAMERA = "android.permission-group.CAMERA";
			public const string CONTACTS = "android.permission-group.CONTACTS";
			public const string LOCATION = "android.permission-group.LOCATION";
			public const string MICROPHONE = "android.permission-group.MICROPHONE";
			public const string PHONE = "android.permission-group.PHONE";
			public const string SENSORS = "android.permission-group.SENSORS";
			public const string SMS = "android.permission-group.SMS";
			public const string STORAGE = "android.permission-group.STORAGE";
	    }

	    public AndroidBuddyPermissions () {

	    }

		/// <summary>
		/// Disposes the class wrapper but hands the activity reference back to the caller.
		/// </summary>
		private AndroidJavaObject GetAndroidBuddyActivity() {
			using (AndroidJavaClass unityClass = new AndroidJavaClass("com.lanverex.androidbuddy.AndroidBuddyActivity"))
			{
				return unityClass.GetStatic<AndroidJavaObject>("activity");
			}
		}

		public StatusResponse GetAndroidPermissionStatus(string permission) {
					
			using (AndroidJavaClass unityInterface = new AndroidJavaClass("com.lanverex.androidbuddy.UnityInterface"))
			{
				return (StatusResponse)unityInterface.CallStatic<int>("getPermissionStatus", GetAndroidBuddyActivity(), permission);
			}
		}

		public void RequestAndroidPermissions(string[] permissions) {
			using (AndroidJavaClass unityInterface = new AndroidJavaClass("com.lanverex.androidbuddy.UnityInterface"))
			{
				// The whole array goes in a single native call; the results arrive later through
				// the callback, not as a return value.
				unityInterface.CallStatic("requestPermission", GetAndroidBuddyActivity(), permissions);
			}
		}


		/// <summary>
		/// AndroidBuddy calls this for each denied result to tell a plain denial from a permanent
		/// one.
		/// </summary>
		public bool GetAndroidShouldShowPermissionRationale(string permission) {
			var activity = GetAndroidBuddyActivity();
			using (AndroidJavaClass unityInterface = new AndroidJavaClass("com.lanverex.androidbuddy.UnityInterface"))
			{
				return unityInterface.CallStatic<bool>("shouldShowRequestPermissionRationale", activity, permission);
			}
		}
	}
}
