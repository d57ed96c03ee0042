/*
 * Shows a title and a description looked up in the current language, after replacing their
 * placeholder variables with values from an optional dictionary. Both labels must be assigned for
 * initialisation to succeed, and calls before that are ignored.
 */
using System.Collections.Generic;
using LORVOLIA.GameIndependent.Shared.Lang;


public class GUIInfoBoxStandard : AbstractGUIWindow
{
	public UILabel TitleLabel;
	public UILabel DescriptionLabel;

    protected override void InitaliseGUIObjects()
    {
        base.InitaliseGUIObjects();
        initialised = true;
		initialised &= TitleLabel != null;
        initialised &= DescriptionLabel != null;
    }
	
	protected override void DisConnectEventHandlers()
	{
	}
	
	protected override void ConnectEventHandlers()
	{
		DisConnectEventHandlers();
	}
	
	public void SetData(string titleLv, string descriptionLv, Dictionary<string, string> varReplacements)
	{
		if (initialised == false)
        {
            return;
        }
		
		SetWindowVisible(true);
		
		if (initialised)
		{
			Lv titelText = Lv.Get(titleLv, Lv.CurrentLang);
			Lv descText = Lv.Get(descriptionLv, Lv.CurrentLang);
			
			if(varReplacements != null)
			{
				// Each variable whose name is a key in the dictionary is set to that value, and
				// variables without a key are left untouched. For example, a variable named pilot
				// with the entry pilot=Ace becomes Ace.
				for(int i = 0; i < titelText.VarCount; i++)
				{
					if(varReplacements.ContainsKey(titelText.Vars[i]))
					{
						titelText.SetValue(i, varReplacements[titelText.Vars[i]]);
					}
				}
				
				for(int i = 0; i < descText.VarCount; i++)
				{
					if(varReplacements.ContainsKey(descText.Vars[i]))
					{
						descText.SetValue(i, varReplacements[descText.Vars[i]]);
					}
				}
			}
					
			TitleLabel.text = titelText.ToString();
			DescriptionLabel.text = descText.ToString();
		}
	}
	
	public void SetData(string titleLv, string descriptionLv)
	{
		SetData(titleLv, descriptionLv, null);
	}
}
