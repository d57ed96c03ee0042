// Group bases of the data maps: each *_DataMap record class derives from one of these, which declares the
// getters its records share. They are abstract, so BinaryDataMapLoader loads no file for them; DataMapping
// also lists every record under its group (GetAllDataMapsForType<IChallenges_DataMap>()).
using System;
using System.Collections.Generic;
using LORVOLIA.GameIndependent.Shared.DataMapping;

/// <summary>
/// SerializableAttribute is declared with Inherited = false, so every concrete record class needs
/// its own [Serializable] to be binary-serialised. These bases declare no fields, so they add
/// nothing to a record's serialised data.
/// </summary>
[Serializable]
public abstract class IAI_DataMap : IDataMap
{
}

/// <summary>
/// Each getter here is abstract, so adding one stops every record class in this group from
/// compiling until it implements the new getter. Removing one breaks callers that use it through
/// the group type.
/// </summary>
[Serializable]
public abstract class IAchievements_DataMap : IDataMap
{
	public abstract string GetAchievementType();
	public abstract string GetCategory();
	/// <summary>
	/// The description getter is named GetDescriptionLV here and in the game mode parameter and
	/// manufacturer groups, but GetLV_Description in the campaign, campaign tier, challenge,
	/// customization category and medal groups, so code spanning several groups cannot fetch it
	/// under one name.
	/// </summary>
	public abstract string GetDescriptionLV();
	/// <summary>
	/// GetGuiImageID is declared separately in eight of these bases, so calling it through one of
	/// them works only for records of that group.
	/// </summary>
	public abstract int GetGuiImageID();
	public abstract int[] GetIds();
	public abstract string GetKey();
	public abstract string GetStatsSection();
	public abstract int GetValue();
}

[Serializable]
public abstract class ICampaignTiers_DataMap : IDataMap
{
	public abstract int GetCellPrefab();
	public abstract Dictionary<int,int> GetChallenges();
	public abstract int GetGridConfig();
	public abstract string GetLV_Description();
	public abstract int[] GetUnlockables();
}

[Serializable]
public abstract class ICampaigns_DataMap : IDataMap
{
	public abstract int GetCellPrefab();
	public abstract int GetGridConfig();
	public abstract int GetGuiBGImageID();
	public abstract int GetGuiImageID();
	public abstract string GetLV_Description();
	public abstract int GetManufacturerID();
	public abstract int[] GetShips();
	public abstract int[] GetTiers();
}

/// <summary>
/// Like IAI_DataMap and the other empty bases, this declares no getter, so records fetched under
/// this group expose their own fields only after a cast to the concrete record class.
/// </summary>
[Serializable]
public abstract class ICellMenus_DataMap : IDataMap
{
}

[Serializable]
public abstract class IChallenges_DataMap : IDataMap
{
	public abstract float GetBronze();
	public abstract int[] GetBronzeUnlocks();
	public abstract string GetDirection();
	public abstract float GetGold();
	public abstract int[] GetGoldUnlocks();
	public abstract string GetLV_Description();
	public abstract int GetMedalsRequired();
	public abstract float GetSilver();
	public abstract int[] GetSilverUnlocks();
	public abstract int GetTrackID();
}

[Serializable]
public abstract class ICustomizationCategories_DataMap : IDataMap
{
	public abstract int GetGuiImageID();
	public abstract string GetLV_Description();
	public abstract string GetTypeName();
}

[Serializable]
public abstract class IFX_DataMap : IDataMap
{
}

[Serializable]
public abstract class IGUI_DataMap : IDataMap
{
}

[Serializable]
public abstract class IGameModeAssets_DataMap : IDataMap
{
}

[Serializable]
public abstract class IGameModeParameters_DataMap : IDataMap
{
	public abstract string GetDescriptionLV();
	public abstract bool GetHidden();
	public abstract bool GetInArcade();
	public abstract bool GetOptional();
}

[Serializable]
public abstract class IGameSettings_DataMap : IDataMap
{
	/// <summary>
	/// All fourteen settings are ints, and nothing here limits their range, so callers get whatever
	/// value a record holds.
	/// </summary>
	public abstract int GetAnisotropicTextures();
	public abstract int GetAntiAliasing();
	public abstract int GetBloom();
	public abstract int GetGameAAPreset();
	public abstract int GetGameAntiAliasing();
	public abstract int GetPixelLightCount();
	public abstract int GetShadowCascades();
	public abstract int GetShadowDistance();
	public abstract int GetShadowProjection();
	public abstract int GetShadowResolution();
	public abstract int GetShadows();
	public abstract int GetSoftParticles();
	public abstract int GetTextureQuality();
	public abstract int GetVsync();
}

[Serializable]
public abstract class IHTT_Configuration_DataMap : IDataMap
{
	public abstract int GetTargetAssetID();
	public abstract int GetTrackID();
	public abstract int[] GetWaypointIDs();
}

[Serializable]
public abstract class IManufacturer_DataMap : IDataMap
{
	public abstract string[] GetAbilityValues();
	public abstract string[] GetAbilityValues2();
	public abstract int GetDefaultColor1ID();
	public abstract int GetDefaultColor2ID();
	public abstract string GetDescriptionLV();
	public abstract int GetGuiBGImageID();
	public abstract int GetGuiImageID();
	public abstract string GetLVShort();
	public abstract string GetName();
	public abstract string GetQuirkClass();
}

[Serializable]
public abstract class IMedals_DataMap : IDataMap
{
	public abstract string GetLV_Description();
	public abstract int GetPointsWeight();
}

[Serializable]
public abstract class INPC_Names_DataMap : IDataMap
{
}

[Serializable]
public abstract class IOpt_Customization_DataMap : IDataMap
{
	public abstract int GetCPPUnlock();
	public abstract int GetGuiImageID();
}

[Serializable]
public abstract class IParts_DataMap : IDataMap
{
	public abstract int GetBodyFilter();
	public abstract int GetCPPUnlock();
	public abstract int GetGuiImageID();
}

[Serializable]
public abstract class IPickuppads_DataMap : IDataMap
{
	public abstract int[] GetAnzahlPickups();
	public abstract int[] GetPickupIDs();
	public abstract bool GetRandomize();
}

[Serializable]
public abstract class IPickups_DataMap : IDataMap
{
	/// <summary>
	/// Most pickup getters return arrays, while GetLockonDistance, GetLockonTime, GetMunitionstyp
	/// and GetTypeName return one value per record. Nothing here fixes the array lengths, so
	/// callers that index them must stay within what each record supplies.
	/// </summary>
	public abstract float[] GetDamage();
	public abstract int[] GetLifeTime();
	public abstract int GetLockonDistance();
	public abstract float GetLockonTime();
	public abstract float[] GetMass();
	public abstract int GetMunitionstyp();
	public abstract int[] GetProjectileSpeed();
	public abstract int[] GetSchussfrequenz();
	public abstract float[] GetShieldMultiplicator();
	public abstract float[] GetSplashRadius();
	public abstract float[] GetTemperatursteigerung();
	public abstract float[] GetTempsteigerungZiel();
	public abstract string GetTypeName();
}

[Serializable]
public abstract class IProjectiles_DataMap : IDataMap
{
	public abstract bool GetFollowGround();
	public abstract int GetImpactID();
	public abstract int GetMuzzleFlash();
	public abstract float GetProjectileRadius();
	public abstract bool GetSelfColliding();
}

[Serializable]
public abstract class ISound_DataMap : IDataMap
{
	public abstract string GetMasterGroup();
}

[Serializable]
public abstract class IStandardAssets_DataMap : IDataMap
{
}

[Serializable]
public abstract class ITiers_DataMap : IDataMap
{
	public abstract int GetGuiImageID();
	public abstract int GetScrapeDamagePerSecond();
}

[Serializable]
public abstract class ITracks_DataMap : IDataMap
{
	public abstract int GetBackward();
	public abstract int GetGuiBGImageID();
	public abstract int GetGuiGridIconImages();
	public abstract int GetGuiImageID();
	public abstract int GetNumPickupPadConf();
	public abstract int[] GetPickupPadIDsConf1();
	public abstract int[] GetPickupPadIDsConf2();
	public abstract int GetReleased();
	/// <summary>
	/// The ten tiers are separate getters, declared in ordinal string order (GetTier10 after
	/// GetTier1). Picking a tier by number needs a switch over them, and another tier needs a new
	/// abstract getter plus an implementation in every record; ITriggerpads_DataMap declares its
	/// ten parameter getters the same way.
	/// </summary>
	public abstract int[] GetTier1();
	public abstract int[] GetTier10();
	public abstract int[] GetTier2();
	public abstract int[] GetTier3();
	public abstract int[] GetTier4();
	public abstract int[] GetTier5();
	public abstract int[] GetTier6();
	public abstract int[] GetTier7();
	public abstract int[] GetTier8();
	public abstract int[] GetTier9();
	public abstract int[] GetTriggerPadIDs();
}

[Serializable]
public abstract class ITriggerpads_DataMap : IDataMap
{
	public abstract float[] GetTier10Params();
	public abstract float[] GetTier1Params();
	public abstract float[] GetTier2Params();
	public abstract float[] GetTier3Params();
	public abstract float[] GetTier4Params();
	public abstract float[] GetTier5Params();
	public abstract float[] GetTier6Params();
	public abstract float[] GetTier7Params();
	public abstract float[] GetTier8Params();
	public abstract float[] GetTier9Params();
}
