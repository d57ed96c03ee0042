/*
 * Holds the settings of one EnergySucker challenge, copied once from a BinaryDataMap. These are
 * the absorption delay and percent, AI and boss setup, group speed, a float range, and the shared
 * medal and unlock values. The getters return the fields unchanged. Shared challenge getters
 * override the IChallenges_DataMap base, and the absorption, AI, boss, speed and range getters are
 * declared here without override.
 */
using System;
using LORVOLIA.GameIndependent.Shared.DataMapping;

/*
 * This class was auto-generated from XML DataMap definition ChallengeEnergySucker 
 * Do not modify unless you are positively sure you know what you're doing.
 *
 *	Key				Type				Comment
 *	-------------------------------------------------------------------
 *	AbsorbtionDelay	:	Float
 *	AbsorbtionPercent	:	Float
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
 *	LV	:	String
 *	LV_Description	:	String
 *	MedalsRequired	:	Integer
 *	NumAI	:	Integer
 *	Range	:	Float
 *	Silver	:	Float
 *	SilverUnlocks	:	UnityEngine.Object([])
 *	TemplateID	:	Integer
 *	TrackID	:	Integer
 */

[Serializable]
public class EnergySucker_DataMap : IChallenges_DataMap
{
    /// <summary>
    /// Both constants are 1020100, the same BASE_TEMPLATEID as DevilsTriplet_DataMap and
    /// Dropper_DataMap, whose FIRST values sit 20 and 40 higher. Neither constant is used in this
    /// class.
    /// </summary>
    public const int BASE_TEMPLATEID = 1020100;
    public const int FIRST_TEMPLATEID = 1020100;
    
    /// <summary>
    /// The Absorbtion fields keep that spelling, and the map constructor looks them up by exactly
    /// those strings.
    /// </summary>
    private float m_AbsorbtionDelay = 1f;
    /// <summary>
    /// AbsorbtionPercent defaults to 1f. Nothing here bounds it or converts it to a fraction, so
    /// callers get the raw map value.
    /// </summary>
    private float m_AbsorbtionPercent = 1f;
    private int m_AILevel;
    private int m_BossAILevel;
    private int[] m_BossConfig;
    private int m_BossImageID;
    private float m_Bronze = 1f;
    private int[] m_BronzeUnlocks;
    private string m_Direction = string.Empty;
    private float m_Gold = 1f;
    private int[] m_GoldUnlocks;
    private float m_GroupSpeedPercent = 1f;
    private string m_LV = string.Empty;
    private string m_LV_Description = string.Empty;
    private int m_MedalsRequired;
    private int m_NumAI;
    private float m_Range = 1f;
    private float m_Silver = 1f;
    private int[] m_SilverUnlocks;
    private int m_TemplateID;
    private int m_TrackID;
    
    public EnergySucker_DataMap()
    {
    }
    
    /// <summary>
    /// Reads all 21 keys in field order, so afterwards no initializer default remains. Each array
    /// field holds the array the map returned, without copying it.
    /// </summary>
    public EnergySucker_DataMap(BinaryDataMap obj)
    {
        m_AbsorbtionDelay = (float)obj["AbsorbtionDelay"];
        m_AbsorbtionPercent = (float)obj["AbsorbtionPercent"];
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
        m_LV = (string)obj["LV"];
        m_LV_Description = (string)obj["LV_Description"];
        m_MedalsRequired = (int)obj["MedalsRequired"];
        m_NumAI = (int)obj["NumAI"];
        m_Range = (float)obj["Range"];
        m_Silver = (float)obj["Silver"];
        m_SilverUnlocks = (int[])obj["SilverUnlocks"];
        m_TemplateID = (int)obj["TemplateID"];
        m_TrackID = (int)obj["TrackID"];
    }
    ~EnergySucker_DataMap()
    {
    }
    
    public float GetAbsorbtionDelay()
    {
        return m_AbsorbtionDelay;
    }
    
    public float GetAbsorbtionPercent()
    {
        return m_AbsorbtionPercent;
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
    /// Returns the stored BossConfig array itself, so callers share it and see any element edits.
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
    
    /// <summary>
    /// Range is returned as a float here, while Disabler_DataMap.GetRange returns an int.
    /// </summary>
    public float GetRange()
    {
        return m_Range;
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
    
    public override int GetTrackID()
    {
        return m_TrackID;
    }

}
