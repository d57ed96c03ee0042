using System.Collections.Generic;
using LORVOLIA.GameIndependent.Shared.DataMapping;
using LORVOLIA.GameIndependent.Shared.DebugLog;



/// \brief ShipInfo is a wrapper type that stores information needed to present user choice on ship and corresponding player.
///        Changes to ShipInfo are to be committed on server, only upon load is ShipInfo created locally.
///
public class ShipInfo
{

    /// <summary>
    /// Configuration of a particular type of ship.
    /// </summary>
    protected List<ShipConfigInfo> configs;

    protected int tier;
    protected string name;
    protected string longName;
		
    protected int id;
    protected bool selected;

    /// <summary>
    /// Players choice on whether to use a particular ship config for this ship type.
    /// Note if this is -1, all the configs are actually locked.  But their unlock status is still indicated.
    /// </summary>
    protected int selectedConfig;

    /// <summary>
    /// A tier of int.MaxValue marks a ship with no data mapping, so any ordering by tier places
    /// such ships last.
    /// </summary>
    protected ShipInfo()
    {
        tier = int.MaxValue;
        name = string.Empty;
        longName = string.Empty;
    }

    public ShipInfo(int id, bool selected, int selectedConfig, List<ShipConfigInfo> configs)
        : this()
    {
        this.selectedConfig = selectedConfig;
        this.configs = configs;
        this.id = id;
        this.selected = selected;
        
        // Name and tier come from the first config's body only. With no configs or no mapping, the
        // names stay empty and the tier stays at int.MaxValue.
        if (configs != null && configs.Count > 0)
        {
            Ships_DataMap dmap = DataMapping.Instance.GetAssetDataMappingForID(configs[0].BodyID) as Ships_DataMap;
            if (dmap != null)
            {
                // Name and LongName are filled from the same call, so the two are always equal.
                this.name = dmap.GetLV();
                this.longName = dmap.GetLV();
                this.tier = dmap.GetTier();
            }
        }
    }

    public List<ShipConfigInfo> Configs
    {
        get
        {
            return configs;
        }
    }

    public int Tier
    {
        get
        {
            return tier;
        }
    }

    public string Name
    {
        get
        {
            return name;
        }
    }

    public string LongName
    {
        get
        {
            return longName;
        }
    }

    public int ID
    {
        get
        {
            return id;
        }
    }

    public bool Selected
    {
        get
        {
            return selected;
        }

        set
        {
            selected = value;
        }
    }

    public int SelectedConfig
    {
        get
        {
            return selectedConfig;
        }

        set
        {
            // Not range-checked against Configs. A value of -1 means every config is locked.
            selectedConfig = value;
        }
    }
}
