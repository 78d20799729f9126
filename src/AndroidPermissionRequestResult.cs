/*
 * Holds one permission's outcome parsed from native JSON; Status casts the raw integer, and
 * NeverAskAgain is set afterwards by code.
 */
using UnityEngine;
using System;
using Lanverex;

[Serializable]
public class AndroidPermissionRequestResult {
	public string Permission;
	public int RawStatus;


	public AndroidBuddyPermissions.NativeAndroidPermissionStatus Status {
		get {
			return (AndroidBuddyPermissions.NativeAndroidPermissionStatus)this.RawStatus;
		}
	}

	public bool NeverAskAgain { get; set; }
}
