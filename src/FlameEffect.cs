using System.Collections;
using UnityEngine;

/// <summary>
/// The flame that runs along a row or column that a bonus clears; it burns for Duration seconds,
/// then hides until it is used again.
/// </summary>
public class FlameEffect : MonoBehaviour
{
    public float Duration = 0.8f;

    public void FlameAt(Vector3 position, bool horizontal)
    {
        StopAllCoroutines();
        transform.position = position;
        transform.rotation = Quaternion.Euler(0f, 0f, horizontal ? 0f : 90f);
        gameObject.SetActive(true);
        var particles = GetComponent<ParticleSystem>();
        if (particles != null) particles.Play();
        StartCoroutine(Burn());
    }

    private IEnumerator Burn()
    {
        yield return new WaitForSeconds(Duration);
        gameObject.SetActive(false);
    }
}
