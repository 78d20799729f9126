using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

// A basic Audio Manager.

public class AudioManager : MonoBehaviour {

	public static AudioManager Instance { get; set; }

	private int nextFXSource = 0;
	private int nextMusicSource = 0;
	private int nextAmbientSource = 0;

	private AudioSource[] FXSources;
	private AudioSource[] MusicSources;
	private AudioSource[] AmbientSources;

	// The fade running on each source, so a new fade on a reused source replaces the old one.
	private Dictionary<AudioSource, Coroutine> m_Fades = new Dictionary<AudioSource, Coroutine>();

	// In order to manage ambient sources we'll keep a list
	protected class AmbientSound
	{
		public int ID;
		public int Priority;
		public Vector3 Pos = Vector3.zero;
		public AudioClip Clip;

		public AmbientSound(int id, int p, Vector3 pos, AudioClip c) { ID = id; Priority = p; Pos = pos; Clip = c; }
	};
	protected List<AmbientSound> AmbientSounds = new List<AmbientSound>();
	
	public class NarratorLine
	{
		public string Line;		// This could be the actual audio clip instead

		public bool isInterrupt;// Should this Narrator line interrupt whatever is playing at the moment (e.g. "You are running out of time")
	};
	protected List<NarratorLine> NarratorQueue = new List<NarratorLine>();

	private int m_NextID = 0;

	public int MaxFXSources = 16;
	public float MaxDistance = 5.0f;

	// ID of the ambient sound currently playing, -1 if none
	private int m_CurrentAmbientID = -1;

	private float m_FXVolume = 1.0f; 
	private float m_MusicVolume = 0.75f; 
	private float m_AmbientVolume = 0.2f;
	private float m_Ducking = 1.0f;

	static public void RequestInstance()
	{
		GameObject prefab = Resources.Load<GameObject>("Framework/AudioManager");
		if(prefab != null)
		{
			prefab = GameObject.Instantiate(prefab) as GameObject;
			if(prefab != null)
			{
				AudioManager.Instance = prefab.GetComponent<AudioManager>();
			}
		}
	}

	public float FXVolume { 
		get { 
			return m_FXVolume;
		} 
		set { 
			if (m_FXVolume != value ) { 
				m_FXVolume = value;
				UpdateFXVolume();
			} 
		} 
	}
	
	public float MusicVolume { 
		get { 
			return m_MusicVolume;
		} 
		set { 
			if (m_MusicVolume != value ) { 
				m_MusicVolume = value;
				UpdateMusicVolume();
			} 
		} 
	}
	
	public float AmbientVolume { 
		get { 
			return m_AmbientVolume;
		} 
		set { 
			if (m_AmbientVolume != value ) { 
				m_AmbientVolume = value;
				UpdateAmbientVolume();
			} 
		} 
	}
	
	private bool m_MusicEnabled = true;
	private bool m_SoundEnabled = true;

	private bool m_MusicEnabled_Game = true;
	private bool m_SoundEnabled_Game = true;

	public bool MusicEnabled { 
		get { 
			return m_MusicEnabled && m_MusicEnabled_Game;
		} 
		set { 
			if (m_MusicEnabled != value) 
			{ 
				m_MusicEnabled = value;

				SetPrefMusicEnabled(value);
				UpdateMusicVolume();
			} 
		} 
	}
	
	public bool SoundEnabled { 
		get { 
			return m_SoundEnabled && m_SoundEnabled_Game;
		} 
		set { 
			if (m_SoundEnabled != value) 
			{ 
				m_SoundEnabled = value;

				SetPrefSoundEnabled(value);
				UpdateFXVolume();
				UpdateAmbientVolume();
			} 
		} 
	}

	static public void SetPrefSoundEnabled(bool value)
	{
		PlayerPrefs.SetInt("SoundEnabled", value?1:0);
	}

	static public void SetPrefMusicEnabled(bool value)
	{
		PlayerPrefs.SetInt("MusicEnabled", value?1:0);
	}

	static public bool GetPrefSoundEnabled()
	{
		return PlayerPrefs.GetInt("SoundEnabled", 1) == 1;
	}

	static public bool GetPrefMusicEnabled()
	{
		return PlayerPrefs.GetInt("MusicEnabled", 1) == 1;
	}

	public AudioSource CurrentMusicSource {
		get {
			// The music source used most recently, i.e. the one opposite nextMusicSource; with two
			// sources, (n + 1) % 2 is the other index.
			return MusicSources[(nextMusicSource + 1) % 2];
		}
	}

	// Sorting an AmbientSound list
	private static int SortByPriority(AmbientSound s1, AmbientSound s2)
	{
		// Bigger priority number goes first
		if ( s1.Priority < s2.Priority ) return  1;
		if ( s1.Priority > s2.Priority ) return -1;
		
		return 0;
	}

	void Awake() {
		Instance = this; 

		FXSources = new AudioSource[MaxFXSources];
		MusicSources = new AudioSource[2];
		AmbientSources = new AudioSource[2];
		
		// FX
		nextFXSource = 0;
		for (int i = 0; i < FXSources.Length; i++) {
			GameObject go = new GameObject();
			go.transform.parent = transform;
			FXSources[i] = go.AddComponent<AudioSource>();
			FXSources[i].volume = FXVolume;
		}

		// MUSIC
		for (int i = 0; i < MusicSources.Length; i++) {
			GameObject go = new GameObject();
			go.transform.parent = transform;
			MusicSources[i] = go.AddComponent<AudioSource>();
			MusicSources[i].volume = MusicVolume;
		}

		// AMBIENT
		for (int i = 0; i < AmbientSources.Length; i++) {
			GameObject go = new GameObject();
			go.transform.parent = transform;
			AmbientSources[i] = go.AddComponent<AudioSource>();
			AmbientSources[i].volume = AmbientVolume;
		}

		m_SoundEnabled = GetPrefSoundEnabled();
		m_MusicEnabled = GetPrefMusicEnabled();
	}

	void Update() {
	}

	void OnLevelWasLoaded(int level) {
		FlushCache();
	}

	// Sound Resouce Cache
	private Hashtable ClipCache = new Hashtable();
	public void FlushCache()
	{
		ClipCache.Clear();
	}

	public void SetAudioEnabledOverride(float timeout = 30)
	{
		if(IsInvoking("ClearAudioEnableOverride"))
			CancelInvoke("ClearAudioEnableOverride");

		Invoke ("ClearAudioEnableOverride", timeout);

		m_MusicEnabled_Game = false;
		m_SoundEnabled_Game = false;
		UpdateFXVolume (); 
		UpdateMusicVolume();
	}

	public void ClearAudioEnableOverride()
	{
		if(IsInvoking("ClearAudioEnableOverride"))
			CancelInvoke("ClearAudioEnableOverride");
		
		m_MusicEnabled_Game = true;
		m_SoundEnabled_Game = true;
		UpdateFXVolume (); 
		UpdateMusicVolume();
	}


	// Fades the audio source from its current volume to dstVolume in timeToFade seconds
	protected IEnumerator FadeAudioSourceCoroutine(AudioSource source, float dstVolume, float timeToFade, bool canDuck)
	{
		if (timeToFade <= 0.0f)
		{
			source.volume = canDuck? dstVolume * m_Ducking : dstVolume;
			yield return null;
		}
		else
		{
			float srcVolume = source.volume;
					
			float t = 0;	// Track the fader progress.
			
			// Clamp01 makes t land exactly on 1.0, so this exact comparison ends the loop; a zero
			// deltaTime frame just repeats.
			while (t != 1.0f) {

				t = Mathf.Clamp01(t + Time.deltaTime / timeToFade);
				
				// Target is recomputed every frame so a change to m_Ducking mid-fade is picked up.
				float vol = canDuck? dstVolume * m_Ducking : dstVolume;
				
				source.volume = Mathf.Lerp(srcVolume, vol, t);
				
				yield return null;
			}	
			
			// Anytime that we fade to zero, we will also stop it
			if (dstVolume == 0.0f) {
				source.Stop();
			}
		}

		yield return null;
	}
		
	// Stops the fade still running on a reused source, so it cannot turn down or stop what plays next.
	private void StopFade(AudioSource source)
	{
		Coroutine fade;
		if (m_Fades.TryGetValue(source, out fade) && fade != null)
			StopCoroutine(fade);
	}

	public void FadeAudioSource(AudioSource source, float dstVolume, float timeToFade) {

		StopFade(source);
		m_Fades[source] = StartCoroutine(FadeAudioSourceCoroutine(source, dstVolume, timeToFade, true   /* respect ducking states */ )); 
	}
	
	// PLAY OVERLOADS
	
	public void PlaySound(string clipPath)
	{
		AudioClip clip = null;
		// The cache is keyed by the path's hash code, so two paths with equal hashes would share
		// one entry.
		int hash = clipPath.GetHashCode ();

		// A cache entry is either a loaded AudioClip, or the pending ResourceRequest while a load
		// is in flight; anything else (e.g. a failed load) is removed and reloaded.
		if(ClipCache.ContainsKey(hash))
		{
			System.Object obj = ClipCache[hash];

			clip = obj as AudioClip;
			if(clip != null)
			{
				PlaySound(clip);
				return;
			}
			else if(obj as ResourceRequest != null)
			{
				// skip it, still caching
				return;
			}
			else
			{
				ClipCache.Remove(hash);
			}
		}

		// The sound plays once loading finishes; if the cache was flushed meanwhile, the lookup
		// throws and the catch drops the sound silently.
		StartCoroutine(CacheClip(clipPath, () => {
			try
			{
				PlaySound(ClipCache[hash] as AudioClip);
			}
			catch { }
		}));
	}

	public void PlaySound(AudioClip clip) {
		if (!SoundEnabled)
			return;
		
		AudioSource source = FXSources[nextFXSource];
		source.clip = clip;
		source.volume = FXVolume;
		source.pitch = 1.0f;
		source.loop = false;
		source.spatialBlend = 0.0f; 
		if (Camera.main != null) {
			source.transform.position = Camera.main.transform.position;
		} else {
			source.transform.position = Vector3.zero;
		}

		source.Play();
		
		// FX sources are reused round-robin, so a 17th overlapping sound with 16 sources cuts off
		// the oldest one.
		nextFXSource = (nextFXSource + 1) % MaxFXSources;
	}

	public void PlaySoundRandPitch(AudioClip clip) {
		if (!SoundEnabled)
			return;
		
		AudioSource source = FXSources[nextFXSource];
		source.clip = clip;
		source.volume = FXVolume;
		source.pitch = UnityEngine.Random.Range(0.85f,1.15f);
		source.loop = false;
		source.spatialBlend = 0.0f; 
		if (Camera.main != null) {
			source.transform.position = Camera.main.transform.position;
		} else {
			source.transform.position = Vector3.zero;
		}

		source.Play();
		
		nextFXSource = (nextFXSource + 1) % MaxFXSources;
	}

	public void PlaySound3D(string clipPath, Vector3 position, bool isLooping = false, float volumeScale = 1f)
	{
		AudioClip clip = null;
		int hash = clipPath.GetHashCode ();
		
		if(ClipCache.ContainsKey(hash))
		{
			System.Object obj = ClipCache[hash];
			
			clip = obj as AudioClip;
			if(clip != null)
			{
				PlaySound3D(clip, position, isLooping, volumeScale);
				return;
			}
			else if(obj as ResourceRequest != null)
			{
				// skip it, still caching
				return;
			}
			else
			{
				ClipCache.Remove(hash);
			}
		}
		
		StartCoroutine(CacheClip(clipPath, () => {
			try
			{
				PlaySound3D(ClipCache[hash] as AudioClip, position, isLooping, volumeScale);
			}
			catch { }
		}));
	}

	private IEnumerator CacheClip(string clipPath, System.Action callback)
	{
		int hash = clipPath.GetHashCode ();
				
		// Load the clip
		ResourceRequest rr = Resources.LoadAsync(clipPath);
		
		// Flush cache if necessary
		if(ClipCache.Count > 20 && GameData.Instance.IsLowMemoryDevice ())
		{
			FlushCache();
		}
		
		// Add it to the cache with the request as the value (so no one else load it
		ClipCache.Add(hash, rr);

		// Wait for it to finish
		yield return rr;

		// Replace the request object with the actual clip		
		ClipCache[hash] = rr.asset;
		
		// Call the callback if any
		if(callback != null)
			callback();
	}
	
	/// <summary>
	/// Plays a 3D sound a the given position
	/// </summary>
	/// <param name="clip">Clip.</param>
	/// <param name="position">Position.</param>
	public void PlaySound3D(AudioClip clip, Vector3 position, bool isLooping = false, float volumeScale = 1f)
	{
		// Like the 2D overloads this does nothing while sound is off. It does not reset pitch, so a
		// random pitch from PlaySoundRandPitch can carry over.
		if (!SoundEnabled)
			return;

		AudioSource source = FXSources[nextFXSource];
		source.clip = clip;
		source.volume = FXVolume * volumeScale;
		source.transform.position = position;
		// Looping 3D sounds stay on their pooled source until the round-robin reuses it.
		source.loop = isLooping;
		source.maxDistance = MaxDistance;
		source.spatialBlend = 1.0f; 
		source.Play();
		
		nextFXSource = (nextFXSource + 1) % MaxFXSources;
	}

	private void UpdateFXVolume() {		
		for (int i = 0; i < FXSources.Length; i++) {
			FXSources[i].volume = SoundEnabled?FXVolume*m_Ducking:0;
		}
	}

	// PLAY MUSIC

	public void PlayMusic( AudioClip[] clips, bool bLooping = true, float crossFadeTime = 1.0f ) {

			StartCoroutine(PlayMusicCoroutine(clips, bLooping, crossFadeTime));
	}

	private IEnumerator PlayMusicCoroutine(AudioClip[] clips, bool bLooping, float crossFadeTime) {
		int idx = 0;
		for(; idx < clips.Length; idx++)
		{
			// Every clip but the last plays once, and the coroutine waits until it stops before
			// starting the next; only the last takes bLooping.
			if(idx == clips.Length - 1)
			{
				PlayMusic(clips[idx], bLooping, crossFadeTime);
			}
			else
			{
				PlayMusic(clips[idx], false, crossFadeTime);

				bool bDone = false;
				while(!bDone)
				{
					yield return new WaitForEndOfFrame();
					if(!CurrentMusicSource.isPlaying)
						bDone = true;
				}
			}
		}
	}
	
	public void PlayMusic( AudioClip clip, bool bLooping = true, float crossFadeTime = 1.0f ) {
		
		StartCoroutine(PlayMusicInternal(clip, bLooping, crossFadeTime));
	}
	
	public IEnumerator PlayMusicInternal( AudioClip clip, bool bLooping = true, float crossFadeTime = 1.0f ) {
		// If music is disabled, we're going to idle this function until music is enabled
		while(!MusicEnabled)
		{
			yield return new WaitForEndOfFrame();
		}
		
		// Our "available" music source
		AudioSource curr = MusicSources[nextMusicSource];
		
		// If it's the same clip, it should already be playing in the dominant audio source, so we don't
		// have to do anything.
		if ( CurrentMusicSource.clip != clip ) {
			
			// Flip music sources so we are targeting the dominant audiosource
			nextMusicSource = (nextMusicSource + 1) % 2;
			
			AudioSource prev = MusicSources[nextMusicSource];
			
			curr.clip = clip;
			curr.loop = bLooping;
			
			if (crossFadeTime > 0.0f) {
				
				// Start the incoming audio source at 0 volume
				curr.volume = 0.0f;
				curr.Play();
				
				// Fade in our incoming audio source towards target
				FadeAudioSource(curr, MusicVolume, crossFadeTime);
				
				// Check we are actually playing anything, and fade it out
				if (prev.isPlaying)
					FadeAudioSource(prev, 0.0f, crossFadeTime);	
			} else {
				// Without a cross-fade the volume is set at once, including ducking.
				StopFade(curr);
				curr.volume = (MusicEnabled)?MusicVolume*m_Ducking:0;
				curr.Play();	   
				if (prev.isPlaying)
					prev.Stop(); // insta-kill needs to be lean
			}
		}
	}

	private void UpdateMusicVolume() {
		for (int i = 0; i < MusicSources.Length; i++) {
			// Pausing rather than stopping lets music resume where it was when re-enabled.
			MusicSources[i].volume = MusicEnabled?MusicVolume*m_Ducking:0;

			// MusicEnabled will also pause/unpause
			if(MusicEnabled)
				MusicSources[i].UnPause();
			else
				MusicSources[i].Pause();
		}
	}
	
	// AMBIENT
	public int PlayAmbient(AudioClip clip, int priority, Vector3 pos)
	{
		if (!SoundEnabled)
			return -1;

		// Add this clip to our collection
		int id = m_NextID++;
		AmbientSounds.Add( new  AmbientSound(id, priority, pos, clip));

		UpdateAmbient();

		return id;
	}

	public void StopAmbient(int id)
	{
		// Iterate through our sound collection until we match this id
		for (int i = 0; i < AmbientSounds.Count; ++i)
		{
			if (AmbientSounds[i].ID == id)
			{
				AmbientSounds.RemoveAt(i);
				UpdateAmbient();
				break;
			}
		}
	}

	public void ClearAmbients()
	{
		AmbientSounds.Clear();

		UpdateAmbient();
	}

	// We will update our ambient music based upon priority
	public void UpdateAmbient()
	{
		float crossFadeTime = 1.0f;
		
		// Highest priority first; equal priorities keep no guaranteed order because List.Sort is
		// unstable.
		if ( AmbientSounds.Count > 1 )
		{
			// Sort our ambient sounds in priority order
			AmbientSounds.Sort(SortByPriority);
		}
		
		// Identify the sources
		int nextsrc = (nextAmbientSource + 1) % 2;
		
		AudioSource nextAudio = AmbientSources[nextsrc];
		AudioSource currAudio = AmbientSources[nextAmbientSource];
		
		// if the size is now zero and there is no next source, and we are still playing ,
		// then we must fade down the current one (remove ambient)
		if ( AmbientSounds.Count == 0 && nextAudio.isPlaying )
		{
			// Turn off this audio clip - it will also stop it when it reaches zero
			m_CurrentAmbientID = -1;
			FadeAudioSource(nextAudio, 0.0f, crossFadeTime);
		}
		else if ( AmbientSounds.Count > 0 && m_CurrentAmbientID != AmbientSounds[0].ID )
		{
			// Flip sources
			nextAmbientSource = (nextAmbientSource + 1) % 2;
			
			// If the target had something playing, we gotta gtfo outta dodge
			if (nextAudio != null && nextAudio.isPlaying)
				FadeAudioSource(nextAudio, 0.0f, crossFadeTime);
			
			// Start the target
			currAudio.clip = AmbientSounds[0].Clip;
			currAudio.loop = true;
			currAudio.transform.position = AmbientSounds[0].Pos;
			currAudio.volume = 0.0f;
			currAudio.Play();
			
			// Fade in our incoming audio source towards target volume	
			FadeAudioSource(currAudio, AmbientVolume, crossFadeTime);
			
			m_CurrentAmbientID = AmbientSounds[0].ID;
		}	
	}

	private void UpdateAmbientVolume()
	{
		for (int i = 0; i < AmbientSources.Length; i++) {
			if(AmbientSources[i] != null)
				AmbientSources[i].volume = SoundEnabled?AmbientVolume*m_Ducking:0;
		}
	}
}
