/*
 * Moves this object toward a target Transform along a curve, and plays Animation clips forward or
 * backward. Awake puts the component in a static slot that the static Goto uses. Goto stores the
 * end callback and either snaps or sets up the curve's control points. Update advances the curve
 * each frame and records that frame's motion so a following Goto can carry it on, and DoCallBack
 * fires the stored callback once.
 */
using UnityEngine;

public class CameraPositionTween : MonoBehaviour {
	/// <summary>
	/// Set in Awake; with several instances, the last one to wake is the one Goto moves.
	/// </summary>
	private static CameraPositionTween instance;
	
	public float moveDuration = 1.0f;
	/// <summary>
	/// The carried-over velocity is divided by 1 + this value, so 3 keeps a quarter of it.
	/// </summary>
	public float moveDampening = 3.0f;
	public float positionTolerance = 0.1f;
	private Vector3 lastMove = Vector3.zero;
	private float lastDelta = 0.0f;
	
	void Awake() {
		instance = this;
	}
	
	/// <summary>
	/// A stopped animation is first rewound to its start or end; one that is already playing
	/// reverses from where it is.
	/// </summary>
	public static void PlayGarageAnim(Animation anim, bool forward) {
		if(anim != null) {
			foreach(AnimationState aniState in anim) {
				aniState.speed = forward ? 1 : -1;
				if(!anim.isPlaying) {
					aniState.time = forward ? 0.0f : aniState.length;
				}
			}
			
			if(!anim.isPlaying) {
				anim.Play();
			}
		}
	}
	
	public static void SetGarageAnim(Animation anim, bool toStart) {
		if(anim != null) {
			anim.Stop();
			foreach(AnimationState aniState in anim) {
				aniState.time = toStart ? 0.0f : aniState.length;
			}
		}
	}
	
	private Vector3[] pointsPos = new Vector3[3];
	private Quaternion[] pointsRot = new Quaternion[2];
	private float startTime = 0.0f;
	private bool moving = false;
	private CameraPositionCallback endCallback = null;
	public float tweenWaitTime = 0;
	
	public static void Goto(Transform trans, bool instantly, CameraPositionCallback callBack) {
		if(instance != null && trans != null) {
			// Replaces any callback still pending from an earlier Goto, which then never runs.
			instance.endCallback = callBack;
			
			if(instantly || Vector3.Distance(instance.transform.position, trans.position) <= instance.positionTolerance) {
				instance.transform.position = trans.position;
				instance.transform.rotation = trans.rotation;
				instance.moving = false;
				// The snap's callback runs from Update about one frame later, not here.
				instance.tweenWaitTime = Time.deltaTime;
			} else {
				instance.startTime = Time.time;
				// Example: lastMove (0.3, 0, 0) over 0.02 s is (15, 0, 0) per second; with
				// moveDampening 3 the control point sits (3.75, 0, 0) ahead.
				float delta = instance.lastDelta > 0 ? instance.lastDelta : 1.0f;
				if(instance.moveDampening <= 0) instance.moveDampening = 0.0f;
				Vector3 dampenedLastMove = (instance.lastMove / delta) / (1.0f + instance.moveDampening);
				instance.pointsPos[0] = instance.transform.position;
				instance.pointsPos[1] = instance.transform.position + dampenedLastMove;
				instance.pointsPos[2] = trans.position;
				instance.pointsRot[0] = instance.transform.rotation;
				instance.pointsRot[1] = trans.rotation;
				instance.moving = true;
			}
		} else {
			// Without an instance or a target, the callback runs at once.
			if (callBack != null) {
				callBack();
			}
		}
	}
	
	private void Update() {
		if(moving) {
			if(moveDuration <= 0) moveDuration = 1.0f;
			float time = Time.time - startTime;
			// tween exceeds 1 on the last frame; Unity's Lerp clamps it, so the move ends on the
			// target.
			float tween = time / moveDuration;
			Vector3 newPosition = CubicBezier(pointsPos[0], pointsPos[1], pointsPos[2], pointsPos[2], tween);
			lastMove = newPosition - transform.position;
			lastDelta = Time.deltaTime;
			transform.position = newPosition;
			// Repeating each end quaternion makes the rotation ease in and out.
			transform.rotation = CubicBezier(pointsRot[0], pointsRot[0], pointsRot[1], pointsRot[1], tween);
			
			if(time >= moveDuration) {
				// Cleared so that a Goto after a finished move starts at rest.
				lastMove = Vector3.zero;
				moving = false;
				DoCallBack();
			}
		} else if(tweenWaitTime > 0) {
			tweenWaitTime -= Time.deltaTime;
			if(tweenWaitTime <= 0) {
				DoCallBack();
			}
		}
	}

	private void DoCallBack() {
		if (endCallback != null) {
			endCallback();
			endCallback = null;
		}
	}
	
	private Vector3 QuadraticBezier(Vector3 p0, Vector3 p1, Vector3 p2, float t) {
		return Vector3.Lerp(Vector3.Lerp(p0, p1, t), Vector3.Lerp(p1, p2, t), t);
	}
	
	private Vector3 CubicBezier(Vector3 p0, Vector3 p1, Vector3 p2, Vector3 p3, float t) {
		return Vector3.Lerp(QuadraticBezier(p0, p1, p2, t), QuadraticBezier(p1, p2, p3, t), t);
	}
	
	private Quaternion QuadraticBezier(Quaternion p0, Quaternion p1, Quaternion p2, float t) {
		return Quaternion.Lerp(Quaternion.Lerp(p0, p1, t), Quaternion.Lerp(p1, p2, t), t);
	}
	
	private Quaternion CubicBezier(Quaternion p0, Quaternion p1, Quaternion p2, Quaternion p3, float t) {
		return Quaternion.Lerp(QuadraticBezier(p0, p1, p2, t), QuadraticBezier(p1, p2, p3, t), t);
	}
}
