using UnityEngine;
using LORVOLIA.GameIndependent.Shared.DebugLog;

/// <summary>
/// Base for the tuning panels; each derived panel picks one component from the racer and binds the
/// child GDUIInputs to that component's public fields by label text.
/// </summary>
public abstract class AbstractGDGui : MonoBehaviour
{
    #region Private Data members
    protected GDUIInput[] InputBoxes;
    protected UIPanel uiPanel;
    protected ARacerBase racerBase;
    protected LORVOLIACamera lorvoliaCamera;
    #endregion

    #region Abstract Methods
    /// <summary>
    /// A function that is called when a GDUITextField is selected within the UI of GravDash.
    /// 
    /// This function takes values from the text box and assigns their parse to the representive field/variable
    /// of the referenced script/object.
    /// </summary>
    public abstract void OnSubmit(GameObject go);

    public abstract void OnCheckBoxClick(GameObject go);

    /// <summary> 
    /// Populates the GravDash GUI with the values of its respective 
    /// script.
    /// </summary>
    protected abstract void UpdateFieldValues();
    #endregion

    #region Unity Methods
    /// <summary>
    /// Derived classes hide this with their own Start and must call base.Start() first, because
    /// InputBoxes is only filled here.
    /// </summary>
    protected void Start()
    {
        if (uiPanel == null)
        {
            uiPanel = GetComponent<UIPanel>();
        }

        if (racerBase == null)
        {
            GameObject racerGO = GameObject.FindGameObjectWithTag("Racer");
            if (racerGO != null)
            {
                racerBase = racerGO.GetComponent<ARacerBase>();
                if (racerBase == null)
                {
                    DebugLog.Warn("Unable to get reference to racer base on GravRunner.");
                }
            }
        }

        if (lorvoliaCamera == null)
        {
            // The main camera only gates the lookup; the reference itself comes from
            // LORVOLIACamera.Instance.
            Camera mainCam = Camera.mainCamera;
            if (mainCam != null)
            {
                lorvoliaCamera = LORVOLIACamera.Instance;
                if (lorvoliaCamera == null)
                {
                    DebugLog.Warn("Unable to get reference to lorvoliaCamera.");
                }
            }
        }
        // Collected once, so inputs added as children later are not bound by ConnectEvents.
        InputBoxes = gameObject.GetComponentsInChildren<GDUIInput>();

        // NOTE: We can't call ConnectEvents() here since the derived classes need to call it
        // after they have finished calling their Start() method
    }
    protected void Update()
    {

    }
    #endregion

    #region Public Methods

    public void ToggleVisibility()
    {
        // Uses the object's own active flag, so a panel under an inactive parent still toggles as
        // if it were hidden.
        bool bVisiblity = !gameObject.active;
        SetVisibility(bVisiblity); 
    }

    public void SetVisibility(bool bOn)
    {
        gameObject.SetActiveRecursively(bOn);
    }
    #endregion

    #region Protected Methods
    /// <summary>
    /// Must run after UpdateFieldValues, since inputs are only wired when refMember already holds a
    /// matched field.
    /// </summary>
    protected void ConnectEvents()
    {
        foreach (GDUIInput input in InputBoxes)
        {
            if (input.refMember != null && input.refMember.Count > 0)
            {
                // An input with a checkbox is wired for clicks only; its text field never fires
                // OnSubmit.
                if (input.checkElement == null)
                {
                    UIEventListener.Get(input.inputElement.gameObject).onSubmit += OnSubmit;
                }
                else
                {
                    UIEventListener.Get(input.checkElement.gameObject).onClick += OnCheckBoxClick;
                }
            }
        }
    }
    #endregion
}
