/*
 * Coroutine that waits delay seconds, then calls action once. It must be run through
 * StartCoroutine.
 */
using System.Collections;
using System;
using UnityEngine;

namespace Assets.Scripts.Util
{
    static class Routines
    {
        public static IEnumerator DelayAction(Action action, float delay)
        {

            yield return new WaitForSeconds(delay);
            action();
        }
    }
}
