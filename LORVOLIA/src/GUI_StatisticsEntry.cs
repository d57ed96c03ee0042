/*
 * One statistics row: SetValue passes both the name and the value through Lv.Get before showing
 * them in the two labels.
 */
using LORVOLIA.GameIndependent.Shared.Lang;

public class GUI_StatisticsEntry : UnityEngine.MonoBehaviour
{
	public UILabel NameLabel;
	public UILabel ValueLabel;


	public void SetValue (string Name, string Value)
	{
		NameLabel.text = Lv.Get(Name).ToString();
		ValueLabel.text = Lv.Get(Value).ToString();
	}
}
