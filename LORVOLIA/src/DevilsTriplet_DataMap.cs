/*
 * Holds the settings of one DevilsTriplet challenge. These are medal thresholds and unlocks, AI
 * and boss setup, target AI, smoke timing, heat-up rate, range, group speed and a support damage
 * factor. The BinaryDataMap constructor copies all 26 keys once, and every getter then returns its
 * field unchanged. Only the shared challenge getters override the IChallenges_DataMap base; the
 * boss, target, smoke, heat-up, range, speed and damage getters are declared here without
 * override.
 */
using System;
using LORVOLIA.GameIndependent.Shared.DataMapping;

/*
 * This class was auto-generated from XML DataMap definition ChallengeDevilsTriplet 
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
 *	Gold	:	Float
 *	GoldUnlocks	:	UnityEngine.Object([])
 *	GroupSpeedPercent	:	Float
 *	HeatupPerSecond	:	Float
 *	LV	:	String
 *	LV_Description	:	String
 *	MedalsRequired	:	Integer
 *	NumAI	:	Integer
 *	NumTargetAI	:	Integer
 *	Range	:	Float
 *	RespawnLimit	:	Integer
 *	Silver	:	Float
 *	SilverUnlocks	:	UnityEngine.Object([])
 *	SmokeDuration	:	Float
 *	SmokeInterval	:	Float
 *	SupportDamageFactor	:	Float
 *	TargetAIConfig	:	UnityEngine.Object([])
 *	TemplateID	:	Integer
 *	TrackID	:	Integer
 */

[Serializable]
public class DevilsTriplet_DataMap : IChallenges_DataMap
{
    /// <summary>
    /// BASE_TEMPLATEID 1020100 is shared with Dropper_DataMap and EnergySucker_DataMap.
    /// FIRST_TEMPLATEID here is 1020120, between EnergySucker's 1020100 and Dropper's 1020140, and
    /// neither constant is used inside this class.
    /// </summary>
    public const int BASE_TEMPLATEID = 1020100;
    public const int FIRST_TEMPLATEID = 1020120;
    
    private int m_AILevel;
    private int m_BossAILevel;
    /// <summary>
    /// BossConfig and TargetAIConfig are int arrays that stay null on a parameterless instance.
    /// </summary>
    private int[] m_BossConfig;
    private int m_BossImageID;
    private float m_Bronze = 1f;
    private int[] m_BronzeUnlocks;
    private string m_Direction = string.Empty;
    private float m_Gold = 1f;
    private int[] m_GoldUnlocks;
    /// <summary>
    /// GroupSpeedPercent starts at 1f like every float here. Nothing in this class scales or bounds
    /// it, so callers get the raw map value.
    /// </summary>
    private float m_GroupSpeedPercent = 1f;
    private float m_HeatupPerSecond = 1f;
    private string m_LV = string.Empty;
    private string m_LV_Description = string.Empty;
    private int m_MedalsRequired;
    private int m_NumAI;
    private int m_NumTargetAI;
    /// <summary>
    /// Range is a float here and in EnergySucker_DataMap but an int in Disabler_DataMap. The cast
    /// in each constructor therefore differs, and so does the getter's return type.
    /// </summary>
    private float m_Range = 1f;
    private int m_RespawnLimit;
    private float m_Silver = 1f;
    private int[] m_SilverUnlocks;
    private float m_SmokeDuration = 1f;
    private float m_SmokeInterval = 1f;
    private float m_SupportDamageFactor = 1f;
    private int[] m_TargetAIConfig;
    private int m_TemplateID;
    private int m_TrackID;
    
    public DevilsTriplet_DataMap()
    {
    }
    
    /// <summary>
    /// Reads all 26 keys by exact name, in field order. After it runs no initializer default
    /// remains, and each array field holds the array the map returned rather than a copy.
    /// </summary>
    public DevilsTriplet_DataMap(BinaryDataMap obj)
    {
        m_AILevel = (int)obj["AILevel"];
        m_BossAILevel = (int)obj["BossAILevel"];
        m_BossConfig = (int[])obj["BossConfig"];
        m_BossImageID = (int)obj["BossImageID"];
        m_Bronze = (float)obj["Bronze"];
        m_BronzeUnlocks = (int[])obj["BronzeUnlocks"];
        m_Direction = (string)obj["Direction"];
        m_Gold = (float)obj["Gold"];
        m_GoldUnlocks = (int[])obj["GoldUnlocks"];
        m_GroupSpeedPercent = (float)obj["GroupSpeedPercent"];
        m_HeatupPerSecond = (float)obj["HeatupPerSecond"];
        m_LV = (string)obj["LV"];
        m_LV_Description = (string)obj["LV_Description"];
        m_MedalsRequired = (int)obj["MedalsRequired"];
        m_NumAI = (int)obj["NumAI"];
        m_NumTargetAI = (int)obj["NumTargetAI"];
        m_Range = (float)obj["Range"];
        m_RespawnLimit = (int)obj["RespawnLimit"];
        m_Silver = (float)obj["Silver"];
        m_SilverUnlocks = (int[])obj["SilverUnlocks"];
        m_SmokeDuration = (float)obj["SmokeDuration"];
        m_SmokeInterval = (float)obj["SmokeInterval"];
        m_SupportDamageFactor = (float)obj["SupportDamageFactor"];
        m_TargetAIConfig = (int[])obj["TargetAIConfig"];
        m_TemplateID = (int)obj["TemplateID"];
        m_TrackID = (int)obj["TrackID"];
    }
    ~DevilsTriplet_DataMap()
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
    
    /// <summary>
    /// Returns the stored array itself, so element edits by one caller are seen by all later ones.
    /// </summary>
    public int[] GetBossConfig()
    {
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
    
    public override float GetGold()
    {
        return m_Gold;
    }
    
    public override int[] GetGoldUnlocks()
    {
        return m_GoldUnlocks;
    }
    
    public float GetGroupSpeedPercent()
    {
        return m_GroupSpeedPercent;
    }
    
    public float GetHeatupPerSecond()
    {
        return m_HeatupPerSecond;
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
    
    public int GetNumTargetAI()
    {
        return m_NumTargetAI;
    }
    
    public float GetRange()
    {
        return m_Range;
    }
    
    public int GetRespawnLimit()
    {
        return m_RespawnLimit;
    }
    
    public override float GetSilver()
    {
        return m_Silver;
    }
    
    public override int[] GetSilverUnlocks()
    {
        return m_SilverUnlocks;
    }
    
    public float GetSmokeDuration()
    {
        return m_SmokeDuration;
    }
    
    /// <summary>
    /// SmokeInterval and SmokeDuration are read as two separate floats, and nothing here relates
    /// one to the other.
    /// </summary>
    public float GetSmokeInterval()
    {
        return m_SmokeInterval;
    }
    
    public float GetSupportDamageFactor()
    {
        return m_SupportDamageFactor;
    }
    
    public int[] GetTargetAIConfig()
    {
        return m_TargetAIConfig;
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
