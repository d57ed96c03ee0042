/*
 * Menu window with up and down buttons for racer slots. It counts as initialised only when both
 * buttons are assigned, and it wires their clicks to handlers whose bodies are empty, so a click
 * changes nothing.
 */
using UnityEngine;
using LORVOLIA.GameIndependent.Shared.DebugLog;
using LORVOLIA.GameIndependent.Shared.DataMapping;
using LORVOLIA.GameIndependent.Shared.Lang;

public class GUISelectShipMenu : AbstractGUIWindow
{
    /*
     * From UIs
     */
    public UIButton Racer_Slots_Down_Btn;
    public UIButton Racer_Slots_Up_Btn;
    public Transform gameCameraPosition;
    private Racer playerRacer;

    
    protected override void InitaliseGUIObjects()
    {
        base.InitaliseGUIObjects();

        // This step can only clear the flag set by the base initialisation, so a failure recorded
        // earlier is kept.
        if (Racer_Slots_Down_Btn == null ||
            Racer_Slots_Up_Btn == null 
            )
        {
            initialised = false;
        }

        if (!initialised)
            DebugLog.Warn("Unable to initialise the Ship Select Menu!");
    }

    /// <summary>
    /// Unsubscribing first stops repeated connects from adding the handlers twice.
    /// </summary>
    protected override void ConnectEventHandlers()
    {
        DisConnectEventHandlers();

        if (Racer_Slots_Down_Btn != null)
        {
            UIEventListener.Get(Racer_Slots_Down_Btn.gameObject).onClick += HandleDownButtonClick;
        }
        if (Racer_Slots_Up_Btn != null)
        {
            UIEventListener.Get(Racer_Slots_Up_Btn.gameObject).onClick += HandleUpButtonClick;
        }
    }

    protected override void DisConnectEventHandlers()
    {
        if (Racer_Slots_Down_Btn != null)
        {
            UIEventListener.Get(Racer_Slots_Down_Btn.gameObject).onClick -= HandleDownButtonClick;
        }
        if (Racer_Slots_Up_Btn != null)
        {
            UIEventListener.Get(Racer_Slots_Up_Btn.gameObject).onClick -= HandleUpButtonClick;
        }
    }

    /// <summary>
    /// Replaces the base version with a body that does nothing when the enabled state changes.
    /// </summary>
    public override void CalledAfterEnabledChanged(bool active)
    {
    }

    public void HandleUpButtonClick(GameObject buttonGO)
    {

    }

    public void HandleDownButtonClick(GameObject buttonGO)
    {
    }

  

}
