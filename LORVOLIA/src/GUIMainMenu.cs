/*
 * Main menu window that checks its five buttons are assigned. Each time it is shown, it enables
 * Continue and Load only when there is something to continue or load.
 */
using UnityEngine;

public class GUIMainMenu : AbstractGUIWindow
{
    public UIButton ContinueButton;
    public UIButton NewGameButton;
    public UIButton LoadGameButton;
    public UIButton OptionsButton;
    public UIButton ExitGameButton;

    protected override void InitaliseGUIObjects()
    {
        base.InitaliseGUIObjects();

        // initialised ends true only if all five button fields are assigned.
        initialised = true;
        initialised &= ContinueButton != null;
        initialised &= NewGameButton != null;
        initialised &= LoadGameButton != null;
        initialised &= OptionsButton != null;
        initialised &= ExitGameButton != null;
    }

    public override void CalledAfterEnabledChanged(bool active)
    {
        if (active)
        {
            // Continue needs a stored last-used profile key; Load needs at least one available
            // profile.
            ContinueButton.isEnabled = PlayerPrefs.HasKey(ProfileManager.LAST_PROFILE_USED_KEY);
            NewGameButton.isEnabled = true;
            LoadGameButton.isEnabled = Game.Instance.ProfileManager.AvailableProfiles.Count > 0;
        }
    }

    protected override void DisConnectEventHandlers()
    {

    }

    protected override void ConnectEventHandlers()
    {
        DisConnectEventHandlers();
    }
}
