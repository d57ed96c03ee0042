/*
 * Holds one offensive-behaviour record read from a BinaryDataMap. The map constructor copies eight
 * keyed entries into fields, and the getters return them unchanged. AttackAngle, AttackRange and
 * Name are reachable only through this concrete type. The other getters override members of
 * IAI_DataMap.
 */
using System;
using LORVOLIA.GameIndependent.Shared;
using LORVOLIA.GameIndependent.Shared.DataMapping;

[Serializable()]
public class OffensiveBehaviour_DataMap : IAI_DataMap
{
	public OffensiveBehaviour_DataMap()
	{
	}
	/// <summary>
	/// Both attack values are unboxed as int. If the indexer yields boxed objects, an entry stored
	/// as a float (say 12.5) throws instead of being rounded. Nothing here checks their range or
	/// sign.
	/// </summary>
	public OffensiveBehaviour_DataMap(BinaryDataMap obj)
	{
		m_AttackAngle = (int)obj["AttackAngle"];
		m_AttackRange = (int)obj["AttackRange"];
		m_BundleName = (string)obj["BundleName"];
		m_DefaultObject = (string)obj["DefaultObject"];
		m_LV = (string)obj["LV"];
		m_Name = (string)obj["Name"];
		m_ObjectName = (string)obj["ObjectName"];
		m_TemplateID = (int)obj["TemplateID"];
	}
	~OffensiveBehaviour_DataMap()
	{
	}

	// static member variables
	public const int BASE_TEMPLATEID = 300300;
	public const int FIRST_TEMPLATEID = 300300;

	// private member variables
	private int m_AttackAngle;
	private int m_AttackRange;
	/// <summary>
	/// String fields start empty, not null, before the map constructor runs.
	/// </summary>
	private string m_BundleName = String.Empty;
	private string m_DefaultObject = String.Empty;
	private string m_LV = String.Empty;
	private string m_Name = String.Empty;
	private string m_ObjectName = String.Empty;
	private int m_TemplateID;

	// getters
	public int GetAttackAngle()
	{
		return m_AttackAngle;
	}

	public int GetAttackRange()
	{
		return m_AttackRange;
	}

	public override string GetBundleName()
	{
		return m_BundleName;
	}

	public override string GetDefaultObject()
	{
		return m_DefaultObject;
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
