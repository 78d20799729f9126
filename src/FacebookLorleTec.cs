/*
 * Wraps Facebook SDK initialisation and login, keeping a FacebookLevel in PlayerPrefs. A device
 * that has initialised before starts FB.Init at Start without waiting for a caller. Init stores
 * the caller's callback and either starts FB.Init, on level 0, or reports straight away.
 * OnInitComplete passes the callback whether the user is both logged in and initialised, then
 * writes the level back. HandleResult turns login results into Status and LastResponse text and
 * logs them.
 */
using UnityEngine;
using Facebook.Unity;
using System.Collections.Generic;

public class FacebookLorleTec : MonoBehaviour {

    public string Status = string.Empty;
    public string LastResponse = string.Empty;
    public Texture2D LastResponseTexture;

    public int FacebookLevel;
    /// <summary>
    /// True at level 1 or 2, so a single earlier init counts as ready.
    /// </summary>
    public bool IsFacebookReady {
        get {return FacebookLevel > 0; } 
    }

    public delegate void OnInitDelegate(bool result);
    protected OnInitDelegate OnInitCallback;

    protected void Start()
    {
        // 0 - Not inited yet, 1 - Init once. 2 - Fully inited, permissions approved
        FacebookLevel = PlayerPrefs.GetInt("FacebookLevel",0);

        if (FacebookLevel > 0) // If we are already inited once, no reason to wait.
        {
            FB.Init(this.OnInitComplete, this.OnHideUnity);
        }
    }

    public void Init(OnInitDelegate callback)
    {
        OnInitCallback = callback;

        // The first init goes to the SDK; later calls report the current state at once through
        // OnInitComplete.
        if (FacebookLevel == 0)
        {
            FB.Init(this.OnInitComplete, this.OnHideUnity);
        }
        else
        {
            OnInitComplete();
        }
    }


    #region FB.Init() example

    protected void AddLog(string msg)
    {
        Debug.Log(msg);
    }

    private void OnInitComplete()
    {
        Status = "Success - Check log for details";
        LastResponse = "Success Response: OnInitComplete Called\n";

        string logMessage = string.Format(
            "OnInitCompleteCalled IsLoggedIn='{0}' IsInitialized='{1}'",
            FB.IsLoggedIn,
            FB.IsInitialized);
        AddLog(logMessage);

        if (OnInitCallback != null)
        {
            // The callback runs before the level is written back.
            OnInitCallback(FB.IsLoggedIn && FB.IsInitialized);
        }

        // Any other outcome drops the stored level to 0, so the next Start waits for Init again.
        if (FB.IsLoggedIn && FB.IsInitialized)
        {
            PlayerPrefs.SetInt("FacebookLevel", FB.IsLoggedIn ? 2 : 1);
        }
        else
        {
            PlayerPrefs.SetInt("FacebookLevel", 0);
        }
        PlayerPrefs.Save();
    }

    private void CallFBLogin()
    {
        // Asks for read permissions; the outcome arrives in HandleResult.
        FB.LogInWithReadPermissions(
            new List<string>()
            {
                "public_profile",
                "email",
                "user_friends"
            },
            HandleResult);
    }

    private void CallFBLoginForPublish()
    {
        // It is generally good behavior to split asking for read and publish
        // permissions rather than ask for them all at once.
        //
        // In your own game, consider postponing this call until the moment
        // you actually need it.
        FB.LogInWithPublishPermissions(
            new List<string>() {"publish_actions"},
            HandleResult);
    }

    private void CallFBLogout()
    {
        FB.LogOut();
    }

    #endregion

    /// <summary>
    /// The SDK calls this when its UI hides or shows the game; it only records and logs the state.
    /// </summary>
    private void OnHideUnity(bool isGameShown)
    {
        Status = "Success - Check log for details";
        LastResponse = string.Format("Success Response: OnHideUnity Called {0}\n", isGameShown);
        AddLog("Is game shown: " + isGameShown);
    }

    #region Graph API example

   
    /// <summary>
    /// Sorts a result by priority: error first, then cancellation, then a non-empty raw result, and
    /// otherwise an empty response.
    /// </summary>
    protected void HandleResult(IResult result)
    {
        if (result == null)
        {
            LastResponse = "Null Response\n";
            AddLog(LastResponse);
            return;
        }

        // Cleared on every non-null result.
        LastResponseTexture = null;

        // Some platforms return the empty string instead of null.
        if (!string.IsNullOrEmpty(result.Error))
        {
            Status = "Error - Check log for details";
            LastResponse = "Error Response:\n" + result.Error;
            AddLog(result.Error);
        }
        else if (result.Cancelled)
        {
            Status = "Cancelled - Check log for details";
            LastResponse = "Cancelled Response:\n" + result.RawResult;
            AddLog(result.RawResult);
        }
        else if (!string.IsNullOrEmpty(result.RawResult))
        {
            Status = "Success - Check log for details";
            LastResponse = "Success Response:\n" + result.RawResult;
            AddLog(result.RawResult);
        }
        else
        {
            LastResponse = "Empty Response\n";
            AddLog(LastResponse);
        }
    }
    #endregion
}
