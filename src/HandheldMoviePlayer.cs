using System;
using UnityEngine;

public class HandheldMoviePlayer : MonoBehaviour
{

  /// <summary>
  /// This will play a fullscreen movie durring game
  /// using Handheld.PlayFullScreenMovie
  /// </summary>
  /// <summary>
  /// This will start a movie on start, unless PlayOnStart is deactivated
  /// It's important that you set the path to whatever AVF/MOV/MPEG file you wish to play, including file extension.
  /// </summary>
  public string Path = string.Empty;
  public bool PlayOnStart = true;
  public Color BackgroundColor = Color.black;
  public FullScreenMovieControlMode Controls = FullScreenMovieControlMode.Hidden;
  public FullScreenMovieScalingMode Scaling = FullScreenMovieScalingMode.AspectFill;

    void Awake()
    {
        // Add .mp4 if necessary
        if (!System.IO.Path.HasExtension(Path))
        {
            // A Path with no extension such as "intro" becomes "intro.mp4"; one that names its
            // extension, such as "Intro.MP4" or "intro.mov", stays as is.
            Path += ".mp4";
        }
        // The Controls set in the inspector hold on a first viewing; once seen, input can cancel.
        if (PlayerPrefs.GetInt("Movie" + Path, 0) == 1)
        {
            Controls = FullScreenMovieControlMode.CancelOnInput;
        }
    }
    void Start()
    {
        if (PlayOnStart)
        {
            Play();
        }
    }

    /// <summary>
    /// Immediately plays a fullscreen movie with the variables set here.
    /// </summary>
    public virtual void Play()
    {
        if (BeforeMovieEvent != null)
        {
            BeforeMovieEvent();
        }
        Handheld.PlayFullScreenMovie(Path, BackgroundColor, Controls, Scaling);
        // The shown flag is keyed by "Movie" plus the final Path and is set once the call returns,
        // whether or not playback was cancelled.
        PlayerPrefs.SetInt("Movie" + Path, 1);

        if (AfterMovieEvent != null)
        {
            AfterMovieEvent();
        }
    }

    public Action BeforeMovieEvent;
    public Action AfterMovieEvent;
}
