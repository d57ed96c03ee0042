/*
 * PickupInfo holds a pad's item ids, the matching charge counts, the tier and the random flag,
 * along with their byte layout. PickupState adds the running state used during a race: which item
 * is current, how it advances, and until what network time the pad is inactive.
 */
using QRCModuleInterface;
using LORVOLIA.GameIndependent.Shared.Serialisation;
using System;
using UnityEngine;
// ReSharper disable once RedundantUsingDirective
using LORVOLIA.GameIndependent.Shared.DebugLog;

public class PickupInfo
{
    public readonly int tier;
    public readonly int[] items;
    public readonly int[] charges;
    public readonly bool random;

    public PickupInfo(int[] items, int[] charges, int tier, bool random)
    {
        this.tier = tier;
        this.items = items;
        
        // Charges shorter than items are padded with zeros; for example, three items with charges
        // [5] give charges [5, 0, 0]. A longer charges array is kept as it is.
        if (items.Length > charges.Length)
        {
            // pad charges array so it has the same length as items array
            this.charges = new int[items.Length];
            charges.CopyTo(this.charges, 0);
        }
        else
            this.charges = charges;
        
        this.random = random;
    }

    /// <summary>
    /// Reads exactly the order Serialize writes: a tier byte, an item count byte, the items as
    /// Int32, the same number of charges, then the random flag.
    /// </summary>
    public PickupInfo(ByteStream data)
    {
        tier = data.ReadByte();
        byte numItems = data.ReadByte();
        items = new int[numItems];
        for (byte i = 0; i < numItems; i++)
        {
            items[i] = data.ReadInt32();
        }
        charges = new int[numItems];
        for (byte i = 0; i < numItems; i++)
        {
            charges[i] = data.ReadInt32();
        }
        random = data.ReadBool();
    }

    public void Serialize(ByteStream data)
    {
        data.Write((byte) tier);
        data.Write((byte) items.Length);
        for (int i = 0; i < items.Length; i++)
        {
            data.Write(items[i]);
        }
        // Only the first items.Length charges are written, which matches the reader.
        for (int i = 0; i < items.Length; i++)
        {
            data.Write(charges[i]);
        }
        data.Write(random);
    }
}

public class PickupState : PickupInfo, IPickupConfiguration
{
    
    public PickupState(int[] items, int[] charges, int tier, bool random) : base(items, charges, tier, random)
    {}

    public PickupState(ByteStream data) : base(data)
    {}

    public PickupState(PickupInfo info) : this(info.items, info.charges, info.tier, info.random)
    {
    }

    /// <summary>
    /// Empty items make this state turned off: CurrentItem is -1 and CurrentCharges is 0.
    /// </summary>
    public PickupState() : base(new int[0], new int[0], -1, false)
    {
    }

    /// <summary>
    /// One generator is shared by every PickupState and used for random advancing.
    /// </summary>
    private static System.Random randHelper = new System.Random();
    
    public int Tier
    {
        get
        {
            return this.tier;
        }
    }
    
    public bool IsRandom
    {
        get
        {
            return this.random;
        }
    }

    public bool IsTurnedOff
    {
        get
        {
            return items.Length == 0;
        }
    }

    private double inactiveUntil = 0;
    
    public bool IsActive
    {
        get
        {
            // inactiveUntil starts at 0, so a pad stays active until InactiveUntil is set to a
            // later network time.
            return UnityNetworkTimer.time > inactiveUntil;
        }
    }

    public double InactiveUntil
    {
        get
        {
            return this.inactiveUntil;
        }
        set
        {
            this.inactiveUntil = value;
        }
    }
    
    private int itemIndex = 0;
    
    public int CurrentItem
    {
        get
        {
            return this.IsTurnedOff ? -1 : this.items[this.itemIndex];
        }
    }
    
    public int CurrentCharges
    {
        get
        {
            return this.IsTurnedOff ? 0 : this.charges[this.itemIndex];
        }
    }
    
    public byte CurrentIndex
    {
        get
        {
            return (byte) this.itemIndex;
        }
        set
        {
            // Out-of-range values, and any value on a turned-off pad, are ignored, which keeps
            // itemIndex valid for CurrentItem and CurrentCharges.
            if (!this.IsTurnedOff && value < this.items.Length)
            {
                this.itemIndex = value;
            }
        }
    }    
    
    public int[] GetAllItems()
    {
        if(items != null)
            return this.items;
        else
            return new int[]{};
    }
    
    public int[] GetAllCharges()
    {
        return this.charges;
    }
    
    /// <summary>
    /// Random pads pick any index, possibly the same one again. Other pads step forward and wrap
    /// around; for example, index 2 of 3 items goes to 0.
    /// </summary>
    public void NextItem()
    {
        if (!this.IsTurnedOff)
        {
            if (random)
            {
                this.itemIndex = randHelper.Next(items.Length);
            }
            else
            {
                this.itemIndex++;
                if (itemIndex >= items.Length)
                {
                    itemIndex = 0;
                }
            }
        }
    }
}
