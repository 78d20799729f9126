/*
 * On Start, after delay seconds if positive, sends the clips array, or else the Resources clip at
 * path music, to AudioManager as looping music without crossfade.
 */
using UnityEngine;

public class PlayMusic : MonoBehaviour {
	public float delay = 0;
	public string music = string.Empty;
	public AudioClip[] clips = new AudioClip[]{};

	// Use this for initialization
	void Start () {
		if(delay > 0)
		{
			Invoke("PlayMusicInternal", delay);
		}
		else
		{
			PlayMusicInternal();
		}
	}

	private void PlayMusicInternal()
	{
		if(clips.Length > 0)
		{
			AudioManager.Instance.PlayMusic(clips, true, 0f);
		}
		else
		{
			AudioManager.Instance.PlayMusic(Resources.Load<AudioClip>(music), true, 0f);
		}
	}
}
