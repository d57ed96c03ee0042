/*
 * Holds one integer-parameter record read from a BinaryDataMap. The map constructor copies each
 * keyed entry into a private field, and the getters return those fields unchanged. Getters marked
 * override implement members of the IGameModeParameters_DataMap base type, so callers holding that
 * type can reach them. GetDefault, GetHideValue, GetMaximum and GetMinimum are reachable only
 * through this class. Nothing here checks that Minimum ≤ Default ≤ Maximum.
 */
using System;
using LORVOLIA.GameIndependent.Shared;
using LORVOLIA.GameIndependent.Shared.DataMapping;

[Serializable()]
public class IntegerParameters_DataMap : IGameModeParameters_DataMap
{
	public IntegerParameters_DataMap()
	{
	}
	/// <summary>
	/// If the indexer yields boxed objects, each unboxing cast needs that exact type. For example,
	/// a Maximum stored as a long throws InvalidCastException instead of narrowing to int. The
	/// reads are independent, so their order does not matter.
	/// </summary>
	public IntegerParameters_DataMap(BinaryDataMap obj)
	{
		m_Default = (int)obj["Default"];
		m_DescriptionLV = (string)obj["DescriptionLV"];
		m_Hidden = (bool)obj["Hidden"];
		m_HideValue = (int)obj["HideValue"];
		m_InArcade = (bool)obj["InArcade"];
		m_LV = (string)obj["LV"];
		m_Maximum = (int)obj["Maximum"];
		m_Minimum = (int)obj["Minimum"];
		m_ObjectName = (string)obj["ObjectName"];
		m_Optional = (bool)obj["Optional"];
		m_TemplateID = (int)obj["TemplateID"];
	}
	~IntegerParameters_DataMap()
	{
	}

	// static member variables
	public const int BASE_TEMPLATEID = 1202200;
	public const int FIRST_TEMPLATEID = 1202200;

	// private member variables
	private int m_Default;
	/// <summary>
	/// Strings start empty rather than null, so an instance from the parameterless constructor
	/// returns "" from these getters.
	/// </summary>
	private string m_DescriptionLV = String.Empty;
	private bool m_Hidden;
	private int m_HideValue;
	private bool m_InArcade;
	private string m_LV = String.Empty;
	private int m_Maximum;
	private int m_Minimum;
	private string m_ObjectName = String.Empty;
	private bool m_Optional;
	private int m_TemplateID;

	// getters
	public int GetDefault()
	{
		return m_Default;
	}

	public override string GetDescriptionLV()
	{
		return m_DescriptionLV;
	}

	public override bool GetHidden()
	{
		return m_Hidden;
	}

	public int GetHideValue()
	{
		return m_HideValue;
	}

	public override bool GetInArcade()
	{
		return m_InArcade;
	}

	public override string GetLV()
	{
		return m_LV;
	}

	public int GetMaximum()
	{
		return m_Maximum;
	}

	public int GetMinimum()
	{
		return m_Minimum;
	}

	public override string GetObjectName()
	{
		return m_ObjectName;
	}

	public override bool GetOptional()
	{
		return m_Optional;
	}

	public override int GetTemplateID()
	{
		return m_TemplateID;
	}

}
