/*
 * Subscribes in Awake and unsubscribes in OnDestroy. Each handler checks that its key is present,
 * casts the value and passes it to the abstract setter the subclass implements.
 */
using UnityEngine;
using LORVOLIA.GameIndependent.Shared.EventSystem;

/// <summary>
/// Base of the game's cameras: they follow the game events CAMERA_MODE_CHANGE ("CameraMode")
/// and SET_CAMERA_TARGET ("Target") and decide themselves whether the mode is theirs.
/// </summary>
public abstract class LORVOLIAAbstractCamera : MonoBehaviour
{
	protected virtual void Awake()
	{
		// Without a Game instance no subscription is made, so the camera reacts only to direct
		// calls.
		if (Game.Instance == null)
			return;

		GameEventDispatcher dispatcher = Game.Instance.CentralDispatcher.GameEventDispatcher;
		dispatcher.UnsubscribeEventHandler((int)GameEventDispatcher.EventType.CAMERA_MODE_CHANGE, HandleCameraModeChange);
		dispatcher.SubscribeEventHandler((int)GameEventDispatcher.EventType.CAMERA_MODE_CHANGE, HandleCameraModeChange);
		dispatcher.UnsubscribeEventHandler((int)GameEventDispatcher.EventType.SET_CAMERA_TARGET, HandleSetCameraTarget);
		dispatcher.SubscribeEventHandler((int)GameEventDispatcher.EventType.SET_CAMERA_TARGET, HandleSetCameraTarget);
	}

	protected virtual void OnDestroy()
	{
		DisconnectEventHandlers();
	}

	/// <summary>
	/// This is protected so a subclass can drop both subscriptions before destruction. If Game is
	/// already gone at that point, nothing is removed.
	/// </summary>
	protected void DisconnectEventHandlers()
	{
		if (Game.Instance == null)
			return;

		GameEventDispatcher dispatcher = Game.Instance.CentralDispatcher.GameEventDispatcher;
		dispatcher.UnsubscribeEventHandler((int)GameEventDispatcher.EventType.CAMERA_MODE_CHANGE, HandleCameraModeChange);
		dispatcher.UnsubscribeEventHandler((int)GameEventDispatcher.EventType.SET_CAMERA_TARGET, HandleSetCameraTarget);
	}

	protected abstract void SetNewTarget(Transform newTarget);

	protected abstract void SetNewCameraMode(CameraModes newMode);

	private void HandleCameraModeChange(object sender, ActionEventArgs args)
	{
		// The value must be a boxed CameraModes, or the cast throws InvalidCastException. Null
		// args, null data or a missing key are ignored without notice.
		if (args != null && args.Data != null && args.Data.ContainsKey("CameraMode"))
			SetNewCameraMode((CameraModes)args.Data["CameraMode"]);
	}

	private void HandleSetCameraTarget(object sender, ActionEventArgs args)
	{
		// A null "Target" passes the cast and is handed on as a null target.
		if (args != null && args.Data != null && args.Data.ContainsKey("Target"))
			SetNewTarget((Transform)args.Data["Target"]);
	}
}
