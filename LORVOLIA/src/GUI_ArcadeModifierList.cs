using QRCModuleInterface;
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// List of things selectable arrow-style.
/// </summary>
public class GUI_ArcadeModifierList : GUI_ArcadeModifier
{
    public UIButton LeftButton;
    public UIButton RightButton;

    private int index;
    private List<object> values = new List<object>();

    public override object Value
    {
        get
        {
            // A value not found in ValidSet gives an index of -1, so Value returns null and the
            // labels are blanked.
            return index >= 0 && index < values.Count ? values[index] : null;
        }
        set
        {
            SetParameter(key, parameter, value);
        }
    }   

    public override void SetParameter(string key, GameModeParameter parameter, object val)
    {
        this.parameter = parameter;
        this.key = key;
        // For enums, the index stays 0 when val is not among the values within range.
        this.index = 0;
        values.Clear();

        // If it's an enum, populate from the enum values;
        if (parameter.ValueType.IsEnum == true)
        {
            foreach (object val_iter in Enum.GetValues(parameter.ValueType))
            {
                // Don't add ones which are below the min value (if set)
                if (parameter.MinimumValue != null && parameter.MinimumValue.CompareTo(val_iter) > 0)
                {
                    continue;
                }

                // Don't add ones which are above the max value (if  set)
                if (parameter.MaximumValue != null && parameter.MaximumValue.CompareTo(val_iter) < 0)
                {
                    continue;
                }

                if (val.Equals(val_iter) == true)
                {
                    // Need to set the index to the one we currently have, so we can scroll from it.
                    index = values.Count;
                }

                values.Add(val_iter);
            }
        }
        // Otherwise take the valuesets.
        else
        {
            // Copies ValidSet, so cycling the list does not change the parameter's own list.
            values = new List<object>((List<object>)parameter.ValidSet);

            index = values.IndexOf(val);
        }

        UpdateLabels();
    }

    private void UpdateLabels()
    {
        if (Value == null)
        {
            ValueLabel.text = string.Empty;
            LeftButton.isEnabled = false;
            RightButton.isEnabled = false;
            return;
        }
        else
        {
            string strVal;
            string fmt = parameter.GetFormatLV(Value, out strVal);
            var value = LORVOLIA.GameIndependent.Shared.Lang.Lv.Get(fmt, null);
            value.SetValues(new object[] { strVal });
            ValueLabel.text = value.ToString();

            // With fewer than two values there is nothing to cycle to, so both arrows are
            // disabled.
            if (values.Count < 2)
            {
                LeftButton.isEnabled = false;
                RightButton.isEnabled = false;
            }
            else
            {
                LeftButton.isEnabled = true;
                RightButton.isEnabled = true;
            }
        }

        // Inform manager something has changed.
        if(CustomiseState != null)
        {
            // Runs on every change, including the first SetParameter.
            CustomiseState.OnValueChanged(this);
        }
    }

    private void Awake()
    {
        UIEventListener.Get(LeftButton.gameObject).onClick += HandlePrevious;
        UIEventListener.Get(RightButton.gameObject).onClick += HandleNext;
    }

    private void Destroy()
    {
        UIEventListener.Get(LeftButton.gameObject).onClick -= HandlePrevious;
        UIEventListener.Get(RightButton.gameObject).onClick -= HandleNext;
    }

    private void HandlePrevious(GameObject go)
    {
        index--;
        // Wraps around: going back from 0 jumps to the last value.
        if (index < 0)
            index = values.Count - 1;
        UpdateLabels();
    }

    private void HandleNext(GameObject go)
    {
        // Wraps around: with 3 values, index 2 goes to 0.
        index = (index + 1) % values.Count;
        UpdateLabels();
    }

    protected void OnKey(KeyCode key)
    {
        if (!enabled || !NGUITools.GetActive(gameObject)) return;

        // Scroll left and right with left and right keys
        if (key == KeyCode.LeftArrow)
        {
            HandlePrevious(null);
        }
        else if (key == KeyCode.RightArrow)
        {
            HandleNext(null);
        }
    }
}
