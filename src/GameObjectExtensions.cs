/*
 * Adds a SetActive overload that changes a GameObject's active state after a delay, run as a
 * coroutine through Coroutiner.
 */
using UnityEngine;
using System.Collections;


public static class GameObjectExtensions {
    public static void SetActive(this GameObject obj, bool active, float delay) {
        Coroutiner.StartCoroutine(DelayActivation(
            obj, active, delay
        ));
    }

    /// <param name="delay"> The start delay in seconds.</param>
    static IEnumerator DelayActivation(GameObject go, bool active, float delay) {
        // A delay of zero or less skips the wait, so the change happens when the coroutine first
        // runs.
        if (delay > 0) {
            yield return new WaitForSeconds(delay);
        }

        go.SetActive(active);
    }
}
