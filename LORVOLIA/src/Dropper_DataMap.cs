/*
 * Holds the settings of one Dropper challenge, including medal thresholds and unlocks, laps, and
 * AI and boss setup. It also holds the drop interval, lifetime, head start and the speed and
 * steering multipliers. The BinaryDataMap constructor copies all 23 keys once, and the getters
 * then return the fields unchanged. Shared challenge getters override the IChallenges_DataMap
 * base, while the drop, timing, multiplier, lap, AI and boss getters are declared here without
 * override.
 */
using System;
using LORVOLIA.GameIndependent.Shared.DataMapping;

/*
 * This class was auto-generated from XML DataMap definition ChallengeDropper 
 * Do not modify unless you are positively sure you know what you're doing.
 *
 *	Key				Type				Comment
 *	-------------------------------------------------------------------
 *	AILevel	:	Integer
 *	BossAILevel	:	Integer
 *	BossConfig	:	UnityEngine.Object([])
 *	BossImageID	:	Integer
 *	Bronze	:	Float
 *	BronzeUnlocks	:	UnityEngine.Object([])
 *	Direction	:	String
 *	DropInterval	:	Float
 *	Gold	:	Float
 *	GoldUnlocks	:	UnityEngine.Object([])
 *	HeadStart	:	Float
 *	Laps	:	Integer
 *	LifeTime	:	Float
 *	LV	:	String
 *	LV_Description	:	String
 *	MedalsRequired	:	Integer
 *	NumAI	:	Integer
 *	Silver	:	Float
 *	SilverUnlocks	:	UnityEngine.Object([])
 *	SpeedMultiplier	:	Float
 *	SteeringMultiplier	:	Float
 *	TemplateID	:	Integer
 *	TrackID	:	Integer
 */

[Serializable]
public class Dropper_DataMap : IChallenges_DataMap
{
    /// <summary>
    /// Shares BASE_TEMPLATEID 1020100 with DevilsTriplet_DataMap and EnergySucker_DataMap, and
    /// FIRST_TEMPLATEID 1020140 is 40 above it. Neither constant is used in this class.
    /// </summary>
    public const int BASE_TEMPLATEID = 1020100;
    public const int FIRST_TEMPLATEID = 1020140;
    
    private int m_AILevel;
    private int m_BossAILevel;
    private int[] m_BossConfig;
    private int m_BossImageID;
    private float m_Bronze = 1f;
    private int[] m_BronzeUnlocks;
    private string m_Direction = string.Empty;
    /// <summary>
    /// DropInterval, HeadStart and LifeTime start at 1f like every float field, so a parameterless
    /// instance reports 1 for each, not 0.
    /// </summary>
    private float m_DropInterval = 1f;
    private float m_Gold = 1f;
    private int[] m_GoldUnlocks;
    private float m_HeadStart = 1f;
    private int m_Laps;
    private float m_LifeTime = 1f;
    private string m_LV = string.Empty;
    private string m_LV_Description = string.Empty;
    private int m_MedalsRequired;
    private int m_NumAI;
    private float m_Silver = 1f;
    private int[] m_SilverUnlocks;
    /// <summary>
    /// Both multipliers default to 1f, so an instance built without a map reports 1 for each. The
    /// map constructor replaces that with the stored value.
    /// </summary>
    private float m_SpeedMultiplier = 1f;
    private float m_SteeringMultiplier = 1f;
    private int m_TemplateID;
    private int m_TrackID;
    
    public Dropper_DataMap()
    {
    }
    
    /// <summary>
    /// Reads all 23 keys by exact name. The unlock and boss arrays keep the references the map
    /// returned, without copying.
    /// </summary>
    public Dropper_DataMap(BinaryDataMap obj)
    {
        m_AILevel = (int)obj["AILevel"];
        m_BossAILevel = (int)obj["BossAILevel"];
        m_BossConfig = (int[])obj["BossConfig"];
        m_BossImageID = (int)obj["BossImageID"];
        m_Bronze = (float)obj["Bronze"];
        m_BronzeUnlocks = (int[])obj["BronzeUnlocks"];
        m_Direction = (string)obj["Direction"];
        m_DropInterval = (float)obj["DropInterval"];
        m_Gold = (float)obj["Gold"];
        m_GoldUnlocks = (int[])obj["GoldUnlocks"];
        m_HeadStart = (float)obj["HeadStart"];
        m_Laps = (int)obj["Laps"];
        m_LifeTime = (float)obj["LifeTime"];
        m_LV = (string)obj["LV"];
        m_LV_Description = (string)obj["LV_Description"];
        m_MedalsRequired = (int)obj["MedalsRequired"];
        m_NumAI = (int)obj["NumAI"];
        m_Silver = (float)obj["Silver"];
        m_SilverUnlocks = (int[])obj["SilverUnlocks"];
        m_SpeedMultiplier = (float)obj["SpeedMultiplier"];
        m_SteeringMultiplier = (float)obj["SteeringMultiplier"];
        m_TemplateID = (int)obj["TemplateID"];
        m_TrackID = (int)obj["TrackID"];
    }
    ~Dropper_DataMap()
    {
    }
    
    public int GetAILevel()
    {
        return m_AILevel;
    }
    
    public int GetBossAILevel()
    {
        return m_BossAILevel;
    }
    
    public int[] GetBossConfig()
    {
        // Returns the stored array, not a copy, so element edits persist in this instance for
        // later callers.
        return m_BossConfig;
    }
    
    public int GetBossImageID()
    {
        return m_BossImageID;
    }
    
    public override float GetBronze()
    {
        return m_Bronze;
    }
    
    public override int[] GetBronzeUnlocks()
    {
        return m_BronzeUnlocks;
    }
    
    public override string GetDirection()
    {
        return m_Direction;
    }
    
    public float GetDropInterval()
    {
        return m_DropInterval;
    }
    
    public override float GetGold()
    {
        return m_Gold;
    }
    
    public override int[] GetGoldUnlocks()
    {
        return m_GoldUnlocks;
    }
    
    public float GetHeadStart()
    {
        return m_HeadStart;
    }
    
    public int GetLaps()
    {
        return m_Laps;
    }
    
    public float GetLifeTime()
    {
        return m_LifeTime;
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
    
    public int GetNumAI()
    {
        return m_NumAI;
    }
    
    public override float GetSilver()
    {
        return m_Silver;
    }
    
    public override int[] GetSilverUnlocks()
    {
        return m_SilverUnlocks;
    }
    
    /// <summary>
    /// Returns the multiplier exactly as read; nothing in this class clamps it.
    /// </summary>
    public float GetSpeedMultiplier()
    {
        return m_SpeedMultiplier;
    }
    
    public float GetSteeringMultiplier()
    {
        return m_SteeringMultiplier;
    }
    
    public override int GetTemplateID()
    {
        return m_TemplateID;
    }
    
    public override int GetTrackID()
    {
        return m_TrackID;
    }

}
