/// <summary>
/// A window that adds nothing beyond empty event-hook overrides.
/// </summary>
public class GUI_SavingSpinner : AbstractGUIWindow    
{
    protected override void ConnectEventHandlers() {}
    protected override void DisConnectEventHandlers() {}
}
