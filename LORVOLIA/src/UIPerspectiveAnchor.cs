using UnityEngine;

/// <summary>
/// Keeps a window at the given distance in front of the GUI camera (set by GUIManager when the
/// window is attached).
/// </summary>
public class UIPerspectiveAnchor : MonoBehaviour
{
	public float distance;

	void Update()
	{
		Vector3 position = transform.localPosition;
		position.z = distance;
		transform.localPosition = position;
	}
}
