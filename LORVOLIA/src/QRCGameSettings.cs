/*
 * Holds the game's graphics and audio options in a single persistent instance, pushes them into
 * Unity's QualitySettings, Screen, the main camera's image effects, tagged lights and Fabric audio
 * components, and stores them in PlayerPrefs as delimited strings. On Start it reads the engine's
 * quality level, applies the matching preset, then overlays any saved graphics config, or falls
 * back to the current screen at High quality when nothing is saved. Choosing an overall quality
 * level loads a preset through DataMapping and runs each setting's property setter, and most
 * setters write to the engine only when the cached value or the engine state differs. After each
 * LEVEL_LOADED event the camera- and light-bound settings and the saved audio volumes are applied
 * again, since those objects come with the new scene.
 */
using System;
using System.Collections.Generic;
using System.Text;
using UnityEngine;
using Fabric;
using LORVOLIA.GameIndependent.Shared.DataMapping;
using LORVOLIA.GameIndependent.Shared.DebugLog;
using LORVOLIA.GameIndependent.Shared.EventSystem;

/// <summary>
/// GameSettings which configure in-game settings such as graphically settings for customization
/// </summary>
public class QRCGameSettings : MonoBehaviour
{
    /// <summary>
    /// Values 0 to 5 double as Unity quality level indices, since Start and ResetToDefaults cast
    /// between the two, and as offsets into the preset template IDs below.
    /// </summary>
    public enum GraphicsQualitySetting
    {
        LV_Very_Low = 0,
        LV_Low,
        LV_Medium,
        LV_High,
        LV_Very_High,
        LV_Super,
    }

    /// <summary>
    /// Stored as 0 to 3 and written to QualitySettings.masterTextureLimit as 2 minus the value: Low
    /// gives 2, Medium 1, High 0, and Very_High gives -1, which UpdateTextureResolution does not
    /// write.
    /// </summary>
    public enum TextureResolution
    {
        LV_Low = 0,
        LV_Medium,
        LV_High,
        LV_Very_High
    }

    public enum GUIAASetting
    {
        LV_Off = 0,
        LV_LowAA,
        LV_MedAA,
        LV_HighAA
    }

    /// <summary>
    /// The numeric value goes unchanged into QualitySettings.vSyncCount: Off 0, every frame 1,
    /// every second frame 2.
    /// </summary>
    public enum VsyncSetting
    {
        LV_Off = 0,
        LV_EveryFrame,
        LV_EverySecondFrame
    }

    /// <summary>
    /// Value n stands for 1 &lt;&lt; n cascades, so 0, 1 and 2 mean 1, 2 and 4, the counts
    /// QualitySettings.shadowCascades takes.
    /// </summary>
    public enum ShadowCascadesSetting
    {
        LV_OneCascades = 0,
        LV_TwoCascades,
        LV_FourCascades
    }

    /// <summary>
    /// Held only in ShadowResolution; nothing here pushes it to the engine or saves it.
    /// </summary>
    public enum ShadowResSetting
    {
        LV_Low = 0,
        LV_Medium,
        LV_High,
        LV_Very_High
    }

    public enum ShadowsSetting
    {
        LV_Off = 0,
        LV_Hard,
        LV_Soft
    }
    /// <summary>
    /// Preset IDs that UpdateOverallQualityLevel looks up in DataMapping, one per
    /// GraphicsQualitySetting, each 2000000 plus the enum value.
    /// </summary>
    private const int VERY_LOW_QUALITY_TEMPLATEID = 2000000;
    private const int LOW_QUALITY_TEMPLATEID = 2000001;
    private const int MED_QUALITY_TEMPLATEID = 2000002;
    private const int HIGH_QUALITY_TEMPLATEID = 2000003;
    private const int VERY_HIGH_QUALITY_TEMPLATEID = 2000004;
    private const int SUPER_QUALITY_TEMPLATEID = 2000005;

    #region graphics config

    /// <summary>
    /// The graphics config is one PlayerPrefs string of key=value entries, each ending with ';',
    /// such as "BaseQualityLevel=3;ScreenResolution=1920x1080;"; the keys below name those entries.
    /// </summary>
    private const char CONFIG_SEPARATOR = ';';
    private const char KEY_VALUE_SEPARATOR = '=';
    private const string GRAPHICS_CONFIG_KEY = "GRAPHICS_CONFIG";
    private const string QUALITYLEVEL_KEY = "OverallQualityLevel";
    private const string ISCUSTOM_KEY = "IsCustomised";
    private const string BASEQUALITYLEVEL_KEY = "BaseQualityLevel";
    private const string ANSIOLEVEL_KEY = "Anisotropic";
    private const string TEXTURERES_KEY = "TextureRes";
    private const string GUIAA_KEY = "GUIAA";
    private const string GAMEAA_KEY = "GameAA";
    private const string GAMEAAPRESET_KEY = "GameAAPreset";
    private const string SHADOWDIST_KEY = "ShadowDist";
    private const string SHADOWTYPE_KEY = "ShadowType";
    private const string SHADOWCASCADE_KEY = "ShadowCascade";
    private const string SSAO_KEY = "SSAO";
    private const string BLOOM_KEY = "Bloom";
    private const string VSYNC_KEY = "Vsync";
    private const string RESOLUTION_KEY = "ScreenResolution";
    private const string FULLSCREEN_KEY = "Fullscreen";

    #endregion // graphics config

    #region audio config

    /// <summary>
    /// Same character as CONFIG_SEPARATOR: the audio writer joins with this one and the audio
    /// reader splits with the other.
    /// </summary>
    private const char CONFIG_SEPERATOR = ';';
    private const char AUDIO_KEY_VALUE_SEPARATOR = '|';
    /// <summary>
    /// PlayerPrefs key of the string that SaveAudioSettings writes and AudioConfigFromFile reads.
    /// </summary>
    private const string AUDIO_CONFIG_STORAGE_NAME = "AudioConfig_Volumes";

    // paths for component names in Application Volume
    private const string MASTER_COMP_PATH = "_Master";
    /// <summary>
    /// Suffixes appended to the FabricManager object's name to form each slider's Fabric component
    /// path; the same strings are the keys in volumes and in the saved audio string.
    /// </summary>
    private const string EFFECTS_COMP_PATH = "_Master_EffectsSlider";
    private const string ENGINE_COMP_PATH = "_Master_EngineSlider";
    private const string TRACKMUSIC_COMP_PATH = "_Master_TrackMusicSlider";
    private const string GARAGEMUSIC_COMP_PATH = "_Master_GarageMusicSlider";
    private const string UI_COMP_PATH = "_Master_UISlider";

    // need to keep track of loaded value for effects slider

    private Dictionary<string, float> volumes;

    #endregion

    /// <summary>
    /// Set by the first instance to run Awake; any later copy sees it non-null and destroys itself.
    /// </summary>
    private static QRCGameSettings instance = null;

    //	aspect ratio letter box
    private Camera letterBoxCamera;
    /// <summary>
    /// Requested resolution, which can differ from Screen.currentResolution; SetResolution acts
    /// only when these or fullscreen change.
    /// </summary>
    private int resolution_Width;
    private int resolution_Height;
    /// <summary>
    /// Set on a duplicate in Awake so that Start returns at once for it.
    /// </summary>
    private bool markedfordeath = false;

    public static QRCGameSettings Instance
    {
        get { return instance; }
    }

    public static readonly float shadowDistanceMin = 0f; // You can't set it below 0 in the main menu UI
    public static readonly float shadowDistanceMax = 1000f;

    private bool isCustomised = false;

    /// <summary>
    /// Decides whether SaveGFXSettings writes the individual settings; when false, only quality
    /// levels, resolution and fullscreen are saved and the preset supplies the rest on load.
    /// Setting OverallQualityLevel clears it.
    /// </summary>
    public bool IsCustomised
    {
        set { isCustomised = value; }
        get { return isCustomised; }
    }

    /// <summary>
    /// Written by the BaseQualityLevel entry on load and by every OverallQualityLevel set, which
    /// assigns it the same value as the overall level.
    /// </summary>
    QRCGameSettings.GraphicsQualitySetting baseQualitySetting;

    public QRCGameSettings.GraphicsQualitySetting BaseQualitySetting
    {
        get
        {
            return baseQualitySetting; 
        }
    }


    QRCGameSettings.GUIAASetting uiAntiAliasing;

    public QRCGameSettings.GUIAASetting UIAntiAliasing
    {
        // Compares against both the cached value and QualitySettings, so an engine value changed
        // elsewhere is pushed again even when the cached value matches. The enum maps to the MSAA
        // sample count: Off 0, Low 2, Medium 4, High 8.
        set
        {
            int samples = value == QRCGameSettings.GUIAASetting.LV_Off ? 0 : 1 << (int)value;
            if (value != uiAntiAliasing || samples != QualitySettings.antiAliasing)
            {
                uiAntiAliasing = value;
                QualitySettings.antiAliasing = samples;
            }
        }
        get { return uiAntiAliasing; }
    }

    AnisotropicFiltering anisotropic;

    /// <summary>
    /// Writes through UpdateAnisotropicFiltering when the value differs from the cached field or
    /// from QualitySettings.anisotropicFiltering.
    /// </summary>
    public AnisotropicFiltering Anisotropic
    {
        set
        {
            if (value != anisotropic || value != QualitySettings.anisotropicFiltering)
            {
                anisotropic = value;
                UpdateAnisotropicFiltering();
            }
        }
        get { return anisotropic; }
    }

    bool fullscreen = false;

    /// <summary>
    /// Does not assign the field itself: SetResolution stores the new mode together with the
    /// current width and height and then applies all three.
    /// </summary>
    public bool Fullscreen
    {
        set
        {
            if (fullscreen != value)
            {
                SetResolution(resolution_Width, resolution_Height, value);
            }
        }
        get { return fullscreen; }
    }

    bool gameAntiAliasingToggle = false;

    /// <summary>
    /// Compared only with the cached field; UpdateGameAASetting then enables or disables the post
    /// effect on whatever camera is main right now.
    /// </summary>
    public bool GameAntiAliasingToggle
    {
        set
        {
            if (value != gameAntiAliasingToggle)
            {
                gameAntiAliasingToggle = value;
                UpdateGameAASetting();
            }
        }
        get { return gameAntiAliasingToggle; }
    }

    AAMode gameAntiAliasing;

    /// <summary>
    /// A new mode reaches the camera only while GameAntiAliasingToggle is on, because
    /// UpdateGameAASetting skips the mode otherwise.
    /// </summary>
    public AAMode GameAntiAliasing
    {
        set
        {
            if (value != gameAntiAliasing)
            {
                gameAntiAliasing = value;
                UpdateGameAASetting();
            }
        }
        get { return gameAntiAliasing; }
    }

    bool bloomNLens = false;

    /// <summary>
    /// Toggles BloomAndLensFlares on the main camera, except while the last loaded level is the
    /// main menu stage.
    /// </summary>
    public bool BloomNLens
    {
        set
        {
            if (value != bloomNLens)
            {
                bloomNLens = value;
                UpdateBloomSetting();
            }
        }
        get { return bloomNLens; }
    }

    float shadowDistance;

    /// <summary>
    /// Writes straight to QualitySettings.shadowDistance when the value or the engine's distance
    /// differs.
    /// </summary>
    public float ShadowDistance
    {
        set
        {
            if (value != shadowDistance || (int)value != QualitySettings.shadowDistance)
            {
                shadowDistance = value;
                QualitySettings.shadowDistance = shadowDistance;
            }
        }
        get { return shadowDistance; }
    }

    QRCGameSettings.VsyncSetting vsync;

    /// <summary>
    /// Also pushed again when the engine's vSyncCount has moved away from the cached value, such as
    /// after SetQualityLevel switches the engine to another level's values.
    /// </summary>
    public QRCGameSettings.VsyncSetting Vsync
    {
        set
        {
            if (value != vsync || (int)value != QualitySettings.vSyncCount)
            {
                vsync = value;
                QualitySettings.vSyncCount = (int)vsync;
            }
        }
        get { return vsync; }
    }

    QRCGameSettings.TextureResolution textureRes;

    /// <summary>
    /// Also re-applies when masterTextureLimit no longer equals 2 minus the value, as after a
    /// quality level change elsewhere.
    /// </summary>
    public QRCGameSettings.TextureResolution TextureRes
    {
        set
        {
            if(value != textureRes || (2 - (int)value) != QualitySettings.masterTextureLimit)
            {
                textureRes = value;
                UpdateTextureResolution();
            }
        }
        get { return textureRes; }
    }

    LightShadows shadows;

    public LightShadows Shadows
    {
        set
        {
            if (value != shadows)
            {
                shadows = value;
                UpdateShadowLights();
            }
        }
        get { return shadows; }
    }

    QRCGameSettings.ShadowCascadesSetting shadowCascade;

    public QRCGameSettings.ShadowCascadesSetting ShadowCascade
    {
        get { return shadowCascade; }
        set
        {
            // 1 << value gives the cascade count to compare: One (0) gives 1, Two (1) gives 2,
            // Four (2) gives 4.
            if (value != shadowCascade || (1 << (int)value) != QualitySettings.shadowCascades)
            {
                shadowCascade = value;
                // The switch yields the same count; a value outside the enum leaves it at one
                // cascade.
                int setting = 1;
                switch (shadowCascade)
                {
                    case QRCGameSettings.ShadowCascadesSetting.LV_OneCascades:                        
                        break;
                    case QRCGameSettings.ShadowCascadesSetting.LV_TwoCascades:
                        setting = 2;
                        break;
                    case QRCGameSettings.ShadowCascadesSetting.LV_FourCascades:
                        setting = 4;
                        break;
                }

                if (setting != QualitySettings.shadowCascades)
                {
                    QualitySettings.shadowCascades = setting;
                }
            } 
        }
    }

    QRCGameSettings.ShadowResSetting shadowResoultion;

    public QRCGameSettings.ShadowResSetting ShadowResolution
    {
        get { return shadowResoultion; }
        set { shadowResoultion = value; }
    }

    QRCGameSettings.GraphicsQualitySetting overallQualityLevel;

    /// <summary>
    /// Runs even when the level is unchanged: it resets the base level, clears isCustomised and
    /// overwrites every preset-driven setting, so custom values must be set after it.
    /// </summary>
    public QRCGameSettings.GraphicsQualitySetting OverallQualityLevel
    {
        set
        {
            overallQualityLevel = value;
            baseQualitySetting = value;
            isCustomised = false;
            UpdateOverallQualityLevel();
        }
        get { return overallQualityLevel; }
    }

    float aspect;
    public string aspectRatio;
    /// <summary>
    /// Labels the ratio by the first bound it does not exceed: 1280/1024 = 1.25 gives "5:4",
    /// 1680/1050 = 1.6 gives "16:10", 1920/1080 ≈ 1.7777778 gives "16:9". A ratio above 1.777778
    /// keeps the previous label. The value is also the reference ratio that
    /// UpdateResolutionAndCamera letterboxes against.
    /// </summary>
    public float Aspect
    {
        set
        {
            if(aspect != value)
            {
                aspect = value;
                if(aspect <= fiveByFour)
                {
                    aspectRatio = "5:4";
                }
                else if(aspect <= fourByThree)
                {
                    aspectRatio = "4:3";
                }
                else if (aspect <= sixteenByTen)
                {
                    aspectRatio = "16:10";
                }
                else if (aspect <= sixteenByNine)
                {
                    aspectRatio = "16:9";
                }
            }
        }
        get { return aspect; }
    }

    private const float fiveByFour = 1.25f;
    private const float fourByThree = 1.33333f;
    private const float sixteenByTen = 1.6f;
    private const float sixteenByNine = 1.777778f;

    private bool IsValidAspect(float newAspect)
    {
        const float epsilon = 0.001f;

        return (newAspect - fiveByFour <= epsilon ||
            newAspect - fourByThree <= epsilon ||
            newAspect - sixteenByNine <= epsilon ||
            newAspect - sixteenByTen <= epsilon);
    }

    /// <summary>
    /// True after a load that completes without an exception, or after a save; while it is false,
    /// Start falls back to ResetToDefaults.
    /// </summary>
    private bool loadedGraphicsSettings = false;

    public bool LoadedGraphicsSettings
    {
        get { return loadedGraphicsSettings; }
    }

    /// <summary>
    /// Level name from the last LEVEL_LOADED event; UpdateBloomSetting compares it with the main
    /// menu stage.
    /// </summary>
    private string lastLoadedLevel = String.Empty;

    /// <summary>
    /// Returns the current resolution as <width>x<height> as string.
    /// </summary>
    /// <returns></returns>
    public string GetCurrentResolutionAsString ()
    {
        // Same format as the saved ScreenResolution entry, such as "1920x1080".
        return resolution_Width + "x" + resolution_Height;
    }

    /// <summary>
    /// Awake - Called when the scipt instance is being loaded.
    /// </summary>
    void Awake()
    {
        // Keeps one instance: a later copy destroys its GameObject and flags itself so its Start
        // does nothing.
        if (instance != null)
        {
            markedfordeath = true;
            Destroy(gameObject);
            return;
        }
        instance = this;
        DontDestroyOnLoad(this);
        ConnectEventHandlers();
    }

    /// <summary>
    /// Hooks HandleLevelLoaded to LEVEL_LOADED on Game's central dispatcher, unsubscribing it
    /// first.
    /// </summary>
    private void ConnectEventHandlers()
    {
        DisconnectEventHandlers();
        Game.Instance.CentralDispatcher.GameEventDispatcher.SubscribeEventHandler((int)GameEventDispatcher.EventType.LEVEL_LOADED, new ActionEventHandler(HandleLevelLoaded));
    }

    private void DisconnectEventHandlers()
    {
        Game.Instance.CentralDispatcher.GameEventDispatcher.UnsubscribeEventHandler((int)GameEventDispatcher.EventType.LEVEL_LOADED, new ActionEventHandler(HandleLevelLoaded));
    }

    // Use this for initialization
    void Start()
    {
        if (markedfordeath)
        {
            return;
        }

        // Casts the engine's current quality index to the enum and applies that preset, so
        // settings start from what the engine runs even when nothing is saved.
        OverallQualityLevel = (GraphicsQualitySetting)QualitySettings.GetQualityLevel();
        // set the resolution and fullscreen will reset the screen if any of the player prefs values are different to current resolution and current screen mode
        
        LoadGFXSettings();

        // No saved config was found: use the current screen and switch to High quality.
        if (!loadedGraphicsSettings)
        {            
            ResetToDefaults();
        }      
    }

    void ResetToDefaults()
    {
        fullscreen = Screen.fullScreen;
        resolution_Width = Screen.currentResolution.width;
        resolution_Height = Screen.currentResolution.height;
        SetResolution(resolution_Width, resolution_Height, fullscreen);
        // Records the current screen ratio as the reference aspect for later letterboxing.
        Aspect = (float)resolution_Width / resolution_Height;

        // Applies the High preset and then moves the engine to the same level; if the engine is
        // already at High, neither step runs.
        if (QualitySettings.GetQualityLevel() != (int)GraphicsQualitySetting.LV_High)
        {
            OverallQualityLevel = GraphicsQualitySetting.LV_High;
            QualitySettings.SetQualityLevel((int)overallQualityLevel);
        }
    }

    /// <summary>
    /// Stores the request and calls UpdateResolutionAndCamera only when width, height or fullscreen
    /// differ; the stored values change even if that update then rejects the size.
    /// </summary>
    public void SetResolution(int newWidth, int newHeight, bool newFullscreen)
    {
        if (newWidth != resolution_Width || newHeight != resolution_Height || newFullscreen != fullscreen)
        {
            resolution_Width = newWidth;
            resolution_Height = newHeight;
            fullscreen = newFullscreen;
            UpdateResolutionAndCamera();
        }
    }

    /// <summary>
    /// Settings bound to scene objects are reapplied, because each scene brings its own main
    /// camera, effects and tagged lights; audio volumes are reread from PlayerPrefs.
    /// </summary>
    void LevelWasLoaded()
    {
        UpdateBloomSetting();
        UpdateGameAASetting();
        UpdateShadowLights();
        LoadAudioSettings();
    }

    private void HandleLevelLoaded(object sender, ActionEventArgs args)
    {
        // Cleared first, so with no data it stays empty; a LevelName that is not a string becomes
        // null through the as cast.
        lastLoadedLevel = string.Empty;
        if (args != null && args.Data != null)
        {
            lastLoadedLevel = args.Data["LevelName"] as string;
        }
        
        LevelWasLoaded();
    }

    #region Load/Save Methods

    /// <summary>
    /// Loads the GFX settings from playerprefs money and sets up corresponding variables.
    /// </summary>
    public void LoadGFXSettings()
    {
        // With nothing saved it returns without setting loadedGraphicsSettings, so Start falls
        // back to defaults.
        if (!PlayerPrefs.HasKey(GRAPHICS_CONFIG_KEY))
        {
            DebugLog.Warn("PlayerPrefs don't contain graphics config entry: " + GRAPHICS_CONFIG_KEY);
            return;
        }

        // Starts from the current screen so that a config without ScreenResolution or Fullscreen
        // entries keeps the present values.
        int curWidth = Screen.currentResolution.width;
        int curHeight = Screen.currentResolution.height;
        bool curFullScreen = Screen.fullScreen;
        // The screen as it stands is the aspect that a loaded resolution is letterboxed against.
        Aspect = (float)curWidth / curHeight;
        int qualityLevel = QualitySettings.GetQualityLevel();

        string configString = PlayerPrefs.GetString(GRAPHICS_CONFIG_KEY);
        // Entries are applied in stored order, and that order matters: the quality entries reapply
        // a preset and clear isCustomised, so the save writes them before IsCustomised and the
        // individual settings, which then override the preset.
        List<string> configEntries = new List<string>(configString.Split(CONFIG_SEPARATOR));


        for (int i = 0; i < configEntries.Count; i++)
        {
            // The save ends every entry with ';', so the last element of the split is empty.
            if(configEntries[i] == string.Empty)
            {
                // empty config entry
                continue;
            }

            string[] keyValue = configEntries[i].Split(KEY_VALUE_SEPARATOR);
            // An entry without exactly one '=' is logged and skipped; a value that fails int, bool
            // or float parsing throws and ends the load before loadedGraphicsSettings is set.
            if (keyValue.Length != 2)
            {
                DebugLog.Warn("Malformed GFX config: '" + configEntries[i] + "'");
                continue;
            }

            string key = keyValue[0];
            string value = keyValue[1];
            switch (key)
            {
                case BASEQUALITYLEVEL_KEY:
                    // Sets the engine level first so its built-in values belong to that level,
                    // then reapplies the preset through OverallQualityLevel.
                    baseQualitySetting = (GraphicsQualitySetting)int.Parse(value);
                    QualitySettings.SetQualityLevel((int)baseQualitySetting);
                    //need to overwrite these options from our own values below
                    OverallQualityLevel = baseQualitySetting;
                    break;
                case RESOLUTION_KEY:
                    // "1920x1080" splits into 1920 and 1080; these are applied after the loop,
                    // together with fullscreen, in one SetResolution call.
                    string[] splitResolution = value.Split('x');
                    curWidth = int.Parse(splitResolution[0]);
                    curHeight = int.Parse(splitResolution[1]);
                    break;
                case FULLSCREEN_KEY:
                    curFullScreen = bool.Parse(value);
                    break;
                case QUALITYLEVEL_KEY:
                    qualityLevel = int.Parse(value);
                    // Applies this level's preset and clears isCustomised, so the IsCustomised
                    // entry has to come after it.
                    OverallQualityLevel = (GraphicsQualitySetting)qualityLevel;
                    break;
                case ISCUSTOM_KEY:
                    isCustomised = bool.Parse(value);
                    break;
                case ANSIOLEVEL_KEY:
                    Anisotropic = (AnisotropicFiltering)int.Parse(value);
                    break;
                case TEXTURERES_KEY:
                    TextureRes = (QRCGameSettings.TextureResolution)int.Parse(value);
                    break;
                case GUIAA_KEY:
                    UIAntiAliasing = (GUIAASetting)int.Parse(value);
                    break;
                case GAMEAA_KEY:
                    GameAntiAliasingToggle = bool.Parse(value);
                    break;
                case GAMEAAPRESET_KEY:
                    GameAntiAliasing = (AAMode)int.Parse(value);
                    break;
                case SHADOWDIST_KEY:
                    ShadowDistance = float.Parse(value);
                    break;
                case SHADOWTYPE_KEY:
                    Shadows = (LightShadows)int.Parse(value);
                    break;
                case SHADOWCASCADE_KEY:
                    ShadowCascade = (ShadowCascadesSetting)int.Parse(value);
                    break;
                case BLOOM_KEY:
                    BloomNLens = bool.Parse(value);
                    break;
                case VSYNC_KEY:
                    Vsync = (VsyncSetting)int.Parse(value);
                    break;
                default:
                    break;
            }
        }

        // Resolution is applied once, after all entries, so width, height and fullscreen change
        // together.
        SetResolution(curWidth, curHeight, curFullScreen);
        loadedGraphicsSettings = true;
    }

    /// <summary>
    /// Saves the GFX settings to playerprefs money.
    /// </summary>
    public void SaveGFXSettings()
    {
        // Quality levels, resolution, fullscreen and the customised flag are written on every
        // save, in the order LoadGFXSettings relies on.
        StringBuilder configString = new StringBuilder(BASEQUALITYLEVEL_KEY + KEY_VALUE_SEPARATOR + ((int)baseQualitySetting).ToString()
                                + CONFIG_SEPARATOR
                                + RESOLUTION_KEY + KEY_VALUE_SEPARATOR + resolution_Width.ToString() + "x" + resolution_Height.ToString()
                                + CONFIG_SEPARATOR
                                + FULLSCREEN_KEY + KEY_VALUE_SEPARATOR + fullscreen.ToString()
                                + CONFIG_SEPARATOR
                                + QUALITYLEVEL_KEY + KEY_VALUE_SEPARATOR + ((int)overallQualityLevel).ToString()
                                + CONFIG_SEPARATOR
                                + ISCUSTOM_KEY + KEY_VALUE_SEPARATOR + isCustomised.ToString()
                                + CONFIG_SEPARATOR);

        // Individual settings are written only when customised; otherwise the overall level's
        // preset supplies them on load.
        if (isCustomised)
        {
            configString.Append(ANSIOLEVEL_KEY + KEY_VALUE_SEPARATOR + ((int)anisotropic).ToString()
                            + CONFIG_SEPARATOR
                            + TEXTURERES_KEY + KEY_VALUE_SEPARATOR + ((int)textureRes).ToString()
                            + CONFIG_SEPARATOR
                            + GUIAA_KEY + KEY_VALUE_SEPARATOR + ((int)uiAntiAliasing).ToString()
                            + CONFIG_SEPARATOR
                            + GAMEAA_KEY + KEY_VALUE_SEPARATOR + gameAntiAliasingToggle.ToString()
                            + CONFIG_SEPARATOR
                            + GAMEAAPRESET_KEY + KEY_VALUE_SEPARATOR + ((int)gameAntiAliasing).ToString()
                            + CONFIG_SEPARATOR
                            + SHADOWDIST_KEY + KEY_VALUE_SEPARATOR + shadowDistance.ToString()
                            + CONFIG_SEPARATOR
                            + SHADOWTYPE_KEY + KEY_VALUE_SEPARATOR + ((int)shadows).ToString()
                            + CONFIG_SEPARATOR
                            + SHADOWCASCADE_KEY + KEY_VALUE_SEPARATOR + ((int)shadowCascade).ToString()
                            + CONFIG_SEPARATOR
                            + BLOOM_KEY + KEY_VALUE_SEPARATOR + bloomNLens.ToString()
                            + CONFIG_SEPARATOR
                            + VSYNC_KEY + KEY_VALUE_SEPARATOR + ((int)vsync).ToString()
                            + CONFIG_SEPARATOR);
        }

        PlayerPrefs.SetString(GRAPHICS_CONFIG_KEY, configString.ToString());
        // Marks settings as present, the same as a completed load.
        loadedGraphicsSettings = true;
    }

    #endregion

    #region Update Methods

    void UpdateTextureResolution()
    {
        int textureResolution = (2 - (int)textureRes); // This is backwards because level "0" is the best and level "2" is the worst. Therefore, use subtraction to flip the values when giving them to Unity.
        // A result of -1, from Very_High, is not written; 0 to 2 are written only when they differ
        // from the engine's value.
        if (textureResolution != QualitySettings.masterTextureLimit && textureResolution > -1)
        {
            QualitySettings.masterTextureLimit = textureResolution;
            Debug.LogError("Current Texture Level: " + (2 - (int)textureRes) + ", Unity Texture Level: " + QualitySettings.masterTextureLimit);
        }

    }

    void UpdateAnisotropicFiltering()
    {
        if (anisotropic != QualitySettings.anisotropicFiltering)
        {
            QualitySettings.anisotropicFiltering = anisotropic;
        }
    }

    /// <summary>
    /// Works on whatever Camera.main is at call time; with no main camera or no
    /// AntialiasingAsPostEffect on it nothing changes, and LevelWasLoaded repeats the call for the
    /// next scene's camera.
    /// </summary>
    void UpdateGameAASetting()
    {
        Camera mainCamera = Camera.main;
        if (mainCamera != null)
        {
            AntialiasingAsPostEffect AAMode = mainCamera.GetComponent<AntialiasingAsPostEffect>();
            if (AAMode != null)
            {
                if (AAMode.enabled != GameAntiAliasingToggle)
                {
                    AAMode.enabled = GameAntiAliasingToggle;
                }

                if (GameAntiAliasingToggle == true)
                {
                    AAMode.mode = GameAntiAliasing;
                }
            }
        }
    }

    void UpdateBloomSetting()
    {
        // On the main menu stage it returns, leaving that scene's bloom component as the scene has
        // it.
        if (lastLoadedLevel == "GUI_Main_Menu_Stage")
        {
            return;
        }

        Camera mainCamera = Camera.main;
        if (mainCamera != null)
        {
            BloomAndLensFlares bloomAndLens = mainCamera.GetComponent<BloomAndLensFlares>();
            if (bloomAndLens != null)
            {
                if (bloomAndLens.enabled != BloomNLens)
                {
                    bloomAndLens.enabled = BloomNLens;
                }
            }
        }
    }

    void UpdateShadowLights()
    {
        // Update all shadow lights in the level
        GameObject[] shadowLights = GameObject.FindGameObjectsWithTag("ShadowLight");

        // Only objects tagged ShadowLight that carry a Light component change, and
        // FindGameObjectsWithTag returns active objects only.
        for (int i = 0; i < shadowLights.Length; i++)
        {
            Light currentLight = shadowLights[i].GetComponent<Light>();
            if (currentLight != null && currentLight.shadows != Shadows)
            {
                currentLight.shadows = Shadows;
            }
        }
    }

    void UpdateOverallQualityLevel()
    {
        Graphics_DataMap preset = null;
        switch(OverallQualityLevel)
        {
            case GraphicsQualitySetting.LV_Very_Low:
                preset = DataMapping.Instance.GetAssetDataMappingForID(VERY_LOW_QUALITY_TEMPLATEID) as Graphics_DataMap;
                break;
            case GraphicsQualitySetting.LV_Low:
                preset = DataMapping.Instance.GetAssetDataMappingForID(LOW_QUALITY_TEMPLATEID) as Graphics_DataMap;
                break;
            case GraphicsQualitySetting.LV_Medium:
                preset = DataMapping.Instance.GetAssetDataMappingForID(MED_QUALITY_TEMPLATEID) as Graphics_DataMap;
                break;
            case GraphicsQualitySetting.LV_High:
                preset = DataMapping.Instance.GetAssetDataMappingForID(HIGH_QUALITY_TEMPLATEID) as Graphics_DataMap;
                break;
            case GraphicsQualitySetting.LV_Very_High:
                preset = DataMapping.Instance.GetAssetDataMappingForID(VERY_HIGH_QUALITY_TEMPLATEID) as Graphics_DataMap;
                break;
            case GraphicsQualitySetting.LV_Super:
                preset = DataMapping.Instance.GetAssetDataMappingForID(SUPER_QUALITY_TEMPLATEID) as Graphics_DataMap;
                break;
        }
        // A missing template, or one that is not a Graphics_DataMap, leaves every setting as it
        // was.
        if(preset != null)
        {
            // Each value goes through its property setter, so the engine, camera and lights are
            // touched only where most setters see a difference; ShadowResolution is only stored.
            TextureRes = (TextureResolution)preset.GetTextureQuality();
            Anisotropic = (AnisotropicFiltering)preset.GetAnisotropicTextures();
            UIAntiAliasing = (GUIAASetting)preset.GetAntiAliasing();
            Shadows = (LightShadows)preset.GetShadows();
            ShadowDistance = preset.GetShadowDistance();
            ShadowCascade = (ShadowCascadesSetting)preset.GetShadowCascades();
            ShadowResolution = (ShadowResSetting)preset.GetShadowResolution();
            Vsync = (VsyncSetting)preset.GetVsync();
            // Convert.ToBoolean turns the preset's bloom and game AA values into on/off flags.
            BloomNLens = Convert.ToBoolean(preset.GetBloom());
            GameAntiAliasingToggle = Convert.ToBoolean(preset.GetGameAntiAliasing());
            GameAntiAliasing = (AAMode)preset.GetGameAAPreset();
           
        }
    }

    /// <summary>
    /// Applies only sizes listed in Screen.resolutions; a size not in that list changes nothing on
    /// screen or camera.
    /// </summary>
    void UpdateResolutionAndCamera()
    {
        bool validResolution = false;

        Resolution[] possibleResolutions = Screen.resolutions;
        for (int i = 0; i < possibleResolutions.Length; i++)
        {
            if (possibleResolutions[i].width == resolution_Width && possibleResolutions[i].height == resolution_Height)
            {
                validResolution = true;
                break;
            }
        }

        if (validResolution)
        {
            Screen.SetResolution(resolution_Width, resolution_Height, fullscreen);
            // newAspect is compared with Aspect, the previous reference ratio, before it replaces
            // that ratio at the end; the windowed match truncates both to two decimals, so 1.7777
            // and 1.7799 both give 1.77.
            float newAspect = (float)resolution_Width / resolution_Height;

            // check if new aspect ratio is handled
            if (IsValidAspect(newAspect))
            {
                // check if we got matching aspect ratio in windowed mode
                if (fullscreen == false && 
                    (int)(newAspect * 100f) / 100f == (int)(Aspect * 100f) / 100f)
                {
                    // destroy letterBoxCamera
                    Camera.main.rect = new Rect(0, 0, 1, 1);
                    if (letterBoxCamera != null)
                    {
                        Destroy(letterBoxCamera.gameObject);
                    }                    
                }
                else
                {
                    // adjust camera viewports to fit new aspect ratio
                    if (newAspect > (float)Aspect)
                    {
                        // Wider than the reference, so bars go left and right. With reference 1.6
                        // and new 1.777778, inset = 1 - 1.6/1.777778 = 0.1, so the viewport starts
                        // at x 0.05 with width 0.9.
                        float inset = 1f - ((float)Aspect / (float)newAspect);
                        Camera.main.rect = new Rect(inset / 2f, 0, 1 - inset, 1);
                    }
                    else
                    {
                        // Narrower or equal, so bars go top and bottom. With reference 1.777778
                        // and new 1.333333, inset = 1 - 0.75 = 0.25, giving viewport y 0.125 and
                        // height 0.75.
                        float inset = 1f - ((float)newAspect / (float)Aspect);
                        Camera.main.rect = new Rect(0, inset / 2f, 1, 1 - inset);
                    }

                    // check if letterbox camera for eliminating previous frame stuff is existed
                    if (letterBoxCamera == false)
                    {
                        // A camera at the lowest depth renders before all others and its empty
                        // culling mask draws no objects, so it only clears the screen under the
                        // main camera's reduced viewport.
                        GameObject letterBoxCameraObject = new GameObject("LetterBoxCam", typeof(Camera));
                        letterBoxCamera = letterBoxCameraObject.camera;
                        letterBoxCamera.depth = int.MinValue;
                        letterBoxCamera.clearFlags = CameraClearFlags.Skybox;
                        letterBoxCamera.backgroundColor = Color.black;
                        letterBoxCamera.cullingMask = 0;
                    }
                }


                // The new ratio becomes the reference for the next resolution change and updates
                // aspectRatio through the setter.
                Aspect = newAspect;                
            }
        }
    }

    #endregion

    #region Audio

    /// <summary>
    /// Reads volumes, which AudioConfigFromFile creates the first time LoadAudioSettings runs; an
    /// unknown path is logged and reported at full volume 1.
    /// </summary>
    public float GetAudioLevelFor(string component)
    {
        if (!volumes.ContainsKey(component))
        {
            Debug.LogError(component + " was not found as audio component");
            // set default volume in any case
            return 1f;
        }

        return volumes[component];
    }

    /// <summary>
    /// Records the value so SaveAudioSettings writes it, then sets the Fabric component's volume
    /// straight away.
    /// </summary>
    public void SetAudioLevel(string component, float value)
    {
        if (!volumes.ContainsKey(component))
        {
            volumes.Add(component, value);            
        }
        else
        {
            volumes[component] = value;
        }

        Fabric.Component audioComp = GetAudioComponentByName(component);
        audioComp.SetVolume(value);
    }

    /// <summary>
    /// Rereads the saved volumes and pushes each known path to its Fabric component; paths missing
    /// from the save keep their current volume, and keys other than the six are ignored.
    /// </summary>
    public void LoadAudioSettings()
    {
        string applicationvolume = FabricManager.Instance.name;

        // All six components are resolved before the loop, whether or not a volume for them was
        // saved.
        Fabric.Component master = GetAudioComponentByName(MASTER_COMP_PATH);
        Fabric.Component effect = GetAudioComponentByName(EFFECTS_COMP_PATH);
        Fabric.Component engine = GetAudioComponentByName(ENGINE_COMP_PATH);
        Fabric.Component trackmusic = GetAudioComponentByName(TRACKMUSIC_COMP_PATH);
        Fabric.Component garagemusic = GetAudioComponentByName(GARAGEMUSIC_COMP_PATH);
        Fabric.Component ui = GetAudioComponentByName(UI_COMP_PATH);

        AudioConfigFromFile();
        foreach(string currentFilter in volumes.Keys)
        {
            if(currentFilter == EFFECTS_COMP_PATH)
            {
                effect.SetVolume(volumes[currentFilter]);
            }

            if (currentFilter == ENGINE_COMP_PATH)
            {
                engine.SetVolume(volumes[currentFilter]);
            }

            if (currentFilter == TRACKMUSIC_COMP_PATH)
            {
                trackmusic.SetVolume(volumes[currentFilter]);
            }

            if (currentFilter == GARAGEMUSIC_COMP_PATH)
            {
                garagemusic.SetVolume(volumes[currentFilter]);
            }

            if (currentFilter == UI_COMP_PATH)
            {
                ui.SetVolume(volumes[currentFilter]);
            }

            if (currentFilter == MASTER_COMP_PATH)
            {
                master.SetVolume(volumes[currentFilter]);
            } 
        }
    }

    /// <summary>
    /// The format is "path|value" pairs joined by ';'. A channel never set or loaded is saved at
    /// GetAudioLevelFor's default of 1.
    /// </summary>
    public void SaveAudioSettings()
    {
        try
        {
            string audioConfigString = EFFECTS_COMP_PATH + AUDIO_KEY_VALUE_SEPARATOR + GetAudioLevelFor(EFFECTS_COMP_PATH).ToString()
                                     + CONFIG_SEPERATOR + ENGINE_COMP_PATH + AUDIO_KEY_VALUE_SEPARATOR + GetAudioLevelFor(ENGINE_COMP_PATH).ToString()
                                     + CONFIG_SEPERATOR + TRACKMUSIC_COMP_PATH + AUDIO_KEY_VALUE_SEPARATOR + GetAudioLevelFor(TRACKMUSIC_COMP_PATH).ToString()
                                     + CONFIG_SEPERATOR + GARAGEMUSIC_COMP_PATH + AUDIO_KEY_VALUE_SEPARATOR + GetAudioLevelFor(GARAGEMUSIC_COMP_PATH).ToString()
                                     + CONFIG_SEPERATOR + UI_COMP_PATH + AUDIO_KEY_VALUE_SEPARATOR + GetAudioLevelFor(UI_COMP_PATH).ToString()
                                     + CONFIG_SEPERATOR + MASTER_COMP_PATH + AUDIO_KEY_VALUE_SEPARATOR + GetAudioLevelFor(MASTER_COMP_PATH).ToString();
            PlayerPrefs.SetString(AUDIO_CONFIG_STORAGE_NAME, audioConfigString);
        }
        catch (Exception)
        {
            Debug.LogWarning("Failed to write audio settings, setting defaults");
            string audioConfigString = EFFECTS_COMP_PATH + AUDIO_KEY_VALUE_SEPARATOR + 1
                                     + CONFIG_SEPERATOR + ENGINE_COMP_PATH + AUDIO_KEY_VALUE_SEPARATOR + 1
                                     + CONFIG_SEPERATOR + TRACKMUSIC_COMP_PATH + AUDIO_KEY_VALUE_SEPARATOR + 1
                                     + CONFIG_SEPERATOR + GARAGEMUSIC_COMP_PATH + AUDIO_KEY_VALUE_SEPARATOR + 1
                                     + CONFIG_SEPERATOR + UI_COMP_PATH + AUDIO_KEY_VALUE_SEPARATOR + 1
                                     + CONFIG_SEPERATOR + MASTER_COMP_PATH + AUDIO_KEY_VALUE_SEPARATOR + 1;

            PlayerPrefs.SetString(AUDIO_CONFIG_STORAGE_NAME, audioConfigString);
        }
    }

    /// <summary>
    /// For a FabricManager object named "Audio", EFFECTS_COMP_PATH resolves to
    /// "Audio_Master_EffectsSlider".
    /// </summary>
    private Fabric.Component GetAudioComponentByName(string name)
    {
        // get the corresponding fabric path from given string
        return FabricManager.Instance.GetComponentByName(FabricManager.Instance.name + name);
    }

    private void AudioConfigFromFile()
    {
        // Clearing first drops values from an earlier read, including levels set through
        // SetAudioLevel but not saved, so the dictionary matches PlayerPrefs afterwards.
        if (volumes == null)
        {
            volumes = new Dictionary<string, float>();
        }
        else
        {
            volumes.Clear();
        }


        // With no saved string, volumes stays empty and every lookup falls back to 1.
        if (!PlayerPrefs.HasKey(AUDIO_CONFIG_STORAGE_NAME))
        {
            DebugLog.Warn("PlayerPrefs don't contain audio volumes entry: " + AUDIO_CONFIG_STORAGE_NAME);
            return;
        }

        string configString = PlayerPrefs.GetString(AUDIO_CONFIG_STORAGE_NAME);
        // Splits on ';', the same character SaveAudioSettings joins with; "_Master|0.5" then
        // yields key "_Master" with value 0.5.
        string[] configEntries = configString.Split(CONFIG_SEPARATOR);

        for (int i = 0; i < configEntries.Length; i++)
        {
            string[] keyValue = configEntries[i].Split(AUDIO_KEY_VALUE_SEPARATOR);
            if (keyValue.Length != 2)
            {
                Debug.LogError("Malformed volume config: '" + configEntries[i] + "'");
                continue;
            }

            string key = keyValue[0];
            float value;
            // Unparseable values are logged and skipped instead of throwing, unlike the graphics
            // loader.
            if (!float.TryParse(keyValue[1], out value))
            {
                Debug.LogError("Couldn't parse volume value: '" + keyValue[1] + "'");
                continue;
            }

            // Indexer assignment lets a repeated key overwrite the earlier value instead of
            // throwing.
            volumes[key] = value;
        }
    }

    #endregion
}
