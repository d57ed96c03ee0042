/*
 * Sets initialised from whether its three labels and two buttons are assigned. Connecting only
 * calls the empty disconnect, so the window wires no click handlers of its own.
 */
using UnityEngine;

/// <summary>
/// Yes/no popup window; GUIConfirmPopupState fills the texts and listens to the buttons.
/// </summary>
public class GUIConfirmPopup : AbstractGUIWindow
{
    public UILabel TitleLabel;
    public UILabel MessageLabel;
    public UILabel YesLabel;
    public UIButton YesButton;
    public UIButton NoButton;

    protected override void InitaliseGUIObjects()
    {
        base.InitaliseGUIObjects();

        // The flag starts from true whatever the base set, and each &= clears it on a missing
        // reference; no warning says which reference is missing.
        initialised = true;
        initialised &= TitleLabel != null;
        initialised &= MessageLabel != null;
        initialised &= YesLabel != null;
        initialised &= YesButton != null;
        initialised &= NoButton != null;
    }

    protected override void DisConnectEventHandlers()
    {
    }

    protected override void ConnectEventHandlers()
    {
        DisConnectEventHandlers();
    }
}
