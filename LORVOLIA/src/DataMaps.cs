/*
 * Turns rows of game data into typed, read-only records: game-mode parameters, graphics settings,
 * grid configs, engines, effects, GUI images and windows, challenges, game-mode assets and pickup
 * behaviour. Every class has the same shape. A parameterless constructor leaves the field
 * initializers in place. A constructor taking a BinaryDataMap copies each named entry into a field
 * with a cast. Getters hand the stored fields back, many of them as overrides of the base type. No
 * member writes a field after construction, so an instance is built once per row and then only
 * read.
 */
using UnityEngine;
using LORVOLIA.GameIndependent;

#region Extac
	#region Data_Structures
	using System;



	using LORVOLIA.GameIndependent;
	using LORVOLIA.GameIndependent.Shared.DataMapping;
	#endregion
#endregion

#region Data_Maps

	#region Parameters
	#region FloatParameters_DataMap
	/// <summary>
	/// Holds a game-mode parameter whose value is a float. It adds a default, two bounds and a hide
	/// value to the common identity, text and visibility fields that its base type exposes.
	/// </summary>
	[System.Serializable]
    public class FloatParameters_DataMap    : IGameModeParameters_DataMap
	{
        // ======== Static Data = Base data. Read Only.
		public const int BASE_TEMPLATEID = 1202300;
		public const int FIRST_TEMPLATEID = 1202300;

		private bool	m_Hidden;
		private bool	m_InArcade;
		private bool	m_Optional;
		private int		m_TemplateID;
		/// <summary>
		/// The 1f and empty-string initializers only last with the parameterless constructor; the
		/// BinaryDataMap constructor overwrites every one. Built that way, Minimum, Maximum and
		/// Default all read 1.
		/// </summary>
		private float	m_Default = 1f;
		private string	m_DescriptionLV = string.Empty;
		private float	m_HideValue = 1f;
		private string	m_LV = string.Empty;
		private float	m_Maximum = 1f;
		private float	m_Minimum = 1f;
		private string	m_ObjectName = string.Empty;

		/// <summary>
		/// Leaves the bools false, the template ID 0 and the floats and strings at their
		/// initializers.
		/// </summary>
		public FloatParameters_DataMap () { }

		/// <summary>
		/// Reads eleven keys, one per field, and casts each value to that field's type. Key names
		/// must match the stored names exactly, and each cast expects the stored value to have that
		/// type.
		/// </summary>
		public FloatParameters_DataMap (BinaryDataMap obj) {
			// Default is not checked against Minimum or Maximum. A row with Minimum 0, Maximum 2
			// and Default 5 keeps all three values as stored.
			m_Default = (float)obj["Default"];			
            m_DescriptionLV = (string)obj["DescriptionLV"]; 
            m_Hidden = (bool)obj["Hidden"];    
            m_HideValue = (float)obj["HideValue"];
            m_InArcade = (bool)obj["InArcade"]; 
            m_LV = (string)obj["LV"]; 
            m_Maximum = (float)obj["Maximum"];  
            m_Minimum = (float)obj["Minimum"];
            m_ObjectName = (string)obj["ObjectName"]; 
            m_Optional = (bool)obj["Optional"];   
            m_TemplateID = (int)obj["TemplateID"]; 
		 }

		~FloatParameters_DataMap () { }


        // ======== DataMaping  / common Parameters  
        public override string 		GetDescriptionLV()  { return m_DescriptionLV; }
        public override bool 		GetHidden()         { return m_Hidden; }
        public override bool 		GetInArcade()       { return m_InArcade; }
        public override string 		GetLV()             { return m_LV; }
        public override string 		GetObjectName()     { return m_ObjectName; }
        public override bool 		GetOptional()       { return m_Optional; }
        public override int 		GetTemplateID()     { return m_TemplateID; }

		// ====== DataMaping / FloatParameters
		public float				GetDefault () { return m_Default; }
		public float 				GetMinimum () { return m_Minimum; }
		public float 				GetMaximum () { return m_Maximum; }

        /// <summary>
        /// HideValue is read apart from Default and has no tie to the bounds inside this class.
        /// </summary>
        public float                GetHideValue() { return m_HideValue; }
	}
	#endregion
    #region GenericParameters_DataMap
    /// <summary>
    /// Carries only the common parameter fields, with no value, bounds or hide value.
    /// </summary>
    [System.Serializable]
    public class GenericParameters_DataMap : IGameModeParameters_DataMap
    {
        // ======== Static Data = Base data. Read Only.
        public const int BASE_TEMPLATEID = 1202000;
        public const int FIRST_TEMPLATEID = 1202000;

        private bool m_Hidden;
        private bool m_InArcade;
        private bool m_Optional;
        private int m_TemplateID;
        private string m_DescriptionLV = string.Empty;
        private string m_LV = string.Empty;
        private string m_ObjectName = string.Empty;

        public GenericParameters_DataMap() { }

        /// <summary>
        /// Copies seven keys. Default, Minimum, Maximum and HideValue are not read, so a row that
        /// holds them still loads, just without those entries.
        /// </summary>
        public GenericParameters_DataMap(BinaryDataMap obj)
        {
            // ======== DataMaping  / common Parameters  
            m_DescriptionLV = (string)obj["DescriptionLV"];
            m_Hidden = (bool)obj["Hidden"];
            m_InArcade = (bool)obj["InArcade"];
            m_LV = (string)obj["LV"];
            m_ObjectName = (string)obj["ObjectName"];
            m_Optional = (bool)obj["Optional"];
            m_TemplateID = (int)obj["TemplateID"];
        }

        ~GenericParameters_DataMap() { }


        // ======== DataMaping  / common Parameters  
        public override string GetDescriptionLV() { return m_DescriptionLV; }
        public override bool GetHidden() { return m_Hidden; }
        public override bool GetInArcade() { return m_InArcade; }
        public override string GetLV() { return m_LV; }
        public override string GetObjectName() { return m_ObjectName; }
        public override bool GetOptional() { return m_Optional; }
        public override int GetTemplateID() { return m_TemplateID; }

    }
    #endregion
	#endregion


	#region GameSettings
	// ========================================
	//       GAME SETTINGS DATA [MAPS]
	// ========================================
	// Graphics_DataMap 		A.K.A. GRAPHICS
	[System.Serializable]
	public class Graphics_DataMap : IGameSettings_DataMap
	{
	// ======== Static Data = Base data. Read Only.
		public const int BASE_TEMPLATEID = 2000000;
		public const int FIRST_TEMPLATEID = 2000000;

		/// <summary>
		/// Every graphics setting is an int, even ones that read like switches such as Bloom or
		/// Vsync. No range is enforced, so whatever integer the row holds is returned.
		/// </summary>
		private int		m_AnisotropicTextures;
		private int		m_AntiAliasing;
		private int		m_Bloom;
		private int		m_GameAAPreset;
		private int		m_GameAntiAliasing;
		private int		m_PixelLightCount;
		private int		m_ShadowCascades;
		private int		m_ShadowDistance;
		private int		m_ShadowProjection;
		private int		m_ShadowResolution;
		private int		m_Shadows;
		private int		m_SoftParticles;
		private int		m_TemplateID;
		private int		m_TextureQuality;
		private int		m_Vsync;
		private string	m_LV = string.Empty;

		/// <summary>
		/// Leaves every int at 0 and LV empty.
		/// </summary>
		public Graphics_DataMap () { }

		/// <summary>
		/// Reads sixteen keys in alphabetical order. The order has no effect, because each
		/// assignment stands alone and touches one field.
		/// </summary>
		public Graphics_DataMap (BinaryDataMap obj) {
				m_AnisotropicTextures			=		(int)obj["AnisotropicTextures"];		
				m_AntiAliasing					=		(int)obj["AntiAliasing"];				
				m_Bloom							=		(int)obj["Bloom"];						
				m_GameAAPreset					=		(int)obj["GameAAPreset"];				
				m_GameAntiAliasing				=		(int)obj["GameAntiAliasing"];			
				m_LV							=		(string)obj["LV"];						
				m_PixelLightCount				=		(int)obj["PixelLightCount"];			
				m_ShadowCascades				=		(int)obj["ShadowCascades"];			
				m_ShadowDistance				=		(int)obj["ShadowDistance"];			
				m_ShadowProjection				=		(int)obj["ShadowProjection"];			
				m_ShadowResolution				=		(int)obj["ShadowResolution"];			
				m_Shadows						=		(int)obj["Shadows"];					
				m_SoftParticles					=		(int)obj["SoftParticles"];				
				m_TemplateID					=		(int)obj["TemplateID"];				
				m_TextureQuality				=		(int)obj["TextureQuality"];			
				m_Vsync							=		(int)obj["Vsync"];						
		}

		~Graphics_DataMap () { }

		// ========================
		// DataMaping / GameSettings
		public override int 		GetAnisotropicTextures(){		return 		m_AnisotropicTextures; }
		public override int  		GetAntiAliasing()		 { 	return 		m_AntiAliasing; }
		public override int  		GetBloom()				 {		return 		m_Bloom; }
		public override int  		GetGameAAPreset()		 {		return		m_GameAAPreset; }
		public override int  		GetGameAntiAliasing()	 {		return 		m_GameAntiAliasing; }
		public override string  	GetLV()				 	 {		return 		m_LV; }
		public override int  		GetPixelLightCount()	 {		return 		m_PixelLightCount; }
		public override int  		GetShadowCascades()		 {		return 		m_ShadowCascades; }
		public override int  		GetShadowDistance()		 {		return 		m_ShadowDistance; }
		public override int  		GetShadowProjection()	 {		return 		m_ShadowProjection; }
		public override int  		GetShadowResolution()	 {		return 		m_ShadowResolution; }
		public override int  		GetShadows()			 {		return 		m_Shadows; }
		public override int  		GetSoftParticles()		 {		return 		m_SoftParticles; }
		public override int  		GetTemplateID()			 {		return 		m_TemplateID; }
		public override int  		GetTextureQuality()		 {		return 		m_TextureQuality; }
		public override int  		GetVsync()				 {		return 		m_Vsync; }
	}
	#endregion
	#region HitTheTarget
	// GridConfig_DataMap
	[System.Serializable]
	public class GridConfig_DataMap : ICellMenus_DataMap
	{
	// ======== Static Data = Base data. Read Only.
		public const int BASE_TEMPLATEID = 1002000;
		public const int FIRST_TEMPLATEID = 1002000;

		/// <summary>
		/// Positions stays as raw strings, and nothing here parses them. It has no initializer, so
		/// after the parameterless constructor GetPositions returns null.
		/// </summary>
		private int			m_BaseConfigID;
		private string[]	m_Positions;
		private int			m_TemplateID;
		private string		m_Description = string.Empty;

		public GridConfig_DataMap () { }

		/// <summary>
		/// Reads four keys. Description replaces its empty-string initializer, and BaseConfigID is
		/// kept as a plain int that this class does not look up.
		/// </summary>
		public GridConfig_DataMap (BinaryDataMap obj) {
				m_BaseConfigID					=		(int)obj["BaseConfigID"];										
				m_Description					=		(string)obj["Description"];
                                                        
				m_Positions						=		(string[])obj["Positions"];
                                                        
				m_TemplateID					=		(int)obj["TemplateID"];
		}

		~GridConfig_DataMap () { }

		public int GetBaseConfigID () {
			return m_BaseConfigID; 
		}
		
		public string GetDescription () {
			return m_Description; 
		}
		/// <summary>
		/// Returns the stored array itself, not a copy. A caller that writes into it changes what
		/// every later reader of this instance sees.
		/// </summary>
		public string[] GetPositions () {
			return m_Positions; 
		}
		/// <summary>
		/// Of the getters in this class, only the template ID one is marked override.
		/// </summary>
		public override int GetTemplateID () {
			return m_TemplateID; 
		}
	}
	// Engine_DataMap 		A.K.A. ENGINE
	[System.Serializable]
	public class Engine_DataMap : IParts_DataMap
	{
	// ======== Static Data = Base data. Read Only.
		public const int BASE_TEMPLATEID = 10000;
		public const int FIRST_TEMPLATEID = 10000;

		/// <summary>
		/// GearSpeeds and GearTimes are two independent arrays. This class neither pairs them nor
		/// compares their lengths, so any match between index i of one and index i of the other is
		/// up to the reader.
		/// </summary>
		private int		m_BodyFilter;
		private int		m_CPPUnlock;
		private int		m_EnergyPool;
		private int[]	m_GearSpeeds;
		private float[]	m_GearTimes;
		private int		m_GuiImageID;
		private int		m_Manufacturer;
		private int		m_MaxTurn;
		private int		m_MinTurn;
		private int		m_TemplateID;
		private int		m_ThrottleGain;
		/// <summary>
		/// The float initializers of 1 and the empty strings only last with the parameterless
		/// constructor. After it, the int fields and the template ID are 0 and both gear arrays are
		/// null.
		/// </summary>
		private float	m_AirbrakeGain = 1f;
		private float	m_AirbrakePowah = 1f;
		private string	m_BundleName = string.Empty;
		private float	m_ChargeSpeed = 1f;
		private string	m_LV = string.Empty;
		private string	m_ObjectName = string.Empty;
		private float	m_SteerGain = 1f;

		public Engine_DataMap () { }

		/// <summary>
		/// Reads eighteen keys. ThrottleGain is cast to int while SteerGain and both airbrake
		/// values are floats, so the stored row must use the matching type for each key.
		/// </summary>
		public Engine_DataMap (BinaryDataMap obj) {
				m_AirbrakeGain					=		(float)obj["AirbrakeGain"];				
				m_AirbrakePowah					=		(float)obj["AirbrakePowah"];			
				m_BodyFilter					=		(int)obj["BodyFilter"];				
				m_BundleName					=		(string)obj["BundleName"];				
				m_ChargeSpeed					=		(float)obj["ChargeSpeed"];				
				m_CPPUnlock						=		(int)obj["CPPUnlock"];					
				m_EnergyPool					=		(int)obj["EnergyPool"];				
				// The arrays are stored as cast, with no length or content check. An empty array
				// is kept as empty.
				m_GearSpeeds					=		(int[])obj["GearSpeeds"];				
				m_GearTimes						=		(float[])obj["GearTimes"];				
				m_GuiImageID					=		(int)obj["GuiImageID"];				
				m_LV							=		(string)obj["LV"];						
				m_Manufacturer					=		(int)obj["Manufacturer"];				
				m_MaxTurn						=		(int)obj["MaxTurn"];					
				m_MinTurn						=		(int)obj["MinTurn"];					
				m_ObjectName					=		(string)obj["ObjectName"];				
				m_SteerGain						=		(float)obj["SteerGain"];				
				m_TemplateID					=		(int)obj["TemplateID"];				
				m_ThrottleGain					=		(int)obj["ThrottleGain"];				
		}

		~Engine_DataMap () { }

		public float GetAirbrakeGain () {
			return m_AirbrakeGain;
		}
		public float GetAirbrakePowah () {
			return m_AirbrakePowah;
		}
		/// <summary>
		/// BodyFilter, BundleName, CPPUnlock, GuiImageID, LV, ObjectName and TemplateID are
		/// overrides of the base type. The tuning getters, such as gains, turn limits and gears,
		/// belong to this class alone.
		/// </summary>
		public override int GetBodyFilter () {
			return m_BodyFilter;
		}
		public override string GetBundleName () {
			return m_BundleName;
		}
		public float GetChargeSpeed () {
			return m_ChargeSpeed;
		}
		public override int GetCPPUnlock () {
			return m_CPPUnlock;
		}
		public int GetEnergyPool () {
			return m_EnergyPool;
		}
		/// <summary>
		/// Returns the stored array, not a copy, so writes through it reach this instance.
		/// </summary>
		public int[] GetGearSpeeds () {
			return m_GearSpeeds;
		}
		/// <summary>
		/// Same sharing as GearSpeeds: the caller receives the array held in the field.
		/// </summary>
		public float[] GetGearTimes () {
			return m_GearTimes;
		}
		public override int GetGuiImageID () {
			return m_GuiImageID;
		}
		public override string GetLV () {
			return m_LV;
		}
		public int GetManufacturer () {
			return m_Manufacturer;
		}
		public int GetMaxTurn () {
			return m_MaxTurn;
		}
		public int GetMinTurn () {
			return m_MinTurn;
		}
		public override string GetObjectName () {
			return m_ObjectName;
		}
		public float GetSteerGain () {
			return m_SteerGain;
		}
		public override int GetTemplateID () {
			return m_TemplateID;
		}
		public int GetThrottleGain () {
			return m_ThrottleGain;
		}
	}
	#endregion
	#region FX
	// FX_DataMap 		A.K.A. FX
	[System.Serializable]
	public class FX_DataMap : IFX_DataMap
	{
	// ======== Static Data = Base data. Read Only.
		public const int BASE_TEMPLATEID = 160000;
		public const int FIRST_TEMPLATEID = 160000;

		/// <summary>
		/// An effect entry is only identity and lookup strings: a bundle name, an object name, LV
		/// and a template ID.
		/// </summary>
		private int		m_TemplateID;
		private string	m_BundleName = string.Empty;
		private string	m_LV = string.Empty;
		private string	m_ObjectName = string.Empty;

		public FX_DataMap () { }

		/// <summary>
		/// Reads four keys. Each one overwrites the matching initializer, or the zero template ID.
		/// </summary>
		public FX_DataMap (BinaryDataMap obj) {
				m_BundleName					=		(string)obj["BundleName"];
				m_LV							=		(string)obj["LV"];
				m_ObjectName					=		(string)obj["ObjectName"];
				m_TemplateID					=		(int)obj["TemplateID"];
		}

		~FX_DataMap () { }

		public override string GetBundleName () {
			return m_BundleName;
		}
		public override string GetLV () {
			return m_LV;
		}
		public override string GetObjectName () {
			return m_ObjectName;
		}
		public override int GetTemplateID () {
			return m_TemplateID;
		}
	}
	#endregion
	#region Images

	// GUI_Images_DataMap
	[System.Serializable]
	public class GUI_Images_DataMap : IGUI_DataMap
	{
	// ======== Static Data = Base data. Read Only.
		public const int BASE_TEMPLATEID = 220000;
		public const int FIRST_TEMPLATEID = 220000;

		/// <summary>
		/// Adds DefaultObject to the bundle and object names. It is kept as a separate string, and
		/// nothing here falls back between the two.
		/// </summary>
		private int		m_TemplateID;
		private string	m_BundleName = string.Empty;
		private string	m_DefaultObject = string.Empty;
		private string	m_LV = string.Empty;
		private string	m_ObjectName = string.Empty;

		public GUI_Images_DataMap () { }

		/// <summary>
		/// Reads five keys, one per field.
		/// </summary>
		public GUI_Images_DataMap (BinaryDataMap obj) {
				m_BundleName					=		(string)obj["BundleName"];				
				m_DefaultObject					=		(string)obj["DefaultObject"];			
				m_LV							=		(string)obj["LV"];						
				m_ObjectName					=		(string)obj["ObjectName"];				
				m_TemplateID					=		(int)obj["TemplateID"];				
		}

		~GUI_Images_DataMap () { }

		public override string GetBundleName () {
			return m_BundleName;
		}
		public override string GetDefaultObject () {
			return m_DefaultObject;
		}
		public override string GetLV () {
			return m_LV;
		}
		public override string GetObjectName () {
			return m_ObjectName;
		}
		public override int GetTemplateID () {
			return m_TemplateID;
		}
	}
	// GUI_Windows_DataMap
	[System.Serializable]
	public class GUI_Windows_DataMap : IGUI_DataMap
	{
	// ======== Static Data = Base data. Read Only.
		public const int BASE_TEMPLATEID = 150000;
		public const int FIRST_TEMPLATEID = 150000;

		/// <summary>
		/// Carries no LV and no DefaultObject, unlike the image entry that shares its base type.
		/// </summary>
		private int		m_TemplateID;
		private string	m_BundleName = string.Empty;
		private string	m_ObjectName = string.Empty;

		public GUI_Windows_DataMap () { }

		/// <summary>
		/// Reads three keys. A row holding other entries still loads, because only these three are
		/// read.
		/// </summary>
		public GUI_Windows_DataMap (BinaryDataMap obj) {
				m_BundleName					=		(string)obj["BundleName"];				
				m_ObjectName					=		(string)obj["ObjectName"];				
				m_TemplateID					=		(int)obj["TemplateID"];				
		}

		~GUI_Windows_DataMap () { }

		public override string GetBundleName () {
			return m_BundleName;
		}
		public override string GetObjectName () {
			return m_ObjectName;
		}
		public override int GetTemplateID () {
			return m_TemplateID;
		}
	}
	 #endregion
	 #region HittheTac
	// HitTheTarget_DataMap 		A.K.A. HitTarget
	[System.Serializable]
	public class HitTheTarget_DataMap : IChallenges_DataMap
	{
	// ======== Static Data = Base data. Read Only.
		public const int BASE_TEMPLATEID = 1017000;
		/// <summary>
		/// FIRST_TEMPLATEID is 9 above BASE_TEMPLATEID, unlike the other classes where the two
		/// match. Offset 1 from FIRST gives 1017010, while offset 1 from BASE gives 1017001.
		/// </summary>
		public const int FIRST_TEMPLATEID = 1017009;

		/// <summary>
		/// Each medal tier has its own unlock list. Without the map constructor, all three lists
		/// and the track and config IDs are null or 0.
		/// </summary>
		private int[]	m_BronzeUnlocks;
		private int[]	m_GoldUnlocks;
		private int		m_MedalsRequired;
		private int[]	m_SilverUnlocks;
		private int		m_TargetConfigID;
		private int		m_TemplateID;
		private int		m_TrackID;
		/// <summary>
		/// Bronze, Silver and Gold are plain floats with no order enforced between them. Whether a
		/// larger or smaller value ranks higher is left to the code that compares a result against
		/// them.
		/// </summary>
		private float	m_Bronze = 1f;
		private string	m_Direction = string.Empty;
		private float	m_Gold = 1f;
		private string	m_LV = string.Empty;
		private string	m_LV_Description = string.Empty;
		private float	m_MissPenalty = 1f;
		private float	m_Silver = 1f;

		#region Constructors
		public HitTheTarget_DataMap () { }

		/// <summary>
		/// Reads fourteen keys. The three unlock lists are cast to int[], and the three medal
		/// thresholds and MissPenalty to float.
		/// </summary>
		public HitTheTarget_DataMap (BinaryDataMap obj) {
				m_Bronze						=		(float)obj["Bronze"];					
				m_BronzeUnlocks					=		(int[])obj["BronzeUnlocks"];			
				m_Direction						=		(string)obj["Direction"];				
				m_Gold							=		(float)obj["Gold"];					
				m_GoldUnlocks					=		(int[])obj["GoldUnlocks"];				
				m_LV							=		(string)obj["LV"];						
				m_LV_Description				=		(string)obj["LV_Description"];			
				m_MedalsRequired				=		(int)obj["MedalsRequired"];			
				m_MissPenalty					=		(float)obj["MissPenalty"];				
				m_Silver						=		(float)obj["Silver"];					
				m_SilverUnlocks					=		(int[])obj["SilverUnlocks"];			
				// TargetConfigID and TrackID are stored as raw ints, and this class does not
				// resolve them to other entries.
				m_TargetConfigID				=		(int)obj["TargetConfigID"];			
				m_TemplateID					=		(int)obj["TemplateID"];				
				m_TrackID						=		(int)obj["TrackID"];					
		}

		~HitTheTarget_DataMap () { }
		#endregion

		#region Get methods
		public override float GetBronze () {
			return m_Bronze;
		}
		/// <summary>
		/// Returns the stored array itself. The same holds for the gold and silver unlock getters.
		/// </summary>
		public override int[] GetBronzeUnlocks () {
			return m_BronzeUnlocks;
		}
		public override string GetDirection () {
			return m_Direction;
		}
		public override float GetGold () {
			return m_Gold;
		}
		public override int[] GetGoldUnlocks () {
			return m_GoldUnlocks;
		}
		public override string GetLV () {
			return m_LV;
		}
		public override string GetLV_Description () {
			return m_LV_Description;
		}
		/// <summary>
		/// MedalsRequired is returned as stored. No check ties it to the number of medal tiers.
		/// </summary>
		public override int GetMedalsRequired () {
			return m_MedalsRequired;
		}
		/// <summary>
		/// MissPenalty and TargetConfigID are members of this class only, while the other getters
		/// override the challenge base type.
		/// </summary>
		public float GetMissPenalty () {
			return m_MissPenalty;
		}
		public override float GetSilver () {
			return m_Silver;
		}
		public override int[] GetSilverUnlocks () {
			return m_SilverUnlocks;
		}
		public int GetTargetConfigID () {
			return m_TargetConfigID;
		}
		public override int GetTemplateID () {
			return m_TemplateID;
		}
		public override int GetTrackID () {
			return m_TrackID;
		}

		#endregion
	}
	#endregion
    #region HTT_DataMaps
        // HttAssets_DataMap    A.K.A. HittheTrace_Assets
    [System.Serializable]
    public class HttAssets_DataMap : IGameModeAssets_DataMap
    {
        // ======== Static Data = Base data. Read Only.
        public const int BASE_TEMPLATEID = 1201000;
        public const int FIRST_TEMPLATEID = 1201000;

        /// <summary>
        /// Template IDs for these entries start at 1201000, directly below the generic parameter
        /// range at 1202000.
        /// </summary>
        private int m_TemplateID;
        private string m_BundleName = string.Empty;
        private string m_ObjectName = string.Empty;

        public HttAssets_DataMap() { }

        /// <summary>
        /// Reads three keys; the two strings replace their empty initializers.
        /// </summary>
        public HttAssets_DataMap(BinaryDataMap obj) {
            m_BundleName = (string)obj["BundleName"];
            m_ObjectName = (string)obj["ObjectName"];
            m_TemplateID = (int)obj["TemplateID"];
        }

        ~HttAssets_DataMap() { }

        public override string GetBundleName() {
            return m_BundleName;
        }

        public override string GetObjectName() {
            return m_ObjectName;
        }

        public override int GetTemplateID() {
            return m_TemplateID;
        }
    }
    #endregion
    #region IndividualBehavior
	// IndividualPickupBehaviour_DataMap 		A.K.A. IndividualPickupBehaviour
	[System.Serializable]
	public class IndividualPickupBehaviour_DataMap : IAI_DataMap
	{
	/// <summary>
	/// Both constants equal 300600, so the first ID is the base ID.
	/// </summary>
	public const int BASE_TEMPLATEID = 300600;
	public const int FIRST_TEMPLATEID = 300600;

		/// <summary>
		/// The five Change fields and PickupUsage are stored as ints, with no range applied here.
		/// Their meaning is decided by whatever reads them.
		/// </summary>
		private int		m_ChangeBoostBehaviour;
		private int		m_ChangeDefensiveBehaviour;
		private int		m_ChangeEnergyBehaviour;
		private int		m_ChangeOffensiveBehaviour;
		private int		m_ChangePathfindingBehaviour;
		private int		m_PickupUsage;
		private int		m_TemplateID;
		private string	m_BundleName = string.Empty;
		private string	m_DefaultObject = string.Empty;
		private string	m_LV = string.Empty;
		private string	m_Name = string.Empty;
		private string	m_ObjectName = string.Empty;

		public IndividualPickupBehaviour_DataMap () { }

		/// <summary>
		/// Reads twelve keys. Name and ObjectName are separate entries, and neither one is derived
		/// from the other.
		/// </summary>
		public IndividualPickupBehaviour_DataMap (BinaryDataMap obj) {
				m_BundleName					=		(string)obj["BundleName"];				
				m_ChangeBoostBehaviour			=		(int)obj["ChangeBoostBehaviour"];		
				m_ChangeDefensiveBehaviour		=		(int)obj["ChangeDefensiveBehaviour"];	
				m_ChangeEnergyBehaviour			=		(int)obj["ChangeEnergyBehaviour"];		
				m_ChangeOffensiveBehaviour		=		(int)obj["ChangeOffensiveBehaviour"];	
				m_ChangePathfindingBehaviour	=		(int)obj["ChangePathfindingBehaviour"];
				m_DefaultObject					=		(string)obj["DefaultObject"];			
				m_LV							=		(string)obj["LV"];						
				m_Name							=		(string)obj["Name"];					
				m_ObjectName					=		(string)obj["ObjectName"];				
				m_PickupUsage					=		(int)obj["PickupUsage"];				
				m_TemplateID					=		(int)obj["TemplateID"];				
		}

		~IndividualPickupBehaviour_DataMap () { }

		/// <summary>
		/// BundleName, DefaultObject, LV, ObjectName and TemplateID override the base type. The
		/// behaviour getters and GetName belong to this class alone.
		/// </summary>
		public override string GetBundleName () {
			return m_BundleName;
		}
		public int GetChangeBoostBehaviour () {
			return m_ChangeBoostBehaviour;
		}
		public int GetChangeDefensiveBehaviour () {
			return m_ChangeDefensiveBehaviour;
		}
		public int GetChangeEnergyBehaviour () {
			return m_ChangeEnergyBehaviour;
		}
		public int GetChangeOffensiveBehaviour () {
			return m_ChangeOffensiveBehaviour;
		}
		public int GetChangePathfindingBehaviour () {
			return m_ChangePathfindingBehaviour;
		}
		public override string GetDefaultObject () {
			return m_DefaultObject;
		}
		public override string GetLV () {
			return m_LV;
		}
		/// <summary>
		/// Returns Name as stored, apart from ObjectName and LV, so the three strings can differ
		/// for the same entry.
		/// </summary>
		public string GetName () {
			return m_Name;
		}
		public override string GetObjectName () {
			return m_ObjectName;
		}
		public int GetPickupUsage () {
			return m_PickupUsage;
		}
		public override int GetTemplateID () {
			return m_TemplateID;
		}
	}
	#endregion


#endregion
