/*
 * Holds one AI type's settings read from a binary data map and exposes each one through a getter.
 * Build it either empty, which keeps the field defaults, or from a BinaryDataMap, whose named
 * entries are unboxed into the fields once; after that the object is only read. Getters marked
 * override answer through the base type, and the rest are reachable only through this class.
 */
using System;

using LORVOLIA.GameIndependent.Shared.DataMapping;

[Serializable]
public class AITypes_DataMap : IAI_DataMap
{
	/// <summary>
	/// Both template ID constants hold 300000, so the first ID equals the base.
	/// </summary>
	public const Int32 BASE_TEMPLATEID = 300000;
	public const Int32 FIRST_TEMPLATEID = 300000;
	
	private Int32 m_BoostBehaviour;
	private String m_BundleName = String.Empty;
	private String m_DefaultObject = String.Empty;
	private Int32 m_DefensiveBehaviour;
	private Int32 m_EnergyBehaviour;
	private Int32 m_GuiImageID;
	private String m_LV = String.Empty;
	private Int32 m_MaxPerRace;
	private String m_ObjectName = String.Empty;
	private Int32 m_OffensiveBehaviour;
	private Int32 m_PathfindingBehaviour;
	private Int32 m_PickupBehaviour;
	private Int32 m_ProhibitTemperatureRise;
	/// <summary>
	/// Float modifiers default to 1F rather than 0 for instances built with the parameterless
	/// constructor, while integer fields default to 0 and strings to empty.
	/// </summary>
	private Single m_SpeedMod = 1F;
	private String m_SteeringAbility = String.Empty;
	private Int32 m_TemplateID;
	private Single m_TurnMod = 1F;
	private String m_Type = String.Empty;
	private Single m_UpdateTime = 1F;
	private Single m_VisionScramblerDuration = 1F;
	private Int32 m_WeightForRaceDistribution;
	
	public AITypes_DataMap()
	{
	}
	
	/// <summary>
	/// Each entry is looked up by the exact name of its field and cast. A value that is not of the
	/// cast type throws InvalidCastException, and a null value throws NullReferenceException when
	/// unboxed into an Int32 or Single field.
	/// </summary>
	public AITypes_DataMap( BinaryDataMap obj )
	{
		m_BoostBehaviour = (Int32)obj[ "BoostBehaviour" ];
		// A null entry here replaces the String.Empty default with null, so string getters can
		// return null after this constructor.
		m_BundleName = (String)obj[ "BundleName" ];
		m_DefaultObject = (String)obj[ "DefaultObject" ];
		m_DefensiveBehaviour = (Int32)obj[ "DefensiveBehaviour" ];
		m_EnergyBehaviour = (Int32)obj[ "EnergyBehaviour" ];
		m_GuiImageID = (Int32)obj[ "GuiImageID" ];
		m_LV = (String)obj[ "LV" ];
		m_MaxPerRace = (Int32)obj[ "MaxPerRace" ];
		m_ObjectName = (String)obj[ "ObjectName" ];
		m_OffensiveBehaviour = (Int32)obj[ "OffensiveBehaviour" ];
		m_PathfindingBehaviour = (Int32)obj[ "PathfindingBehaviour" ];
		m_PickupBehaviour = (Int32)obj[ "PickupBehaviour" ];
		m_ProhibitTemperatureRise = (Int32)obj[ "ProhibitTemperatureRise" ];
		// The unboxing cast must match the boxed type exactly: a boxed Double or Int32 under this
		// key fails even though it would convert to Single.
		m_SpeedMod = (Single)obj[ "SpeedMod" ];
		m_SteeringAbility = (String)obj[ "SteeringAbility" ];
		m_TemplateID = (Int32)obj[ "TemplateID" ];
		m_TurnMod = (Single)obj[ "TurnMod" ];
		m_Type = (String)obj[ "Type" ];
		m_UpdateTime = (Single)obj[ "UpdateTime" ];
		m_VisionScramblerDuration = (Single)obj[ "VisionScramblerDuration" ];
		m_WeightForRaceDistribution = (Int32)obj[ "WeightForRaceDistribution" ];
	}
	
	~AITypes_DataMap()
	{
	}
	
	public Int32 GetBoostBehaviour()
	{
		return m_BoostBehaviour;
	}
	
	public override String GetBundleName()
	{
		return m_BundleName;
	}
	
	public override String GetDefaultObject()
	{
		return m_DefaultObject;
	}
	
	public Int32 GetDefensiveBehaviour()
	{
		return m_DefensiveBehaviour;
	}
	
	public Int32 GetEnergyBehaviour()
	{
		return m_EnergyBehaviour;
	}
	
	public Int32 GetGuiImageID()
	{
		return m_GuiImageID;
	}
	
	public override String GetLV()
	{
		return m_LV;
	}
	
	public Int32 GetMaxPerRace()
	{
		return m_MaxPerRace;
	}
	
	public override String GetObjectName()
	{
		return m_ObjectName;
	}
	
	public Int32 GetOffensiveBehaviour()
	{
		return m_OffensiveBehaviour;
	}
	
	public Int32 GetPathfindingBehaviour()
	{
		return m_PathfindingBehaviour;
	}
	
	public Int32 GetPickupBehaviour()
	{
		return m_PickupBehaviour;
	}
	
	public Int32 GetProhibitTemperatureRise()
	{
		return m_ProhibitTemperatureRise;
	}
	
	public Single GetSpeedMod()
	{
		return m_SpeedMod;
	}
	
	public String GetSteeringAbility()
	{
		return m_SteeringAbility;
	}
	
	public override Int32 GetTemplateID()
	{
		return m_TemplateID;
	}
	
	public Single GetTurnMod()
	{
		return m_TurnMod;
	}
	
	public String GetType()
	{
		return m_Type;
	}
	
	public Single GetUpdateTime()
	{
		return m_UpdateTime;
	}
	
	public Single GetVisionScramblerDuration()
	{
		return m_VisionScramblerDuration;
	}
	
	public Int32 GetWeightForRaceDistribution()
	{
		return m_WeightForRaceDistribution;
	}
}
