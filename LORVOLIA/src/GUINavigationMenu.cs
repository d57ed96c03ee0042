/*
 * Holds the navigation buttons and counts the menu as initialised only when all five references
 * are assigned; it connects no event handlers of its own.
 */
using LORVOLIA.GameIndependent.Shared.DebugLog;
using UnityEngine;

public class GUINavigationMenu : AbstractGUIWindow
{

    /*
     * UI members
     */

    public UITabButton CareerButton;
    public UITabButton ArcadeButton;
    public UITabButton ProfileButton;
    public GameObject OptionsButton;
    public GameObject MainMenuButton;

    protected override void InitaliseGUIObjects()
    {
        base.InitaliseGUIObjects();

        // Starting from true and ANDing in each check means that any single missing reference
        // leaves the menu uninitialised.
        initialised = true;

        initialised &= CareerButton != null;
        initialised &= ArcadeButton != null;
        initialised &= ProfileButton != null;
        initialised &= OptionsButton != null;
        initialised &= MainMenuButton != null;
    }

    protected override void DisConnectEventHandlers()
    {

    }

    protected override void ConnectEventHandlers()
    {
        DisConnectEventHandlers();

    }
}
