/*
 * Stores the settings of one DefeatTheEnemy challenge, copied once from a BinaryDataMap and then
 * served unchanged by plain getters. It carries the same medal, unlock, track and AI-count fields
 * as DeathMatch_DataMap. It adds NumTargetAI and a TargetAIConfig array and has no DamageFactor or
 * Duration. The shared challenge getters override the IChallenges_DataMap base, while the target,
 * ranking, respawn and AI getters are declared here without override.
 */
using System;
using LORVOLIA.GameIndependent.Shared.DataMapping;

/*
 * This class was auto-generated from XML DataMap definition ChallengeDefeatTheEnemy 
 * Do not modify unless you are positively sure you know what you're doing.
 *
 *	Key				Type				Comment
 *	-------------------------------------------------------------------
 *	AILevel	:	Integer
 *	Bronze	:	Float
 *	BronzeUnlocks	:	UnityEngine.Object([])
 *	Direction	:	String
 *	Gold	:	Float
 *	GoldUnlocks	:	UnityEngine.Object([])
 *	HideRanking	:	Boolean
 *	LV	:	String
 *	LV_Description	:	String
 *	MedalsRequired	:	Integer
 *	NumAI	:	Integer
 *	NumTargetAI	:	Integer
 *	RespawnLimit	:	Integer
 *	Silver	:	Float
 *	SilverUnlocks	:	UnityEngine.Object([])
 *	TargetAIConfig	:	UnityEngine.Object([])
 *	TemplateID	:	Integer
 *	TrackID	:	Integer
 */

[Serializable]
public class DefeatTheEnemy_DataMap : IChallenges_DataMap
{
    /// <summary>
    /// BASE_TEMPLATEID and FIRST_TEMPLATEID are equal here, both 1016000, and neither is used
    /// inside this class.
    /// </summary>
    public const int BASE_TEMPLATEID = 1016000;
    public const int FIRST_TEMPLATEID = 1016000;
    
    private int m_AILevel;
    private float m_Bronze = 1f;
    private int[] m_BronzeUnlocks;
    private string m_Direction = string.Empty;
    private float m_Gold = 1f;
    private int[] m_GoldUnlocks;
    private bool m_HideRanking;
    private string m_LV = string.Empty;
    private string m_LV_Description = string.Empty;
    private int m_MedalsRequired;
    private int m_NumAI;
    private int m_NumTargetAI;
    private int m_RespawnLimit;
    private float m_Silver = 1f;
    private int[] m_SilverUnlocks;
    /// <summary>
    /// TargetAIConfig is an int array like the unlock lists. It stays null unless the BinaryDataMap
    /// constructor sets it.
    /// </summary>
    private int[] m_TargetAIConfig;
    private int m_TemplateID;
    private int m_TrackID;
    
    public DefeatTheEnemy_DataMap()
    {
    }
    
    /// <summary>
    /// Overwrites every field from the map in one pass. NumTargetAI and the length of
    /// TargetAIConfig are read separately, and nothing here checks that they agree.
    /// </summary>
    public DefeatTheEnemy_DataMap(BinaryDataMap obj)
    {
        m_AILevel = (int)obj["AILevel"];
        m_Bronze = (float)obj["Bronze"];
        m_BronzeUnlocks = (int[])obj["BronzeUnlocks"];
        m_Direction = (string)obj["Direction"];
        m_Gold = (float)obj["Gold"];
        m_GoldUnlocks = (int[])obj["GoldUnlocks"];
        m_HideRanking = (bool)obj["HideRanking"];
        m_LV = (string)obj["LV"];
        m_LV_Description = (string)obj["LV_Description"];
        m_MedalsRequired = (int)obj["MedalsRequired"];
        m_NumAI = (int)obj["NumAI"];
        m_NumTargetAI = (int)obj["NumTargetAI"];
        m_RespawnLimit = (int)obj["RespawnLimit"];
        m_Silver = (float)obj["Silver"];
        m_SilverUnlocks = (int[])obj["SilverUnlocks"];
        m_TargetAIConfig = (int[])obj["TargetAIConfig"];
        m_TemplateID = (int)obj["TemplateID"];
        m_TrackID = (int)obj["TrackID"];
    }
    ~DefeatTheEnemy_DataMap()
    {
    }
    
    public int GetAILevel()
    {
        return m_AILevel;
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
    
    public bool GetHideRanking()
    {
        return m_HideRanking;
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
    
    /// <summary>
    /// Returns the stored array itself, so callers share it with this map and with each other.
    /// </summary>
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
