/*
 * Logo window with no controls or event handlers of its own; only base initialisation runs.
 */
using UnityEngine;

public class GUIMainMenuLogo : AbstractGUIWindow
{
    #region AbstractGUIWindow
    protected override void InitaliseGUIObjects()
    {
        base.InitaliseGUIObjects();
    }

    protected override void DisConnectEventHandlers()
    {
    }

    protected override void ConnectEventHandlers()
    {
    }
    #endregion
}
