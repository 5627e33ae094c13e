/*
 * Animates a scrollbar-based health bar toward HealthFraction and keeps it beside a parent object.
 * Setting HealthFraction flags a change, and Update starts one 0.4 s animation at a time. The
 * running animation reads HealthFraction each frame, so later changes steer it as it runs.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class Healthbar : MonoBehaviour
{

	private float fraction = 0f; //from 0 to 1
	public float YPos;
	public Scrollbar Bar;
	public Image Image;
	public float xOffset;
	public float zOffset;
	public GameObject Parent;

	private bool changed = false;
	private bool isAnimating = false;
	public bool AnimateColor;

	public float HealthFraction
	{
		get
		{
			return fraction;
		}
		set
		{
			fraction = value;
			changed = true;
		}
	}

	public void Update()
	{
		if (changed && !isAnimating)
		{
			changed = false;
			StartCoroutine(AnimateHealthbar());
			isAnimating = true;
		}

		if(Parent != null)
		{
			// Only x follows the parent; y comes from YPos scaled by screen height and z is fixed.
			transform.position = new Vector3(
				Parent.transform.position.x + xOffset,
				YPos * StaticData.ScaleHeight,
				zOffset
				);
		}
	}

	private IEnumerator AnimateHealthbar()
	{
		float animationTime = 0.4f;
		float elapsedTime = 0;
		float beginningBarSize = Bar.size;

		Color startColor = Image.color;
		float t = 0;
		while (t < 1)
		{
			elapsedTime += Time.deltaTime;
			// Held at 1 on the last frame.
			t = Mathf.Clamp01(elapsedTime / animationTime);

			Bar.size = beginningBarSize + (HealthFraction - beginningBarSize) * t;
			if (AnimateColor)
			{
				Image.color = Color.Lerp(startColor, HealthColor(), t);
			}
			yield return new WaitForEndOfFrame();
		}
		isAnimating = false;
	}

	public void Start()
	{
	}

	public Color HealthColor()
	{
		float t = HealthFraction;
		// Runs from red through yellow to green: t = 0 gives (1,0,0), t = 0.5 gives x = 2 and
		// (1,1,0), t = 1 gives (0,1,0).
		float x = 2 - Mathf.Abs(t - (1 - t));
		return new Color((1 - t) * x, t * x, 0);
	}
}

internal class EnergyManager
{
}
