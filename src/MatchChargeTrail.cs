/*
 * Each frame, destroys its own GameObject once all three particle system references read as null,
 * as Unity reports for destroyed objects.
 */
using UnityEngine;

internal class MatchChargeTrail : MonoBehaviour {
    public ParticleSystem HaloSystem;
    public ParticleSystem CenterSystem;
    public ParticleSystem StarSystem;

    public void Update() {
        if (StarSystem == null && HaloSystem == null && CenterSystem == null) {
            Destroy(gameObject);
        }
    }
}
