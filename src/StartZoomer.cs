/*
 * Animates local scale from a start value to an end value over AnimationTime, either at Start or
 * when another component starts Zoom, after an optional delay.
 */
using System.Collections;
using UnityEngine;

public class StartZoomer : MonoBehaviour {
    public Vector3 StartScale, EndScale, Offset;
    public bool AnimateFromStart;
    public float AnimationTime = 0.5f;

    public void Start() {
        if (AnimateFromStart) {
            StartCoroutine(Zoom(StartScale, EndScale));
        }
    }

    /// <summary>
    /// A Vector2 passed here has a z scale of 0.
    /// </summary>
    public IEnumerator Zoom(Vector3 startScale, Vector3 endScale, float delay = 0) {
        if (delay > 0) {
            yield return new WaitForSeconds(delay);
        }

        transform.localPosition = Offset;
        gameObject.SetActive(true);
        float elapsed = 0;
        // Advances by fixedDeltaTime each physics step: 0.5 s at 0.02 s steps takes about 25
        // steps, and Lerp clamps t to at most 1.
        while (elapsed < AnimationTime) {
            elapsed += Time.fixedDeltaTime;
            float t = elapsed / AnimationTime;

            transform.localScale = Vector3.Lerp(startScale, endScale, t);
            yield return new WaitForFixedUpdate();
        }
    }
}
