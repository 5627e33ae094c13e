/*
 * Drives two on/off switches in the options menu: each toggle writes 0 or 100 to OptionsManager
 * and slides a ring toward the matching enabled or disabled marker. UpdateStates syncs the rings
 * to the stored volumes with a quicker 0.1 s slide.
 */
using System.Collections;
using UnityEngine;

class OptionsMenuController : MonoBehaviour {
    public RectTransform SoundDisabled;
    public RectTransform SoundEnabled;
    public RectTransform SoundRing;

    public RectTransform MusicDisabled;
    public RectTransform MusicEnabled;
    public RectTransform MusicRing;

    public OptionsManager Manager;

    public void ToggleMusic(bool state)
    {
        // 100 * (state ? 1 : 0) gives 100 when on and 0 when off; the sound volume is passed back
        // unchanged.
        Manager.ChangeVolume(100 * (state ? 1 : 0), Manager.SoundVolume);
        StartCoroutine(AnimateRing(MusicRing, (state ? MusicEnabled : MusicDisabled)));
    }

    public void ToggleSound(bool state)
    {
        Manager.ChangeVolume(Manager.MusicVolume, 100 * (state ? 1 : 0));
        StartCoroutine(AnimateRing(SoundRing, (state ? SoundEnabled : SoundDisabled)));
    }

    /// <summary>
    /// Volumes from 1 to 99 inclusive match neither branch, so the ring stays where it is.
    /// </summary>
    public void UpdateStates()
    {
        if (Manager.SoundVolume < 1)
        {
            StartCoroutine(AnimateRing(SoundRing, SoundDisabled, 0.1f));
        }
        else if (Manager.SoundVolume > 99)
        {
            StartCoroutine(AnimateRing(SoundRing, SoundEnabled, 0.1f));
        }

        if (Manager.MusicVolume < 1)
        {
            StartCoroutine(AnimateRing(MusicRing, MusicDisabled, 0.1f));
        }
        else if (Manager.MusicVolume > 99)
        {
            StartCoroutine(AnimateRing(MusicRing, MusicEnabled, 0.1f));
        }
    }

    public IEnumerator AnimateRing(RectTransform ring, RectTransform endPosition, float animationTime = 0.25f)
    {
        Vector2 start = ring.anchoredPosition;
        float elapsed = 0;

        while (elapsed < animationTime)
        {
            elapsed += Time.deltaTime;
            float t = elapsed / animationTime;

            // Vector2.Lerp clamps t to 1, so on the frame where elapsed passes animationTime the
            // ring lands exactly on the target.
            ring.anchoredPosition = Vector2.Lerp(start, endPosition.anchoredPosition, t);
            yield return new WaitForEndOfFrame();
        }
    }
}
