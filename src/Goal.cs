/*
 * Ends the stage in game over when an object named "Presoner" collides with it.
 */
using UnityEngine;

public class Goal : MonoBehaviour {
	
	void OnCollisionEnter2D(Collision2D collider) {
		if (collider.gameObject.name == "Presoner") {
			InstanceAttribute<StageManager>.Instance.StageState.Gameover();
		}
	}
}
