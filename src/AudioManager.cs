/*
 * Plays sound effects through a fixed pool of AudioSources on this GameObject and music through a
 * single ambience source, keeping mute flags in PlayerPrefs. Initialize must run first: it
 * registers the instance, loads the mute flags and builds both the ambience source and the pool.
 * Every SFX play overload ends in the __PlaySFXClip coroutine, which claims a free (disabled)
 * source or takes over a lower-priority one, then frees it when playback ends. Ambience fades are
 * HOTween volume tweens, and a fade-out pauses the track once its tween completes.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Holoville.HOTween;
using UnityEngine;

public class  AudioManager : MonoBehaviour
{
	/// <summary>
	/// A source's enabled flag marks it as in use: it is set when a clip claims the source and
	/// cleared by DeactivateAudioSource.
	/// </summary>
	public List<AudioSource> sourceSFXList;							// List of sources for all sfx audio clips
	public AudioSource sourceAmbient;								// Source for ambient music
	public AudioClip[] musicTracks;

	/// <summary>
	/// Half-width of the random pitch offset, so 0.1 gives pitches between 0.9 and 1.1.
	/// </summary>
	public float defaultPitchRange;									// Default pitch variation for SFX audio clips'
	public float globalSFXVolume;									// Global SFX effect volume
	public float globalMusicVolume;									// Global music volume
	public float defaultAmbienceVolume;								// Volume of ambience tracks

	public bool isSFXMuted;
	public bool isMusicMuted;
	/// <summary>
	/// Set only by PauseAmbience and cleared when ambience plays, so UnpauseAmbience resumes only a
	/// track that was paused there.
	/// </summary>
	public bool isAudioPaused;
	public bool isAmbienceFading;

#region Singleton
    private static AudioManager _instance = null;
    public static AudioManager Instance
    {
        get
        {
            if (_instance == null)
            {
                // Searches the loaded scene when Initialize has not yet stored an instance.
                _instance = GameObject.FindObjectOfType(typeof(AudioManager)) as AudioManager;
                
                if (_instance == null)
                {
                    Debug.Log("Could not locate a AudioManager object. You must have exactly one AudioManager in the scene.");
                }
            }
            return _instance;
        }
    }
#endregion

    /// <summary>
    /// Must run before any SFX call, because it builds the pool that the play and stop methods
    /// walk; it also adds a new ambience source to this GameObject.
    /// </summary>
    public void Initialize()
    {
		_instance = this;

        // Keeps the manager and its sources alive across scene loads.
        DontDestroyOnLoad(this);

		LoadAudioSettings();

        isAmbienceFading = false;

		// Generate our ambience source
		sourceAmbient = gameObject.AddComponent<AudioSource>();
		
		// Create and store a fixed level of AudioSources used for individual monobehavious
		sourceSFXList = new List<AudioSource>(10);
        
        // Eight sources are added (the capacity of 10 only reserves space), so no more than eight
        // pooled clips play at once.
        for( int i = 0; i < 8; i ++ )
        {   
			sourceSFXList.Add(gameObject.AddComponent(typeof(AudioSource)) as AudioSource);
            // Each source starts reset and disabled, which marks it as free for __PlaySFXClip.
            DeactivateAudioSource( sourceSFXList[i] );
        }
    }

	public void SaveAudioSettings()
	{
		// Stored as 1 or 0 for LoadAudioSettings to read; toggling the flags does not save them
		// until this is called.
		PlayerPrefs.SetInt("Audio_MuteSFX", isSFXMuted ? 1 : 0);
		PlayerPrefs.SetInt("Audio_MuteMusic", isMusicMuted ? 1 : 0);
	}

	public void LoadAudioSettings()
	{
		// A missing key defaults to 0, so a first run starts unmuted, and any value other than 1
		// reads as unmuted.
		isSFXMuted 	= PlayerPrefs.GetInt("Audio_MuteSFX", 0) == 1 ? true : false;
		isMusicMuted = PlayerPrefs.GetInt("Audio_MuteMusic", 0) == 1 ? true : false;
	}

	public void ResetAudioSourceData(AudioSource pSource)
	{	
		// Reset values to no parameter settings
		pSource.clip = null;
		pSource.pitch = 1;
		// Resets to the global SFX volume rather than 1; the play paths then multiply it by the
		// per-clip volume.
		pSource.volume = globalSFXVolume;
		// Audiosource priority values are inverse (0 = high priority)
		pSource.priority = 128;
		pSource.pan = 0;
		pSource.spread = 0;
		pSource.minDistance = 1;
		pSource.maxDistance = 10000;
		pSource.rolloffMode = AudioRolloffMode.Linear;
		pSource.loop = false;
		pSource.panLevel = 0;
		pSource.playOnAwake = false;
	}

	public void DeactivateAudioSource(AudioSource pSource)
	{
		ResetAudioSourceData(pSource);
		// Disabling the source is what returns it to the free pool.
		pSource.enabled = false;
	}
	
	public AudioClip CreateAudioClip(string pClipName, int pLengthSamples, int pChannels, int pFrequency, bool pIs3DSound, bool pIsStreaming)
	{
		return AudioClip.Create(pClipName, pLengthSamples, pChannels, pFrequency, pIs3DSound, pIsStreaming);
	}

	/**
     * Play a random sound effect clip from a list
     */
	public void PlayRandomSFXClip(AudioClip[] pAudioClips, AudioPriority pPriority, float pPitchRange, bool pIsLooping)
    {
		// The integer Random.Range excludes its maximum, so any index from 0 to Length-1 can be
		// chosen; an empty array makes index 0 out of range.
		int selectedClip = UnityEngine.Random.Range(0, pAudioClips.Length);

		PlaySFXClip(pAudioClips[selectedClip], pPriority, pPitchRange, pIsLooping);
    }

	/**
     * Activates a soundeffect audiosource with given parameters.
     * Works by iterating thru pre-existing audiosource monobehaviours
     */
	public void PlaySFXClip(AudioClip pAudioClip)
    {
		// The overloads chain down to these defaults: Player priority, defaultPitchRange, no loop,
		// volume 1, random pitch, no delay and centre pan.
		PlaySFXClip(pAudioClip, AudioPriority.Player);
    }

	public void PlaySFXClip(AudioClip pAudioClip, AudioPriority pPriority)
	{
		PlaySFXClip(pAudioClip, pPriority, defaultPitchRange, false);
	}

	public void PlaySFXClip(AudioClip pAudioClip, AudioPriority pPriority, float pPitchRange, bool pIsLooping)
	{
		PlaySFXClip(pAudioClip, pPriority, pPitchRange, pIsLooping, 1);
	}

	public void PlaySFXClip(AudioClip pAudioClip, AudioPriority pPriority, float pPitchRange, bool pIsLooping, float pVolume)
	{
		PlaySFXClip(pAudioClip, pPriority, pPitchRange, pIsLooping, pVolume, false, 0, 0);
	}

	public void PlaySFXClip(AudioClip pAudioClip, AudioPriority pPriority, float pPitchRange, bool pIsLooping, float pVolume, bool pManuallySetPitch, float pDelay, float pPanValue)
	{
		StartCoroutine(__PlaySFXClip(pAudioClip, pPriority, pPitchRange, pIsLooping, pVolume, pManuallySetPitch, pDelay, pPanValue));
	}

	/// <summary>
	/// Takes the first free source; if none is free it replaces the lowest-priority source (the
	/// largest priority value), but only when the new clip's priority is higher (a smaller value).
	/// </summary>
	public IEnumerator __PlaySFXClip(AudioClip pAudioClip, AudioPriority pPriority, float pPitchRange, bool pIsLooping, float pVolume, bool pManuallySetPitch, float pDelay, float pPanValue)
	{
		// When SFX is muted or the clip is null, the coroutine ends without taking a source.
		if(!isSFXMuted && pAudioClip)
		{
			// lowestPriorityIndex follows the busy source with the largest priority value among
			// those checked before the first free one.
			int lowestPriorityIndex = 0, freeIndex = -1;

			for(int i = 0; i < sourceSFXList.Count; i++)
	        {
				if(!sourceSFXList[i].enabled)
				{
					// Enabling the source here reserves it at once, so another call started in the
					// same frame cannot claim it.
					sourceSFXList[i].enabled = true;
					freeIndex = i;
					break;
				}
				else if(sourceSFXList[i].priority > sourceSFXList[lowestPriorityIndex].priority)
				{
					lowestPriorityIndex = i;
				}
			}

			if(freeIndex > -1)
			{
				ResetAudioSourceData(sourceSFXList[freeIndex]);

				sourceSFXList[freeIndex].loop 		= pIsLooping;
				sourceSFXList[freeIndex].priority 	= (int)pPriority;
				sourceSFXList[freeIndex].clip 		= pAudioClip;
				// With pManuallySetPitch the range value becomes the pitch itself; otherwise a
				// range of 0.1 gives 1 plus a value between -0.1 and 0.1.
				sourceSFXList[freeIndex].pitch 		= pManuallySetPitch ? pPitchRange : 1 + UnityEngine.Random.Range(-pPitchRange, pPitchRange);
				sourceSFXList[freeIndex].volume 	= globalSFXVolume * pVolume;
				sourceSFXList[freeIndex].pan		= pPanValue;
				// The delay is counted in samples at 44100 Hz, so 0.5 s becomes 22050 samples.
				sourceSFXList[freeIndex].Play(((ulong)(pDelay * 44100.0f)));

				// The coroutine holds the source until playback stops, so a looping clip keeps it
				// until StopSFXClip or StopAllSFXClips stops it.
				while(sourceSFXList[freeIndex].isPlaying)
				{
					yield return new WaitForEndOfFrame();
				}

				DeactivateAudioSource(sourceSFXList[freeIndex]);
			}
			else if((int)pPriority < sourceSFXList[lowestPriorityIndex].priority)
			{
				ResetAudioSourceData(sourceSFXList[lowestPriorityIndex]);

				// Loop, delay, pan and manual pitch are not applied here, so after the reset the
				// clip plays once, centred, with a random pitch.
				sourceSFXList[lowestPriorityIndex].priority = (int)pPriority;
				sourceSFXList[lowestPriorityIndex].clip 	= pAudioClip;
				sourceSFXList[lowestPriorityIndex].pitch 	= 1 + UnityEngine.Random.Range(-pPitchRange, pPitchRange);
				sourceSFXList[lowestPriorityIndex].volume 	= globalSFXVolume * pVolume;
				sourceSFXList[lowestPriorityIndex].Play();
				
				while(sourceSFXList[lowestPriorityIndex].isPlaying)
				{
					yield return new WaitForEndOfFrame();
				}

				DeactivateAudioSource(sourceSFXList[lowestPriorityIndex]);
			}
		}
		yield return new WaitForSeconds (0);
	}

	public void StopSFXClip(AudioClip pAudioClip)
    {
        // Matches by clip reference, so every source holding that clip is stopped and freed.
        List<AudioSource> sources = sourceSFXList.FindAll(element => element.clip == pAudioClip);
        foreach( AudioSource source in sources )
        {
            source.Stop();
           	DeactivateAudioSource( source );
        }
    }

	public void StopAllSFXClips()
    {
		for( int i = 0; i < sourceSFXList.Count; i++ )
        {
			sourceSFXList[i].Stop();
			DeactivateAudioSource( sourceSFXList[i] );
        }
    }

	public void FadeOutAllSFXClips()
	{
		StartCoroutine(__FadeOutAllSFXClips());
	}

	private IEnumerator __FadeOutAllSFXClips ()
	{
		// Fades from the global SFX volume at one unit per second, so 0.6 takes about 0.6 s; the
		// sources are then stopped and reset to the global volume.
		float curVol = globalSFXVolume;
		while(curVol > 0)
		{
			curVol -= Time.deltaTime;
			
			for( int i = 0; i < sourceSFXList.Count; i++ )
	        {
				sourceSFXList[i].volume = curVol;
			}
			yield return new WaitForEndOfFrame();
		}
		StopAllSFXClips();
	}

	#region Music Management
    /**
     * Fades in ambience volume over time
     */
    public void FadeInAmbience (float pFadeLength)
    {
		// Volume is zeroed before PlayAmbience so the track starts silent; when music is muted
		// nothing plays, yet the tween still raises the volume.
		sourceAmbient.volume = 0;
		PlayAmbience();

		// Tweens the source's volume property up to globalMusicVolume over pFadeLength seconds.
		Holoville.HOTween.HOTween.To(sourceAmbient, pFadeLength, new TweenParms().Prop("volume", globalMusicVolume));
	}

    /**
     * Fades out ambience volume over time
     */
	public void FadeOutAmbience (float pFadeLength)
	{
		StartCoroutine(__FadeOutAmbience(pFadeLength));
    }

    private IEnumerator __FadeOutAmbience(float pFadeLength)
    {
		// Waits for the tween to finish before pausing, then restores the volume so a later
		// PlayAmbience or UnpauseAmbience plays at the global level.
		yield return StartCoroutine(Holoville.HOTween.HOTween.To(sourceAmbient, pFadeLength, new TweenParms().Prop("volume", 0f)).WaitForCompletion());

        PauseAmbience();
		sourceAmbient.volume = globalMusicVolume;
    }

    /**
     * Stop all voice clips currently playing
     */
    public void StopAllVoiceClips()
    {
		for(int i = 0; i < sourceSFXList.Count; i++)
        {
            // Voice clips are recognised only by the priority value they were played with.
            if(sourceSFXList[i].priority == (int)AudioPriority.Voice)
            {
				sourceSFXList[i].Stop();

                DeactivateAudioSource(sourceSFXList[i]);
            }
        }
    }

	/// <summary>
	/// Plays a source outside the pool at the global SFX volume, restarting it from the beginning.
	/// </summary>
	public void PlaySFXAudioSource(AudioSource pSource)
	{
		if(!isSFXMuted)
		{
		
			pSource.volume = globalSFXVolume;
			pSource.Stop();
			pSource.Play();
		}
	}

    /**
     * Toggles the muting state of sound effects
     */
    public void ToggleMuteSFX()
    {
		isSFXMuted = !isSFXMuted;

		// The new state is not saved until SaveAudioSettings runs.
		Log.Instance.Add("SFX mute: " + isSFXMuted.ToString());
    }

    /**
     * Setter for current ambience audio clip
     */
	public void SetAmbienceSourceClip (AudioClip pClip) 
	{
		SetAmbienceSourceClip(pClip, true);
	}

	public void SetAmbienceSourceClip (AudioClip pClip, bool pIsLooping) 
	{
		// The reset sets the SFX volume, which the music volume then replaces; Stop leaves the new
		// clip waiting for PlayAmbience.
		ResetAudioSourceData(sourceAmbient);
		
		sourceAmbient.clip = pClip;
		sourceAmbient.volume = globalMusicVolume;
		sourceAmbient.loop = pIsLooping;
		sourceAmbient.Stop();
	}

	public void SetAmbienceSource(AudioSource pAudioSource)
	{
		// Replaces the source added by Initialize, which stays on the GameObject.
		sourceAmbient = pAudioSource;
		sourceAmbient.volume = globalMusicVolume;
		sourceAmbient.loop = true;
		sourceAmbient.Stop();
	}

    /**
     * Play the current ambience sound
     */
    public void PlayAmbience()
    {
		// Does nothing while the track is already playing or music is muted, so a second call does
		// not restart it.
		if(!sourceAmbient.isPlaying && !isMusicMuted)
        {
			sourceAmbient.Play();
            
            isAudioPaused = false;
        }
    }

    /**
     * Pause the current ambience sound
     */
    public void PauseAmbience()
    {
		if(sourceAmbient != null && sourceAmbient.isPlaying)
        {
            isAudioPaused = true;
			sourceAmbient.Pause();
        }
    }

    /**
     * Unpause the current ambience sound if paused
     */
    public void UnpauseAmbience()
    {
        if(sourceAmbient != null)
        {
            // Resumes only a track paused through PauseAmbience, not one that was stopped.
            if(isAudioPaused)
            {
                isAudioPaused = false;
				sourceAmbient.Play();
            }
        }
    }

    /**
     * Stop the current ambience sound
     */
    public void StopAmbience()
    {
        if(sourceAmbient != null)
        {
			sourceAmbient.Stop();
        }
    }

    /**
     * Remaining time of the ambience track
     */
    public float RemainingAmbienceTime
    {
        get 
        {
            if(sourceAmbient != null && sourceAmbient.clip != null)
            {
				// Seconds left in the track: a 120 s clip at time 45 gives 75.
				return sourceAmbient.clip.length - sourceAmbient.time;
            }
            else return 0;
        }
    }

    /**
     * Whether or not the ambience is currently playing
     */
    public bool IsAmbiencePlaying
    {
        get
        {
			// Needs a source already set by Initialize or SetAmbienceSource.
			return sourceAmbient.isPlaying;
        }
    }

    /**
     * Get length of ambience track
     */
    public float GetAmbienceLength()
    {
		if(sourceAmbient && sourceAmbient.clip)
        {
			return sourceAmbient.clip.length;
        }
        return 0;
    }

    /**
     * Toggle ambience GlobalMuteMusic
     */
    public void ToggleAmbienceMute()
    {
		if(sourceAmbient != null)
        {
			if(sourceAmbient.isPlaying)
			StopAmbience();
            
            // The flag flips only when a source exists; unmuting restarts the track from the
            // beginning, because StopAmbience rewound it.
            isMusicMuted = !isMusicMuted;

            if(!isMusicMuted)
            {
                PlayAmbience();
            }
        }
    }
    #endregion

    /**
     * Mutes both music and sfx audio at once
     */
    public void ToggleAudioMute()
    {
        ToggleAmbienceMute();

		// SFX mute copies the music flag instead of flipping on its own, so the two end up equal
		// even if they differed before.
		isSFXMuted = isMusicMuted;
    }
}
