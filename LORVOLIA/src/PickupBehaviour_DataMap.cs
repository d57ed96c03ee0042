/*
 * Holds one pickup-behaviour record read from a BinaryDataMap. The map constructor copies eight
 * keyed entries into fields, and the getters return them unchanged. IndividualPickupBehaviours is
 * an int array handed out by reference, so writes through the getter's result change the stored
 * record.
 */
using System;
using LORVOLIA.GameIndependent.Shared;
using LORVOLIA.GameIndependent.Shared.DataMapping;

[Serializable()]
public class PickupBehaviour_DataMap : IAI_DataMap
{
	public PickupBehaviour_DataMap()
	{
	}
	public PickupBehaviour_DataMap(BinaryDataMap obj)
	{
		m_BundleName = (string)obj["BundleName"];
		m_DefaultObject = (string)obj["DefaultObject"];
		m_ExpireAfterSeconds = (int)obj["ExpireAfterSeconds"];
		// Casting a null entry to int[] yields null, which GetIndividualPickupBehaviours then
		// returns.
		m_IndividualPickupBehaviours = (int[])obj["IndividualPickupBehaviours"];
		m_LV = (string)obj["LV"];
		m_Name = (string)obj["Name"];
		m_ObjectName = (string)obj["ObjectName"];
		m_TemplateID = (int)obj["TemplateID"];
	}
	~PickupBehaviour_DataMap()
	{
	}

	// static member variables
	public const int BASE_TEMPLATEID = 300800;
	public const int FIRST_TEMPLATEID = 300800;

	// private member variables
	private string m_BundleName = String.Empty;
	private string m_DefaultObject = String.Empty;
	/// <summary>
	/// ExpireAfterSeconds holds whole numbers only and is 0 on a parameterless-constructed
	/// instance.
	/// </summary>
	private int m_ExpireAfterSeconds;
	private int[] m_IndividualPickupBehaviours;
	private string m_LV = String.Empty;
	private string m_Name = String.Empty;
	private string m_ObjectName = String.Empty;
	private int m_TemplateID;

	// getters
	public override string GetBundleName()
	{
		return m_BundleName;
	}

	public override string GetDefaultObject()
	{
		return m_DefaultObject;
	}

	public int GetExpireAfterSeconds()
	{
		return m_ExpireAfterSeconds;
	}

	public int[] GetIndividualPickupBehaviours()
	{
		return m_IndividualPickupBehaviours;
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
