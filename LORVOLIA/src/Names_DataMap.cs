/*
 * Holds one name record read from a BinaryDataMap, keeping only the LV string and the TemplateID,
 * both exposed through overrides of the INPC_Names_DataMap base type.
 */
using System;
using LORVOLIA.GameIndependent.Shared;
using LORVOLIA.GameIndependent.Shared.DataMapping;

[Serializable()]
public class Names_DataMap : INPC_Names_DataMap
{
	public Names_DataMap()
	{
	}
	public Names_DataMap(BinaryDataMap obj)
	{
		m_LV = (string)obj["LV"];
		m_TemplateID = (int)obj["TemplateID"];
	}
	~Names_DataMap()
	{
	}

	// static member variables
	public const int BASE_TEMPLATEID = 400000;
	public const int FIRST_TEMPLATEID = 400000;

	// private member variables
	private string m_LV = String.Empty;
	private int m_TemplateID;

	// getters
	public override string GetLV()
	{
		return m_LV;
	}

	public override int GetTemplateID()
	{
		return m_TemplateID;
	}

}
