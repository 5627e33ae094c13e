using System.Collections;
using UnityEngine;

/// <summary>
/// Runs coroutines for static code on a host object that survives scene loads.
/// </summary>
public static class Coroutiner
{
    private static CoroutinerHost host;

    public static Coroutine StartCoroutine(IEnumerator routine)
    {
        if (!host)
        {
            var go = new GameObject("Coroutiner");
            Object.DontDestroyOnLoad(go);
            host = go.AddComponent<CoroutinerHost>();
        }
        return host.StartCoroutine(routine);
    }
}

public class CoroutinerHost : MonoBehaviour
{
}
