/*
 * Holds one pickup-pad record read from a BinaryDataMap: two int arrays (AnzahlPickups and
 * PickupIDs), a Randomize flag, ObjectName and TemplateID. All of them are returned unchanged by
 * getters that override the IPickuppads_DataMap base type. Nothing here checks that the two arrays
 * have equal length.
 */
using System;
using LORVOLIA.GameIndependent.Shared;
using LORVOLIA.GameIndependent.Shared.DataMapping;

[Serializable()]
public class Pickuppads_DataMap : IPickuppads_DataMap
{
	public Pickuppads_DataMap()
	{
	}
	public Pickuppads_DataMap(BinaryDataMap obj)
	{
		// Both arrays are kept as the references the cast yields, and the getters return those
		// same references.
		m_AnzahlPickups = (int[])obj["AnzahlPickups"];
		m_ObjectName = (string)obj["ObjectName"];
		m_PickupIDs = (int[])obj["PickupIDs"];
		m_Randomize = (bool)obj["Randomize"];
		m_TemplateID = (int)obj["TemplateID"];
	}
	~Pickuppads_DataMap()
	{
	}

	// static member variables
	public const int BASE_TEMPLATEID = 130000;
	public const int FIRST_TEMPLATEID = 130000;

	// private member variables
	private int[] m_AnzahlPickups;
	private string m_ObjectName = String.Empty;
	private int[] m_PickupIDs;
	private bool m_Randomize;
	private int m_TemplateID;

	// getters
	public override int[] GetAnzahlPickups()
	{
		return m_AnzahlPickups;
	}

	public override string GetObjectName()
	{
		return m_ObjectName;
	}

	public override int[] GetPickupIDs()
	{
		return m_PickupIDs;
	}

	public override bool GetRandomize()
	{
		return m_Randomize;
	}

	public override int GetTemplateID()
	{
		return m_TemplateID;
	}

}
