/*
 * Moves a Rigidbody2D with forces, choosing by tag. A Player is driven by WASD keys and an
 * on-screen touch joystick. Update records where the first touch began and which finger made it in
 * the shared ButtonsHandler. FixedUpdate then pushes the player toward that finger and clamps the
 * knob graphic. A Bot follows its brain's BrainDecisions mode string: Wander, Attack or Dash.
 * currentDirection is the last movement direction, and SpArrowFunctions reads it.
 */
using UnityEngine;
using UnityEngine.UI;

public class SpMoveByKeys :Photon.MonoBehaviour {
	public float Speed= 10;
	public bool canMove = true;
	public float blurFactor ;
	public GameObject brain, touchBase, touchJoystick;

	public Vector2 currentDirection = Vector3.zero ;

	public ButtonsHandler buttonsHandler;

	Rigidbody body;
	Rigidbody2D body2d;

	/// <summary>
	/// Starts at a random value from 0 to 59, so bots do not all pick new wander directions on the
	/// same physics step.
	/// </summary>
	int counter ;

	Vector2 randDirection;

	float maxKnobDistance;

	public void Start(){

		counter = Random.Range (0,60);

		body2d = GetComponent <Rigidbody2D> ();

		touchBase = GameObject.FindGameObjectWithTag ("TouchBase");
		buttonsHandler = GameObject.FindGameObjectWithTag ("ButtonsHandler").GetComponent<ButtonsHandler> ();

		touchJoystick = touchBase.transform.GetChild (0).gameObject;

		// For example, a base 200 wide with a knob 80 wide gives (200 - 40) / 2 = 80.
		maxKnobDistance = (touchBase.GetComponent<RectTransform>().rect.width - touchJoystick.GetComponent<RectTransform>().rect.width/2) / 2;
	}

	public void FixedUpdate()
	{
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
					if (t.fingerId == buttonsHandler.touchFinger ) {
						// Only the finger recorded in Update steers. The direction is normalized,
						// so the force is always Speed however far the finger is dragged.
						currentDirection = (t.position - buttonsHandler.touchStartPos).normalized;
						body2d.AddForce (currentDirection * Speed);

						// The knob first jumps to the finger, then is pulled back onto the allowed
						// circle around the base.
						touchJoystick.transform.position = t.position;

						var localPos = touchJoystick.transform.localPosition;

						if (localPos.magnitude > maxKnobDistance) {
							// Keeps the knob within maxKnobDistance of the base centre.
							touchJoystick.transform.localPosition = localPos.normalized * maxKnobDistance;
						}

					}
				}
					

			} else {
				// With no touches, the joystick base is parked off-screen.
				touchBase.transform.position = new Vector2 (10000, 10000);
			}
		} else if(tag == "Bot") {
			// Keeps counter in 0 to 59, so a wandering bot picks a new direction once every 60
			// physics steps.
			counter = counter % 60;

			if (brain.GetComponent<BrainDecisions> ().currentMode == "Wander") {

				if (counter == 0) {
					brain.GetComponent<BrainDecisions> ().SetNewWanderDirection ();
				}

				body2d.AddForce (brain.GetComponent<BrainDecisions> ().wanderDirection * Speed);

			} else if (brain.GetComponent<BrainDecisions> ().currentMode == "Attack" 
				&&brain.GetComponent<BrainDecisions> ().target != null) {

				// The bot is pushed toward the target on every step, while currentDirection is
				// refreshed only on every fifth.
				body2d.AddForce ((brain.GetComponent<BrainDecisions> ().target.position - transform.position).normalized  * Speed) ;

				if (counter % 5 == 0) {//every 5 frames, set basic moce's movement direction to be the direction towards the target
					currentDirection = (brain.GetComponent<BrainDecisions> ().target.position - transform.position).normalized ;
				}
			} else if (brain.GetComponent<BrainDecisions> ().currentMode == "Dash") {

				currentDirection = brain.GetComponent<BrainDecisions> ().delayedPosition;

				// Each component is jittered by up to ±blurFactor of its own size before
				// normalizing. For example, (1,0) with blur 0.2 gets x in 0.8 to 1.2, and y stays
				// 0, so the result stays (1,0).
				float tempX = currentDirection.x + Random.Range (-currentDirection.x*blurFactor, currentDirection.x*blurFactor );
				float tempY = currentDirection.y + Random.Range (-currentDirection.y*blurFactor, currentDirection.y*blurFactor );

				currentDirection = new Vector2 (tempX, tempY).normalized;

				GetComponent<SpPlayerDashController>().Dash(5);

			}

			counter++;
		}

	}

	void Update(){
		// Only touch index 0 starting can set the joystick origin. Each instance writes the same
		// values into the shared ButtonsHandler.
		if (Input.touchCount != 0) {
			if (Input.GetTouch (0).phase == TouchPhase.Began) {
				buttonsHandler.touchStartPos = Input.GetTouch (0).position;
				buttonsHandler.touchFinger = Input.GetTouch (0).fingerId;
				touchBase.transform.position = buttonsHandler.touchStartPos;
				touchJoystick.transform.position = buttonsHandler.touchStartPos;
			}
		}
	}
}
