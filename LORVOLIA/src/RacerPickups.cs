/*
 * Keeps a racer's pickups in three slots, each with a charge count, and tracks which slot is
 * selected. Adding fills a free slot found by a wrap-around search and selects it when nothing was
 * selected. Using a pickup spends one charge. A slot at zero charges is disposed and cleared, and
 * then the next filled slot is selected. Each change is reported through racer events.
 */
using QRCModuleInterface;
using System;
using UnityEngine;

public class RacerPickups : ARacerPickups
{
    private RacerProperties properties;

    public RacerPickups() {

    }

    /// <summary>
    /// Returns -1 when no slot is selected.
    /// </summary>
    public int ActiveCharges {
        get {
            if (currentIndex >= 0 && currentIndex < 3)
            {
                return slotCharges[currentIndex];
            }
            return -1;
        }
    }

    public override bool HasFreeSlots
    {
        get
        {
            return FindNext(-1, false) >= 0;
        }
    }

    void Awake()
    {
        // Three slots with a parallel array of charge counts; the loops and FindNext assume this
        // same size.
        pickups = new AbstractPickup[3];
        slotCharges = new int[3];
    }
	
    public override void Reset()
    {
        base.Reset();
        pickups = new AbstractPickup[3];
        slotCharges = new int[3];
        currentIndex = -1;
    }

	public bool AddPickup(IPickup item, int charges)
	{
        int free = FindNext(-1, false);
        if(free >= 0)
        {
            pickups[free] = item;
            slotCharges[free] = charges;
            // The first pickup added while nothing is selected becomes active; later ones leave
            // the selection alone.
            if(CurrentIndex == -1)
            {
                CurrentIndex = free;
            }

            if (Racer.Logger != null)
            {
                Racer.Logger.LogEvent(new RacerPickupItemEvent(Racer, item.TemplateId, true));
            }
            Racer.RacerEventDispatcher.TriggerEvent(this, Racer, (int)RacerAttributesEventDispatcher.EventTypes.PICKUP_ADDED, new LORVOLIA.GameIndependent.Shared.EventSystem.ActionEventArgs());
            return true;
        }
        else {
            if (Racer.Logger != null)
            {
                Racer.Logger.LogEvent(new RacerPickupItemEvent(Racer, item.TemplateId, false));
            }
            return false;
        }
	}

	/// <summary>
	/// Returns the first slot after i whose occupancy matches filled, wrapping to the start and
	/// never returning i itself, or -1 if there is none. Example: i = 1, filled true and slots 0
	/// and 2 occupied give 2; i = -1 scans slots 0 to 2 only.
	/// </summary>
	private int FindNext(int i, bool filled)
	{        
		int j = 0;
		j = i + 1;
		while (j < 3)
		{
            if (!(pickups[j] == null) == filled)
			{
				return j;
			}
			j++;
		}
		j = 0;
        while(j < i)
        {
            if (!(pickups[j] == null) == filled)
            {
                return j;
            }
            j++;
        }
		return -1;
	}

	public override bool AddPickup(int itemId, int charges)
	{
		// Uses the ship's tier and treats the attempt as a first entry.
		return AddPickup(itemId, charges, true, Racer.ShipInfo.Tier);
	}

	/// <summary>
	/// firstEntered controls only whether a full inventory raises PICKUP_ADD_FAILED; a failed add
	/// returns false either way.
	/// </summary>
	public bool AddPickup(int id, int charges, bool firstEntered, int tier)
	{
        AbstractPickup item = PickupGenerator.GetItem(id, tier);
		bool added = AddPickup(item, charges);
		if (added)
		{
            // On success this raises PICKUP_ADDED through TriggerRacerEvent, in addition to the
            // dispatcher event that the overload above raises.
            Racer.TriggerRacerEvent(RacerAttributesEventDispatcher.EventTypes.PICKUP_ADDED, null);
		}
		else if (firstEntered)
		{
            Racer.TriggerRacerEvent(RacerAttributesEventDispatcher.EventTypes.PICKUP_ADD_FAILED, null);
		}
		return added;
	}

    public override void DropActivePickup(bool force)
    {
        DropPickup(currentIndex, force);
    }

    public override void SetTarget(int playerId)
    {
        throw new NotImplementedException();
    }

    public override void SetTarget(int playerId, bool sendFail)
    {
        throw new NotImplementedException();
    }

    public void RemoveEmptyPickups()
    {
        bool removedPickups = false;
        for (int i = 0; i < 3; i++)
        {
            // Slots with no charges or no pickup are disposed and cleared, which keeps the charges
            // and pickups arrays in step.
            if (slotCharges[i] <= 0 || pickups[i] == null)
            {
                if (pickups[i] != null)
                {
                    pickups[i].Dispose();
                }
                slotCharges[i] = 0;
                pickups[i] = null;

                removedPickups = true;
            }
        }

        if (ActivePickup == null)
        {
            // When the selected slot has emptied, the next filled slot after it becomes active, or
            // none if there is none.
            int temp = FindNext(currentIndex, true);
            currentIndex = -1;
            CurrentIndex = temp;
        }

        if (removedPickups)
            Racer.TriggerPickupsChangedEvent();
    }

	public override void DropPickup(int index, bool force)
	{
		if (index < 0 || index >= pickups.Length || pickups[index] == null)
		{
			return;
		}
		if (!pickups[index].CanBeDropped && !force)
		{
			return;
		}

        // Zeroing the charges lets RemoveEmptyPickups dispose of the pickup and clear the slot.
        slotCharges[index] = 0;
        RemoveEmptyPickups();

        if (index == currentIndex)
        {
            int next = FindNext(currentIndex, true);
            CurrentIndex = next;
        }

        Racer.TriggerPickupsChangedEvent();
    }

    public override void PickupUsed(int index)
    {
        if (index >= 0 && index < slotCharges.Length)
        {
            // Example: a slot with 2 charges drops to 1 and stays; the next use drops it to 0 and
            // frees the slot.
            if (pickups[index] != null && slotCharges[index] > 0)
            {
                slotCharges[index]--;

                Racer.TriggerPickupUsedEvent(index, pickups[index].ToString());
                if (slotCharges[index] == 0)
                {
                    RemoveEmptyPickups();
                }
            }
        }
    }

    protected override void OnSelectionChanged()
    {
        Racer.TriggerPickupsChangedEvent();
    }

    public override void UseActivePickup(int targetPlayerID)
    {
        throw new NotImplementedException();
    }
}
