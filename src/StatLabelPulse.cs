using UnityEngine;

/// <summary>
/// Pulses a stat sign on the equipment screen while a booster raises that stat.
/// </summary>
public class StatLabelPulse : MonoBehaviour
{
    public float Period = 1f;
    public float Amount = 0.1f;
    public bool IsPulsing { get; private set; }

    private Vector3 baseScale;
    private float elapsed;

    public void Enable()
    {
        if (!IsPulsing)
            baseScale = transform.localScale;
        IsPulsing = true;
        elapsed = 0f;
    }

    public void Update()
    {
        if (!IsPulsing)
            return;
        elapsed += Time.deltaTime;
        transform.localScale = baseScale * (1f + Amount * Mathf.Sin(elapsed * 2f * Mathf.PI / Period));
    }
}
