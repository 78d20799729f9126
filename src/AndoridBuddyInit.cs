/*
 * On Awake, a logging handler is hooked to the AndroidBuddy permission-result event, and the
 * SetPermission object is shown only on Android or in the Windows or macOS editor. The handler
 * writes each returned permission with its status, raw status and never-ask-again flag to the log.
 * It opens the app's settings page when any result can no longer be asked for.
 */
using UnityEngine;
using System.Collections.Generic;
using Lanverex;
using System;
using System.Text;

public class AndoridBuddyInit : MonoBehaviour
{

    public GameObject SetPermission;
	private string versionName     = string.Empty;
	private string versionCode     = string.Empty;
	private string packageName     = string.Empty;
	private string googleAdvertisingId = "waiting...";
	private string androidId           = string.Empty;
    /// <summary>
    /// This is held statically so a later instance's Awake can reach and unsubscribe the lambda an
    /// earlier instance added.
    /// </summary>
    private static Action<List<AndroidPermissionRequestResult>> permissionCallback;


    /// <summary>
    /// Registers the permission result handler on every Awake; any handler left by an earlier
    /// instance is removed first so only one stays registered.
    /// </summary>
    private void Awake()
    {
        Debug.Log("INIT ANDROID BUDDY!!!!!!");
        if (permissionCallback != null)
        {
            AndroidBuddy.OnAndroidPermissionCallback -= permissionCallback;
        }
        permissionCallback = (List<AndroidPermissionRequestResult> requestResult) =>
        {
            StringBuilder stringBuilder = new StringBuilder();
            stringBuilder.Append("Results for premission request:");


            // One result with NeverAskAgain is enough to open settings, but only after every
            // result has been logged.
            bool neverAskAgainDetected = false;

            foreach (var result in requestResult)
            {
                stringBuilder.Append("\nPermission: " + result.Permission);
                stringBuilder.Append(string.Format(", Result: {0} ({1})", result.Status.ToString(), result.RawStatus));
                stringBuilder.Append(", CanNotAskAgain: " + result.NeverAskAgain);

                if (result.NeverAskAgain)
                {
                    neverAskAgainDetected = true;
                }
            }

            Debug.Log(stringBuilder.ToString());

            if (neverAskAgainDetected)
            {
                // Runtime prompts cannot be shown again for such a permission, so the user is sent
                // to the settings page to grant it there.
                AndroidBuddy.Instance.GotoAppSettings();
            }
        };
        AndroidBuddy.OnAndroidPermissionCallback += permissionCallback;

        // SetPermission must be assigned in the inspector, because both branches dereference it.
        if (Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.WindowsEditor || Application.platform == RuntimePlatform.OSXEditor)
        {
            SetPermission.gameObject.SetActive(true);
        }
        else
        {
            SetPermission.gameObject.SetActive(false);
        }
    }

    void Start()
    {

    }

    void Update()
    {

    }
} 
