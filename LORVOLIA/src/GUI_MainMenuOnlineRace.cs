/*
 * Online race main menu that adds nothing to its base class.
 */
using LORVOLIA.GameIndependent.Shared.DebugLog;
using LORVOLIA.GameIndependent.Shared.EventSystem;

public class GUI_MainMenuOnlineRace : AbstractMainMenu
{
	
	public GUI_MainMenuOnlineRace()
	{
		
	}
}
