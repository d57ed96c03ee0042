/*
 * Trigger volume that, when the spectator's target enters it, puts the spectator camera into
 * static look-at mode and hands it this trigger, whose own camera can be aimed at CameraTarget
 * through LookAtUpdate.
 */
using UnityEngine;
 
public class CamSwapTrigger : MonoBehaviour
{
	public Camera SpectatorCam;
	public Camera TriggerCamera;
	public Transform CameraTarget;
 
	public bool Smooth = true;
	public float RotationSpeed = 5.0f;
 
	private Quaternion lastTurn = Quaternion.identity;
	private Vector3 upVec = Vector3.up;
	public LORVOLIASpectatorCamera SpectatorScript;
 
	void Start()
	{
		if (TriggerCamera == null)
		{
			TriggerCamera = gameObject.GetComponentInChildren(typeof(Camera)) as Camera;
			if (TriggerCamera != null)
			{
				// The aiming up vector comes from the child camera only when it is found here; an
				// assigned TriggerCamera keeps world up.
				upVec = TriggerCamera.transform.up;
				TriggerCamera.enabled = false;
			}
		}
	}
 
	public void LookAtUpdate()
	{
		LookAtUpdate(Smooth);
	}
 
	public void LookAtUpdate(bool smoothFollow)
	{
		if (CameraTarget != null)
		{
			Quaternion adjustedRotation = Quaternion.LookRotation(CameraTarget.position - TriggerCamera.transform.position,upVec);
 
			if(smoothFollow)
			{
				// Reapplies the previous frame's turn before blending, then moves RotationSpeed *
				// deltaTime of the way; with speed 5 at 0.02 s per frame that is 10% per frame.
				adjustedRotation *= lastTurn;
 
				Quaternion oldRotation = TriggerCamera.transform.rotation;
 
				adjustedRotation = Quaternion.Slerp(oldRotation, adjustedRotation, Time.deltaTime * RotationSpeed);
				lastTurn = Quaternion.FromToRotation(oldRotation * Vector3.forward, adjustedRotation * Vector3.forward);
 
				TriggerCamera.transform.rotation = adjustedRotation;
            }
			else
			{
				// Snapping clears the stored turn so a later smooth update starts without it.
				lastTurn = Quaternion.identity;
				TriggerCamera.transform.rotation = adjustedRotation;
            }
        }
    }
 
    void OnTriggerEnter(Collider other)
	{
		if(SpectatorScript == null && SpectatorCam != null)
			SpectatorScript = SpectatorCam.transform.root.GetComponent<LORVOLIASpectatorCamera>();
 
		if (SpectatorScript != null && !SpectatorScript.IgnoreTriggers && SpectatorScript.spectatorTarget == other.transform.root)
		{
			SpectatorScript.SpectatorMode = SpectatorMode.SPECTATOR_STATIC_LOOKAT;
			SpectatorScript.SetCurrentCamSwapTrigger(this);
		}
    }
}
