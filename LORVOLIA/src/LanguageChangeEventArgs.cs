using System.Collections;
using LORVOLIA.GameIndependent.Shared.EventSystem;

/// <summary>
/// Data of the language change event: the language left ("OldLang") and the one now current ("NewLang").
/// </summary>
public class LanguageChangeEventArgs : ActionEventArgs
{
	public LanguageChangeEventArgs(string oldLang, string newLang)
	{
		data = new Hashtable();
		data["OldLang"] = oldLang;
		data["NewLang"] = newLang;
	}
}
