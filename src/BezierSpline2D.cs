/*
 * Evaluates a Bezier curve at parameter t with De Casteljau's method, lerping neighbouring control
 * points level by level until one point remains.
 */
using System.Collections.Generic;
using UnityEngine;

class BezierSpline2D {
	List<Vector2> points;

	public BezierSpline2D(ICollection<Vector2> pts) {
		points = new List<Vector2>(pts);
	}

	public void SetPoints(ICollection<Vector2> pts) {
		points = new List<Vector2>(pts);
	}

	public Vector2 Evaluate (float t, Vector2[] pts = null)
	{        
		pts = pts ?? points.ToArray();
		var newPts = new Vector2[pts.Length - 1];
		
		for (int i = 0; i < pts.Length - 1; i++) {
			newPts[i] = Vector2.Lerp(pts[i], pts[i+1], t);
		}

		// Example: three points become two lerped points, then one, which is returned. With t =
		// 0.5 that is the curve's midpoint.
		return newPts.Length == 1 ? newPts[0] : this.Evaluate(t, newPts);
	}
}
