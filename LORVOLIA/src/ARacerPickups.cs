/*
 * Abstract base for a racer's pickup inventory: an array of pickup slots, a parallel array of
 * charges and a selected slot index. Subclasses supply adding, using, dropping and targeting, and
 * react to selection through OnSelectionChanged. Selection changes go through CurrentIndex, and
 * SelectNextPickup cycles to the next filled slot.
 */
using QRCModuleInterface;
using QRCModuleInterface.Racer;
using UnityEngine;

public abstract class ARacerPickups : RacerComponent, IRacerPickups
{
    public const int MAX_NUMBER_PICKUPS = 3;

    public IPickup[] pickups;

    protected int[] slotCharges;

    public int SlotCount { get { return pickups != null ? pickups.Length : 0; } }

    public abstract bool HasFreeSlots { get; }

    public virtual int TargettedPlayerID { get; protected set; }

    public abstract void SetTarget(int playerId);

    public abstract void SetTarget(int playerId, bool sendFail);

    public abstract void UseActivePickup(int targetPlayerID);

    public abstract bool AddPickup(int id, int charges);

    public abstract void DropActivePickup(bool force);

    protected int currentIndex = -1;

    public int CurrentIndex { get { return currentIndex; } set 
    { 
        if (currentIndex != value) 
        {
            // Setting -1 clears the selection; any other index is taken only if its slot holds a
            // pickup, otherwise the assignment is ignored.
            if (value == -1 || pickups[value] != null)
            {
                // Deactivation must come before currentIndex changes, since ActivePickup reads the
                // old slot here and the new one below.
                if (ActivePickup != null)
                    ActivePickup.Deactivate();

                currentIndex = value;

                if (ActivePickup != null)
                    ActivePickup.Activate(Racer);

                OnSelectionChanged();
            }
        }
    } }

    /// <summary>
    /// Any index at or past MAX_NUMBER_PICKUPS yields null, whatever the array length.
    /// </summary>
    public IPickup ActivePickup { get { return (currentIndex < 0 || currentIndex >= MAX_NUMBER_PICKUPS) ? null : pickups[currentIndex]; } }
    
    public IPickup SelectedPickup { get { return ActivePickup; } }

    protected abstract void OnSelectionChanged();

    protected double lockStartTime = 0;
    protected float lockonTime = 0;

    public double LockStartTime { get { return lockStartTime; }}
    public float LockonTime { get { return lockonTime; } }

    public abstract void PickupUsed(int index);

    public abstract void DropPickup(int index, bool force);

    public IPickup GetPickup(int index) 
    {
        if (index < 0 || index >= pickups.Length)
            return null;

        return pickups[index];
    }

    public int GetCharges(int index)
    {
        // Charges are bounds-checked against their own array, so out-of-range slots report 0.
        if (index < 0 || index >= slotCharges.Length)
            return 0;

        return slotCharges[index];
    }

    public void SelectNextPickup() {
        CurrentIndex = FindNext(currentIndex, true);
    }

    /// <summary>
    /// Searches slots after i, then wraps to 0..i, returning -1 if none match; e.g. i=2 with slots
    /// 0 and 2 filled returns 0. Slots are read up to MAX_NUMBER_PICKUPS-1, so pickups must be at
    /// least that long.
    /// </summary>
    protected int FindNext(int i, bool filled) {
        int j = 0, result = -1;

        j = i+1;
        for (j = i + 1; j < MAX_NUMBER_PICKUPS; j++) {
            if ((pickups[j] != null) == filled)
            {
                result = j;
                break;
            }
        }

        if (result == -1)
        {
            j = 0;
            for (j = 0; j <= i; j++) {
                if ((pickups[j] != null) == filled)
                {
                    result = j;
                    break;
                }
            }
        }

        return result;

    }
}
