using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A sound event that plays one of its clips at random through the AudioManager while sound is on:
/// at the given transform's position, or as a 2D sound when the transform is null.
/// </summary>
public class AudioEventRandom : MonoBehaviour
{
	public List<AudioClip> m_clips = new List<AudioClip>();

	[Range(0f, 1f)]
	public float m_volume = 1f;

	public void Play(Transform at)
	{
		if (AudioManager.Instance == null || !AudioManager.Instance.SoundEnabled || m_clips.Count == 0)
		{
			return;
		}

		AudioClip clip = m_clips[Random.Range(0, m_clips.Count)];
		if (clip == null)
		{
			return;
		}

		if (at != null)
		{
			AudioManager.Instance.PlaySound3D(clip, at.position, false, m_volume);
		}
		else
		{
			AudioManager.Instance.PlaySound(clip);
		}
	}
}
