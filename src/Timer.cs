using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// Timer with Elapsed property. Usage same as c# Timer, but without any threading.
/// </summary>
internal class Timer {
    /// <summary>
    /// Accumulated seconds, advanced once per frame while running.
    /// </summary>
    public double elapsed;
    public bool IsRunning;

    public TimeSpan Elapsed {
        get { return TimeSpan.FromSeconds(elapsed); }
    }

    public void Start() {
        // Start resets the count; calling it again while running starts a second coroutine adding
        // to the same total.
        elapsed = 0.0;
        IsRunning = true;
        Coroutiner.StartCoroutine(Time());
    }

    public IEnumerator Time() {
        while (IsRunning) {
            // Uses scaled deltaTime, so pausing via timeScale also pauses the count.
            elapsed += UnityEngine.Time.deltaTime;
            yield return new WaitForEndOfFrame();
        }
    }

    public void Stop() {
        IsRunning = false;
    }
}
