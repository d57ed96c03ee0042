/*
 * Drives a spectator camera through several modes: orbiting the watched racer, static views taken
 * from swap triggers, views mounted on the racer, and a free-flying physics camera. OnEnable
 * announces spectator mode and hides the racer GUI; Start gathers the swap and mode triggers under
 * the SpectatorComponents object and wires them to this camera. Each LateUpdate may step to the
 * next racer, copies the public target into the private one, applies a pending mode change, then
 * moves the camera for the current mode. The base class switches this component off and on through
 * SetNewCameraMode.
 */
using LORVOLIA.GameIndependent.Shared;
using LORVOLIA.GameIndependent.Shared.EventSystem;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class LORVOLIASpectatorCamera : LORVOLIAAbstractCamera
{
	public bool Smooth = true;

	public bool InvertY = true;

	public float OrbitZoomSpeed = 5f;

	public float MinLimitY = -20f;

	public float MaxLimitY = 80f;

	public float RotationSpeed = 5f;

	public float MovementSpeed = 5f;

	public float CameraDistanceMin = 1f;

	public float CameraDistanceMax = 15f;

	public float FreeCamForwardPower = 100f;

	public float FreeCamSteerPower = 100f;

	public float FreeCamBankPower = 100f;

	public Vector2 LookSensitivity = new Vector2(15f, 15f);

	public Vector2 LookMinXY = new Vector2(-360f, -60f);

	public Vector2 LookMaxXY = new Vector2(360f, 60f);

	public Vector2 OrbitSpeedXY = new Vector2(10f, 100f);

	/// <summary>
	/// Orbit angles in degrees: x is yaw about world up, y is pitch, kept within
	/// MinLimitY..MaxLimitY; ResetMouseOrbitCamera seeds both from the current rotation so the
	/// orbit starts without a jump.
	/// </summary>
	private Vector2 orbitXY = Vector2.zero;

	/// <summary>
	/// Free-look angles in degrees, x yaw, y pitch and z roll, built into a local rotation by
	/// UpdateFreeLook; z changes only in free-cam.
	/// </summary>
	private Vector3 lookXYZ = Vector3.zero;

	/// <summary>
	/// Target requested from outside; CheckSpectatorTarget copies it into _spectatorTarget every
	/// frame through SetSpectatorTarget, which does the setup for a new target.
	/// </summary>
	public Transform spectatorTarget;

	/// <summary>
	/// CycleObservedPlayer writes the ID of the chosen racer here.
	/// </summary>
	public int playerObserved;

	public bool IgnoreTriggers;

	public bool LockMouseCursor;

	public bool allowKeyControl;

	/// <summary>
	/// Copied from desiredCameraDistance on each orbit update; it also scales the mouse orbit speed
	/// about the vertical axis.
	/// </summary>
	public float currentCameraDistance;

	/// <summary>
	/// Changed by the scroll wheel in OrbitUpdate and clamped to
	/// CameraDistanceMin..CameraDistanceMax.
	/// </summary>
	public float desiredCameraDistance;

	/// <summary>
	/// Clearance OrbitUpdate keeps between the camera and Track or TrackWall geometry it hits.
	/// </summary>
	private float MinCollideDistance = 5f;

	public RotationAxes Axes;

	public SpectatorMode SpectatorMode;

	public CamSwapTrigger CurrentCamSwapTrigger;

	private Quaternion lastCamSwapTurn;

	private Camera spectatorCam;

	private Transform originalCamParent;

	/// <summary>
	/// Target that all camera work uses; changed only through SetSpectatorTarget.
	/// </summary>
	private Transform _spectatorTarget;

	private int _playerObserved;

	/// <summary>
	/// Static, so every instance shares these lists; each Start replaces them with new ones.
	/// </summary>
	private static List<CamSwapTrigger> camSwapTriggers;

	private static List<CamModeTrigger> camModeTriggers;

	public Transform CurrentMountPoint;

	public List<Transform> camRacerMounts;

	private Quaternion originalRotation;

	/// <summary>
	/// Mode last applied by HandleSpectatorModeChange; LateUpdate compares it with SpectatorMode to
	/// spot a requested change.
	/// </summary>
	private SpectatorMode currentSpectatorMode;

	private void OnEnable()
	{
		// The same table is cleared and refilled, so the second event carries only the
		// RacerGUIVisible key.
		Hashtable hashtable = new Hashtable();
		hashtable.Add("CameraMode", CameraModes.SPECTATOR);
		Game.Instance.CentralDispatcher.GameEventDispatcher.TriggerEvent(this, (int)GameEventDispatcher.EventType.CAMERA_MODE_CHANGE, new ActionEventArgs(hashtable));
		hashtable.Clear();
		hashtable.Add("RacerGUIVisible", false);
		Game.Instance.CentralDispatcher.GuiEventDispatcher.TriggerEvent(this, (int)GUIEventDispatcher.EventType.TOGGLE_RACER_GUI_DISPLAY, new ActionEventArgs(hashtable));
        // Target first, so the mode setup that follows (mount points, orbit reset) works on the
        // current racer.
        this.CheckSpectatorTarget();
        this.HandleSpectatorModeChange();
	}

	private void Start()
	{
        // New lists on each Start, so triggers collected by an earlier Start are dropped.
        camModeTriggers = new List<CamModeTrigger>();
        camSwapTriggers = new List<CamSwapTrigger>();
        camRacerMounts = new List<Transform>();
        if (this.spectatorCam == null)
		{
			this.spectatorCam = base.GetComponent<Camera>();
		}
		// Remembered so SetNewCameraMode can put the camera back under this parent when spectating
		// ends.
		this.originalCamParent = this.spectatorCam.transform.parent;
		GameObject spectatorComponents = GameObject.FindGameObjectWithTag("SpectatorComponents");
		if (spectatorComponents != null)
		{
			// The true argument includes inactive children. Each trigger gets the target as it
			// stands now; SetCurrentCamSwapTrigger updates a trigger's target later.
			LORVOLIASpectatorCamera.camSwapTriggers.AddRange(spectatorComponents.GetComponentsInChildren<CamSwapTrigger>(true));
			foreach (CamSwapTrigger swapTrigger in LORVOLIASpectatorCamera.camSwapTriggers)
			{
				swapTrigger.CameraTarget = this.spectatorTarget;
				swapTrigger.SpectatorCam = this.spectatorCam;
				swapTrigger.SpectatorScript = this;
			}
			LORVOLIASpectatorCamera.camModeTriggers.AddRange(spectatorComponents.GetComponentsInChildren<CamModeTrigger>(true));
			foreach (CamModeTrigger modeTrigger in LORVOLIASpectatorCamera.camModeTriggers)
			{
				modeTrigger.spectatorCam = this.spectatorCam;
				modeTrigger.spectatorScript = this;
			}
		}
		this.ResetMouseOrbitCamera();
		this.CollectRacerMountPoints();
	}

	/// <summary>
	/// Only free-cam's forces go with the physics step; the transform follows the input once per
	/// rendered frame, in LateUpdate.
	/// </summary>
	private void FixedUpdate()
	{
		if (this.currentSpectatorMode == SpectatorMode.SPECTATOR_FREECAM)
		{
			this.UpdateFreeMovement();
		}
	}

	private void LateUpdate()
	{
		// A press of the ChangePickup input steps forward to the next racer.
		if (this.allowKeyControl && Game.Instance.CustomInput[QRCustomInputs.InputKeys.ChangePickup].IsDown)
		{
			this.CycleObservedPlayer(true);
		}
		this.CheckSpectatorTarget();
		// The mode change runs before UpdateCamTransform, so the new mode moves the camera in this
		// same frame.
		if (this.SpectatorMode != this.currentSpectatorMode)
		{
			this.HandleSpectatorModeChange();
		}
		this.UpdateCamTransform();
	}

	private void CheckSpectatorTarget()
	{
		this.SetSpectatorTarget(this.spectatorTarget);
	}

	public void ForceNextObservedPlayer()
	{
		this.CycleObservedPlayer(true);
		this.CheckSpectatorTarget();
	}

	private void CycleObservedPlayer(bool forward)
	{
		if (Game.Instance.LocalMatch != null)
		{
			List<Player> allRacingPlayers = Game.Instance.LocalMatch.GetAllRacingPlayers();
			// Starts at the last index, so an observed ID not in the list steps forward to index
			// 0; with duplicate IDs the last match wins. Example: three racers with the observed
			// one at index 2; forward gives 3, which wraps to 0.
			int index = allRacingPlayers.Count - 1;
			for (int i = 0; i < allRacingPlayers.Count; i++)
			{
				if (allRacingPlayers[i].ID == this._playerObserved)
				{
					index = i;
				}
			}
			// Only an empty list leaves index at -1; then the camera is detached and no racer is
			// chosen.
			if (index >= 0)
			{
				index = (forward ? (index + 1) : (index - 1));
				if (index < 0)
				{
					index = allRacingPlayers.Count - 1;
				}
				if (index >= allRacingPlayers.Count)
				{
					index = 0;
				}
				// Only the ID is stored; the followed transform is not changed here.
				this.playerObserved = allRacingPlayers[index].ID;
			}
			else
			{
				base.transform.parent = null;
			}
		}
	}

	private void UpdateCamTransform()
	{
		switch (this.currentSpectatorMode)
		{
		case SpectatorMode.SPECTATOR_STATIC_LOOKAT:
			// Without a swap trigger the static mode orbits instead; with one, the trigger is
			// re-applied every frame so its target and pose stay current.
			if (this.CurrentCamSwapTrigger == null)
			{
				this.OrbitUpdate();
			}
			else
			{
				this.SetCurrentCamSwapTrigger(this.CurrentCamSwapTrigger);
			}
			break;
		case SpectatorMode.SPECTATOR_ORBIT_LOOKAT:
			this.OrbitUpdate();
			break;
		case SpectatorMode.SPECTATOR_MOUNTED_LOOKAT:
			this.UpdateMountPosition();
			break;
		case SpectatorMode.SPECTATOR_MOUNTED_FREELOOK:
			this.UpdateMountPosition();
			this.UpdateFreeLook();
			break;
		case SpectatorMode.SPECTATOR_FREECAM:
			this.UpdateFreeLook();
			break;
		}
	}

	private void HandleSpectatorModeChange()
	{
		// Leaving free-cam removes the rigidbody it added, so the camera can be parented again
		// without physics interfering. It goes at once, so that free-cam entered again (the camera
		// re-enabled) adds its own.
		if (this.currentSpectatorMode == SpectatorMode.SPECTATOR_FREECAM)
		{
			UnityEngine.Object.DestroyImmediate(base.rigidbody);
		}
		switch (this.SpectatorMode)
		{
		case SpectatorMode.SPECTATOR_STATIC_LOOKAT:
			this.ResetMouseOrbitCamera();
			break;
		case SpectatorMode.SPECTATOR_ORBIT_LOOKAT:
			this.ResetMouseOrbitCamera();
			// Orbit mode also turns the Camera component back on if it was off.
			if (this.spectatorCam != null && !this.spectatorCam.enabled)
			{
				this.spectatorCam.enabled = true;
			}
			break;
		case SpectatorMode.SPECTATOR_MOUNTED_LOOKAT:
			if (this.CurrentMountPoint == null)
			{
				this.SetRandomMountPoint();
			}
			this.UpdateMountPosition();
			break;
		case SpectatorMode.SPECTATOR_MOUNTED_FREELOOK:
			// Local pose is zeroed before a mount exists; parenting to the mount happens in
			// UpdateMountPosition during the camera update that follows.
			base.transform.localPosition = Vector3.zero;
			base.transform.localRotation = Quaternion.identity;
			if (this.CurrentMountPoint == null)
			{
				this.SetRandomMountPoint();
			}
			break;
		case SpectatorMode.SPECTATOR_FREECAM:
			// Drag also multiplies the forces in UpdateFreeMovement; the camera leaves any parent
			// so physics moves it in world space, starting level.
			base.gameObject.AddComponent<Rigidbody>();
			base.rigidbody.useGravity = false;
			base.rigidbody.drag = 5f;
			base.transform.parent = null;
			base.transform.rotation = Quaternion.identity;
			break;
		}
		// Recorded last, so the free-cam check at the top sees the mode being left, not the one
		// entered.
		this.currentSpectatorMode = this.SpectatorMode;
	}

	private void CollectRacerMountPoints()
	{
		// With no target the list keeps its old contents.
		if (this._spectatorTarget != null)
		{
			this.camRacerMounts.Clear();
			GameObject[] mounts = GameObject.FindGameObjectsWithTag("CameraMount");
			for (int i = 0; i < mounts.Length; i++)
			{
				GameObject mount = mounts[i];
				// Matches mounts whose hierarchy root is the target, so mounts are found only when
				// the target is itself a root transform.
				if (mount.transform.root == this._spectatorTarget.transform)
				{
					this.camRacerMounts.Add(mount.transform);
				}
			}
		}
	}

	private void LookAtUpdate()
	{
		if (this._spectatorTarget != null)
		{
			if (this.Smooth)
			{
				Quaternion lookRotation = Quaternion.LookRotation(this._spectatorTarget.position - base.transform.position);
				base.transform.rotation = Quaternion.Slerp(base.transform.rotation, lookRotation, Time.smoothDeltaTime * this.RotationSpeed);
			}
			else
			{
				base.transform.LookAt(this._spectatorTarget);
			}
		}
	}

	private void UpdateFreeMovement()
	{
		if (this.allowKeyControl)
		{
			// Accelerate gives thrust along the camera's forward, scaled by the rigidbody's drag
			// (5 in free-cam): Value 1 with power 100 gives a force of 500.
			float forwardForce = Game.Instance.CustomInput[QRCustomInputs.InputKeys.Accelerate].Value * this.FreeCamForwardPower * base.rigidbody.drag;
			base.rigidbody.AddForce(base.transform.forward * forwardForce);
			// Right minus Left gives a sideways force along the camera's local right, scaled the
			// same way.
			float x = (Game.Instance.CustomInput[QRCustomInputs.InputKeys.Right].Value - Game.Instance.CustomInput[QRCustomInputs.InputKeys.Left].Value) * this.FreeCamSteerPower * base.rigidbody.drag;
			base.rigidbody.AddRelativeForce(Vector3.right * x);
		}
	}

	private void UpdateFreeLook()
	{
		// Angles change only while the left mouse button is held; the rotation below is still
		// eased every frame.
		if (Input.GetMouseButton(0))
		{
			if (this.Axes == RotationAxes.MOUSEXANDY)
			{
				// Example: Mouse X of 1 with sensitivity 15 adds 15 * 0.02 = 0.3 degrees; the
				// single-axis branches below add the full 15.
				this.lookXYZ.x += Input.GetAxis("Mouse X") * this.LookSensitivity.x * 0.02f;
				if (this.InvertY)
				{
					this.lookXYZ.y -= Input.GetAxis("Mouse Y") * this.LookSensitivity.y * 0.02f;
				}
				else
				{
					this.lookXYZ.y += Input.GetAxis("Mouse Y") * this.LookSensitivity.y * 0.02f;
				}
				this.lookXYZ.x = LORVOLIASpectatorCamera.ClampAngle(this.lookXYZ.x, this.LookMinXY.x, this.LookMaxXY.x);
				this.lookXYZ.y = LORVOLIASpectatorCamera.ClampAngle(this.lookXYZ.y, this.LookMinXY.y, this.LookMaxXY.y);
			}
			else if (this.Axes == RotationAxes.XONLY)
			{
				this.lookXYZ.x += Input.GetAxis("Mouse X") * this.LookSensitivity.x;
				this.lookXYZ.x = LORVOLIASpectatorCamera.ClampAngle(this.lookXYZ.x, this.LookMinXY.x, this.LookMaxXY.x);
			}
			else
			{
				this.lookXYZ.y += Input.GetAxis("Mouse Y") * this.LookSensitivity.y;
				this.lookXYZ.y = LORVOLIASpectatorCamera.ClampAngle(this.lookXYZ.y, this.LookMinXY.y, this.LookMaxXY.y);
			}
		}
		if (this.SpectatorMode == SpectatorMode.SPECTATOR_FREECAM && this.allowKeyControl)
		{
			float bank = Game.Instance.CustomInput[QRCustomInputs.InputKeys.AirbreakRight].Value - Game.Instance.CustomInput[QRCustomInputs.InputKeys.AirbreakLeft].Value;
			// Roll follows the bank input and levels out again when it is let go. Roll reuses the X
			// look limits.
			this.lookXYZ.z = Mathf.LerpAngle(this.lookXYZ.z, -bank, Time.smoothDeltaTime * this.FreeCamBankPower);
			this.lookXYZ.z = LORVOLIASpectatorCamera.ClampAngle(this.lookXYZ.z, this.LookMinXY.x, this.LookMaxXY.x);
		}
		// Yaw about up, then pitch about left, then roll about forward, combined in that order.
		Quaternion yaw = Quaternion.AngleAxis(this.lookXYZ.x, Vector3.up);
		Quaternion pitch = Quaternion.AngleAxis(this.lookXYZ.y, Vector3.left);
		Quaternion roll = Quaternion.AngleAxis(this.lookXYZ.z, Vector3.forward);
		Quaternion lookRotation = yaw * pitch * roll;
		// Slerp by smoothDeltaTime * RotationSpeed eases toward the angles: at speed 5 and 0.02 s
		// it covers 10% of the remaining turn each frame.
		base.transform.localRotation = Quaternion.Slerp(base.transform.localRotation, lookRotation, Time.smoothDeltaTime * this.RotationSpeed);
	}

	private void OrbitUpdate()
	{
		if (this._spectatorTarget != null)
		{
			// Only the Track and TrackWall layers stop the camera.
			int trackLayer = LayerMask.NameToLayer("Track");
			int trackWallLayer = LayerMask.NameToLayer("TrackWall");
			int mask = 1 << trackLayer | 1 << trackWallLayer;
			if (Input.GetMouseButton(0))
			{
				// Horizontal orbit speed grows with distance: Mouse X 1, speed 10 and distance 5
				// give 10 * 5 * 0.02 = 1 degree.
				this.orbitXY.x += Input.GetAxis("Mouse X") * this.OrbitSpeedXY.x * this.currentCameraDistance * 0.02f;
				if (this.InvertY)
				{
					this.orbitXY.y -= Input.GetAxis("Mouse Y") * this.OrbitSpeedXY.y * 0.02f;
				}
				else
				{
					this.orbitXY.y += Input.GetAxis("Mouse Y") * this.OrbitSpeedXY.y * 0.02f;
				}
				this.orbitXY.y = LORVOLIASpectatorCamera.ClampAngle(this.orbitXY.y, this.MinLimitY, this.MaxLimitY);
			}
			else if (this.allowKeyControl)
			{
				// Keyboard orbit: Right minus Left turns with the y speed, and Accelerate pitches.
				this.orbitXY.x += (Game.Instance.CustomInput[QRCustomInputs.InputKeys.Right].Value - Game.Instance.CustomInput[QRCustomInputs.InputKeys.Left].Value) * this.OrbitSpeedXY.y * 0.02f;
				if (this.InvertY)
				{
					this.orbitXY.y -= Game.Instance.CustomInput[QRCustomInputs.InputKeys.Accelerate].Value * this.OrbitSpeedXY.y * 0.02f;
				}
				else
				{
					this.orbitXY.y += Game.Instance.CustomInput[QRCustomInputs.InputKeys.Accelerate].Value * this.OrbitSpeedXY.y * 0.02f;
				}
				this.orbitXY.y = LORVOLIASpectatorCamera.ClampAngle(this.orbitXY.y, this.MinLimitY, this.MaxLimitY);
			}
			Quaternion targetRotation = Quaternion.Euler(this.orbitXY.y, this.orbitXY.x, 0f);
			Quaternion smoothedRotation = Quaternion.Slerp(base.transform.rotation, targetRotation, Time.smoothDeltaTime * this.RotationSpeed);
			// Zoom is relative to the current distance: at 10 with scroll 0.1, deltaTime 0.02 and
			// speed 5 the distance drops by 0.1 to 9.9; scrolling up brings the camera in.
			this.desiredCameraDistance -= Input.GetAxis("Mouse ScrollWheel") * Time.deltaTime * this.OrbitZoomSpeed * Mathf.Abs(this.desiredCameraDistance);
			this.desiredCameraDistance = Mathf.Clamp(this.desiredCameraDistance, this.CameraDistanceMin, this.CameraDistanceMax);
			this.currentCameraDistance = this.desiredCameraDistance;
			RaycastHit hit;
			// The camera sits behind the target along the rotation's forward axis, at the desired
			// distance.
			Vector3 cameraPosition = this._spectatorTarget.position - smoothedRotation * Vector3.forward * this.desiredCameraDistance;
			Vector3 direction = (this._spectatorTarget.position - cameraPosition).normalized;
			// Casts from the target to MinCollideDistance past the camera, so geometry just behind
			// the camera counts too.
			if (Physics.Linecast(this._spectatorTarget.position, cameraPosition - direction * this.MinCollideDistance, out hit, mask))
			{
				Vector3 velocity = Vector3.zero;
				Vector3 pushedPosition = cameraPosition;
				Vector3 basePosition = Vector3.zero;
				float pushDistance = Vector3.Distance(hit.point, cameraPosition);
				// Hit before the camera: place it MinCollideDistance from the hit, toward the
				// target.
				if (hit.distance < Vector3.Distance(this._spectatorTarget.position, cameraPosition))
				{
					direction = (this._spectatorTarget.position - hit.point).normalized;
					pushDistance = this.MinCollideDistance;
					basePosition = hit.point;
				}
				else if (pushDistance < this.MinCollideDistance)
				{
					// Hit in the margin behind the camera: pull it toward the target by the
					// shortfall, e.g. a hit 2 behind with a margin of 5 moves it 3.
					pushDistance = this.MinCollideDistance - pushDistance;
					basePosition = cameraPosition;
				}
				pushedPosition = basePosition + direction * pushDistance;
				// velocity is a new local at zero and smoothTime is deltaTime, so the damping
				// keeps no state between frames.
				basePosition = Vector3.SmoothDamp(basePosition, pushedPosition, ref velocity, Time.deltaTime);
				cameraPosition = basePosition;
			}
			this.spectatorCam.transform.position = cameraPosition;
			this.spectatorCam.transform.rotation = smoothedRotation;
		}
	}

	private void ResetMouseOrbitCamera()
	{
		// Euler y is yaw and x is pitch, hence the swap into orbitXY.
		Vector3 eulerAngles = base.transform.eulerAngles;
		this.orbitXY.x = eulerAngles.y;
		this.orbitXY.y = eulerAngles.x;
		if (this._spectatorTarget != null)
		{
			// While parented, the camera moves with the target; OrbitUpdate still sets its world
			// position directly.
			base.transform.parent = this._spectatorTarget.transform;
		}
	}

	public static float ClampAngle(float angle, float min, float max)
	{
		// Removes whole turns, keeping the sign, before clamping: 370 gives 10, -370 gives -10
		// since the cast truncates toward zero, and 350 stays 350, so with -20..80 it clamps to
		// 80, not to -10.
		int turns = (int)(angle / 360f);
		angle -= (float)(turns * 360);
		return Mathf.Clamp(angle, min, max);
	}

	public void SetSpectatorTarget(Transform target)
	{
		// Null and the current target are ignored, so the per-frame CheckSpectatorTarget call does
		// nothing once the target is set.
		if (target == null || this._spectatorTarget == target)
		{
			return;
		}
		this._spectatorTarget = target;
		// Kept in step, so the next CheckSpectatorTarget does not put back the previous target.
		this.spectatorTarget = target;
		// While the component is disabled only the references change.
		if (base.enabled)
		{
			// Mounts are gathered before a random one is picked, so the mount comes from the new
			// racer when it has any.
			this.CollectRacerMountPoints();
			this.SetRandomMountPoint();
			this.ResetMouseOrbitCamera();
		}
	}

	public void SetCurrentCamSwapTrigger(CamSwapTrigger trigger)
	{
		// Either a new trigger or a new target calls LookAtUpdate(false) on the trigger.
		if (this.CurrentCamSwapTrigger != trigger)
		{
			this.CurrentCamSwapTrigger = trigger;
			trigger.LookAtUpdate(false);
		}
		if (trigger.CameraTarget != this._spectatorTarget)
		{
			trigger.CameraTarget = this._spectatorTarget;
			trigger.LookAtUpdate(false);
		}
		// In static mode the trigger is updated and its camera's pose is copied to this object.
		// The trigger must not be null, since it is used above without a check.
		if (this.SpectatorMode == SpectatorMode.SPECTATOR_STATIC_LOOKAT)
		{
			trigger.LookAtUpdate();
			base.gameObject.transform.position = this.CurrentCamSwapTrigger.TriggerCamera.transform.position;
			base.gameObject.transform.rotation = this.CurrentCamSwapTrigger.TriggerCamera.transform.rotation;
		}
	}

	public void SetRandomMountPoint()
	{
		// A racer with no CameraMount children gives no mount point, and the current one stays.
		Transform mountPoint = this.camRacerMounts.Count > 0 ? this.camRacerMounts[UnityEngine.Random.Range(0, this.camRacerMounts.Count)] : null;
		if (mountPoint != null)
		{
			this.CurrentMountPoint = mountPoint;
		}
	}

	public bool SetCurrentMountPoint(Transform mountPoint)
	{
		// Accepts only mounts of the current target; otherwise the current mount stays and false
		// is returned.
		if (this.camRacerMounts.Contains(mountPoint))
		{
			this.CurrentMountPoint = mountPoint;
			return true;
		}
		return false;
	}

	private void UpdateMountPosition()
	{
		if (this.CurrentMountPoint != null)
		{
			// Each write runs only when the value differs, so the log line appears once per change
			// of mount.
			if (base.transform.parent != this.CurrentMountPoint)
			{
				Debug.Log("Setting mount point to " + this.CurrentMountPoint.name);
				base.transform.parent = this.CurrentMountPoint;
			}
			if (base.transform.localPosition != Vector3.zero)
			{
				base.transform.localPosition = Vector3.zero;
			}
			if (base.transform.localRotation != Quaternion.identity)
			{
				base.transform.localRotation = Quaternion.identity;
			}
		}
	}

	protected override void SetNewTarget(Transform newTarget)
	{
		this.SetSpectatorTarget(newTarget);
	}

	protected override void SetNewCameraMode(CameraModes newMode)
	{
		switch (newMode)
		{
		// Follow and free modes hand the camera back: restored to its original parent at zero
		// local pose, then this component is disabled. Modes other than these three do nothing.
		case CameraModes.FOLLOW:
		case CameraModes.FREE:
			if (base.enabled)
			{
				if (this.originalCamParent != null)
				{
					this.spectatorCam.transform.parent = this.originalCamParent;
				}
				this.spectatorCam.transform.localPosition = Vector3.zero;
				this.spectatorCam.transform.localRotation = Quaternion.identity;
				base.enabled = false;
			}
			break;
		case CameraModes.SPECTATOR:
			// Enabling runs OnEnable, which announces spectator mode again.
			base.enabled = true;
			break;
		}
	}
}
