/*
 * Moves a hint pointer between two world positions while fading it. PointerFromTo clones the
 * Pointer template once into a static activePointer. It then runs AnimPointer, which shows the
 * clone, moves it along Curve and fades ptrColor toward zero alpha along Opacity over animTime,
 * then hides it.
 */
using UnityEngine;
using System.Collections;

public class TouchAssistPointer : MonoBehaviour {

	public GameObject Pointer;
	public AnimationCurve Curve;
	public AnimationCurve Opacity;
	public float AnimTime = 0.5f;
	public Color ptrColor;

	/// <summary>
	/// Static, so every instance of this component shares one clone.
	/// </summary>
	static GameObject activePointer;

	public void PointerFromTo (Vector3 start, Vector3 end)
	{
		if (activePointer == null)
		{
			activePointer = Instantiate(Pointer);
			activePointer.transform.parent = Pointer.transform.parent;
			activePointer.transform.localScale = Pointer.transform.localScale;
		}

		StartCoroutine(AnimPointer(activePointer, start, end, AnimTime));
	}

	IEnumerator AnimPointer (GameObject obj, Vector3 start, Vector3 end, float animTime)
	{
		activePointer.SetActive(true);
		obj.transform.position = start;
		obj.GetComponent<SpriteRenderer>().color = Color.black;

		var startColor = ptrColor;
		var endColor = new Color(startColor.r, startColor.g, startColor.b, 0);

		var elapsed = 0f;
		while (elapsed < animTime)
		{
			elapsed += Time.deltaTime;
			var t = elapsed / animTime;
			obj.transform.position = Vector3.Lerp(start, end, Curve.Evaluate(t));
			obj.GetComponent<SpriteRenderer>().color = Color.Lerp(startColor, endColor, Opacity.Evaluate(t));
			yield return new WaitForEndOfFrame();
		}
		activePointer.SetActive(false);
	}
}
