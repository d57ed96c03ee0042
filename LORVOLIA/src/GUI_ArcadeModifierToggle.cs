/*
 * Edits a boolean game mode parameter through a checkbox whose checked state is the value itself.
 * SetParameter stores the key and parameter, sets the checkbox and then reports to CustomiseState,
 * while OnKey flips the checkbox directly.
 */
using QRCModuleInterface;
using UnityEngine;

/// <summary>
/// On/off button.
/// </summary>
public class GUI_ArcadeModifierToggle : GUI_ArcadeModifier
{
	public UICheckbox Button;

    public override object Value
    {
        get
        {
            return Button.isChecked;
        }
        set
        {
            Button.isChecked = (bool)value;
        }
    }

    public override void SetParameter(string key, GameModeParameter parameter, object val)
    {
        this.parameter = parameter;
        this.key = key;
        // The cast throws if val is not a boxed bool, so this control only suits bool parameters.
        Value = (bool)val;

        // Inform manager something has changed.
        if (CustomiseState != null)
        {
           CustomiseState.OnValueChanged(this);
        }
    }

    protected void OnKey(KeyCode key)
    {
        if (!enabled || !NGUITools.GetActive(gameObject)) return;

        // Toggle with any direction key, or Return/Enter/Select
        if (key == KeyCode.LeftArrow || key == KeyCode.RightArrow || key == KeyCode.Return || key == KeyCode.JoystickButton0)
        {
            Button.isChecked = !Button.isChecked;
        }
    }
}
