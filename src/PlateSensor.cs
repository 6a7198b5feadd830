/*
 * Mirrors contacts onto its Plate's isCollision flag. Entering or leaving a trigger named
 * "Around", or a collision with "Ball", sets or clears the flag. Any exit clears it even if other
 * contacts remain.
 */
using UnityEngine;

public class PlateSensor : MonoBehaviour {
	[SerializeField]
	private Plate plate;
	
	void OnTriggerEnter2D(Collider2D collider) {
		if (collider.name == "Around") {
			Enter();
		}
	}
	
	void OnTriggerExit2D(Collider2D collider) {
		if (collider.name == "Around") {
			Exit();
		}
	}
	
	void OnCollisionEnter2D(Collision2D collision) {
		if (collision.gameObject.name == "Ball") {
			Enter();
		}
	}
	
	void OnCollisionExit2D(Collision2D collision) {
		if (collision.gameObject.name == "Ball") {
			Exit();
		}
	}
	
	private void Enter() {
		plate.isCollision = true;
	}
	
	private void Exit() {
		plate.isCollision = false;
	}
}
