namespace LORVOLIA.GameIndependent.Shared.EventSystem
{
	// An event argument handler
	//
	public delegate void ActionEventHandler(object sender, ActionEventArgs args);
}
