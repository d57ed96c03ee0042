using System;
using System.ComponentModel;
using System.Xml.Serialization;
using System.Xml.Schema;
using LORVOLIA.GameIndependent.Shared;
using LORVOLIA.GameIndependent.Shared.DataMapping;
using LORVOLIA.GameIndependent.Shared.Utility;

/// <summary>
/// GeneratedCode!
/// </summary>
[Serializable]
public class CellConfig_DataMap : ICellMenus_DataMap
{
    /// <summary>
    /// Both constants are 1001000. TemplateID is read independently of them.
    /// </summary>
    public const int BASE_TEMPLATEID = 1001000;
    public const int FIRST_TEMPLATEID = 1001000;


    public CellConfig_DataMap()
    {
    }
    
    public CellConfig_DataMap(BinaryDataMap obj)
    {
		// Each of the four colours is its own int array. Nothing checks their lengths or that all
		// four are non-null.
		m_Color1 = (int[]) obj["Color1"];
		m_Color2 = (int[]) obj["Color2"];
		m_Color3 = (int[]) obj["Color3"];
		m_Color4 = (int[]) obj["Color4"];
		m_Description = (string) obj["Description"];
		m_TemplateID = (int) obj["TemplateID"];
    }

    ~CellConfig_DataMap()
    {
    }


    private int[] m_Color1;
    private int[] m_Color2;
    private int[] m_Color3;
    private int[] m_Color4;
    private string m_Description = string.Empty;
    private int m_TemplateID;

	/// <summary>
	/// Returns the Parameter Color1
	/// <para>DataType: int[]</para>
	/// </summary>
    public int[] GetColor1()
    {
		// The four colour getters and GetDescription are not overrides. They return the stored
		// arrays and string unchanged, so editing an array alters this config.
		return m_Color1;
    }

	/// <summary>
	/// Returns the Parameter Color2
	/// <para>DataType: int[]</para>
	/// </summary>
    public int[] GetColor2()
    {
		return m_Color2;
    }

	/// <summary>
	/// Returns the Parameter Color3
	/// <para>DataType: int[]</para>
	/// </summary>
    public int[] GetColor3()
    {
		return m_Color3;
    }

	/// <summary>
	/// Returns the Parameter Color4
	/// <para>DataType: int[]</para>
	/// </summary>
    public int[] GetColor4()
    {
		return m_Color4;
    }

	/// <summary>
	/// Returns the Parameter Description
	/// <para>DataType: string</para>
	/// </summary>
    public string GetDescription()
    {
		return m_Description;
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
