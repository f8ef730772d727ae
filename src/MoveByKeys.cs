/*
 * Applies 2D forces to a networked shape on its owning client only: a "Player" shape from WASD
 * keys and an on-screen touch joystick, a "Bot" shape from the mode of its brain's BrainDecisions.
 * Update records where and with which finger a first touch began, in the shared ButtonsHandler.
 * FixedUpdate then steers from that finger relative to that start point. A counter that wraps
 * every 60 physics steps paces the bot decisions.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Online twin of SpMoveByKeys: moves the owned player from WASD or a touch joystick, and drives
/// owned bots from their brain's mode. Shapes of other clients are moved by their owners.
/// </summary>
public class MoveByKeys : Photon.MonoBehaviour {
	public float Speed = 10;
	public bool canMove = true;
	public float blurFactor;
	public GameObject brain, touchBase, touchJoystick;

	public Vector2 currentDirection = Vector3.zero;

	public ButtonsHandler buttonsHandler;

	Rigidbody2D body2d;

	int counter;

	/// <summary>
	/// Farthest the joystick knob may sit from the base centre.
	/// </summary>
	float maxKnobDistance;

	public void Start(){
		// A random starting offset keeps bots from renewing their wander direction on the same
		// step.
		counter = Random.Range (0, 60);

		body2d = GetComponent<Rigidbody2D> ();

		touchBase = GameObject.FindGameObjectWithTag ("TouchBase");
		buttonsHandler = GameObject.FindGameObjectWithTag ("ButtonsHandler").GetComponent<ButtonsHandler> ();

		touchJoystick = touchBase.transform.GetChild (0).gameObject;

		// The knob's centre may move half of the base width less a quarter of its own width, e.g.
		// base 200 and knob 80 give (200 - 40) / 2 = 80.
		maxKnobDistance = (touchBase.GetComponent<RectTransform>().rect.width - touchJoystick.GetComponent<RectTransform>().rect.width/2) / 2;
	}

	public void FixedUpdate()
	{
		// Forces are applied only by the owning client.
		if (!photonView.isMine) {
			return;
		}
		if (tag == "Player") {

			if (Input.GetKey (KeyCode.A) && canMove) {
				body2d.AddForce (Vector2.left * Speed);
			}
			if (Input.GetKey (KeyCode.D) && canMove) {
				body2d.AddForce (Vector2.right * Speed);
			}
			if (Input.GetKey (KeyCode.W) && canMove) {
				body2d.AddForce (Vector2.up * Speed);
			}
			if (Input.GetKey (KeyCode.S) && canMove) {
				body2d.AddForce (Vector2.down * Speed);
			}

			if (Input.touchCount != 0) {
				foreach (Touch t in Input.touches) {
					// Only the finger that began the touch steers.
					if (t.fingerId == buttonsHandler.touchFinger) {
						// Normalising gives the same force however far the finger moves; a finger
						// still on its start point gives a zero vector and so no force.
						currentDirection = (t.position - buttonsHandler.touchStartPos).normalized;
						body2d.AddForce (currentDirection * Speed);

						touchJoystick.transform.position = t.position;

						var localPos = touchJoystick.transform.localPosition;

						// The knob follows the finger but is pulled back onto the circle of radius
						// maxKnobDistance.
						if (localPos.magnitude > maxKnobDistance) {
							touchJoystick.transform.localPosition = localPos.normalized * maxKnobDistance;
						}
					}
				}
			} else {
				// With no touches, the joystick base is moved far off screen.
				touchBase.transform.position = new Vector2 (10000, 10000);
			}
		} else if (tag == "Bot") {
			// Wraps to 0..59, so a wandering bot picks a new direction once every 60 physics
			// steps.
			counter = counter % 60;
			BrainDecisions brainDecisions = brain.GetComponent<BrainDecisions> ();

			if (brainDecisions.currentMode == "Wander") {
				if (counter == 0) {
					brainDecisions.SetNewWanderDirection ();
				}
				body2d.AddForce (brainDecisions.wanderDirection * Speed);
			} else if (brainDecisions.currentMode == "Attack" && brainDecisions.target != null) {
				body2d.AddForce ((brainDecisions.target.position - transform.position).normalized * Speed);
				// The force follows the target every step, but the facing direction only changes
				// every fifth step.
				if (counter % 5 == 0) {
					currentDirection = (brainDecisions.target.position - transform.position).normalized;
				}
			} else if (brainDecisions.currentMode == "Dash") {
				currentDirection = brainDecisions.delayedPosition;

				// Each component is jittered by up to blurFactor of its own size, e.g. x = 0.6
				// with blurFactor 0.1 lands in 0.54..0.66.
				float tempX = currentDirection.x + Random.Range (-currentDirection.x * blurFactor, currentDirection.x * blurFactor);
				float tempY = currentDirection.y + Random.Range (-currentDirection.y * blurFactor, currentDirection.y * blurFactor);

				currentDirection = new Vector2 (tempX, tempY).normalized;

				GetComponent<PlayerDashController>().Dash(5);
			}

			counter++;
		}
	}

	/// <summary>
	/// A new first touch moves the joystick base to the touch and records its finger.
	/// </summary>
	void Update(){
		if (photonView.isMine && Input.touchCount != 0) {
			// Only touch index 0 starting sets the steering finger, and FixedUpdate steers only
			// with that finger.
			if (Input.GetTouch (0).phase == TouchPhase.Began) {
				buttonsHandler.touchStartPos = Input.GetTouch (0).position;
				buttonsHandler.touchFinger = Input.GetTouch (0).fingerId;
				touchBase.transform.position = buttonsHandler.touchStartPos;
				touchJoystick.transform.position = buttonsHandler.touchStartPos;
			}
		}
	}
}
