/*
 * Holds one pickup-usage record read from a BinaryDataMap. At seventeen keyed entries, it is the
 * largest of the IAI_DataMap records here. Seven entries are bools (FrontClear,
 * InsteadOfPrimaryWeapon, NotFirst, OnHit, PositiveTriggerInRange, TargetBehind, UseAfterExpired).
 * Four are ints (Probability, Range, TargetsInRange, TemperatureOver). This class only stores
 * these values and never combines or checks them. Only BundleName, DefaultObject, LV, ObjectName
 * and TemplateID are reachable through the base type.
 */
using System;
using LORVOLIA.GameIndependent.Shared;
using LORVOLIA.GameIndependent.Shared.DataMapping;

[Serializable()]
public class PickupUsage_DataMap : IAI_DataMap
{
	public PickupUsage_DataMap()
	{
	}
	/// <summary>
	/// Flags are unboxed as bool. If the indexer yields boxed objects, a flag stored as the int 1
	/// throws instead of reading as true.
	/// </summary>
	public PickupUsage_DataMap(BinaryDataMap obj)
	{
		m_BundleName = (string)obj["BundleName"];
		m_DefaultObject = (string)obj["DefaultObject"];
		m_FrontClear = (bool)obj["FrontClear"];
		m_InsteadOfPrimaryWeapon = (bool)obj["InsteadOfPrimaryWeapon"];
		m_LV = (string)obj["LV"];
		m_Name = (string)obj["Name"];
		m_NotFirst = (bool)obj["NotFirst"];
		m_ObjectName = (string)obj["ObjectName"];
		m_OnHit = (bool)obj["OnHit"];
		m_PositiveTriggerInRange = (bool)obj["PositiveTriggerInRange"];
		m_Probability = (int)obj["Probability"];
		m_Range = (int)obj["Range"];
		m_TargetBehind = (bool)obj["TargetBehind"];
		m_TargetsInRange = (int)obj["TargetsInRange"];
		m_TemperatureOver = (int)obj["TemperatureOver"];
		m_TemplateID = (int)obj["TemplateID"];
		m_UseAfterExpired = (bool)obj["UseAfterExpired"];
	}
	~PickupUsage_DataMap()
	{
	}

	// static member variables
	public const int BASE_TEMPLATEID = 300700;
	public const int FIRST_TEMPLATEID = 300700;

	// private member variables
	private string m_BundleName = String.Empty;
	private string m_DefaultObject = String.Empty;
	/// <summary>
	/// All bool flags start false with the parameterless constructor.
	/// </summary>
	private bool m_FrontClear;
	private bool m_InsteadOfPrimaryWeapon;
	private string m_LV = String.Empty;
	private string m_Name = String.Empty;
	private bool m_NotFirst;
	private string m_ObjectName = String.Empty;
	private bool m_OnHit;
	private bool m_PositiveTriggerInRange;
	/// <summary>
	/// Probability, Range, TargetsInRange and TemperatureOver are kept exactly as read, negative
	/// values included; no clamping happens here.
	/// </summary>
	private int m_Probability;
	private int m_Range;
	private bool m_TargetBehind;
	private int m_TargetsInRange;
	private int m_TemperatureOver;
	private int m_TemplateID;
	private bool m_UseAfterExpired;

	// getters
	public override string GetBundleName()
	{
		return m_BundleName;
	}

	public override string GetDefaultObject()
	{
		return m_DefaultObject;
	}

	public bool GetFrontClear()
	{
		return m_FrontClear;
	}

	public bool GetInsteadOfPrimaryWeapon()
	{
		return m_InsteadOfPrimaryWeapon;
	}

	public override string GetLV()
	{
		return m_LV;
	}

	public string GetName()
	{
		return m_Name;
	}

	public bool GetNotFirst()
	{
		return m_NotFirst;
	}

	public override string GetObjectName()
	{
		return m_ObjectName;
	}

	public bool GetOnHit()
	{
		return m_OnHit;
	}

	public bool GetPositiveTriggerInRange()
	{
		return m_PositiveTriggerInRange;
	}

	public int GetProbability()
	{
		return m_Probability;
	}

	public int GetRange()
	{
		return m_Range;
	}

	public bool GetTargetBehind()
	{
		return m_TargetBehind;
	}

	public int GetTargetsInRange()
	{
		return m_TargetsInRange;
	}

	public int GetTemperatureOver()
	{
		return m_TemperatureOver;
	}

	public override int GetTemplateID()
	{
		return m_TemplateID;
	}

	public bool GetUseAfterExpired()
	{
		return m_UseAfterExpired;
	}

}
