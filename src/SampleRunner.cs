/*
 * Provides a demo screen for AndroidBuddy that shows cached device info and has buttons to query
 * and request permissions, schedule notifications and show a toast. Awake subscribes to
 * AndroidBuddy's static events; Start then reads device info through Instance, which creates the
 * plugin object if it does not exist. The advertising ID label shows a placeholder until the event
 * replaces it. Permission results are only logged, except that a permanent denial opens app
 * settings.
 */
using UnityEngine;
using UnityEngine.UI;
using Lanverex;
using System;
using System.Text;
using System.Collections.Generic;

public class SampleRunner : MonoBehaviour {
	string versionName = string.Empty;
	string versionCode = string.Empty;
	string packageName = string.Empty;
	string googleAdvertisingId = "waiting...";
	string androidId = string.Empty;

	static Action<List<AndroidPermissionRequestResult>> permissionResultHandler;

	void Awake() {
		// The ID may arrive after Start, so it is taken from the event rather than from the
		// Instance property.
		AndroidBuddy.OnGoogleAdvertisingIdRetrieved += (gaid) => {
			Debug.Log("Google Advertising ID ready: " + gaid);
			this.googleAdvertisingId = gaid;
		};

		AndroidBuddy.OnAndroidPermissionCallback += (requestResult) => {

			var sb = new StringBuilder();
			sb.Append("Results for premission request:");

			// This is set if any result is flagged, so one jump to settings covers a request for
			// several permissions.
			var canNotAskAgain = false;
			foreach(var r in requestResult) {
				sb.Append("\nPermission: " + r.Permission);
				sb.Append(String.Format(", Result: {0} ({1})", r.Status.ToString(), r.RawStatus));
				sb.Append(", CanNotAskAgain: " + r.NeverAskAgain);
				if (r.NeverAskAgain) {
					canNotAskAgain = true;
				}
			}

			Debug.Log(sb.ToString());

			// The system dialog will not appear again for such a permission, so the user is sent
			// to app settings instead.
			if (canNotAskAgain) {
				AndroidBuddy.Instance.GotoAppSettings();
			}
		};
	}


	void Start() {
		// The first Instance access here may create AndroidBuddy; its Awake runs during creation,
		// so these reads see populated values.
		this.versionName = AndroidBuddy.Instance.AppVersionName;
		this.versionCode = AndroidBuddy.Instance.AppVersionCode;
		this.packageName = AndroidBuddy.Instance.PackageName;
		this.androidId = AndroidBuddy.Instance.AndroidId;
	}

	void OnGUI() {
		// The styles are rebuilt on every OnGUI call, and OnGUI can run several times per frame.
		GUIStyle labelStyle = new GUIStyle(GUI.skin.label);
		labelStyle.fontSize = 30;

		GUIStyle buttonStyle = new GUIStyle(GUI.skin.button);
		buttonStyle.fontSize = 25;

		GUILayout.BeginVertical(GUILayout.Width(Screen.width));
		{
			GUILayout.FlexibleSpace();

			GUILayout.Label("Device Info", labelStyle);
			GUILayout.FlexibleSpace();

			GUILayout.Label("Version name: " + this.versionName, labelStyle);
			GUILayout.Label("Version code: " + this.versionCode, labelStyle);
			GUILayout.Label("Package name: " + this.packageName, labelStyle);
			GUILayout.Label("Googele Advertising Id: " + this.googleAdvertisingId, labelStyle);
			GUILayout.Label("Android Id: " + this.androidId, labelStyle);
			GUILayout.Space(30);

			GUILayout.Label("Get Permission Status", labelStyle);
			GUILayout.FlexibleSpace();
			// The status is only logged; StatusResponse separates granted, rationale-needed and
			// requestable.
			if (GUILayout.Button("GET_ACCOUNTS", buttonStyle, GUILayout.Height(100))) {
				var status = AndroidBuddy.Instance.GetAndroidPermissionStatus("android.permission.GET_ACCOUNTS");
				Debug.Log("Permission status for GET_ACCOUNTS: " + status);
			}
			if (GUILayout.Button("READ_EXTERNAL_STORAGE", buttonStyle, GUILayout.Height(100))) {
				var status = AndroidBuddy.Instance.GetAndroidPermissionStatus("android.permission.READ_EXTERNAL_STORAGE");
				Debug.Log("Permission status for READ_EXTERNAL_STORAGE: " + status);
			}

			GUILayout.Space(30);
			GUILayout.Label("Request Permissions", labelStyle);
			GUILayout.FlexibleSpace();
			if (GUILayout.Button("GET_ACCOUNTS", buttonStyle, GUILayout.Height(100))) {
				AndroidBuddy.Instance.RequestAndroidPermissions(new string[] {AndroidBuddyPermissions.Permissions.GET_ACCOUNTS});
			}
			if (GUILayout.Button("READ_EXTERNAL_STORAGE", buttonStyle, GUILayout.Height(100))) {
				AndroidBuddy.Instance.RequestAndroidPermissions(new string[] {AndroidBuddyPermissions.Permissions.READ_EXTERNAL_STORAGE});
			}
			if (GUILayout.Button("GET_ACCOUNTS & READ_EXTERNAL_STORAGE", buttonStyle, GUILayout.Height(100))) {
				AndroidBuddy.Instance.RequestAndroidPermissions(new string[] {AndroidBuddyPermissions.Permissions.GET_ACCOUNTS, AndroidBuddyPermissions.Permissions.READ_EXTERNAL_STORAGE});
			}

			GUILayout.Space(30);
			GUILayout.Label("Local Notifications", labelStyle);
			GUILayout.FlexibleSpace();
			if (GUILayout.Button("Local notif in 10 seconds", buttonStyle, GUILayout.Height(100))) {
				AndroidBuddy.Instance.ScheduleLocalNotification("Message from AndroidBuddy", "10 sec local notif", 10);
			}
			if (GUILayout.Button("Local notif in 20 seconds", buttonStyle, GUILayout.Height(100))) {
				AndroidBuddy.Instance.ScheduleLocalNotification("Message from AndroidBuddy", "20 sec local notif", 20);
			}

			GUILayout.Space(30);
			GUILayout.Label("Other", labelStyle);
			GUILayout.FlexibleSpace();
			if (GUILayout.Button("Show Toast", buttonStyle, GUILayout.Height(100))) {
				AndroidBuddy.Instance.ShowToast("Can I have some jam with that?", AndroidBuddy.ToastDuration.SHORT);
			}
		}
		GUILayout.EndVertical();
	}
}
