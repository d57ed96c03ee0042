using UnityEngine;
using QRCModuleInterface.Racer;

/// <summary>
/// Keeps a loaded effect on its target racer each frame, turning it with the racer when
/// followRotation is set.
/// </summary>
public class ESVisualEffect : MonoBehaviour
{
	public IRacerBase target;

	public bool followRotation;

	private void Update()
	{
		if (target != null && target.UnityObject != null)
		{
			transform.position = target.UnityObject.transform.position;
			if (followRotation)
			{
				transform.rotation = target.UnityObject.transform.rotation;
			}
		}
	}
}
