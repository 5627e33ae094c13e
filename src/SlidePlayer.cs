/*
 * Animates a dissolve on an Image. Start gives the Image its own material instance, so shader
 * property changes affect only this slide. StartAnimation runs AnimateDissolve, which each frame
 * sets _SliceAmount to 1 minus Curve evaluated at elapsed/animationTime.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class SlidePlayer : MonoBehaviour {

    public AnimationCurve Curve;
    public Image Img;
    public Sprite FadeMask;
    public float AnimationTime = 0.8f;

	void Start ()
    {
        Img.material = new Material(Img.material);
        Img.material.SetTexture("_SliceGuide", FadeMask.texture);
        Img.material.SetTexture("_SliceGuide", Img.sprite.texture);
    }

    public void StartAnimation()
    {
        StartCoroutine(AnimateDissolve(AnimationTime));
    }

    public IEnumerator AnimateDissolve(float animationTime = 0.8f)
    {
        var elapsed = 0f;
        while (true)
        {
            elapsed += Time.deltaTime;
            var t = elapsed / animationTime;
            Img.material.SetFloat("_SliceAmount", 1 - Curve.Evaluate(t));
            yield return new WaitForEndOfFrame();
        }

    }
}
