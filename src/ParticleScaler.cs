/*
 * Scales this particle system's start size and start speed by ScaleWidth once, then resets its
 * transform scale to one.
 */
using UnityEngine;

class ParticleScaler : MonoBehaviour {
    void Start()
    {
        var scale = StaticData.ScaleWidth;
        transform.GetComponent<ParticleSystem>().startSize *= scale;
        transform.GetComponent<ParticleSystem>().startSpeed *= scale;

        transform.localScale = Vector3.one;
    }
}
