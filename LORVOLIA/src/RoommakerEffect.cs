using UnityEngine;

/// <summary>
/// Marks the loaded geometry of a Roommaker effect (RoommakerEffectHolder adds it).
/// </summary>
public class RoommakerEffect : MonoBehaviour
{
}
