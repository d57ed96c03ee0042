/*
 * Keeps the game's graphics options in one persistent singleton component and pushes each option
 * into Unity's QualitySettings, the main camera's post-effect components, lights tagged
 * ShadowLight, or the screen mode. Most setters first store the backing field and then either
 * write the engine value directly or call an Update helper that reads the field back, so the field
 * must be assigned before its helper runs. Choosing an overall quality preset fans out through
 * these same setters in one pass, while the custom level instead records the engine's current
 * level as the base. Camera and light effects are looked up fresh on each call and are reapplied
 * whenever a WorldLoaded event arrives. SaveGFXSettings packs the state into a single key=value;
 * string stored under one PlayerPrefs key.
 */
using UnityEngine;
using System.Text;
using LORVOLIA.GameIndependent.Shared.EventSystem;
using LORVOLIA.GameIndependent.Shared.DebugLog;

public partial class GameSettings : MonoBehaviour
{
	#region Nested types and enums.
	
	// Quality Settings:
	// these can be changed both through the interface and Unity's quality slider
	public enum GraphicsQualitySetting
	{
		/// <summary>
		/// Values 0 to 2 double as Unity quality level indices, because UpdateOverallQualityLevel
		/// passes the stored level straight to QualitySettings.SetQualityLevel before switching on
		/// it.
		/// </summary>
		LV_Low		= 0,	// (SM3.0)
		LV_Medium	= 1,	// (SM3.0)
		LV_High		= 2,	// (SM3.0)
		LV_Custom	= 3		// This will make the Settings unable to set the QualitySettings variables (user has edited)
	}
	
	/// <summary>
	/// Raw values are written unchanged to QualitySettings.vSyncCount, so 0 disables vsync and 2
	/// waits for every second vertical blank.
	/// </summary>
	public enum VsyncSetting
	{
		LV_Off				= 0,
		LV_EveryFrame		= 1,
		LV_EverySecondFrame	= 2
	}

	// These are only shadow resolution hints - the maximum shadow resolution is also affected by shadows and rendering settings.
	public enum ShadowResSetting
	{
		LV_Low		= 0,  
		LV_Medium	= 1,
		LV_High		= 2,
	}

    public enum ShadowsSetting
    {
        LV_Off	= 0,
        LV_Hard = 1,
        LV_Soft = 2
    }


	public enum TextureResolution
	{
		LV_Low    = 0,
		LV_Medium = 1,
		LV_High   = 2
	}
	
	/// <summary>
	/// Each value above Off becomes a power-of-two MSAA sample count in GUIAASampleCount, so the
	/// member order matters.
	/// </summary>
	public enum GUIAASetting
	{
		LV_Off    = 0,
		LV_LowAA  = 1,
		LV_MedAA  = 2,
		LV_HighAA = 3
	}
	
	/// <summary>
	/// Values are indices, not counts; ShadowCascadeCount turns 0, 1 and 2 into 1, 2 and 4
	/// cascades.
	/// </summary>
	public enum ShadowCascadesSetting
	{
		LV_OneCascades  = 0,
		LV_TwoCascades  = 1,
		LV_FourCascades = 2
	}
	
	public enum GeneralSetting
	{
		LV_Off = 0,
		LV_Low = 1,
		LV_Medium = 2,
		LV_High = 3
	}
	#endregion
				
	#region Constants.
	/// <summary>
	/// Split the saved config into entries and each entry into key and value, e.g. "Vsync=1;".
	/// </summary>
	private const char CONFIG_SEPARATOR     = ';';
	private const char KEY_VALUE_SEPARATOR  = '=';
	
	// These are the graphics setting keys in the preferences
	private const string GRAPHICS_CONFIG_KEY	= "GRAPHICS_CONFIG";
	private const string QUALITYLEVEL_KEY    	= "OverallQualityLevel";
	private const string ISCUSTOM_KEY	     	= "IsCustomised";
	private const string BASEQUALITYLEVEL_KEY	= "BaseQualityLevel";
	private const string ANSIOLEVEL_KEY      	= "Anisotropic";
	private const string TEXTURERES_KEY      	= "TextureRes";
	private const string GUIAA_KEY           	= "GUIAA";
	private const string GAMEAA_KEY          	= "GameAA";
	private const string GAMEAAPRESET_KEY    	= "GameAAPreset";
	
	private const string SHADOWDIST_KEY      	= "ShadowDist";
	private const string SHADOWTYPE_KEY      	= "ShadowType";
	private const string SHADOWCASCADE_KEY   	= "ShadowCascade";
	private const string SSAO_KEY            	= "SSAO";
	private const string BLOOM_KEY           	= "Bloom";
	private const string VSYNC_KEY           	= "Vsync";
	private const string RESOLUTION_KEY      	= "ScreenResolution";
	private const string FULLSCREEN_KEY      	= "Fullscreen";
	
	/// <summary>
	/// The first two match the member counts of ShadowCascadesSetting and GUIAASetting and must
	/// change with them.
	/// </summary>
	public const int NumShadowCascadeSettings	= 3;
	public const int NumGUIAASettings			= 4;
	public const int NumGameAAPresets			= 7;
	
	/// <summary>
	/// Width-to-height ratios; the Aspect setter uses them as upper bounds and IsValidAspect as
	/// targets within 0.001.
	/// </summary>
	private const float fiveByFour	   = 1.25f;
	private const float fourByThree	   = 1.33333f;
	private const float sixteenByTen   = 1.6f;
	private const float sixteenByNine  = 1.777778f;
	
	/// <summary>
	/// The Low and High presets use these as their shadow distances.
	/// </summary>
	public const float shadowDistanceMin = 60.0f;
	public const float shadowDistanceMax = 1000.0f;
	
	public const int anisoLevelMin = 1;
	public const int anisoLevelMax = 9;
	#endregion
				
    #region Static fields;
    /// <summary>
    /// Set by the first Awake; any later copy destroys its own GameObject instead.
    /// </summary>
    static GameSettings instance;
	#endregion
	
    #region Fields.
    /// <summary>
    /// Created on demand by UpdateResolutionAndCamera and destroyed again when letterboxing is
    /// removed in windowed mode.
    /// </summary>
    Camera   letterBoxCamera = null;

    int      gameSetting_Resolution_Width;
	int      gameSetting_Resolution_Height;
	
	GUIAASetting            gameSetting_GUIAntiAliasing;
    AnisotropicFiltering    gameSetting_Anisotropic;
    int                     gameSetting_AnisoLevel;
    int			            gameSetting_BaseQualitySetting;
    bool		            gameSetting_isCustomised;
	bool		            gameSetting_Fullscreen;
	
	bool		gameSetting_GameAntiAliasingToggle;
	AAMode		gameSetting_GameAntiAliasing;
    bool		gameSetting_SSAO;
    bool		gameSetting_BloomNLens;
    float       gameSetting_ShadowDistance;
    VsyncSetting gameSetting_Vsync;
	TextureResolution	gameSetting_TextureRes;
	LightShadows		gameSetting_Shadows;
	ShadowCascadesSetting	gameSetting_ShadowCascade;
	ShadowResSetting		gameSetting_ShadowResolution;
	int						gameSetting_OverallQualityLevel;
	float           gameSetting_Aspect;
	public string	gameSetting_AspectRatio;
	
	/// <summary>
	/// Set true by SaveGFXSettings; while it is false after loading, Start falls back to
	/// ResetToDefaults.
	/// </summary>
	bool			loadedGraphicsSettings;
	bool			loadedAudioSettings;
	#endregion

    #region Properties
	public static GameSettings Instance {
		get { return instance;}
	}

    public GUIAASetting GameSetting_GUIAntiAliasing {
        get { return gameSetting_GUIAntiAliasing; }
        set {
            // Also compares against the live QualitySettings value, so assigning the same level
            // still reapplies it if something else changed the engine's setting. The enum's
            // numeric value is mapped to an MSAA sample count, for example
            // LV_HighAA gives 8.
            if (value != gameSetting_GUIAntiAliasing || GUIAASampleCount(value) != QualitySettings.antiAliasing) {
                gameSetting_GUIAntiAliasing = value;
                QualitySettings.antiAliasing = GUIAASampleCount(value); // unlikely to cause any more negative effect on GUI than off
            }
        }
    }

    public AnisotropicFiltering GameSetting_Anisotropic {
        get { return gameSetting_Anisotropic; }
        set {
            // Comparing with the live engine value too means an outside change is overwritten even
            // when the stored field already matches.
            if (value != gameSetting_Anisotropic || value != QualitySettings.anisotropicFiltering) {
                gameSetting_Anisotropic = value;
                UpdateAnisotropicFiltering();
            }
        }
    }

    public int GameSetting_AnisoLevel {
        get { return gameSetting_AnisoLevel; }
        set {
            if (value != gameSetting_AnisoLevel || value != (int)QualitySettings.anisotropicFiltering) {
                gameSetting_AnisoLevel = value;
                UpdateAnisotropicFiltering();
            }
        }
    }

    /// <summary>
    /// Written only by the custom branch of UpdateOverallQualityLevel, which copies the engine's
    /// quality level at that moment.
    /// </summary>
    public int GameSetting_BaseQualitySetting { get { return gameSetting_BaseQualitySetting; } }

    /// <summary>
    /// Only flips the flag; no engine value changes here, but SaveGFXSettings uses it to decide how
    /// much to write.
    /// </summary>
    public bool GameSetting_isCustomised {
        get { return gameSetting_isCustomised; }
        set {
            gameSetting_isCustomised = value;
        }
    }

	public bool GameSetting_Fullscreen {
		get { return gameSetting_Fullscreen; }
		set {
			// The field is not written here; SetResolution stores the new flag and reapplies the
			// current width and height with it.
			if (gameSetting_Fullscreen != value) {
				SetResolution (gameSetting_Resolution_Width, gameSetting_Resolution_Height, value);
			}
		}
	}

	public bool GameSetting_GameAntiAliasingToggle {
		get { return gameSetting_GameAntiAliasingToggle; }
		set {
			// only update if values are different
			if (value != gameSetting_GameAntiAliasingToggle) {
				gameSetting_GameAntiAliasingToggle = value;
			}
			// UpdateGameAASetting runs even when the value is unchanged, so any assignment
			// re-syncs the camera effect with the stored state.
			UpdateGameAASetting();
		}
	}

	public AAMode GameSetting_GameAntiAliasing {
		get { return gameSetting_GameAntiAliasing; }
		set {
			// only update if values are different
			if (value != gameSetting_GameAntiAliasing) {
				gameSetting_GameAntiAliasing = value;
			}
			UpdateGameAASetting();
		}
	}

	public bool GameSetting_SSAO {
		get { return gameSetting_SSAO; }
		set 
        {
            // The stored value is always false, whatever is assigned; assigning true only logs a
            // warning.
            gameSetting_SSAO = false;
            if (value)
            {
                DebugLog.Warn("SSAO is not supported any longer.");
            }
        }
	}

	public bool GameSetting_BloomNLens {
		get { return gameSetting_BloomNLens; }
		set {
			if (value != gameSetting_BloomNLens) {
				gameSetting_BloomNLens = value;
			}
			// Runs on every assignment, so setting the same value still re-syncs the bloom
			// component on the current main camera.
			UpdateBloomSetting ();
		}
	}

    public float GameSetting_ShadowDistance {
        get { return gameSetting_ShadowDistance; }
        set {
            // The int cast truncates, so a fractional distance such as 120.5 always enters this
            // block; the inner float comparison then skips the write when the engine already holds
            // 120.5.
            if (value != gameSetting_ShadowDistance || (int)value != QualitySettings.shadowDistance) {
                gameSetting_ShadowDistance = value;
                if (gameSetting_ShadowDistance != QualitySettings.shadowDistance) {
                    QualitySettings.shadowDistance = gameSetting_ShadowDistance;
                }
            }
        }
    }
   
	public VsyncSetting  GameSetting_Vsync  {
		get { return gameSetting_Vsync; }
		set {
			// The enum's raw value is the vSyncCount itself, so LV_EverySecondFrame compares
			// against and writes 2.
			if (value != gameSetting_Vsync || (int)value != QualitySettings.vSyncCount) {
				gameSetting_Vsync = value;
				if ((int)gameSetting_Vsync != QualitySettings.vSyncCount) {
					QualitySettings.vSyncCount = (int)gameSetting_Vsync;
				}
			}
		}
	}

	public TextureResolution GameSetting_TextureRes {
		get { return gameSetting_TextureRes; }
		set {
            if (value != gameSetting_TextureRes || (2 - (int)value) != QualitySettings.masterTextureLimit) {
				gameSetting_TextureRes = value;
				// masterTextureLimit is a mip offset, where 0 is full resolution and higher values
				// are smaller textures, so the enum's raw value is inverted. LV_High writes
				// 0 and LV_Low writes 2.
				if ((2 - (int)gameSetting_TextureRes) != QualitySettings.masterTextureLimit) {
					QualitySettings.masterTextureLimit = 2 - (int)gameSetting_TextureRes;
				}
			}
		}
	}
	
	public LightShadows GameSetting_Shadows {
		get { return gameSetting_Shadows; }
		set {
			if (value != gameSetting_Shadows) {
				gameSetting_Shadows = value;
			}
			// Reapplied on every assignment because newly loaded lights may not yet carry the
			// stored shadow mode.
			UpdateShadowLights();
		}
	}

    public ShadowCascadesSetting GameSetting_ShadowCascade {
        get { return gameSetting_ShadowCascade; }
        set {
            // For LV_FourCascades the stored index is 2, but ShadowCascadeCount gives 4, which is
            // what the engine value is compared against.
            if (value != gameSetting_ShadowCascade || ShadowCascadeCount(value) != QualitySettings.shadowCascades) {
                gameSetting_ShadowCascade = value;
                if (ShadowCascadeCount(gameSetting_ShadowCascade) != QualitySettings.shadowCascades) {
					int cascades = 1;		// default for OneCascades
					// Same mapping as ShadowCascadeCount: index 0, 1, 2 becomes 1, 2, 4 cascades.
					switch(gameSetting_ShadowCascade) {
						case ShadowCascadesSetting.LV_TwoCascades:
							cascades = 2;
							break;
						case ShadowCascadesSetting.LV_FourCascades:
							cascades = 4;
						break;
					}
					QualitySettings.shadowCascades = cascades;
                }
            }
        }
    }

	public ShadowResSetting GameSetting_ShadowResolution {
		get { return gameSetting_ShadowResolution; }
		set {
			// Only stored; this setter applies nothing to the engine.
			if (value != gameSetting_ShadowResolution) {
				gameSetting_ShadowResolution = value;
			}
		}
	}
	
	public int GameSetting_OverallQualityLevel {
		get { return gameSetting_OverallQualityLevel; }
		set {
			if (value != gameSetting_OverallQualityLevel) {
				gameSetting_OverallQualityLevel = value;
			}
			// Runs on every assignment, so reassigning the same preset reapplies all of its
			// values.
			UpdateOverallQualityLevel();
		}
	}
	
	public float GameSetting_Aspect {
		get { return gameSetting_Aspect; }
		set {
			// Only a changed value updates the label, which takes the first bound the aspect does
			// not exceed: 1.25 gives "4:3", 1.6 gives "16:10", and anything above 1.777778, such
			// as 2.33, matches no branch and keeps the previous label.
			if ((gameSetting_Aspect != value)) {
				gameSetting_Aspect = value;
				
		        // 'synthesize' new Aspect Text
        		if (gameSetting_Aspect <= fourByThree) {
			        gameSetting_AspectRatio = "4:3";
		        } else if (gameSetting_Aspect <= sixteenByTen) {
			        gameSetting_AspectRatio = "16:10";
		        } else if (gameSetting_Aspect <= sixteenByNine) {
			        gameSetting_AspectRatio = "16:9";
		        }
            }
		}
	}
	
	public bool LoadedGraphicsSettings{
		get { return loadedGraphicsSettings;}
	}
	public bool LoadedAudioSettings{
		get { return loadedAudioSettings;}
	}
	#endregion
	
    #region MonoBehaviour implmentation code.
    void Awake() {
        // A second instance destroys its whole GameObject, so only the first one lives on across
        // scene loads.
        if (instance != null) {
            Destroy(gameObject);
        } else {
            instance = this;
            DontDestroyOnLoad(this);
        }
    }

    void ConnectEventHandlers() {
        // Unsubscribing first keeps the handler from being registered twice when this runs more
        // than once.
        DisconnectEventHandlers();

		Game.Instance.CentralDispatcher.GameEventDispatcher.SubscribeEventHandler(GameEvent.Id.WorldLoaded, HandleLevelLoaded);
	}

    void DisconnectEventHandlers() {
		Game.Instance.CentralDispatcher.GameEventDispatcher.UnsubscribeEventHandler(GameEvent.Id.WorldLoaded, HandleLevelLoaded);
    }
    void Start() {
		ConnectEventHandlers();

		// Adopts the engine's current quality level, which applies that level's preset through
		// UpdateOverallQualityLevel; a level such as 5 matches no preset and only re-sets the
		// engine level.
		GameSetting_OverallQualityLevel = QualitySettings.GetQualityLevel();
		LoadGFXSettings();
		
		if (!loadedGraphicsSettings) {
			ResetToDefaults();
		}
	}

	/// <summary>
	/// True only within 0.001 of 4:3, 16:10 or 16:9; 1920x1080 gives 1.77778 and passes, while
	/// 1280x1024 gives 1.25 and is rejected.
	/// </summary>
	bool IsValidAspect(float newAspect) {
		float epsilon = 0.001f;
		return (Mathf.Abs(newAspect - fourByThree) <= epsilon) || (Mathf.Abs(newAspect - sixteenByNine) <= epsilon) || (Mathf.Abs(newAspect - sixteenByTen) <= epsilon);
	}

    void ResetToDefaults() {
	}
    /// <summary>
    /// Reapplies the settings that live on the main camera or on tagged lights, since these are
    /// found anew at each call.
    /// </summary>
    void OnLevelWasLoaded() {
		UpdateBloomSetting ();
		UpdateGameAASetting();
		UpdateShadowLights ();
		UpdateSSAOSetting ();
	}
	
	/// <summary>
	/// Bridges the WorldLoaded game event to the same reapply path; the sender and arguments are
	/// ignored.
	/// </summary>
	void HandleLevelLoaded(object sender, ActionEventArgs args) {
		OnLevelWasLoaded();
	}

    #endregion    

    #region Utility methods.
	/// <summary>
	/// Produces e.g. "1920x1080" from the stored size, not from the screen's actual mode.
	/// </summary>
	public string GetCurrentResolutionAsString() {
		return gameSetting_Resolution_Width + "x" + gameSetting_Resolution_Height;
	}

	/// <summary>
	/// LV_LowAA (1) gives 1 &lt;&lt; 1 = 2 samples and LV_MedAA (2) gives 4; Off is special-cased
	/// to 0.
	/// </summary>
	private static int GUIAASampleCount(GUIAASetting setting) {
		return setting == GUIAASetting.LV_Off ? 0 : 1 << (int)setting;
	}

	/// <summary>
	/// Indices 0 and 1 give 1 and 2 cascades; Four is special-cased because index 2 plus one would
	/// give 3.
	/// </summary>
	private static int ShadowCascadeCount(ShadowCascadesSetting setting) {
		return setting == ShadowCascadesSetting.LV_FourCascades ? 4 : (int)setting + 1;
	}
			
	void UpdateAnisotropicFiltering()
	{
		if(gameSetting_Anisotropic != QualitySettings.anisotropicFiltering)
			QualitySettings.anisotropicFiltering = gameSetting_Anisotropic;
	}
	
	/// <summary>
	/// Does nothing without a camera tagged MainCamera or without the post-effect on it; the mode
	/// is copied only while the toggle is on, so a disabled effect keeps its last mode.
	/// </summary>
	void UpdateGameAASetting()
	{
        Camera mainCamera = Camera.main;
		if (mainCamera != null) {
            AntialiasingAsPostEffect AAscript = mainCamera.GetComponent<AntialiasingAsPostEffect>();
            if (AAscript != null) {
                if (AAscript.enabled != gameSetting_GameAntiAliasingToggle) {
                    AAscript.enabled = gameSetting_GameAntiAliasingToggle;
                }
                if (gameSetting_GameAntiAliasingToggle) {
                    AAscript.mode = gameSetting_GameAntiAliasing;
                }
			}			
		}
	}
	
	/// <summary>
	/// Because the SSAO setter always stores false, this can only switch the effect off.
	/// </summary>
	void UpdateSSAOSetting() {
        Camera mainCamera = Camera.main;
		if (mainCamera != null) {
            SSAOEffect SSAOscript = mainCamera.GetComponent<SSAOEffect>() as SSAOEffect;
			if (SSAOscript != null) {
                if (SSAOscript.enabled != gameSetting_SSAO) {
                    SSAOscript.enabled = gameSetting_SSAO;
                }
                if (gameSetting_SSAO) {
                }
			}
		}
	}
	
	/// <summary>
	/// Enables or disables the bloom component on the current main camera to match the stored flag;
	/// with no main camera nothing changes.
	/// </summary>
	void UpdateBloomSetting() {
        Camera mainCamera = Camera.main;
		if (mainCamera != null) {
            BloomAndLensFlares bloomscript = mainCamera.GetComponent<BloomAndLensFlares>() as BloomAndLensFlares;
            if (bloomscript != null) {
                if (bloomscript.enabled != gameSetting_BloomNLens) {
                    bloomscript.enabled = gameSetting_BloomNLens;
                }
                if (gameSetting_BloomNLens) {
                }
			}
		}
	}
	
	/// <summary>
	/// Touches only active GameObjects tagged ShadowLight that carry a Light component; every other
	/// light keeps its own shadow mode.
	/// </summary>
	void UpdateShadowLights() {
		GameObject[] shadowlights = GameObject.FindGameObjectsWithTag("ShadowLight");
		for(int i=0;i< shadowlights.Length; i++)
		{
			Light shadowlight = shadowlights[i].GetComponent<Light>();
			if((shadowlight != null) && (shadowlight.shadows != gameSetting_Shadows))
			{
				shadowlight.shadows = gameSetting_Shadows;
			}
		}
	}
	
	/// <summary>
	/// Preset levels write every value through the public setters, so each one pushes its own
	/// engine or scene change; the Low preset leaves the game AA mode as it was.
	/// </summary>
	void UpdateOverallQualityLevel()
	{
		// if not custom, set these according to set level, else keep them as isCustom handles them
		if (gameSetting_OverallQualityLevel != (int)GraphicsQualitySetting.LV_Custom)
		{
			// The engine level is set first, so the preset values written below override whatever
			// that level brought with it.
			QualitySettings.SetQualityLevel(gameSetting_OverallQualityLevel);
			switch ((GraphicsQualitySetting)gameSetting_OverallQualityLevel)
			{
				case GraphicsQualitySetting.LV_Low:
					GameSetting_Anisotropic			= AnisotropicFiltering.ForceEnable;
					GameSetting_TextureRes			= TextureResolution.LV_Low;
					GameSetting_GUIAntiAliasing		= GUIAASetting.LV_LowAA;
					GameSetting_ShadowDistance		= shadowDistanceMin;
					GameSetting_ShadowCascade		= ShadowCascadesSetting.LV_OneCascades;
					GameSetting_Vsync				= VsyncSetting.LV_Off;
	                GameSetting_Shadows             = LightShadows.None;
	                GameSetting_SSAO                = false;
	                GameSetting_BloomNLens          = false;
	                GameSetting_GameAntiAliasingToggle = false;
	
					break;
				case GraphicsQualitySetting.LV_Medium:
					GameSetting_Anisotropic			= AnisotropicFiltering.ForceEnable;
					GameSetting_TextureRes			= TextureResolution.LV_Medium;
					GameSetting_GUIAntiAliasing		= GUIAASetting.LV_MedAA;
					GameSetting_ShadowDistance		= 120.0f;
					GameSetting_ShadowCascade		= ShadowCascadesSetting.LV_TwoCascades;
					GameSetting_Vsync				= VsyncSetting.LV_Off;
	                GameSetting_Shadows             = LightShadows.Hard;
	                GameSetting_SSAO                = false;
	                GameSetting_BloomNLens          = true;
	                GameSetting_GameAntiAliasingToggle = true;
	                GameSetting_GameAntiAliasing       = AAMode.FXAA1PresetA;
	
					break;
				case GraphicsQualitySetting.LV_High:
					GameSetting_Anisotropic			= AnisotropicFiltering.ForceEnable;
					GameSetting_TextureRes			= TextureResolution.LV_High;
					GameSetting_GUIAntiAliasing		= GUIAASetting.LV_HighAA;
					GameSetting_ShadowDistance		= shadowDistanceMax;
					GameSetting_ShadowCascade		= ShadowCascadesSetting.LV_FourCascades;
					GameSetting_Vsync				= VsyncSetting.LV_EveryFrame;
	                GameSetting_Shadows             = LightShadows.Soft;
	                GameSetting_SSAO                = false;
	                GameSetting_BloomNLens          = true;
	                GameSetting_GameAntiAliasingToggle = true;
	                GameSetting_GameAntiAliasing       = AAMode.FXAA1PresetA;
	
					break;
			}
		} else {
            // Custom keeps every individual value and records the engine's current level as the
            // base to save alongside them.
            gameSetting_BaseQualitySetting = QualitySettings.GetQualityLevel();
			gameSetting_isCustomised = true;
		}
	}
	
    /// <summary>
    /// The stored size must exactly match one of Screen.resolutions; otherwise neither the screen
    /// mode nor the camera rect changes.
    /// </summary>
    void UpdateResolutionAndCamera() {
        bool resIsSupported = false;

		
        for (int i = 0; i < Screen.resolutions.Length; ++i) {
            if (Screen.resolutions[i].width == gameSetting_Resolution_Width && Screen.resolutions[i].height == gameSetting_Resolution_Height) {
				resIsSupported = true;
                break;
			}
		}
		
		if (resIsSupported) {
			Screen.SetResolution(gameSetting_Resolution_Width, gameSetting_Resolution_Height, gameSetting_Fullscreen);

            // E.g. 1920x1080 gives 1.7778; since GameSetting_Aspect receives this same value next,
            // the two ratios compared below are equal.
            float currentAspect = (float)gameSetting_Resolution_Width / (float)gameSetting_Resolution_Height;
           
			// this effects only the aspect, not the resolution height - it returns an approximation of aspect (4:3 or 16:9)
			GameSetting_Aspect = currentAspect;

            // Don't touch letter box for odd aspect
            if (IsValidAspect(currentAspect)) {
                // Remove letter box when windowed 4:3
                if (!gameSetting_Fullscreen && ((int)(currentAspect * 100) / 100.0f) == ((int)(gameSetting_Aspect * 100) / 100.0f)) {
                    // Windowed: the main camera fills the whole window and any existing letterbox
                    // camera is destroyed.
                    Camera.main.rect = new Rect(0.0f, 0.0f, 1.0f, 1.0f);
                    if (letterBoxCamera != null) {
                        Destroy(letterBoxCamera.gameObject);
                    }
                } else {
                    // Centres the main view by splitting the unused fraction evenly; e.g. a stored
                    // aspect of 1.6 against 1.7778 gives ratio 0.1, so x starts at 0.05 with width
                    // 0.9.
                    if (currentAspect > gameSetting_Aspect) {
                        float ratio = 1.0f - (gameSetting_Aspect / currentAspect);
                        Camera.main.rect = new Rect(ratio / 2.0f, 0.0f, 1.0f - ratio, 1.0f);
                    } else {
                        // Same split vertically when the target is wider than the screen, leaving
                        // equal bars above and below.
                        float ratio = 1.0f - (currentAspect / gameSetting_Aspect);
                        Camera.main.rect = new Rect(0.0f, ratio / 2.0f, 1.0f, 1.0f - ratio);
                    }

                    // Created only once; depth int.MinValue renders it before every other camera
                    // and culling mask 0 draws no objects, so it only clears the area outside the
                    // main rect.
                    if (!letterBoxCamera) {
                        letterBoxCamera = new GameObject("LetterBoxCam", typeof(Camera)).camera;
                        letterBoxCamera.depth = int.MinValue;
                        letterBoxCamera.clearFlags = CameraClearFlags.Skybox;
                        letterBoxCamera.backgroundColor = Color.black;
                        letterBoxCamera.cullingMask = 0;
                    }
                }
            }
        }
	}

    /// <summary>
    /// Reapplies only when width, height or fullscreen changed; an unsupported size is still stored
    /// even though UpdateResolutionAndCamera then leaves the screen alone.
    /// </summary>
    public void SetResolution(int newWidth, int newHeight, bool newFullscreen) {
		if (newWidth != gameSetting_Resolution_Width || newHeight != gameSetting_Resolution_Height || newFullscreen != gameSetting_Fullscreen) {
			gameSetting_Resolution_Width = newWidth;
			gameSetting_Resolution_Height = newHeight;
			gameSetting_Fullscreen = newFullscreen;
            UpdateResolutionAndCamera();
		}
	}
	#endregion
    
	#region Pref handling code.
    //Save Graphics settings to local
    public void SaveGFXSettings() {
		// Builds e.g.
		// "ScreenResolution=1920x1080;Fullscreen=True;OverallQualityLevel=2;IsCustomised=False;",
		// with bools written as True/False and enums as their integer values.
		StringBuilder dataBuilder = new StringBuilder(
			RESOLUTION_KEY + KEY_VALUE_SEPARATOR + 
				(gameSetting_Resolution_Width.ToString() + 'x' + gameSetting_Resolution_Height.ToString()) +
				CONFIG_SEPARATOR +
			FULLSCREEN_KEY + KEY_VALUE_SEPARATOR + gameSetting_Fullscreen + CONFIG_SEPARATOR +
			QUALITYLEVEL_KEY + KEY_VALUE_SEPARATOR + gameSetting_OverallQualityLevel + CONFIG_SEPARATOR +
			ISCUSTOM_KEY + KEY_VALUE_SEPARATOR + gameSetting_isCustomised + CONFIG_SEPARATOR);

        // The detailed values are written only for customised settings; otherwise the string holds
        // just the resolution, fullscreen flag, level and custom flag.
        if (gameSetting_isCustomised) {
			dataBuilder.Append(
				BASEQUALITYLEVEL_KEY + KEY_VALUE_SEPARATOR + gameSetting_BaseQualitySetting + CONFIG_SEPARATOR +
				ANSIOLEVEL_KEY	 + KEY_VALUE_SEPARATOR + (int)gameSetting_Anisotropic + CONFIG_SEPARATOR +
				TEXTURERES_KEY   + KEY_VALUE_SEPARATOR + (int)gameSetting_TextureRes + CONFIG_SEPARATOR +
				GUIAA_KEY        + KEY_VALUE_SEPARATOR + (int)gameSetting_GUIAntiAliasing + CONFIG_SEPARATOR +
				GAMEAA_KEY       + KEY_VALUE_SEPARATOR + gameSetting_GameAntiAliasingToggle + CONFIG_SEPARATOR +
				GAMEAAPRESET_KEY + KEY_VALUE_SEPARATOR + (int)gameSetting_GameAntiAliasing + CONFIG_SEPARATOR +
				SHADOWDIST_KEY   + KEY_VALUE_SEPARATOR + gameSetting_ShadowDistance + CONFIG_SEPARATOR +
				SHADOWTYPE_KEY   + KEY_VALUE_SEPARATOR + (int)gameSetting_Shadows + CONFIG_SEPARATOR +
				SHADOWCASCADE_KEY + KEY_VALUE_SEPARATOR + (int)gameSetting_ShadowCascade + CONFIG_SEPARATOR +
				SSAO_KEY + KEY_VALUE_SEPARATOR + gameSetting_SSAO + CONFIG_SEPARATOR +
				BLOOM_KEY   + KEY_VALUE_SEPARATOR + GameSetting_BloomNLens + CONFIG_SEPARATOR +
				VSYNC_KEY   + KEY_VALUE_SEPARATOR + (int)gameSetting_Vsync + CONFIG_SEPARATOR);
        }

        // The whole configuration goes under the single GRAPHICS_CONFIG key, replacing any earlier
        // string.
        PlayerPrefs.SetString(GRAPHICS_CONFIG_KEY, dataBuilder.ToString());

        // Marks graphics settings as present, as reported by LoadedGraphicsSettings.
        loadedGraphicsSettings = true;
    }
    #endregion

}
