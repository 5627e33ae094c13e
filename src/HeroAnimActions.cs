/*
 * Keeps a shared static flag that is true for one frame only. AllowAnimation sets it at once,
 * SetTimeout after a delay, and each clears it at the end of that frame.
 */
using UnityEngine;
using System.Collections;

class HeroAnimActions : MonoBehaviour
{
	private static bool animationReady = false;

	public static bool AnimationReady
	{
		get { return animationReady; }
	}


	public void AllowAnimation()
	{
		animationReady = true;
		StartCoroutine(Invalidate());
	}

	private IEnumerator Invalidate()
	{
		yield return new WaitForEndOfFrame();
		animationReady = false;
	}

	public static IEnumerator SetTimeout(float seconds)
	{
		yield return new WaitForSeconds(seconds);
		animationReady = true;
		yield return new WaitForEndOfFrame();
		animationReady = false;
	}
}
