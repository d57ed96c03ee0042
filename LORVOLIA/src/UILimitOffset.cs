using UnityEngine;

/// <summary>
/// Moves its object by an offset while the condition is active (used to make room in an info box
/// for weapon rows).
/// </summary>
public class UILimitOffset : MonoBehaviour
{
	public enum LimitActivation
	{
		Active,
		Deactivated,
	}

	public LimitActivation condition = LimitActivation.Deactivated;
	public Vector3 offset = Vector3.zero;

	private Vector3 basePosition;

	void Awake()
	{
		basePosition = transform.localPosition;
	}

	void Update()
	{
		transform.localPosition = condition == LimitActivation.Active ? basePosition + offset : basePosition;
	}
}
