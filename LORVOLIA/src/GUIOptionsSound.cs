/*
 * Sound options window that mirrors six sliders to volume levels held by the QRCGameSettings
 * singleton, keyed by component path strings. Each time the window becomes active after a
 * successful initialisation, InitialiseSettings loads the stored audio settings and pushes each
 * level into its slider. Slider changes then write back through AudioSliderChange, and SaveConfig
 * asks the settings object to persist them. The settings field is assigned only in
 * InitialiseSettings, so that method must run before any slider handler or SaveConfig is used.
 */
using LORVOLIA.GameIndependent.Shared.DebugLog;
using LORVOLIA.GameIndependent.Shared.EventSystem;

public class GUIOptionsSound : AbstractGUIWindow
{
    QRCGameSettings settings = null;
	#region private variables

    static char CONFIG_SEPERATOR = ';';
    static char KEY_VALUE_SEPARATOR = '|';
    static string CONFIG_STORAGE_NAME = "AudioConfig_Volumes";

    /// <summary>
    /// Each key is used both for reading in InitialiseSettings and for writing in the matching
    /// slider handler, so every slider round-trips to one stored level.
    /// </summary>
    static string MASTER_COMP_PATH = "_Master";
    static string EFFECTS_COMP_PATH = "_Master_EffectsSlider";
    static string ENGINE_COMP_PATH = "_Master_EngineSlider";
    static string TRACKMUSIC_COMP_PATH = "_Master_TrackMusicSlider";
    static string GARAGEMUSIC_COMP_PATH = "_Master_GarageMusicSlider";
    static string UI_COMP_PATH = "_Master_UISlider";

	#endregion

	#region public variables

    public   UIButton BackButton   = null;
    public   UISlider MasterSlider = null;
    public   UISlider EngineSlider = null;
    public   UISlider EffectsSlider = null;
    public   UISlider TrackMusicSlider = null;
    public   UISlider InterfaceSlider = null;
    public   UISlider GarageMusicSlider  = null;

    #endregion

    protected override void InitaliseGUIObjects()
    {
        base.InitaliseGUIObjects();


        // This flag gates InitialiseSettings and CalledAfterEnabledChanged. If any of the listed
        // references is unset, the window never loads values into its sliders.
        initialised = this.BackButton != null
                   && this.MasterSlider != null
                   && this.EffectsSlider != null
                   && this.TrackMusicSlider != null
                   && this.InterfaceSlider != null
                   && this.GarageMusicSlider != null;

    }


    /// <summary>
    /// Reloads the audio settings from storage on every call and then overwrites all six slider
    /// positions with the loaded levels.
    /// </summary>
    public void InitialiseSettings()
    {
        if (!initialised) return;

        settings = QRCGameSettings.Instance;

        settings.LoadAudioSettings();

        //now set the sliders etc to the loaded values
        this.EffectsSlider.sliderValue = settings.GetAudioLevelFor(EFFECTS_COMP_PATH);
        this.EngineSlider.sliderValue = settings.GetAudioLevelFor(ENGINE_COMP_PATH);
        this.TrackMusicSlider.sliderValue = settings.GetAudioLevelFor(TRACKMUSIC_COMP_PATH);
        this.GarageMusicSlider.sliderValue = settings.GetAudioLevelFor(GARAGEMUSIC_COMP_PATH);
        this.InterfaceSlider.sliderValue = settings.GetAudioLevelFor(UI_COMP_PATH);
        this.MasterSlider.sliderValue = settings.GetAudioLevelFor(MASTER_COMP_PATH);
    }

    public override void CalledAfterEnabledChanged(bool active)
    {
        // Deactivation does nothing here; values are refreshed only on activation, and only once
        // initialisation has succeeded.
        if (!initialised) return;
        
        if (active)
        {
            InitialiseSettings();
        }
    }

    protected override void DisConnectEventHandlers()
    {
        if (this.EffectsSlider != null)
            this.EffectsSlider.onValueChange -= OnEffectsSliderChange;

        if (this.EngineSlider != null)
            this.EngineSlider.onValueChange -= OnEngineSliderChange;

        if (this.TrackMusicSlider != null)
            this.TrackMusicSlider.onValueChange -= OnTrackMusicSliderChange;

        if (this.GarageMusicSlider != null)
            this.GarageMusicSlider.onValueChange -= OnGarageMusicSliderChange;

        if (this.InterfaceSlider != null)
            this.InterfaceSlider.onValueChange -= OnUISliderChange;

        if (this.MasterSlider != null)
            this.MasterSlider.onValueChange -= OnMasterSliderChange;
    }

    protected override void ConnectEventHandlers()
    {
        // Removing the handlers first makes repeated connects idempotent, so a slider change is
        // not written twice.
        DisConnectEventHandlers();

        if (this.EffectsSlider != null)
            this.EffectsSlider.onValueChange += OnEffectsSliderChange;

        if (this.EngineSlider != null)
            this.EngineSlider.onValueChange += OnEngineSliderChange;

        if (this.TrackMusicSlider != null)
            this.TrackMusicSlider.onValueChange += OnTrackMusicSliderChange;

        if (this.GarageMusicSlider != null)
            this.GarageMusicSlider.onValueChange += OnGarageMusicSliderChange;

        if (this.InterfaceSlider != null)
            this.InterfaceSlider.onValueChange += OnUISliderChange;

        if (this.MasterSlider != null)
            this.MasterSlider.onValueChange += OnMasterSliderChange;
    }

    /// <summary>
    /// The val argument is not used; the handler reads the slider's current sliderValue and stores
    /// it under that slider's path key.
    /// </summary>
    void OnEffectsSliderChange(float val)
    {
        AudioSliderChange(EFFECTS_COMP_PATH, this.EffectsSlider.sliderValue);
    }

    void OnEngineSliderChange(float val)
    {
        AudioSliderChange(ENGINE_COMP_PATH, this.EngineSlider.sliderValue);

    }

    void OnTrackMusicSliderChange(float val)
    {
        AudioSliderChange(TRACKMUSIC_COMP_PATH, this.TrackMusicSlider.sliderValue);
    }

    void OnGarageMusicSliderChange(float val)
    {
        AudioSliderChange(GARAGEMUSIC_COMP_PATH, this.GarageMusicSlider.sliderValue);
    }

    void OnUISliderChange(float val)
    {
        AudioSliderChange(UI_COMP_PATH, this.InterfaceSlider.sliderValue);
    }

    void OnMasterSliderChange(float val)
    {
        AudioSliderChange(MASTER_COMP_PATH, this.MasterSlider.sliderValue);
    }

    /// <summary>
    /// Relies on settings having been set by InitialiseSettings, since this class assigns it
    /// nowhere else.
    /// </summary>
    void AudioSliderChange(string component, float value)
    {

        settings.SetAudioLevel(component, value);
    }

    /// <summary>
    /// Persists whatever levels were last passed to SetAudioLevel; the caller decides when to save.
    /// </summary>
    public void SaveConfig()
    {
        settings.SaveAudioSettings();
    }

}
