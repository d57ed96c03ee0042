using System;
using System.Xml.Serialization;
using System.Xml.Schema;
using LORVOLIA.GameIndependent.Shared;
using LORVOLIA.GameIndependent.Shared.DataMapping;
using LORVOLIA.GameIndependent.Shared.Utility;

/// <summary>
/// GeneratedCode!
/// </summary>
[Serializable]
public class Colors_DataMap : IOpt_Customization_DataMap
{
    /// <summary>
    /// Both constants are 180000, and TemplateID is not compared with them.
    /// </summary>
    public const int BASE_TEMPLATEID = 180000;
    public const int FIRST_TEMPLATEID = 180000;


    public Colors_DataMap()
    {
    }
    
    public Colors_DataMap(BinaryDataMap obj)
    {
		// The entry must already be a LORVOLIAVector3. The new LORVOLIAVector3() initializer is replaced
		// here, so it only matters for the parameterless constructor.
		m_Color = (LORVOLIAVector3) obj["Color"];
		m_CPPUnlock = (int) obj["CPPUnlock"];
		m_GuiImageID = (int) obj["GuiImageID"];
		m_LV = (string) obj["LV"];
		m_TemplateID = (int) obj["TemplateID"];
    }

    ~Colors_DataMap()
    {
    }


    private LORVOLIAVector3 m_Color = new LORVOLIAVector3();
    private int m_CPPUnlock;
    private int m_GuiImageID;
    private string m_LV = string.Empty;
    private int m_TemplateID;

	/// <summary>
	/// Returns the Parameter Color
	/// <para>DataType: LORVOLIAVector3</para>
	/// </summary>
    public LORVOLIAVector3 GetColor()
    {
		// GetColor is the only member that is not an override, so reading the colour needs this
		// concrete type.
		return m_Color;
    }

	/// <summary>
	/// Returns the Parameter CPPUnlock
	/// <para>DataType: int</para>
	/// </summary>
	public override int GetCPPUnlock()
    {
		return m_CPPUnlock;
    }

	/// <summary>
	/// Returns the Parameter GuiImageID
	/// <para>DataType: int</para>
	/// </summary>
	public override int GetGuiImageID()
    {
		return m_GuiImageID;
    }

	/// <summary>
	/// Returns the Parameter LV
	/// <para>DataType: string</para>
	/// </summary>
	public override string GetLV()
    {
		return m_LV;
    }

	/// <summary>
	/// Returns the Parameter TemplateID
	/// <para>DataType: int</para>
	/// </summary>
	public override int GetTemplateID()
    {
		return m_TemplateID;
    }
}
