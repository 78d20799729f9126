/*
 * Provides a download-based ad: it fetches a media file from a random entry in url_list, saves it
 * to persistent storage, and plays it with the handheld full-screen movie player. This class is
 * not a component, so the owner MonoBehaviour runs both coroutines. IsReady becomes true once a
 * saved file path is recorded. PlayInternal reports the start, plays the file, waits briefly,
 * raises OnMovieClipsDone and reports completion.
 */
using System.IO;
using System.Collections;

using UnityEngine;

public class AdManagerSubsystem_WWW : AdManagerSubsystem
{
    public delegate void OnMovieClipsDoneDelegate();

    public event OnMovieClipsDoneDelegate OnMovieClipsDone;

    private bool Caching = false;
    private string applicationDataPath = string.Empty;
    private string applicationPersistentDataPath = string.Empty;


    public System.Collections.Generic.List<string> url_list = new System.Collections.Generic.List<string>();

    private string cachedURL = string.Empty;


    public AdManagerSubsystem_WWW(AdManager owner) : base(owner) 
    {
        // Unity application paths are read in the constructor, which runs on the main thread.
        applicationDataPath = Application.dataPath;
        applicationPersistentDataPath = Application.persistentDataPath;


        url_list.Add("http://unity3d.com/files/docs/sample.ogg");
    }

    public override bool IsReady(string zone)
    {
        // The path is never cleared after a show, so the same file stays ready for later shows.
        return cachedURL != string.Empty;
    }

    public override bool CacheVideo(string zone)
    {
        // A download starts only when nothing is cached and none is already running; otherwise
        // failure is reported at once. The method returns true either way.
        if (IsReady(zone) == false && Caching == false)
        {
            Owner.StartCoroutine(CacheInternal());
        }
        else
        {
            Owner.NotifyCacheFailure();
        }
        return true;
    }

    private IEnumerator CacheInternal()
    {
        Caching = true;

        string url = string.Empty;
        if (url_list.Count > 0)
        {
            url = url_list[UnityEngine.Random.Range(0, url_list.Count)];
        }


        // An empty list ends the coroutine here without notifying the owner.
        if (url == string.Empty) { yield break; }

        // Entries without "://" are skipped without any notification.
        if (url.Contains("://")) // URLs
        {
            // Every download writes to this same file, replacing the previous one.
            string videoFile = applicationPersistentDataPath + "/your-video-file.mp4";
            string playVideoFile = videoFile;

            WWW www = new WWW(url);

            // Yielding the WWW object resumes the coroutine once the transfer has finished.
            yield return www;

            if (www != null && www.isDone == true && www.error == null)
            {
                System.IO.FileStream stream = new System.IO.FileStream(videoFile, FileMode.Create);
                stream.Write(www.bytes, 0, www.bytes.Length);
                stream.Close();

                // The path is recorded only when the download succeeded.
                cachedURL = playVideoFile;
                Owner.NotifyCacheSuccess();
            }
            else
            {
                Owner.NotifyCacheFailure();
            }
        }

        Caching = false;
    }

    public override bool ShowVideo(string zone)
    {  
        if(IsReady(zone))
        {
            // The coroutine runs on the owner, so the play outcome arrives later through the
            // owner's Notify methods.
            Owner.StartCoroutine(PlayInternal());
            return true;
        }

        return false;
    }

    private IEnumerator PlayInternal()
    {
        Owner.NotifyVideoStarted();

        FullScreenMovieControlMode fsmcmode = FullScreenMovieControlMode.Hidden;

        try
        {
            if (Handheld.PlayFullScreenMovie(cachedURL, Color.black, FullScreenMovieControlMode.CancelOnInput, FullScreenMovieScalingMode.AspectFill) == true)
            {

            }
        }
        catch (System.Exception) { }

        yield return new WaitForSeconds(0.1f);

        if (OnMovieClipsDone != null)
        {
            OnMovieClipsDone();
        }

        // Completion is reported as true regardless of what the player returned or threw.
        Owner.NotifyVideoCompleted(true);
    }
}
