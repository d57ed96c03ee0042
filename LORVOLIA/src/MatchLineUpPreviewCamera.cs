/*
 * Scripted camera sweep shown while racers line up. When a START_CAMERA_FAHRT event arrives, the
 * camera is detached from its parent, placed and aimed from the event's positions, and moved along
 * a line for a time that grows with the number of players. Afterwards it returns to its parent and
 * CAMERA_FAHRT_ENDED is sent. Enabling the component announces the scripted camera mode and hides
 * the racer GUI, and a later FOLLOW or SPECTATOR mode restores the camera and disables the
 * component.
 */
using System.Collections;
using LORVOLIA.GameIndependent.Shared.DebugLog;
using LORVOLIA.GameIndependent.Shared.EventSystem;
using UnityEngine;
 
public class MatchLineUpPreviewCamera : LORVOLIAAbstractCamera
{
	/// <summary>
	/// Driver counts are rounded up to multiples of three and divided by this value (20 rounds to
	/// 21), so 21 drivers give a factor of 1.
	/// </summary>
	private static readonly int DRIVERS_BASIC_VALUE = ToMultipleOfThree(20);
 
	private Transform originalCameraParent;
	private Camera cameraObject;
 
	/// <summary>
	/// Sweep duration in seconds from the last event that carried data; it stays 0 until then,
	/// which ends the sweep at once.
	/// </summary>
	private float cameraFahrtTime;
 
	public float timeForPlayers = 10.0f;
	public float startDistance = 50.0f;
	public float generalPosBack = 25.0f;
 
	private Vector3 startPosition = Vector3.zero;
	private Vector3 endPosition = Vector3.zero;
 
	public Vector3 StartPosition
	{
		get { return startPosition; }
		set { startPosition = value; }
	}
 
	public Vector3 EndPosition
	{
		get { return endPosition; }
		set { endPosition = value; }
	}
 
	void OnEnable()
	{
		Hashtable data = new Hashtable();
		data.Add("CameraMode", CameraModes.SCRIPTED_MOVEMENT);
		Game.Instance.CentralDispatcher.GameEventDispatcher.TriggerEvent(this, GameEventDispatcher.EventType.CAMERA_MODE_CHANGE, new ActionEventArgs(data));
 
		data.Clear();
		data.Add("RacerGUIVisible", false);
		Game.Instance.CentralDispatcher.GuiEventDispatcher.TriggerEvent(this, (int)GUIEventDispatcher.EventType.TOGGLE_RACER_GUI_DISPLAY, new ActionEventArgs(data));
	}
 
	protected override void OnDestroy()
	{
		base.OnDestroy();
		Game.Instance.CentralDispatcher.GameEventDispatcher.UnsubscribeEventHandler((int)GameEventDispatcher.EventType.START_CAMERA_FAHRT, HandleCameraFahrtStart);
		DisconnectEventHandlers();
	}
 
	void Start()
	{
		cameraObject = Camera.mainCamera;
		originalCameraParent = cameraObject.transform.parent;
 
		// Removing first keeps HandleCameraFahrtStart registered at most once.
		Game.Instance.CentralDispatcher.GameEventDispatcher.UnsubscribeEventHandler((int)GameEventDispatcher.EventType.START_CAMERA_FAHRT, HandleCameraFahrtStart);
		Game.Instance.CentralDispatcher.GameEventDispatcher.SubscribeEventHandler((int)GameEventDispatcher.EventType.START_CAMERA_FAHRT, HandleCameraFahrtStart);
	}
 
	/// <summary>
	/// Target changes are ignored; the sweep follows only the event's positions.
	/// </summary>
	protected override void SetNewTarget(Transform newTarget)
	{
	}
 
	protected override void SetNewCameraMode(CameraModes newMode)
	{
		switch (newMode)
		{
		case CameraModes.SCRIPTED_MOVEMENT:
			enabled = true;
			break;
		case CameraModes.FOLLOW:
		case CameraModes.SPECTATOR:
			// Only an active sweep camera is put back under its parent with zero local position
			// and rotation.
			if (enabled)
			{
				if (originalCameraParent != null)
				{
					camera.transform.parent = originalCameraParent;
				}
				camera.transform.localPosition = Vector3.zero;
				camera.transform.localRotation = Quaternion.identity;
				enabled = false;
			}
			break;
		}
	}
 
	private void HandleCameraFahrtStart(object sender, ActionEventArgs args)
	{
		enabled = true;
 
		if (args != null && args.Data != null)
		{
			startPosition = args.Data.ContainsKey("EndPos") ? (Vector3)args.Data["EndPos"] : transform.position;
			endPosition = args.Data.ContainsKey("StartPos") ? (Vector3)args.Data["StartPos"] : transform.position;
 
			// When Data is present it must hold an int under NumPlayers, since it is cast without
			// a key check.
			int drivers = (int)args.Data["NumPlayers"];
			AdjustStartPositionAndCameraFahrtTime(drivers);
		}
 
		if (camera == null)
		{
			DebugLog.Warn("this.camera is null ... strange");
			return;
		}
		// The parent is recorded again here so the end of the sweep reattaches the camera to
		// wherever it was at this moment.
		originalCameraParent = camera.transform.parent;
 
		camera.transform.parent = null;
		camera.transform.position = startPosition;
		camera.transform.LookAt(endPosition);
 
		DebugLog.Debug("Performing camera movement");
 
		// Stopping running coroutines keeps a new event from overlapping an earlier sweep.
		StopAllCoroutines();
		// A zero duration skips the sweep and sends the finish event (CAMERA_FAHRT_ENDED) at once.
		if (cameraFahrtTime != 0)
		{
			StartCoroutine(DoCameraMovement(cameraFahrtTime));
		}
		else
		{
			Game.Instance.CentralDispatcher.GameEventDispatcher.TriggerEvent(this, (int)GameEventDispatcher.EventType.CAMERA_FAHRT_ENDED, null);
		}
	}
 
	private void AdjustStartPositionAndCameraFahrtTime(int drivers)
	{
		// Example: 8 drivers round up to 9, giving a factor of 9/21, about 0.43.
		float factor = (float)ToMultipleOfThree(drivers) / DRIVERS_BASIC_VALUE;
		Vector3 distVec = endPosition - startPosition;
 
		Debug.Log("Factor: " + factor + ", " + ToMultipleOfThree(drivers) + " of " + DRIVERS_BASIC_VALUE);
		Debug.Log("Distance: " + distVec);
 
		// Vector3 is a struct, so normalising inside AdjustStartPosition leaves distVec unchanged
		// for the duration, and both use the distance measured before the positions move.
		AdjustStartPosition(factor, distVec);
		AdjustCameraFahrtTime(factor, distVec);
	}
 
	private void AdjustStartPosition(float factor, Vector3 dist)
	{
		float startPosOffset = dist.magnitude;
		dist.Normalize();
		startPosOffset *= factor;
		Debug.Log("Endpos change: " + (dist * (startPosOffset - generalPosBack)) + ", Startpos change: " + ((-startDistance - generalPosBack) * dist));
		// Example with distance 100 and factor 0.43: the end lies about 43 - 25 = 18 units along
		// the direction from the old start, and the start moves back 50 + 25 = 75 units.
		endPosition = startPosition + (dist * (startPosOffset - generalPosBack));
		startPosition += (-startDistance - generalPosBack) * dist;
	}
 
	private void AdjustCameraFahrtTime(float factor, Vector3 dist)
	{
		float distance = dist.magnitude;
		// Distances up to 0.01 add nothing, avoiding division by a near-zero length; with distance
		// 100 and the defaults the modifier is 50 / 100 * 10 = 5, so factor 0.43 gives about 9.3
		// seconds.
		float timeModifier = distance > 0.01f ? ((startDistance / distance) * timeForPlayers) : 0.0f;
		cameraFahrtTime = timeForPlayers * factor + timeModifier;
	}
 
	private IEnumerator DoCameraMovement(float time)
	{
		yield return 0;
 
		float currentTime = 0;
 
		// Vector3.Lerp clamps its fraction to 1, so the last step, which can pass the duration,
		// still ends exactly at endPosition.
		while (currentTime <= time)
		{
			currentTime += Time.smoothDeltaTime;
			camera.transform.position = Vector3.Lerp(startPosition, endPosition, currentTime / time);
 
			yield return 0;
		}
 
		if (originalCameraParent != null)
		{
			camera.transform.parent = originalCameraParent;
		}
		camera.transform.localPosition = Vector3.zero;
		camera.transform.localRotation = Quaternion.identity;
 
		LORVOLIACamera.Instance.enabled = true;
 
		// CAMERA_FAHRT_ENDED signals the end of the sweep after the camera is back on its parent.
		Game.Instance.CentralDispatcher.GameEventDispatcher.TriggerEvent(this, (int)GameEventDispatcher.EventType.CAMERA_FAHRT_ENDED, null);
	}
 
	private static int ToMultipleOfThree(int number)
	{
		if (number % 3 == 0)
		{
			return number;
		}
		return number + (3 - (number % 3));
	}
}
