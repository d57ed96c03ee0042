/*
 * Sets the left or right airbrake flap animation from the engine's matching airbrake input every
 * frame, holding the clip at a chosen position instead of letting it play.
 */
using UnityEngine;

public class AirbrakeAnimation : MonoBehaviour {

	private GravRunnerEngine engine;
	private AnimationState flap;
	private bool initialized = false;
	private bool left = true;

	// Use this for initialization
	void Start () {
		engine = transform.root.gameObject.GetComponentInChildren<GravRunnerEngine>();
		left = gameObject.name.EndsWith("L");
		flap = left ? animation["brake_L"] : animation["brake_R"];
		animation.wrapMode = WrapMode.ClampForever;
		if (engine != null && flap != null) {
			initialized = true;
		}
    }
	
	// Update is called once per frame
	void Update () {
        if (initialized) {
			float input = left ? engine.CurrentAirBrakeLeftInput : engine.CurrentAirBrakeRightInput;
			animation.Play ();
			// Input 0 holds the clip at its end (1 - 0), and input 1 holds it halfway (1 - 0.5).
			flap.normalizedTime = 1 - (input * 0.5f);
		}
    }
}
