/*
 * Turns a tap with the first touch into Rewards.Next, ignoring touches dragged more than 10 pixels
 * from where they began. A second instance removes its own component at Start.
 */
using UnityEngine;

public class RewardInputHandler : MonoBehaviour {

	public static RewardInputHandler Instance;

	private bool touchHasMoved = false;

	private Vector2 beginningPos;

	void Start(){
		if (Instance == null) {
			Instance = this;
		} else {
			Destroy (this);
		}
	}
	
	void Update () {
		HandleInput ();
	}

	void HandleInput(){
		if (Input.touches.Length > 0) {
			if(Input.touches[0].phase == TouchPhase.Began){
				beginningPos = Input.touches[0].position;
				touchHasMoved = false;
			}
			else if(Input.touches[0].phase == TouchPhase.Moved){
				if((beginningPos - Input.touches[0].position).magnitude > 10.0f){
					Debug.Log("MOVED A LOT !!!");
					touchHasMoved = true;
				}
			}
			else if(Input.touches[0].phase == TouchPhase.Ended){
				if(touchHasMoved) return;

				Rewards.Next();
			}
		}
	}
}
