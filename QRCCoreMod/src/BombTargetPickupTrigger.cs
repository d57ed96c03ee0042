/*
 * FillWith stores parallel item and charge arrays and requests the first item's model from
 * AssetManager, and changeAsset puts the returned model under PickupIcon in place of the old one.
 * OnTriggerStay gives the current item to an allowed racer. If the racer accepts it, the trigger
 * advances to the next item and pauses for durationDeactivation seconds.
 */
using System.Linq;
using QRCModuleInterface;
using QRCModuleInterface.Racer;
using UnityEngine;

/// <summary>
/// BombTarget's pickup pad: hands its items only to the racers in allowedObjects, then stays
/// inactive for two seconds. The loaded pickup is shown under the "PickupIcon" child.
/// </summary>
public class BombTargetPickupTrigger : MonoBehaviour, IPickupTrigger, IAssetObserver
{
    public GameObject[] allowedObjects;
    public GameObject Hologram { get; set; }

    private int[] itemIds;
    private int[] charges;
    private bool random;
    private int current;
    private float inactiveUntil;
    private float durationDeactivation = 2;

    public GameObject UnityObject { get { return gameObject; } }
    public int PadId { get { return -1; } }
    public Vector3 Position { get { return transform.position; } }
    public TriggerDirectionMode DirectionMode { get { return TriggerDirectionMode.BOTH; } }
    /// <summary>
    /// The pad stays inactive until FillWith runs; at Time.time exactly equal to inactiveUntil it
    /// is still inactive.
    /// </summary>
    public bool IsActive { get { return itemIds != null && Time.time > inactiveUntil; } }

    public void FillWith(int[] itemIds, int[] charges, int tier, bool random)
    {
        this.itemIds = itemIds;
        this.charges = charges;
        this.random = random;
        current = 0;
        // itemIds needs at least one entry, or indexing it throws.
        AssetManager.Instance.GetGameObject(itemIds[current], this);
    }

    public void changeAsset(int key, Object go)
    {
        if (Hologram != null)
        {
            Destroy(Hologram);
        }
        Hologram = go as GameObject;
        Transform icon = transform.Find("PickupIcon");
        if (Hologram != null && icon != null)
        {
            Hologram.transform.parent = icon;
            Hologram.transform.localPosition = Vector3.zero;
        }
    }

    private void OnTriggerStay(Collider other)
    {
        // The root object is compared, so a hit on any child collider of an allowed racer counts.
        GameObject racerObject = other.transform.root.gameObject;
        if (!IsActive || allowedObjects == null || !allowedObjects.Contains(racerObject))
        {
            return;
        }
        IRacerBase racer = racerObject.GetComponentFromInterface<IRacerBase>();
        if (racer != null && racer.ExternalPickups.AddPickup(itemIds[current], charges[current]))
        {
            // In sequence, 3 items with current 2 wrap to 0. In random mode any index 0..Length-1
            // can come next, including the same one.
            current = random ? Random.Range(0, itemIds.Length) : (current + 1) % itemIds.Length;
            inactiveUntil = Time.time + durationDeactivation;
        }
    }
}
