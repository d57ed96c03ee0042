/*
 * Holds one pathfinding-behaviour record read from a BinaryDataMap. Ten keyed entries go into
 * fields in the map constructor and come back unchanged from the getters. The four Use…Path
 * settings are ints rather than bools, so they can hold values other than 0 and 1. This class
 * neither interprets them nor checks how many are set.
 */
using System;
using LORVOLIA.GameIndependent.Shared;
using LORVOLIA.GameIndependent.Shared.DataMapping;

[Serializable()]
public class PathfindingBehaviour_DataMap : IAI_DataMap
{
	public PathfindingBehaviour_DataMap()
	{
	}
	/// <summary>
	/// Every read targets its own field, so the alphabetical order of reads has no effect on the
	/// result.
	/// </summary>
	public PathfindingBehaviour_DataMap(BinaryDataMap obj)
	{
		m_BundleName = (string)obj["BundleName"];
		m_DefaultObject = (string)obj["DefaultObject"];
		m_LV = (string)obj["LV"];
		m_Name = (string)obj["Name"];
		m_ObjectName = (string)obj["ObjectName"];
		m_TemplateID = (int)obj["TemplateID"];
		m_UseEasyPath = (int)obj["UseEasyPath"];
		m_UseHardPath = (int)obj["UseHardPath"];
		m_UseMediumPath = (int)obj["UseMediumPath"];
		m_UseShortestPath = (int)obj["UseShortestPath"];
	}
	~PathfindingBehaviour_DataMap()
	{
	}

	// static member variables
	public const int BASE_TEMPLATEID = 300500;
	public const int FIRST_TEMPLATEID = 300500;

	// private member variables
	private string m_BundleName = String.Empty;
	private string m_DefaultObject = String.Empty;
	private string m_LV = String.Empty;
	private string m_Name = String.Empty;
	private string m_ObjectName = String.Empty;
	private int m_TemplateID;
	/// <summary>
	/// All four path settings are 0 on an instance built with the parameterless constructor.
	/// </summary>
	private int m_UseEasyPath;
	private int m_UseHardPath;
	private int m_UseMediumPath;
	private int m_UseShortestPath;

	// getters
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

	public int GetUseEasyPath()
	{
		return m_UseEasyPath;
	}

	public int GetUseHardPath()
	{
		return m_UseHardPath;
	}

	public int GetUseMediumPath()
	{
		return m_UseMediumPath;
	}

	public int GetUseShortestPath()
	{
		return m_UseShortestPath;
	}

}
