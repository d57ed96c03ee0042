/*
 * Holds one link record read from a BinaryDataMap that pairs a PickupID with an
 * IndividualPickupBehaviourID. It also carries BundleName, LV, ObjectName and its own TemplateID.
 * Unlike the other IAI_DataMap records here, it has no DefaultObject or Name entry. Neither ID is
 * looked up or checked in this class.
 */
using System;
using LORVOLIA.GameIndependent.Shared;
using LORVOLIA.GameIndependent.Shared.DataMapping;

[Serializable()]
public class PickupBehaviourToIndividualPickupBehaviour_DataMap : IAI_DataMap
{
	public PickupBehaviourToIndividualPickupBehaviour_DataMap()
	{
	}
	public PickupBehaviourToIndividualPickupBehaviour_DataMap(BinaryDataMap obj)
	{
		m_BundleName = (string)obj["BundleName"];
		m_IndividualPickupBehaviourID = (int)obj["IndividualPickupBehaviourID"];
		m_LV = (string)obj["LV"];
		m_ObjectName = (string)obj["ObjectName"];
		m_PickupID = (int)obj["PickupID"];
		m_TemplateID = (int)obj["TemplateID"];
	}
	~PickupBehaviourToIndividualPickupBehaviour_DataMap()
	{
	}

	// static member variables
	public const int BASE_TEMPLATEID = 310000;
	public const int FIRST_TEMPLATEID = 310000;

	// private member variables
	private string m_BundleName = String.Empty;
	/// <summary>
	/// Both ID fields are 0 when the parameterless constructor is used.
	/// </summary>
	private int m_IndividualPickupBehaviourID;
	private string m_LV = String.Empty;
	private string m_ObjectName = String.Empty;
	private int m_PickupID;
	private int m_TemplateID;

	// getters
	public override string GetBundleName()
	{
		return m_BundleName;
	}

	public int GetIndividualPickupBehaviourID()
	{
		return m_IndividualPickupBehaviourID;
	}

	public override string GetLV()
	{
		return m_LV;
	}

	public override string GetObjectName()
	{
		return m_ObjectName;
	}

	public int GetPickupID()
	{
		return m_PickupID;
	}

	public override int GetTemplateID()
	{
		return m_TemplateID;
	}

}
