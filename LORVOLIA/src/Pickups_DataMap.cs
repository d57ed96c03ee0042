/*
 * Holds one pickup record read from a BinaryDataMap. The map constructor copies seventeen keyed
 * entries into fields, and every getter overrides a member of IPickups_DataMap. Nine entries are
 * arrays: six float (Damage, Mass, ShieldMultiplicator, SplashRadius, Temperatursteigerung,
 * TempsteigerungZiel) and three int (LifeTime, ProjectileSpeed, Schussfrequenz). The class does
 * not require these arrays to share a length. Each getter returns the stored reference unchanged.
 */
using System;
using LORVOLIA.GameIndependent.Shared;
using LORVOLIA.GameIndependent.Shared.DataMapping;

[Serializable()]
public class Pickups_DataMap : IPickups_DataMap
{
	public Pickups_DataMap()
	{
	}
	/// <summary>
	/// Float arrays are cast to float[], so an entry held as a double[] fails the cast rather than
	/// converting. LockonTime likewise needs a float, not a double. A null array entry passes
	/// through as null.
	/// </summary>
	public Pickups_DataMap(BinaryDataMap obj)
	{
		m_BundleName = (string)obj["BundleName"];
		m_Damage = (float[])obj["Damage"];
		m_LifeTime = (int[])obj["LifeTime"];
		m_LockonDistance = (int)obj["LockonDistance"];
		m_LockonTime = (float)obj["LockonTime"];
		m_LV = (string)obj["LV"];
		m_Mass = (float[])obj["Mass"];
		m_Munitionstyp = (int)obj["Munitionstyp"];
		m_ObjectName = (string)obj["ObjectName"];
		m_ProjectileSpeed = (int[])obj["ProjectileSpeed"];
		m_Schussfrequenz = (int[])obj["Schussfrequenz"];
		m_ShieldMultiplicator = (float[])obj["ShieldMultiplicator"];
		m_SplashRadius = (float[])obj["SplashRadius"];
		m_Temperatursteigerung = (float[])obj["Temperatursteigerung"];
		m_TemplateID = (int)obj["TemplateID"];
		m_TempsteigerungZiel = (float[])obj["TempsteigerungZiel"];
		m_TypeName = (string)obj["TypeName"];
	}
	~Pickups_DataMap()
	{
	}

	// static member variables
	public const int BASE_TEMPLATEID = 120000;
	public const int FIRST_TEMPLATEID = 120000;

	// private member variables
	private string m_BundleName = String.Empty;
	private float[] m_Damage;
	private int[] m_LifeTime;
	private int m_LockonDistance;
	/// <summary>
	/// LockonTime starts at 1.0F and every array at null when the parameterless constructor is
	/// used.
	/// </summary>
	private float m_LockonTime = 1.0F;
	private string m_LV = String.Empty;
	private float[] m_Mass;
	private int m_Munitionstyp;
	private string m_ObjectName = String.Empty;
	private int[] m_ProjectileSpeed;
	private int[] m_Schussfrequenz;
	private float[] m_ShieldMultiplicator;
	private float[] m_SplashRadius;
	private float[] m_Temperatursteigerung;
	private int m_TemplateID;
	private float[] m_TempsteigerungZiel;
	private string m_TypeName = String.Empty;

	// getters
	public override string GetBundleName()
	{
		return m_BundleName;
	}

	/// <summary>
	/// Returns the stored array itself; a caller changing an element changes it for every later
	/// reader.
	/// </summary>
	public override float[] GetDamage()
	{
		return m_Damage;
	}

	public override int[] GetLifeTime()
	{
		return m_LifeTime;
	}

	public override int GetLockonDistance()
	{
		return m_LockonDistance;
	}

	public override float GetLockonTime()
	{
		return m_LockonTime;
	}

	public override string GetLV()
	{
		return m_LV;
	}

	public override float[] GetMass()
	{
		return m_Mass;
	}

	public override int GetMunitionstyp()
	{
		return m_Munitionstyp;
	}

	public override string GetObjectName()
	{
		return m_ObjectName;
	}

	public override int[] GetProjectileSpeed()
	{
		return m_ProjectileSpeed;
	}

	public override int[] GetSchussfrequenz()
	{
		return m_Schussfrequenz;
	}

	public override float[] GetShieldMultiplicator()
	{
		return m_ShieldMultiplicator;
	}

	public override float[] GetSplashRadius()
	{
		return m_SplashRadius;
	}

	public override float[] GetTemperatursteigerung()
	{
		return m_Temperatursteigerung;
	}

	public override int GetTemplateID()
	{
		return m_TemplateID;
	}

	public override float[] GetTempsteigerungZiel()
	{
		return m_TempsteigerungZiel;
	}

	public override string GetTypeName()
	{
		return m_TypeName;
	}

}
