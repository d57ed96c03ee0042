/*
 * Holds the settings of one Disabler challenge, copied once from a BinaryDataMap: medal thresholds
 * and unlocks, lap count, AI and boss setup, and an integer Range. Each getter returns its field
 * unchanged. The medal, unlock, direction, LV, LV_Description, track and template getters override
 * the IChallenges_DataMap base. The lap, AI, boss and range getters are declared here without
 * override.
 */
using System;
using LORVOLIA.GameIndependent.Shared.DataMapping;

/*
 * This class was auto-generated from XML DataMap definition ChallengeDisabler 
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
 *	Laps	:	Integer
 *	LV	:	String
 *	LV_Description	:	String
 *	MedalsRequired	:	Integer
 *	NumAI	:	Integer
 *	Range	:	Integer
 *	Silver	:	Float
 *	SilverUnlocks	:	UnityEngine.Object([])
 *	TemplateID	:	Integer
 *	TrackID	:	Integer
 */

[Serializable]
public class Disabler_DataMap : IChallenges_DataMap
{
    /// <summary>
    /// BASE_TEMPLATEID is 1020000 and FIRST_TEMPLATEID is 1020043, 43 above it. Neither is read in
    /// this class, and a loaded TemplateID is kept as given.
    /// </summary>
    public const int BASE_TEMPLATEID = 1020000;
    public const int FIRST_TEMPLATEID = 1020043;
    
    private int m_AILevel;
    private int m_BossAILevel;
    private int[] m_BossConfig;
    private int m_BossImageID;
    private float m_Bronze = 1f;
    private int[] m_BronzeUnlocks;
    private string m_Direction = string.Empty;
    private float m_Gold = 1f;
    private int[] m_GoldUnlocks;
    private int m_Laps;
    private string m_LV = string.Empty;
    private string m_LV_Description = string.Empty;
    private int m_MedalsRequired;
    private int m_NumAI;
    /// <summary>
    /// Range is an int in this map, unlike the float Range in DevilsTriplet_DataMap and
    /// EnergySucker_DataMap. It is therefore cast with (int) below, and GetRange returns int.
    /// </summary>
    private int m_Range;
    private float m_Silver = 1f;
    private int[] m_SilverUnlocks;
    private int m_TemplateID;
    private int m_TrackID;
    
    public Disabler_DataMap()
    {
    }
    
    /// <summary>
    /// Copies all 19 keys by exact name, and no field keeps its initializer value afterwards.
    /// </summary>
    public Disabler_DataMap(BinaryDataMap obj)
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
        m_Laps = (int)obj["Laps"];
        m_LV = (string)obj["LV"];
        m_LV_Description = (string)obj["LV_Description"];
        m_MedalsRequired = (int)obj["MedalsRequired"];
        m_NumAI = (int)obj["NumAI"];
        m_Range = (int)obj["Range"];
        m_Silver = (float)obj["Silver"];
        m_SilverUnlocks = (int[])obj["SilverUnlocks"];
        m_TemplateID = (int)obj["TemplateID"];
        m_TrackID = (int)obj["TrackID"];
    }
    ~Disabler_DataMap()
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
    /// Returns the BossConfig array itself, which is null on a parameterless instance. Element
    /// changes made by any caller are shared with all others.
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
    
    public int GetNumAI()
    {
        return m_NumAI;
    }
    
    public int GetRange()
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
