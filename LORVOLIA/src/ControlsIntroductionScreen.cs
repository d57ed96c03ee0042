/*
 * Shows a controls help window while a level loads. The window offers two keyboard layouts the
 * player can switch between, a spinner driven by a progress value, and a checkbox that stores in
 * PlayerPrefs whether the window should appear by default. ShouldBeShown reads that preference
 * once, caches it, and combines it with a per-session hide flag. InitaliseGUIObjects seeds the
 * checkbox from ShouldBeShown. It connects the click and checkbox handlers only when the hide
 * button, the checkbox and the spinner state were all found.
 */
using LORVOLIA.GameIndependent.Shared.DebugLog;
using UnityEngine;
using LORVOLIA.GameIndependent.Shared.EventSystem;
using LORVOLIA.GameIndependent.Shared.Lang;



public class ControlsIntroductionScreen : AbstractGUIWindow {
	
    public GameObject mainLoadingAnimObject;
    public GameObject keyboardInfoGroupDefault;
    public GameObject keyboardInfoGroupAlternative;
    public UIButton showKeyboardDefault;
    public UIButton showKeyboardAlternative;
    public UIButton hideButton;
    public UICheckbox setDefaultShow;
	public static readonly string prefsKey = "ShowControlsInfo";
	
    private AnimationState mainLoadingAnimState;
    private bool isTutorialOrTraining;
	
	private bool showThisTime = true;
	/// <summary>
	/// Caches the stored preference: -1 means not yet read, 0 means hidden by default, 1 means
	/// shown.
	/// </summary>
	private int defaultShow = -1;
	public bool ShouldBeShown
	{
		get
		{
			// A missing key or any stored value other than 0 counts as shown. For example, a
			// stored 0 gives defaultShow 0, so the property returns false even while showThisTime
			// is still true.
			if(defaultShow == -1)
			{
				if(PlayerPrefs.HasKey(prefsKey) && PlayerPrefs.GetInt(prefsKey) == 0)
				{
					defaultShow = 0;
				}
				else
				{
					defaultShow = 1;
				}		
			}
			
			if(isTutorialOrTraining) return true;
			
			if(defaultShow == 0 || !showThisTime) return false;
			else return true;
		}
	}
	
	
    private void HookupLoadingSpinner(){
        // Looks the clip state up only while it is still null, so later calls are cheap once the
        // lookup has succeeded.
        if (mainLoadingAnimObject != null && mainLoadingAnimState == null) {
            mainLoadingAnimState = mainLoadingAnimObject.animation["Loading_Spinner_Rotation"];
            if(mainLoadingAnimState == null) {
                DebugLog.Warn("Unable to hook up animation object.");
            }
        }
    }

    public void UpdateWindow(float prog){
        HookupLoadingSpinner();
        if (mainLoadingAnimObject != null && mainLoadingAnimState != null) {
            // prog is a fraction of the clip, so 0.5 puts the spinner halfway through its
            // rotation.
            mainLoadingAnimState.normalizedTime = prog;
        }
    }
	
	protected override void InitaliseGUIObjects()
	{
		base.InitaliseGUIObjects();

        HookupLoadingSpinner();
		
		if(setDefaultShow != null)
		{
			// The checkbox means "don't show by default", so its state is the inverse of
			// ShouldBeShown.
			setDefaultShow.isChecked = !ShouldBeShown;
		}
		
		// If any of these is missing, no handlers are connected and the buttons stay inert.
		initialised = hideButton != null && setDefaultShow != null && mainLoadingAnimState != null;
		
		if(initialised)
		{
			this.ConnectEventHandlers();
		}
	}

    protected override void calledInInitialise() {
        base.calledInInitialise();
        Debug.LogError("not implemented");
    }

	void HandleButtonClick(GameObject go)
	{
		// Hides only for this session and leaves the stored preference untouched.
		showThisTime = false;
        
		hideButton.isEnabled = false;
	}
	
	void HandleCheckboxChange(bool state)
	{
		// Checked stores 0 (hidden by default) and unchecked stores 1. The cached defaultShow is
		// not refreshed, so this instance keeps its earlier reading.
		if(state) PlayerPrefs.SetInt(prefsKey, 0);
		else PlayerPrefs.SetInt(prefsKey, 1);
	}
	
	void OnDestroy()
	{
		DisConnectEventHandlers();
	}

	protected override void ConnectEventHandlers()
	{
		// Disconnecting first keeps repeated connects from registering each handler twice.
		DisConnectEventHandlers();
		UIEventListener.Get(hideButton.gameObject).onClick += HandleButtonClick;
		setDefaultShow.onStateChange += HandleCheckboxChange;
		UIEventListener.Get(showKeyboardDefault.gameObject).onClick += OnDefaultClicked;
		UIEventListener.Get(showKeyboardAlternative.gameObject).onClick += OnAlternativeClicked;
	}

	protected override void DisConnectEventHandlers()
	{
		// The null checks let this run from OnDestroy even when some references were never
		// assigned.
		if(hideButton != null)
		{
			UIEventListener.Get(hideButton.gameObject).onClick -= HandleButtonClick;
		}
		if(setDefaultShow != null)
		{
			setDefaultShow.onStateChange -= HandleCheckboxChange;
		}
		if(showKeyboardDefault != null)
		{
			UIEventListener.Get(showKeyboardDefault.gameObject).onClick -= OnDefaultClicked;
		}
		if(showKeyboardAlternative != null)
		{
			UIEventListener.Get(showKeyboardAlternative.gameObject).onClick -= OnAlternativeClicked;
		}
	}
	void OnDefaultClicked (GameObject go)
	{
		// The two layout groups are kept mutually exclusive, so exactly one is active after either
		// click.
		this.keyboardInfoGroupDefault.SetActiveRecursively(true);
		this.keyboardInfoGroupAlternative.SetActiveRecursively(false);
	}

	void OnAlternativeClicked (GameObject go)
	{
		this.keyboardInfoGroupDefault.SetActiveRecursively(false);
		this.keyboardInfoGroupAlternative.SetActiveRecursively(true);
	}
	

}
