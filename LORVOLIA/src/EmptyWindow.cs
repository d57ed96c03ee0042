/// <summary>
/// A GUI window that has no event handlers to connect or disconnect.
/// </summary>
internal class EmptyWindow : AbstractGUIWindow
{
    protected override void ConnectEventHandlers() { }

    protected override void DisConnectEventHandlers() { }
}
