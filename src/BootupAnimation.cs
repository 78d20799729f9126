/*
 * Runs the base movie playback, then loads LevelToLoad unless that name is empty.
 */
using UnityEngine;

public class BootupAnimation : HandheldMoviePlayer 
{
	public string LevelToLoad = "FrontEnd";
	
	public override void Play()
	{
		base.Play();
		
		if(!string.IsNullOrEmpty(LevelToLoad))
		{
			Application.LoadLevel( LevelToLoad );
		}
	}

}
