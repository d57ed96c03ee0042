/*
 * Each LateUpdate moves the camera to a pose derived from mainTarget and CameraPosition. The
 * setter records every non-mirror position as drivingPosition, which SwitchPosition uses to leave
 * the mirror. Mode events enable the component only for FOLLOW, and Instance is the camera whose
 * Awake ran last.
 */
using UnityEngine;

/// <summary>
/// The race camera: follows the main target from the chosen position. SwitchPosition steps
/// through the driving positions; from the mirror it returns to the last driving position.
/// </summary>
public class LORVOLIACamera : LORVOLIAAbstractCamera
{
	public static LORVOLIACamera Instance { get; private set; }

	public float distance = 8f;
	public float height = 3f;
	public float cockpitHeight = 1f;

	private Transform mainTarget;
	private CameraPositions cameraPosition = CameraPositions.BEHIND;
	private CameraPositions drivingPosition = CameraPositions.BEHIND;

	public CameraPositions CameraPosition
	{
		get { return cameraPosition; }
		set
		{
			cameraPosition = value;
			// Going BEHIND, then COCKPIT, then MIRROR leaves drivingPosition at COCKPIT.
			if (value != CameraPositions.MIRROR)
				drivingPosition = value;
		}
	}

	protected override void Awake()
	{
		Instance = this;
		base.Awake();
	}

	protected override void OnDestroy()
	{
		// Instance is cleared only if no other camera has replaced it since.
		if (Instance == this)
			Instance = null;
		base.OnDestroy();
	}

	public void SetMainTarget(Transform target)
	{
		mainTarget = target;
	}

	public void SwitchPosition()
	{
		// SwitchPosition never enters MIRROR itself; only the setter does. It goes BEHIND →
		// COCKPIT → BEHIND, and from MIRROR back to the saved driving position.
		if (cameraPosition == CameraPositions.MIRROR)
			CameraPosition = drivingPosition;
		else
			CameraPosition = cameraPosition == CameraPositions.BEHIND ? CameraPositions.COCKPIT : CameraPositions.BEHIND;
	}

	void LateUpdate()
	{
		if (mainTarget == null)
			return;

		switch (cameraPosition)
		{
		case CameraPositions.BEHIND:
			// With distance 8 and height 3, the camera sits 8 units behind and 3 above the target
			// along the target's own axes and looks at it.
			transform.position = mainTarget.position - mainTarget.forward * distance + mainTarget.up * height;
			transform.rotation = Quaternion.LookRotation(mainTarget.position - transform.position, mainTarget.up);
			break;
		case CameraPositions.COCKPIT:
			transform.position = mainTarget.position + mainTarget.up * cockpitHeight;
			transform.rotation = mainTarget.rotation;
			break;
		case CameraPositions.MIRROR:
			transform.position = mainTarget.position + mainTarget.up * cockpitHeight;
			// The camera takes the cockpit spot but faces the target's back.
			transform.rotation = Quaternion.LookRotation(-mainTarget.forward, mainTarget.up);
			break;
		}
	}

	protected override void SetNewTarget(Transform newTarget)
	{
		SetMainTarget(newTarget);
	}

	protected override void SetNewCameraMode(CameraModes newMode)
	{
		// Disabling stops LateUpdate, so any other mode freezes this camera without clearing its
		// target.
		enabled = newMode == CameraModes.FOLLOW;
	}
}
