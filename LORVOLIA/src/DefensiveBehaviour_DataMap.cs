/*
 * Holds the settings of one defensive AI behaviour, read once from a BinaryDataMap and exposed
 * through getters. The bundle, default object, LV, object name and template getters override the
 * IAI_DataMap base. The evasion flags, evasion time and name are declared here without override,
 * so code holding only the base type needs this concrete type to read them.
 */
using System;
using LORVOLIA.GameIndependent.Shared.DataMapping;

/*
 * This class was auto-generated from XML DataMap definition AIBehaviourDefensive 
 * Do not modify unless you are positively sure you know what you're doing.
 *
 *	Key				Type				Comment
 *	-------------------------------------------------------------------
 *	BundleName	:	String
 *	DefaultObject	:	String
 *	EvadeNegativePads	:	Boolean
 *	EvadeOnHit	:	Boolean
 *	EvasionTime	:	Integer
 *	LV	:	String
 *	Name	:	String
 *	ObjectName	:	String
 *	TemplateID	:	Integer
 */

[Serializable]
public class DefensiveBehaviour_DataMap : IAI_DataMap
{
    /// <summary>
    /// Both template constants are 300400, and neither is used in this class.
    /// </summary>
    public const int BASE_TEMPLATEID = 300400;
    public const int FIRST_TEMPLATEID = 300400;
    
    private string m_BundleName = string.Empty;
    private string m_DefaultObject = string.Empty;
    /// <summary>
    /// The two evade flags default to false and EvasionTime to 0. Only an instance built by the
    /// parameterless constructor keeps these values.
    /// </summary>
    private bool m_EvadeNegativePads;
    private bool m_EvadeOnHit;
    private int m_EvasionTime;
    private string m_LV = string.Empty;
    private string m_Name = string.Empty;
    private string m_ObjectName = string.Empty;
    private int m_TemplateID;
    
    public DefensiveBehaviour_DataMap()
    {
    }
    
    /// <summary>
    /// Copies all nine keys by exact name, overwriting every field including the empty-string
    /// defaults.
    /// </summary>
    public DefensiveBehaviour_DataMap(BinaryDataMap obj)
    {
        m_BundleName = (string)obj["BundleName"];
        m_DefaultObject = (string)obj["DefaultObject"];
        m_EvadeNegativePads = (bool)obj["EvadeNegativePads"];
        m_EvadeOnHit = (bool)obj["EvadeOnHit"];
        m_EvasionTime = (int)obj["EvasionTime"];
        m_LV = (string)obj["LV"];
        m_Name = (string)obj["Name"];
        m_ObjectName = (string)obj["ObjectName"];
        m_TemplateID = (int)obj["TemplateID"];
    }
    ~DefensiveBehaviour_DataMap()
    {
    }
    
    public override string GetBundleName()
    {
        return m_BundleName;
    }
    
    public override string GetDefaultObject()
    {
        return m_DefaultObject;
    }
    
    public bool GetEvadeNegativePads()
    {
        return m_EvadeNegativePads;
    }
    
    public bool GetEvadeOnHit()
    {
        return m_EvadeOnHit;
    }
    
    public int GetEvasionTime()
    {
        return m_EvasionTime;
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
    
    public override int GetTemplateID()
    {
        return m_TemplateID;
    }

}
