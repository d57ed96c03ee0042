/*
 * Carries the settings of one DeathMatch challenge, filled once from a BinaryDataMap and then only
 * read. The BinaryDataMap constructor copies eighteen keys into private fields, and the getters
 * return those fields unchanged. The medal, unlock, direction, LV, LV_Description, track and
 * template getters override members of the IChallenges_DataMap base. The AI, damage, duration,
 * ranking and respawn getters are declared here without override.
 */
using System;
using LORVOLIA.GameIndependent.Shared.DataMapping;

/*
 * This class was auto-generated from XML DataMap definition ChallengeDeathMatch 
 * Do not modify unless you are positively sure you know what you're doing.
 *
 *	Key				Type				Comment
 *	-------------------------------------------------------------------
 *	AILevel	:	Integer
 *	Bronze	:	Float
 *	BronzeUnlocks	:	UnityEngine.Object([])
 *	DamageFactor	:	Float
 *	Direction	:	String
 *	Duration	:	Float
 *	Gold	:	Float
 *	GoldUnlocks	:	UnityEngine.Object([])
 *	HideRanking	:	Boolean
 *	LV	:	String
 *	LV_Description	:	String
 *	MedalsRequired	:	Integer
 *	NumAI	:	Integer
 *	RespawnLimit	:	Integer
 *	Silver	:	Float
 *	SilverUnlocks	:	UnityEngine.Object([])
 *	TemplateID	:	Integer
 *	TrackID	:	Integer
 */

[Serializable]
public class DeathMatch_DataMap : IChallenges_DataMap
{
    /// <summary>
    /// Both constants are unused in this class, and nothing checks a loaded TemplateID against
    /// either. FIRST_TEMPLATEID is 12 above BASE_TEMPLATEID (1015012 - 1015000).
    /// </summary>
    public const int BASE_TEMPLATEID = 1015000;
    public const int FIRST_TEMPLATEID = 1015012;
    
    private int m_AILevel;
    private float m_Bronze = 1f;
    private int[] m_BronzeUnlocks;
    private float m_DamageFactor = 1f;
    private string m_Direction = string.Empty;
    private float m_Duration = 1f;
    private float m_Gold = 1f;
    private int[] m_GoldUnlocks;
    /// <summary>
    /// HideRanking is the only bool field and defaults to false. It keeps that value only when the
    /// parameterless constructor is used.
    /// </summary>
    private bool m_HideRanking;
    private string m_LV = string.Empty;
    private string m_LV_Description = string.Empty;
    private int m_MedalsRequired;
    private int m_NumAI;
    private int m_RespawnLimit;
    private float m_Silver = 1f;
    private int[] m_SilverUnlocks;
    private int m_TemplateID;
    private int m_TrackID;
    
    public DeathMatch_DataMap()
    {
    }
    
    /// <summary>
    /// Reads every key once, in field order. Each string must match the map's key exactly and each
    /// cast must suit the stored value, and after this runs none of the initializer defaults
    /// remain.
    /// </summary>
    public DeathMatch_DataMap(BinaryDataMap obj)
    {
        m_AILevel = (int)obj["AILevel"];
        m_Bronze = (float)obj["Bronze"];
        m_BronzeUnlocks = (int[])obj["BronzeUnlocks"];
        m_DamageFactor = (float)obj["DamageFactor"];
        m_Direction = (string)obj["Direction"];
        m_Duration = (float)obj["Duration"];
        m_Gold = (float)obj["Gold"];
        m_GoldUnlocks = (int[])obj["GoldUnlocks"];
        m_HideRanking = (bool)obj["HideRanking"];
        m_LV = (string)obj["LV"];
        m_LV_Description = (string)obj["LV_Description"];
        m_MedalsRequired = (int)obj["MedalsRequired"];
        m_NumAI = (int)obj["NumAI"];
        m_RespawnLimit = (int)obj["RespawnLimit"];
        m_Silver = (float)obj["Silver"];
        m_SilverUnlocks = (int[])obj["SilverUnlocks"];
        m_TemplateID = (int)obj["TemplateID"];
        m_TrackID = (int)obj["TrackID"];
    }
    ~DeathMatch_DataMap()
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
        // Hands out the stored array reference, not a copy, so edits to its elements show through
        // to every later caller.
        return m_BronzeUnlocks;
    }
    
    public float GetDamageFactor()
    {
        return m_DamageFactor;
    }
    
    public override string GetDirection()
    {
        return m_Direction;
    }
    
    public float GetDuration()
    {
        return m_Duration;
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
    /// Returns the TemplateID read from the map, or 0 on a parameterless instance.
    /// </summary>
    public override int GetTemplateID()
    {
        return m_TemplateID;
    }
    
    public override int GetTrackID()
    {
        return m_TrackID;
    }

}
