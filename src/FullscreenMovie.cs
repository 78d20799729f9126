/*
 * Plays a list of configured clips as fullscreen handheld movies when the component starts, then
 * removes its own GameObject. Start raises OnMovieClipsStarted, shows an optional overlay prefab
 * loaded from Resources, and downloads any remote clip to persistent storage before playing it. It
 * raises OnMovieClipsDone either before or after the closing wait, depending on HoldFadeTime. It
 * then fades out and destroys the overlay. SetError shows ErrorTex on a child GUITexture when
 * playback fails.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System.IO;

public class FullscreenMovie : MonoBehaviour {
    [Serializable]
    public class MovieClip {
        public string clipName = "Clip";

        public string url = "http://unity3d.com/files/docs/sample.ogg";
        public string mobile_url = string.Empty;
        public string editor_url = string.Empty;

        public bool canSkip = true;
    }

    public Texture ErrorTex;

    public float HoldFadeTime;

    private GameObject m_TempMovieGameObject;

    public MovieClip[] Clips = new MovieClip[0];

    private string applicationDataPath = string.Empty;
    private string applicationPersistentDataPath = string.Empty;

    void Awake()
    {
        applicationDataPath = Application.dataPath;
        applicationPersistentDataPath = Application.persistentDataPath;
    }

    IEnumerator Start () {
    
        if (OnMovieClipsStarted != null) {
            OnMovieClipsStarted ();
        }

        m_TempMovieGameObject = Resources.Load<GameObject>("FullscreenMovieUI");

        if (m_TempMovieGameObject != null)
        {
            m_TempMovieGameObject = Instantiate<GameObject>(m_TempMovieGameObject);
        }

        foreach (MovieClip c in Clips)
        {
            // A non-empty mobile_url takes precedence over url.
            string url = c.mobile_url != string.Empty ? c.mobile_url : c.url;

            // A URL with a scheme separator is downloaded, and the local file path is played
            // instead. Other values go to the player unchanged.
            if (url.Contains("://"))
            {
                string videoFile = applicationPersistentDataPath + "/your-video-file.mp4";
                string playVideoFile = videoFile;

                WWW www = new WWW(url);
                // Yielding suspends the coroutine until the download ends, so clips are fetched
                // and played strictly in order.
                yield return www;

                if (www != null && www.isDone && www.error == null)
                {
                    FileStream stream  = new FileStream(videoFile, FileMode.Create);

                    stream.Write(www.bytes, 0, www.bytes.Length);

                    stream.Close();
                }

                url = playVideoFile;
            }

            // Skippable clips can be cancelled by input. Other clips play with controls hidden.
            FullScreenMovieControlMode control = c.canSkip ? FullScreenMovieControlMode.CancelOnInput : FullScreenMovieControlMode.Hidden;

            try
            {
                // A false return and an exception both lead to SetError, and the loop continues
                // with the next clip.
                if (Handheld.PlayFullScreenMovie(url, Color.black, control, FullScreenMovieScalingMode.AspectFill) == false)
                {
                    SetError();
                }
            }
            catch
            {
                SetError();
            }
        }

        if (HoldFadeTime > 0)
        {
            if (OnMovieClipsDone != null) {
                OnMovieClipsDone ();
            }
        }

        // For example, a HoldFadeTime of 2 waits 2.1 seconds.
        yield return new WaitForSeconds(0.1f + HoldFadeTime);

        if((m_TempMovieGameObject != null))
        {
            var tempMovieAnimation = m_TempMovieGameObject.GetComponent<Animator> ();

            if(tempMovieAnimation != null)
            {
                tempMovieAnimation.enabled = true;
                tempMovieAnimation.Play("FadeOut");
            }
        
            // Destruction is delayed by the length of the current state on layer 0 so the fade can
            // play. Without an Animator, the overlay is destroyed immediately.
            Destroy(m_TempMovieGameObject, tempMovieAnimation != null ? tempMovieAnimation.GetCurrentAnimatorStateInfo(0).length : 0f);
        }

        // A positive HoldFadeTime fires the event before the wait, zero fires it here, and a
        // negative value fires neither.
        if (HoldFadeTime == 0)
        {
            if (OnMovieClipsDone != null) {
                OnMovieClipsDone ();
            }
        }

        Destroy (gameObject, 0.1f);
    }

    /// <summary>
    /// Only the first GUITexture found on this object or its children is changed. If there is none,
    /// nothing happens.
    /// </summary>
    private void SetError()
    {
        var guiTexture = gameObject.GetComponentInChildren<GUITexture>();
        if (guiTexture != null)
        {
            guiTexture.texture = ErrorTex;
        }
    }

    /// <summary>
    /// These events are static, so subscribers hear every instance.
    /// </summary>
    public static event Action OnMovieClipsStarted;
    public static event Action OnMovieClipsDone;

    // Update is called once per frame
    void Update () {
    
    }

    IEnumerator DownloadAndPlayVideo(string url)
    {
        string videoFile = applicationPersistentDataPath + "/your-video-file.mp4";
        string playVideoFile = videoFile;
        WWW www = new WWW(url);
        yield return www;
        if (www != null && www.isDone && www.error == null)
        {
            FileStream stream  = new FileStream(videoFile, FileMode.Create);
            stream.Write(www.bytes, 0, www.bytes.Length);
            stream.Close();
        }
        Handheld.PlayFullScreenMovie (playVideoFile, Color.black, FullScreenMovieControlMode.CancelOnInput, FullScreenMovieScalingMode.AspectFill);
    }
}
