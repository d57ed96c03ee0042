/// <summary>
/// Button of a tab bar; TabCheck shows which tab is the current one.
/// </summary>
public class UITabButton : UIButton
{
	public UICheckbox TabCheck;
}
