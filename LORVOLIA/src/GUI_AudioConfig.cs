/*
 * Audio settings window that finds its buttons and six sliders by child name and binds each slider
 * to the volume of a Fabric audio component. Levels are stored in PlayerPrefs as one delimited
 * string and cached in a static dictionary that all instances share. On activation the window
 * resolves the Fabric components, reloads the stored volumes and pushes them into the sliders with
 * loadingValues set. Moving a slider afterwards updates the dictionary and the component volume at
 * once. SaveConfig serialises the current slider positions, and the reset button reruns the
 * activation load.
 */
using System;
using System.Collections.Generic;
using System.Text;
using UnityEngine;
using LORVOLIA.GameIndependent.Shared.DebugLog;
using LORVOLIA.GameIndependent.Shared.EventSystem;

public class GUI_AudioConfig: AbstractGUIWindow
{
	#region private variables

    private UIButton btnReset;
    private UIButton btnClose;
	
    private UISlider effectsSlider;
    private UISlider engineSlider;
    private UISlider trackMusicSlider;
    private UISlider garageMusicSlider;
    private UISlider uiSlider;
    private UISlider masterSlider;

    private Fabric.Component effectsComp;
    private Fabric.Component engineComp;
    private Fabric.Component trackMusicComp;
    private Fabric.Component garageMusicComp;
    private Fabric.Component uiComp;
    private Fabric.Component masterComp;

    static char CONFIG_SEPERATOR = ';';
    static char KEY_VALUE_SEPARATOR = '|';
    static string CONFIG_STORAGE_NAME = "AudioConfig_Volumes";

    static string MASTER_COMP_PATH = "_Master";
    static string EFFECTS_COMP_PATH = "_Master_EffectsSlider";
    static string ENGINE_COMP_PATH = "_Master_EngineSlider";
    static string TRACKMUSIC_COMP_PATH = "_Master_TrackMusicSlider";
    static string GARAGEMUSIC_COMP_PATH = "_Master_GarageMusicSlider";
    static string UI_COMP_PATH = "_Master_UISlider";

    /// <summary>
    /// Static, so every instance shares it; it stays null until LoadConfig first runs.
    /// </summary>
    static Dictionary<string, float> volumes = null;
    /// <summary>
    /// True only while CalledAfterEnabledChanged pushes stored values into the sliders; slider
    /// handlers that run meanwhile skip the dictionary write and only apply the volume.
    /// </summary>
    private bool loadingValues;

    #endregion

    #region public properties

    public UIButton BtnClose
	{
		get { return btnClose; }
	}

    public static Dictionary<string, float> Volumes
    {
        get
        {
            // Lazily loads from PlayerPrefs on first access. Afterwards the cached dictionary is
            // returned without rereading storage.
            if (volumes == null) GUI_AudioConfig.LoadConfig();

            return volumes;
        }
    }

    #endregion

    protected override void InitaliseGUIObjects()
	{
        base.InitaliseGUIObjects();
		try
		{
            // A missing child makes Find return null, so the .gameObject access throws and lands
            // in the catch below.
            btnReset = transform.Find("Sound_Options_Reset_Btn").gameObject.GetComponent<UIButton>();
            btnClose = transform.Find("Sound_Options_Close_Window_Btn").gameObject.GetComponent<UIButton>();

            effectsSlider = transform.Find("Sound_Option_Slider_01_Effects").gameObject.GetComponent<UISlider>();
            engineSlider = transform.Find("Sound_Option_Slider_02_Engine").gameObject.GetComponent<UISlider>();
            trackMusicSlider = transform.Find("Sound_Option_Slider_03_Track_Music").gameObject.GetComponent<UISlider>();
            garageMusicSlider = transform.Find("Sound_Option_Slider_04_Garage_Music").gameObject.GetComponent<UISlider>();
            uiSlider = transform.Find("Sound_Option_Slider_05_UI").gameObject.GetComponent<UISlider>();
            masterSlider = transform.Find("Sound_Option_Slider_06_Master").gameObject.GetComponent<UISlider>();

		}
		catch (Exception exc)
		{
			DebugLog.Error("Couldn't initialize Audio Settings GUI!", exc);
			// Fields assigned before the failure stay set, which is why connect and disconnect
			// still null-check each one.
			initialised = false;
		}
	}
	
	protected override void ConnectEventHandlers()
	{
		// Unhooking first keeps a repeated connect from stacking duplicate handlers.
		DisConnectEventHandlers();
		if(btnReset != null)
			UIEventListener.Get(btnReset.gameObject).onClick += OnResetButtonClick;

        if (this.effectsSlider != null)
            this.effectsSlider.onValueChange += OnEffectsSliderChange;

        if (this.engineSlider != null)
            this.engineSlider.onValueChange += OnEngineSliderChange;

        if (this.trackMusicSlider != null)
            this.trackMusicSlider.onValueChange += OnTrackMusicSliderChange;

        if (this.garageMusicSlider != null)
            this.garageMusicSlider.onValueChange += OnGarageMusicSliderChange;

        if (this.uiSlider != null)
            this.uiSlider.onValueChange += OnUISliderChange;

        if (this.masterSlider != null)
            this.masterSlider.onValueChange += OnMasterSliderChange;
	}
	
	protected override void DisConnectEventHandlers()
	{
		if (btnReset != null)
			UIEventListener.Get(btnReset.gameObject).onClick -= OnResetButtonClick;

        if (this.effectsSlider != null)
            this.effectsSlider.onValueChange -= OnEffectsSliderChange;

        if (this.engineSlider != null)
            this.engineSlider.onValueChange -= OnEngineSliderChange;

        if (this.trackMusicSlider != null)
            this.trackMusicSlider.onValueChange -= OnTrackMusicSliderChange;

        if (this.garageMusicSlider != null)
            this.garageMusicSlider.onValueChange -= OnGarageMusicSliderChange;

        if (this.uiSlider != null)
            this.uiSlider.onValueChange -= OnUISliderChange;

        if (this.masterSlider != null)
            this.masterSlider.onValueChange -= OnMasterSliderChange;
	}
	
	private void OnResetButtonClick(GameObject go)
	{
        // Reruns the activation path, which re-resolves the components, reloads PlayerPrefs and
        // moves sliders back to their saved values. If no entry is saved, the dictionary is
        // emptied and the sliders keep their positions.
        this.CalledAfterEnabledChanged(true);
	}

    void OnEffectsSliderChange(float val)
    {
        // While loading, the value has just come from the dictionary, so it is not written back.
        // Skipping the write also avoids changing the dictionary while the activation loop is
        // enumerating its keys.
        if (!loadingValues)
        {
            volumes[EFFECTS_COMP_PATH] = effectsSlider.sliderValue;
        }

        AudioSliderChange(effectsSlider, this.effectsComp);
    }

    void OnEngineSliderChange(float val)
    {
        if (!loadingValues)
        {
            volumes[ENGINE_COMP_PATH] = engineSlider.sliderValue;
        }

        AudioSliderChange(engineSlider, this.engineComp);
    }

    void OnTrackMusicSliderChange(float val)
    {
        if (!loadingValues)
        {
            volumes[TRACKMUSIC_COMP_PATH] = trackMusicSlider.sliderValue;
        }

        AudioSliderChange(trackMusicSlider, this.trackMusicComp);
    }

    void OnGarageMusicSliderChange(float val)
    {
        if (!loadingValues)
        {
            volumes[GARAGEMUSIC_COMP_PATH] = garageMusicSlider.sliderValue;
        }

        AudioSliderChange(garageMusicSlider, this.garageMusicComp);
    }

    void OnUISliderChange(float val)
    {
        if (!loadingValues)
        {
            volumes[UI_COMP_PATH] = uiSlider.sliderValue;
        }

        AudioSliderChange(uiSlider, this.uiComp);
    }

    void OnMasterSliderChange(float val)
    {
        if (!loadingValues)
        {
            volumes[MASTER_COMP_PATH] = masterSlider.sliderValue;
        }
        AudioSliderChange(masterSlider, this.masterComp);
    }

    /// <summary>
    /// grp is null before activation or when the Fabric lookup found nothing. In that case a slider
    /// move only updates the dictionary.
    /// </summary>
    void AudioSliderChange(UISlider slider, Fabric.Component grp)
    {
        if (grp != null)
        {
            grp.SetVolume(slider.sliderValue);
        }
    }

    public override void CalledAfterEnabledChanged(bool active)
    {


        base.CalledAfterEnabledChanged(active);
        if (active)
        {
            // Component names are the FabricManager object's name plus a suffix. For example, a
            // manager named Audio gives "Audio_Master_EffectsSlider" for the effects slider.
            string prefix = Fabric.FabricManager.Instance.name;
            this.masterComp = Fabric.FabricManager.Instance.GetComponentByName(prefix + MASTER_COMP_PATH);
            this.effectsComp = Fabric.FabricManager.Instance.GetComponentByName(prefix + EFFECTS_COMP_PATH);
            this.engineComp = Fabric.FabricManager.Instance.GetComponentByName(prefix + ENGINE_COMP_PATH);
            this.trackMusicComp = Fabric.FabricManager.Instance.GetComponentByName(prefix + TRACKMUSIC_COMP_PATH);
            this.garageMusicComp = Fabric.FabricManager.Instance.GetComponentByName(prefix + GARAGEMUSIC_COMP_PATH);
            this.uiComp = Fabric.FabricManager.Instance.GetComponentByName(prefix + UI_COMP_PATH);
            
            // Set before the sliders are assigned and cleared after the loop, so only value pushes
            // made by this method bypass the dictionary write.
            loadingValues = true;

            // Called explicitly so every activation rereads storage. Volumes is then non-null, so
            // the getter inside the loop does not reload.
            GUI_AudioConfig.LoadConfig();

            // Only keys present in storage move a slider. Unknown keys are ignored, and a slider
            // with no stored key keeps its current position.
            foreach (string comp in GUI_AudioConfig.Volumes.Keys)
            {

                if (comp == EFFECTS_COMP_PATH)
                {
                    effectsSlider.sliderValue = GUI_AudioConfig.Volumes[comp];
                }
                if (comp == ENGINE_COMP_PATH)
                {
                    engineSlider.sliderValue = GUI_AudioConfig.Volumes[comp];
                }
                if (comp == TRACKMUSIC_COMP_PATH)
                {
                    trackMusicSlider.sliderValue = GUI_AudioConfig.Volumes[comp];
                }
                if (comp == GARAGEMUSIC_COMP_PATH)
                {
                    garageMusicSlider.sliderValue = GUI_AudioConfig.Volumes[comp];
                }
                if (comp == UI_COMP_PATH)
                {
                    uiSlider.sliderValue = GUI_AudioConfig.Volumes[comp];
                }

                if (comp == MASTER_COMP_PATH)
                {
                    masterSlider.sliderValue = GUI_AudioConfig.Volumes[comp];
                }
            }

            loadingValues = false;

        }
    }

    /// <summary>
    /// Saves volumes in persistent storage
    /// </summary>
    public void SaveConfig()
    {
        // Builds six path|value pairs joined by ';' in a fixed order, e.g.
        // "_Master_EffectsSlider|0.5;_Master_EngineSlider|1;…". The values come from the sliders,
        // not from the dictionary.
        string volumesString = EFFECTS_COMP_PATH + KEY_VALUE_SEPARATOR + effectsSlider.sliderValue.ToString()
                + CONFIG_SEPERATOR + ENGINE_COMP_PATH + KEY_VALUE_SEPARATOR + engineSlider.sliderValue.ToString()
                + CONFIG_SEPERATOR + TRACKMUSIC_COMP_PATH + KEY_VALUE_SEPARATOR + trackMusicSlider.sliderValue.ToString()
                + CONFIG_SEPERATOR + GARAGEMUSIC_COMP_PATH + KEY_VALUE_SEPARATOR + garageMusicSlider.sliderValue.ToString()
                + CONFIG_SEPERATOR + UI_COMP_PATH + KEY_VALUE_SEPARATOR + uiSlider.sliderValue.ToString()
                + CONFIG_SEPERATOR + MASTER_COMP_PATH + KEY_VALUE_SEPARATOR + masterSlider.sliderValue.ToString();

        // Unity keeps this in memory until PlayerPrefs.Save runs or the application quits
        // normally.
        PlayerPrefs.SetString(CONFIG_STORAGE_NAME, volumesString);

        
    }
    
    /// <summary>
    /// Loads volumes from persistent storage
    /// </summary>
    private static void LoadConfig()
    {
        // The existing dictionary is reused and cleared rather than replaced, so it drops keys
        // that are no longer stored.
        if (volumes == null)
        {
            volumes = new Dictionary<string, float>();
        }
        else
        {
            volumes.Clear();
        }
        if (!PlayerPrefs.HasKey(CONFIG_STORAGE_NAME))
        {
            DebugLog.Warn("PlayerPrefs don't contain audio volumes entry: " + CONFIG_STORAGE_NAME);
            // With no stored entry the dictionary is left empty, so the activation loop changes no
            // slider.
            return;
        }
        
        string volumesString = PlayerPrefs.GetString(CONFIG_STORAGE_NAME);
        // An empty string or a trailing ';' yields an empty entry. That entry splits into one part
        // and is logged as malformed below.
        string[] volumeEntries = volumesString.Split(CONFIG_SEPERATOR);

        foreach(string entry in volumeEntries)
        {
            string[] data = entry.Split(KEY_VALUE_SEPARATOR);

            // Requires exactly one '|'; "a" and "a|b|c" are both skipped.
            if (data.Length != 2)
            {
                DebugLog.Warn("Malformed volume config: '" + entry + "'");
                continue;
            }

            string comp = data[0];
            float value;

            // An unparsable value drops only its own entry; the remaining entries still load.
            if (!float.TryParse(data[1], out value))
            {
                DebugLog.Warn("Couldn't parse volume value: '" + data[1] + "'");
                continue;
            }

            // If a key appears twice, the later entry overwrites the earlier one.
            volumes[comp] = value;
            
        }
    }



}
