/*
 * Holds the settings of one DamageControl challenge, copied once from a BinaryDataMap and then
 * only read. Data flows one way: the BinaryDataMap constructor copies every key into a private
 * field, nothing in the class writes a field again, and each getter returns its field unchanged.
 * Getters marked override answer calls made through the IChallenges_DataMap base. The lap, speed,
 * acceleration and boost getters are declared here without override, so callers need this concrete
 * type to reach them.
 */
using System;
using LORVOLIA.GameIndependent.Shared.DataMapping;

/*
 * This class was auto-generated from XML DataMap definition ChallengeDamageControl 
 * Do not modify unless you are positively sure you know what you're doing.
 *
 *	Key				Type				Comment
 *	-------------------------------------------------------------------
 *	AccelerationPlus	:	Float
 *	BoostInterval	:	Float
 *	Bronze	:	Float
 *	BronzeUnlocks	:	UnityEngine.Object([])
 *	Direction	:	String
 *	Gold	:	Float
 *	GoldUnlocks	:	UnityEngine.Object([])
 *	Laps	:	Integer
 *	LV	:	String
 *	LV_Description	:	String
 *	MedalsRequired	:	Integer
 *	RequiredSpeed	:	Float
 *	Silver	:	Float
 *	SilverUnlocks	:	UnityEngine.Object([])
 *	TemplateID	:	Integer
 *	TopSpeedPlus	:	Float
 *	TrackID	:	Integer
 */

[Serializable]
public class DamageControl_DataMap : IChallenges_DataMap
{
    /// <summary>
    /// Neither template constant is read in this class, and the constructor copies TemplateID from
    /// the map without comparing it to them. FIRST_TEMPLATEID sits 11 above BASE_TEMPLATEID
    /// (1014011 - 1014000).
    /// </summary>
    public const int BASE_TEMPLATEID = 1014000;
    public const int FIRST_TEMPLATEID = 1014011;
    
    /// <summary>
    /// Every float field starts at 1f, every int at 0, every string empty and every array null.
    /// These defaults survive only in an instance made by the parameterless constructor, because
    /// the BinaryDataMap constructor overwrites every field.
    /// </summary>
    private float m_AccelerationPlus = 1f;
    private float m_BoostInterval = 1f;
    private float m_Bronze = 1f;
    private int[] m_BronzeUnlocks;
    private string m_Direction = string.Empty;
    private float m_Gold = 1f;
    private int[] m_GoldUnlocks;
    private int m_Laps;
    private string m_LV = string.Empty;
    private string m_LV_Description = string.Empty;
    private int m_MedalsRequired;
    private float m_RequiredSpeed = 1f;
    private float m_Silver = 1f;
    private int[] m_SilverUnlocks;
    private int m_TemplateID;
    private float m_TopSpeedPlus = 1f;
    private int m_TrackID;
    
    public DamageControl_DataMap()
    {
    }
    
    /// <summary>
    /// Looks up each value by its exact key name, so renaming a key in the definition means
    /// renaming the string here too. The three unlock lists are cast to int[], which keeps the
    /// array the map returned rather than a copy of it.
    /// </summary>
    public DamageControl_DataMap(BinaryDataMap obj)
    {
        m_AccelerationPlus = (float)obj["AccelerationPlus"];
        m_BoostInterval = (float)obj["BoostInterval"];
        m_Bronze = (float)obj["Bronze"];
        m_BronzeUnlocks = (int[])obj["BronzeUnlocks"];
        m_Direction = (string)obj["Direction"];
        m_Gold = (float)obj["Gold"];
        m_GoldUnlocks = (int[])obj["GoldUnlocks"];
        m_Laps = (int)obj["Laps"];
        m_LV = (string)obj["LV"];
        m_LV_Description = (string)obj["LV_Description"];
        m_MedalsRequired = (int)obj["MedalsRequired"];
        m_RequiredSpeed = (float)obj["RequiredSpeed"];
        m_Silver = (float)obj["Silver"];
        m_SilverUnlocks = (int[])obj["SilverUnlocks"];
        m_TemplateID = (int)obj["TemplateID"];
        m_TopSpeedPlus = (float)obj["TopSpeedPlus"];
        m_TrackID = (int)obj["TrackID"];
    }
    ~DamageControl_DataMap()
    {
    }
    
    public float GetAccelerationPlus()
    {
        return m_AccelerationPlus;
    }
    
    public float GetBoostInterval()
    {
        return m_BoostInterval;
    }
    
    public override float GetBronze()
    {
        return m_Bronze;
    }
    
    /// <summary>
    /// Returns the stored array itself, not a copy, so a caller that changes its elements changes
    /// what later callers see. The result is null on a parameterless instance.
    /// </summary>
    public override int[] GetBronzeUnlocks()
    {
        return m_BronzeUnlocks;
    }
    
    public override string GetDirection()
    {
        return m_Direction;
    }
    
    public override float GetGold()
    {
        return m_Gold;
    }
    
    public override int[] GetGoldUnlocks()
    {
        return m_GoldUnlocks;
    }
    
    public int GetLaps()
    {
        return m_Laps;
    }
    
    public override string GetLV()
    {
        return m_LV;
    }
    
    public override string GetLV_Description()
    {
        return m_LV_Description;
    }
    
    public override int GetMedalsRequired()
    {
        return m_MedalsRequired;
    }
    
    public float GetRequiredSpeed()
    {
        return m_RequiredSpeed;
    }
    
    public override float GetSilver()
    {
        return m_Silver;
    }
    
    public override int[] GetSilverUnlocks()
    {
        return m_SilverUnlocks;
    }
    
    public override int GetTemplateID()
    {
        return m_TemplateID;
    }
    
    public float GetTopSpeedPlus()
    {
        return m_TopSpeedPlus;
    }
    
    public override int GetTrackID()
    {
        return m_TrackID;
    }

}
