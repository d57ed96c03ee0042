/*
 * Holds one achievement definition read from a binary data map. The BinaryDataMap constructor
 * copies each named entry into a field once, and every getter overrides a base member and just
 * returns its field.
 */
using System;

using LORVOLIA.GameIndependent.Shared.DataMapping;

[Serializable]
public class Achievements_DataMap : IAchievements_DataMap
{
	/// <summary>
	/// Both template ID constants hold 1021000.
	/// </summary>
	public const Int32 BASE_TEMPLATEID = 1021000;
	public const Int32 FIRST_TEMPLATEID = 1021000;
	
	private String m_AchievementType = String.Empty;
	private String m_Category = String.Empty;
	private String m_DescriptionLV = String.Empty;
	private Int32 m_GuiImageID;
	/// <summary>
	/// Unlike the strings, m_Ids has no default, so it stays null for instances built with the
	/// parameterless constructor.
	/// </summary>
	private Int32[] m_Ids;
	private String m_Key = String.Empty;
	private String m_LV = String.Empty;
	private String m_StatsSection = String.Empty;
	private Int32 m_TemplateID;
	private Int32 m_Value;
	
	public Achievements_DataMap()
	{
	}
	
	public Achievements_DataMap( BinaryDataMap obj )
	{
		m_AchievementType = (String)obj[ "AchievementType" ];
		m_Category = (String)obj[ "Category" ];
		m_DescriptionLV = (String)obj[ "DescriptionLV" ];
		m_GuiImageID = (Int32)obj[ "GuiImageID" ];
		// The cast keeps whatever array reference the map returns, and GetIds hands out that same
		// reference, so a caller changing its elements changes this object's data.
		m_Ids = (Int32[])obj[ "Ids" ];
		m_Key = (String)obj[ "Key" ];
		m_LV = (String)obj[ "LV" ];
		m_StatsSection = (String)obj[ "StatsSection" ];
		m_TemplateID = (Int32)obj[ "TemplateID" ];
		m_Value = (Int32)obj[ "Value" ];
	}
	
	~Achievements_DataMap()
	{
	}
	
	public override String GetAchievementType()
	{
		return m_AchievementType;
	}
	
	public override String GetCategory()
	{
		return m_Category;
	}
	
	public override String GetDescriptionLV()
	{
		return m_DescriptionLV;
	}
	
	public override Int32 GetGuiImageID()
	{
		return m_GuiImageID;
	}
	
	public override Int32[] GetIds()
	{
		return m_Ids;
	}
	
	public override String GetKey()
	{
		return m_Key;
	}
	
	public override String GetLV()
	{
		return m_LV;
	}
	
	public override String GetStatsSection()
	{
		return m_StatsSection;
	}
	
	public override Int32 GetTemplateID()
	{
		return m_TemplateID;
	}
	
	public override Int32 GetValue()
	{
		return m_Value;
	}
}
