/*
 * Base for scene sound managers. Subclasses fill SoundList and MusicList, and UpdateSoundLevels
 * pushes the music and sound volumes onto every non-null source in them. Awake reads the saved
 * volumes, and Start subscribes to OptionsManager so that later option changes reach the lists.
 * Most play helpers return early when SoundVolume is below 1, and PlayMusic does so when
 * MusicVolume is.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public abstract class SoundManager : MonoBehaviour 
{
    protected float SoundVolume;
    protected float MusicVolume;

    protected List<AudioSource> SoundList;
    protected List<AudioSource> MusicList;

	public  virtual void Awake ()
	{
        SoundList = new List<AudioSource>();
        MusicList = new List<AudioSource>();

        // The argument order is music then sound, matching UpdateSoundLevels, and each defaults to
        // 100. The lists are still empty here, so only the stored volumes change.
        UpdateSoundLevels(PlayerPrefs.GetFloat("VOLUME_MUSIC", 100), PlayerPrefs.GetFloat("VOLUME_SOUND", 100));
	}

    public virtual void Start()
    {
        OptionsManager.OnSoundLevelsChanged += UpdateSoundLevels;
    }

    public virtual void PlayFromArray(AudioSource src, AudioClip[] clips, int idx)
    {
        if (clips == null)
            return;

        // A null array or an out-of-range index is ignored. This helper plays regardless of the
        // volume settings.
        if (idx < 0 || idx >= clips.Length)
            return;

        src.PlayOneShot(clips[idx]);
    }

    void UpdateSoundLevels(float musicVol, float soundVol)
    {
        SoundVolume = soundVol;
        MusicVolume = musicVol;
        if (SoundList != null)
        {
            foreach (var item in SoundList)
            {
                if (item != null)
                {
                    item.volume = soundVol;
                }
            }
        }
        if (MusicList != null)
        {
            foreach (var item in MusicList)
            {
                if (item != null)
                {
                    item.volume = musicVol;
                }
            }
        }
    }

    public virtual void Play(AudioSource sound)
    {
        if (SoundVolume < 1f)
            return;

        if (sound != null)
        {
            sound.PlayOneShot(sound.clip);
        }
    }

    public virtual void PlayMusic(AudioSource sound) 
    {
        if (MusicVolume < 1f)
            return;

        // Looping is forced on, so the track repeats until Stop is called.
        sound.loop = true;
        sound.Play();
    }

    public virtual void Stop(AudioSource sound) 
    {
        sound.Stop();    
    }

    /// <summary>
    /// Empty override point. The pitch-taking coroutine of the same name is a separate overload,
    /// used by MultiPlayWithIncreasedPitch.
    /// </summary>
    public virtual void MultiPlay(AudioSource source, float delay, int count) 
    {
    }

    IEnumerator MultiPlay(AudioSource src, float delay, int count, float pitch) 
    {
        src.pitch = pitch;
        while (count > 0) 
        {
            if (SoundVolume < 1f)
                yield break;

            count--;
            src.PlayOneShot(src.clip);
            yield return new WaitForSeconds(delay);
            // Each gap is two-thirds of the previous one: delay 0.6 with count 3 plays at 0, 0.6
            // and 1.0 seconds. The volume check runs before every play, so muting stops the run.
            delay /= 1.5f;
        }
    }

    public virtual IEnumerator PlayMultiple(AudioSource sound, float interval, float count)
    {
        if (SoundVolume < 1f)
            yield break;

        // count is a float, so a count of 2.5 plays three times.
        while (count > 0)
        {
            sound.Play();
            --count;
            yield return new WaitForSeconds(interval);
        }
    }

    public void PlayWithDelay(AudioSource sound, float delay)
    {
        if (SoundVolume < 1f)
            return;

        sound.PlayDelayed(delay);
    }

    public IEnumerator FadeInAudio(AudioSource source, float totalTime = 1f, float endVolume = 1f)
    {
        if (SoundVolume < 1f)
            yield break;

        var currentTime = 0.0f;
        source.volume = 0f;
        source.Play();
        // Ramps by the elapsed-time fraction once per frame; the assignment after the loop lands
        // exactly on endVolume.
        while (currentTime < totalTime)
        {
            source.volume = Mathf.Lerp(0f, endVolume, currentTime / totalTime);
            currentTime += Time.deltaTime;
            yield return new WaitForEndOfFrame();
        }

        source.volume = endVolume;
    }
	
	public IEnumerator FadeOutAudio(AudioSource source, float totalTime = .5f, float startVolume = 1f)
	{
		if (SoundVolume < 1f)
			yield break;
		
		var currentTime = 0.0f;
		source.volume = startVolume;
		while (currentTime < totalTime)
		{
			source.volume = Mathf.Lerp(startVolume, 0f, currentTime / totalTime);
			currentTime += Time.deltaTime;
			yield return new WaitForEndOfFrame();
		}
		
		// The volume is left at the last ramped value, not restored to startVolume.
		source.Stop();
	}

    IEnumerator PlayWithIncreasedPitch(AudioSource src, float pitch) 
    {
        if (SoundVolume < 1f)
            yield break;

        src.pitch = pitch;
        src.PlayOneShot(src.clip);
        // Yielding a float waits one frame; the pitch stays set on the source afterwards.
        yield return src.time;
    }

    public void PlayMusicWithIncreasedPitch(AudioSource source, float pitch = 1f) 
    {
        if (SoundVolume < 1f)
            return;

        StartCoroutine(PlayWithIncreasedPitch(source, pitch));
    }

    public void MultiPlayWithIncreasedPitch(AudioSource source, float pitch, float delay, int count) 
    {
        if (SoundVolume < 1f)
            return;

        StartCoroutine(MultiPlay(source, delay, count, pitch));
    }
}
