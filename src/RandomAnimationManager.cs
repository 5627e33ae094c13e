/*
 * Plays the village's ambient animations: StartAnimations starts one endless coroutine that waits
 * a random time between MinDelay and MaxDelay, then fires the Play trigger on one animator picked
 * from Animations.
 */
using System.Collections;
using UnityEngine;

/// <summary>
/// The village's ambient animations: every few seconds one of them, picked at random, is played.
/// </summary>
public class RandomAnimationManager : MonoBehaviour
{
    public Animator[] Animations;
    public float MinDelay = 3f;
    public float MaxDelay = 8f;

    [HideInInspector]
    public float scaleWidth = 1f;
    [HideInInspector]
    public float scaleHeight = 1f;

    public void LoadAnimations(MenuLogic menuLogic)
    {
    }

    public void StartAnimations()
    {
        // Stopping first keeps a second call from running two loops at once.
        StopAllCoroutines();
        if (Animations != null && Animations.Length > 0)
            StartCoroutine(PlayRandomly());
    }

    private IEnumerator PlayRandomly()
    {
        while (true)
        {
            yield return new WaitForSeconds(Random.Range(MinDelay, MaxDelay));
            // The int overload excludes its upper bound, so the index runs from 0 to Length-1.
            var animator = Animations[Random.Range(0, Animations.Length)];
            if (animator != null && animator.gameObject.activeInHierarchy)
                animator.SetTrigger("Play");
        }
    }
}
