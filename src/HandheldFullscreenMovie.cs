/*
 * Plays url as a skippable, aspect-filled fullscreen movie when the component starts.
 */
using UnityEngine;

public class HandheldFullscreenMovie : MonoBehaviour {
    public string url;

    void Start() {
        Handheld.PlayFullScreenMovie (url, Color.black, FullScreenMovieControlMode.CancelOnInput, FullScreenMovieScalingMode.AspectFill);
    }
}
