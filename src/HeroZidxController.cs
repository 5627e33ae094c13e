/*
 * Same depth swap for a plain sprite: each Update, this object's SpriteRenderer sorts one above
 * other while other is higher than the parent, else returns to its starting order.
 */
using UnityEngine;

public class HeroZidxController : MonoBehaviour {

	public SpriteRenderer other;
	private int defaultSortOrder;

	// Use this for initialization
	void Start () {
		defaultSortOrder = transform.GetComponent<SpriteRenderer>().sortingOrder;
	}
	
	// Update is called once per frame
	void Update () {
		if(other.transform.position.y > transform.parent.position.y){
			transform.GetComponent<SpriteRenderer>().sortingOrder = other.sortingOrder + 1;
		} else {
			transform.GetComponent<SpriteRenderer>().sortingOrder = defaultSortOrder;
		}
	}
}
