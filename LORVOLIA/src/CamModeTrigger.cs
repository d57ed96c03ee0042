/*
 * Trigger volume that switches the spectator camera's mode when the spectator's current target
 * enters it, and for mounted modes also chooses a mount point.
 */
using UnityEngine;
 
public class CamModeTrigger : MonoBehaviour
{
	public bool RandomMountPoint = true;
	public Camera spectatorCam;
	public Transform MountPoint;
	public LORVOLIASpectatorCamera spectatorScript;
	public SpectatorMode ModeToSet = SpectatorMode.SPECTATOR_ORBIT_LOOKAT;
 
	void Start()
	{
		if (spectatorCam == null)
			spectatorCam = Camera.mainCamera;
		FindSpectatorCamSkript();
	}
 
	/// <summary>
	/// Looks the spectator script up only while it is still missing, and again on each trigger
	/// entry, so a script found later is still used.
	/// </summary>
	void FindSpectatorCamSkript()
	{
		if (spectatorCam != null && spectatorScript == null)
			spectatorScript = spectatorCam.gameObject.GetComponent<LORVOLIASpectatorCamera>();
	}
 
	void OnTriggerEnter (Collider other)
		{
		FindSpectatorCamSkript();
 
		if (spectatorScript != null && !spectatorScript.IgnoreTriggers && spectatorScript.spectatorTarget == other.transform.root)
			{
            spectatorScript.SpectatorMode = ModeToSet;
 
			if (ModeToSet == SpectatorMode.SPECTATOR_MOUNTED_FREELOOK || ModeToSet == SpectatorMode.SPECTATOR_MOUNTED_LOOKAT)
				{
				if (RandomMountPoint)
					spectatorScript.SetRandomMountPoint();
				else if (MountPoint != null)
					{
					// A given mount point that the script rejects falls back to a random one; with
					// RandomMountPoint off and no MountPoint, the mount point is left unchanged.
					if (!spectatorScript.SetCurrentMountPoint(MountPoint))
						spectatorScript.SetRandomMountPoint();
					}
				}
            }
		}
}
