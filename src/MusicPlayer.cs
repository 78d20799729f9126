/*
 * Plays one clip at a time through MusicSource in one of four looping modes. None and Loop rely on
 * the source's own loop flag. Repeat and RepeatEnding schedule Looper by Invoke about 0.1 s before
 * the clip ends, and Looper restarts playback through PlayMusicInternal, which schedules the next
 * call. Pause cancels the pending Looper and schedules it again on resume.
 */
using UnityEngine;

public class MusicPlayer : MonoBehaviour 
{
	public AudioSource MusicSource;
	public bool WantsPause = false;

	public AudioClip PlayOnStartClip;
	public enum ELoopingMode : int
	{
		None,
		Loop,
		Repeat,
		RepeatEnding
	};

	public ELoopingMode PlayOnStartLooping;
	public float PlayOnStartLoopingMidTime = 60f;
	public float PlayOnStartStartTime = -1.0f;

	private AudioClip MusicClip;
	private ELoopingMode Looping = MusicPlayer.ELoopingMode.RepeatEnding;
	/// <summary>
	/// Playback position in seconds that RepeatEnding jumps back to on each repeat; it is -1 until
	/// PlayMusic sets it.
	/// </summary>
	private float LoopingMidTime = -1;

	public bool Paused = false;

	// Use this for initialization
	void Start () 
	{	
		if(PlayOnStartClip != null)
		{
			PlayMusic(PlayOnStartClip, PlayOnStartLooping, PlayOnStartLoopingMidTime);

			// A non-negative start time moves the playhead, so SetLoopingOnCurrentMusic schedules
			// Looper again, counting from that position instead of from zero.
			if(PlayOnStartStartTime >= 0)
			{
				MusicSource.time = PlayOnStartStartTime;
				SetLoopingOnCurrentMusic (PlayOnStartLooping);
			}
		} 
	}

	public void Pause(bool bPause)
	{
		WantsPause = Paused = bPause;

		if(bPause)
		{
			if(IsInvoking("Looper"))
				CancelInvoke("Looper");

			if(MusicClip != null && MusicSource.isPlaying)
				MusicSource.Pause();
		}
		else
		{
			if(MusicClip != null)
			{
				// Looper was cancelled on pause, so it is scheduled again from the paused position
				// before playback resumes.
				SetLoopingOnCurrentMusic(Looping);
				MusicSource.Play();
			}
		}
	}

	public void SetLoopingOnCurrentMusic(ELoopingMode looping)
	{
		if(MusicClip != null)
		{
			Looping = looping;
			switch(Looping)
			{
			case MusicPlayer.ELoopingMode.None:
				if(IsInvoking("Looper"))
					CancelInvoke("Looper");
				MusicSource.loop = false;
				break;
				
			case MusicPlayer.ELoopingMode.Loop:
				if(IsInvoking("Looper"))
					CancelInvoke("Looper");
				MusicSource.loop = true;
				break;
				
			case MusicPlayer.ELoopingMode.Repeat:
				MusicSource.loop = false;
				if(IsInvoking("Looper"))
					CancelInvoke("Looper");
				// The delay counts from the current playhead, e.g. a 120 s clip at time 30 calls
				// Looper after 89.9 s.
				Invoke("Looper", MusicClip.length - 0.1f - MusicSource.time);
				break;

			case MusicPlayer.ELoopingMode.RepeatEnding:
				MusicSource.loop = false;
				if(IsInvoking("Looper"))
					CancelInvoke("Looper");
				Invoke("Looper", MusicClip.length - MusicSource.time - 0.1f);
				break;
			}
		}
	}

	public void PlayMusic(AudioClip clip, MusicPlayer.ELoopingMode looping = MusicPlayer.ELoopingMode.RepeatEnding, float midPt = 60)
	{
		// Check for redundant calls
		if (clip == MusicClip) {
			// If we're here, 90% of the time we just want to reset the looping pattern.
			if (looping != Looping)
				SetLoopingOnCurrentMusic (looping);

			return;
		} 

		// No-redundant call, stop current music
		if(MusicSource.isPlaying)
			StopMusic();

		Debug.Log ("Playing clip " + clip.name);
				
		// Add the new clip
		MusicClip = clip;

		MusicSource.loop = false;
		MusicSource.clip = clip;
		MusicSource.priority = 0;

		// Set the looper discipline for this clip
		Looping = looping;
		LoopingMidTime = midPt;

		// A clip shorter than midPt cannot jump back to that point, so it loops whole instead,
		// e.g. a 45 s clip with the default 60.
		if(clip.length < midPt && looping == MusicPlayer.ELoopingMode.RepeatEnding)
		{
			Debug.LogWarning("Too short of a music clip for LoopEnding: " + clip.name);
			Looping = MusicPlayer.ELoopingMode.Loop;
		}

		// If one is currently running, blow it away
		if(IsInvoking("Looper"))
			CancelInvoke("Looper");
		
		// Play it off
		PlayMusicInternal();
	}

	public void PlayMusicInternal()
	{
		switch (Looping) {
		case MusicPlayer.ELoopingMode.None:
			MusicSource.time = 0;
			break;
		case MusicPlayer.ELoopingMode.Loop:
			MusicSource.time = 0;
			MusicSource.loop = true;
			break;
		case MusicPlayer.ELoopingMode.Repeat:
			MusicSource.time = 0;
			Invoke("Looper", MusicClip.length - 0.1f);
			break;
		case MusicPlayer.ELoopingMode.RepeatEnding:
			// RepeatEnding starts at 0 on the first play and at LoopingMidTime on each repeat.
			MusicSource.time = MusicSource.isPlaying ? LoopingMidTime : 0;
			// Example: a 180 s clip with LoopingMidTime 60 first calls Looper at 179.9 s, then
			// every 119.9 s from 60.
			Invoke("Looper", MusicClip.length - MusicSource.time - 0.1f);
			break;
		}

		MusicSource.Play();		
	}

	public void StopMusic()
	{
		// If one is currently running, blow it away
		if(IsInvoking("Looper"))
			CancelInvoke("Looper");
		
		MusicSource.Stop();
		// With MusicClip null, Pause and SetLoopingOnCurrentMusic leave the source alone.
		MusicClip = null;
	}

	/// <summary>
	/// Invoked for Repeat and RepeatEnding; each PlayMusicInternal call schedules the next one.
	/// </summary>
	void Looper()
	{
		PlayMusicInternal();
	}

}
