/*
 * Profile-name window that keeps the Apply button hidden while the name field is empty and fills
 * the field with a default name.
 */
using UnityEngine;

public class GUINewProfile : AbstractGUIWindow
{
    public UIButton ApplyButton;
    public UIButton BackButton;
    public UIInput NameInput;

    public override void CalledAfterEnabledChanged(bool active)
    {
        if (ApplyButton != null && NameInput != null)
        {
            // Availability is checked against the text held before the default is written below.
            CheckApplyButtonAvailability();
        }
        NameInput.text = "Player1";
    }

    protected override void InitaliseGUIObjects()
    {
        base.InitaliseGUIObjects();

        // initialised is true only when Apply, Back and the name input are all assigned.
        initialised = true;
        initialised &= ApplyButton != null;
        initialised &= BackButton != null;
        initialised &= NameInput != null;

        NameInput.text = "Player1";
    }

    protected override void DisConnectEventHandlers()
    {
        UIEventListener.Get(NameInput.gameObject).onInput -= HandleInput;
    }

    protected override void ConnectEventHandlers()
    {
        DisConnectEventHandlers();
        UIEventListener.Get(NameInput.gameObject).onInput += HandleInput;
    }

    private void HandleInput(GameObject go, string text)
    {
        CheckApplyButtonAvailability();
    }

    private void CheckApplyButtonAvailability()
    {
        // Deactivating the GameObject hides Apply entirely rather than greying it out.
        ApplyButton.gameObject.active = !string.IsNullOrEmpty(NameInput.text);
    }
}
