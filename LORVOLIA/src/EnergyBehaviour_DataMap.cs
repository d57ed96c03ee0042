/*
 * Holds the settings of one energy AI behaviour, copied once from a BinaryDataMap: a set of
 * integer energy settings plus bundle, object and name strings. Every getter returns its field
 * unchanged. The bundle, default object, LV, object name and template getters override the
 * IAI_DataMap base. The energy settings and the name are declared here without override.
 */
using System;
using LORVOLIA.GameIndependent.Shared.DataMapping;

/*
 * This class was auto-generated from XML DataMap definition AIEnergyBehaviour 
 * Do not modify unless you are positively sure you know what you're doing.
 *
 *	Key				Type				Comment
 *	-------------------------------------------------------------------
 *	BoostOnEnergyPadAt	:	Integer
 *	BundleName	:	String
 *	DefaultObject	:	String
 *	LeaveEnergyWhenOver	:	Integer
 *	LookForEnergyWhenUnder	:	Integer
 *	LV	:	String
 *	Name	:	String
 *	ObjectName	:	String
 *	PreserveEnergy	:	Integer
 *	TemplateID	:	Integer
 *	UseEnergyPathWhenUnder	:	Integer
 */

[Serializable]
public class EnergyBehaviour_DataMap : IAI_DataMap
{
    /// <summary>
    /// Both template constants are 300200, and neither is read in this class.
    /// </summary>
    public const int BASE_TEMPLATEID = 300200;
    public const int FIRST_TEMPLATEID = 300200;
    
    private int m_BoostOnEnergyPadAt;
    private string m_BundleName = string.Empty;
    private string m_DefaultObject = string.Empty;
    /// <summary>
    /// LeaveEnergyWhenOver and LookForEnergyWhenUnder are separate ints, and nothing here checks
    /// how they compare, so a map can store them in either order.
    /// </summary>
    private int m_LeaveEnergyWhenOver;
    private int m_LookForEnergyWhenUnder;
    private string m_LV = string.Empty;
    private string m_Name = string.Empty;
    private string m_ObjectName = string.Empty;
    private int m_PreserveEnergy;
    private int m_TemplateID;
    private int m_UseEnergyPathWhenUnder;
    
    public EnergyBehaviour_DataMap()
    {
    }
    
    /// <summary>
    /// Copies all 11 keys by exact name. Every energy setting is held in an int field, so none of
    /// them can carry a fractional value.
    /// </summary>
    public EnergyBehaviour_DataMap(BinaryDataMap obj)
    {
        m_BoostOnEnergyPadAt = (int)obj["BoostOnEnergyPadAt"];
        m_BundleName = (string)obj["BundleName"];
        m_DefaultObject = (string)obj["DefaultObject"];
        m_LeaveEnergyWhenOver = (int)obj["LeaveEnergyWhenOver"];
        m_LookForEnergyWhenUnder = (int)obj["LookForEnergyWhenUnder"];
        m_LV = (string)obj["LV"];
        m_Name = (string)obj["Name"];
        m_ObjectName = (string)obj["ObjectName"];
        m_PreserveEnergy = (int)obj["PreserveEnergy"];
        m_TemplateID = (int)obj["TemplateID"];
        m_UseEnergyPathWhenUnder = (int)obj["UseEnergyPathWhenUnder"];
    }
    ~EnergyBehaviour_DataMap()
    {
    }
    
    public int GetBoostOnEnergyPadAt()
    {
        return m_BoostOnEnergyPadAt;
    }
    
    public override string GetBundleName()
    {
        return m_BundleName;
    }
    
    public override string GetDefaultObject()
    {
        return m_DefaultObject;
    }
    
    public int GetLeaveEnergyWhenOver()
    {
        return m_LeaveEnergyWhenOver;
    }
    
    public int GetLookForEnergyWhenUnder()
    {
        return m_LookForEnergyWhenUnder;
    }
    
    public override string GetLV()
    {
        return m_LV;
    }
    
    public string GetName()
    {
        return m_Name;
    }
    
    public override string GetObjectName()
    {
        return m_ObjectName;
    }
    
    public int GetPreserveEnergy()
    {
        return m_PreserveEnergy;
    }
    
    public override int GetTemplateID()
    {
        return m_TemplateID;
    }
    
    /// <summary>
    /// Returns the int read from the map, or 0 on a parameterless instance.
    /// </summary>
    public int GetUseEnergyPathWhenUnder()
    {
        return m_UseEnergyPathWhenUnder;
    }

}
