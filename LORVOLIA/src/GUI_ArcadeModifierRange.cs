using QRCModuleInterface;
using System;
using UnityEngine;

/// <summary>
/// Slider.
/// </summary>
public class GUI_ArcadeModifierRange : GUI_ArcadeModifier
{
    public UISlider Slider;

    private float min;
    private float max;

    private object currentValue;

    public override object Value
    {
        get
        {
            return currentValue;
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
        this.currentValue = val;

        int num_valid_sets = 0;
        float currVal;

        // Derive values
        if (parameter.ValueType == typeof(TimeSpan))
        {
            // TimeSpans are mapped to seconds so the slider can work in floats.
            min = (float)(((TimeSpan)parameter.MinimumValue).TotalSeconds);
            max = (float)(((TimeSpan)parameter.MaximumValue).TotalSeconds);
            currVal = (float)((TimeSpan)val).TotalSeconds;
            num_valid_sets = 0; // continuous, so slider goes to any value in range
        }
        else if (parameter.ValueType == typeof(int))
        {
            min = (int)parameter.MinimumValue;
            max = (int)parameter.MaximumValue;
            currVal = (int)val;
            // One slider step per integer. For example, min 1 and max 5 give 5 steps.
            num_valid_sets = (int)max - (int)min + 1; // range is ints only, one step per value
        }
        else // floats
        {
            min = (float)parameter.MinimumValue;
            max = (float)parameter.MaximumValue;
            currVal = (float)val;
            num_valid_sets = 0; // continuous, so slider goes to any value in range
        }

        Slider.numberOfSteps = num_valid_sets;
        // Maps the current value onto 0 to 1. For example, 3 in the range 1 to 5 gives 0.5.
        Slider.sliderValue = (currVal - min) / (max - min);
        UpdateLabels();
        // Removing the handler before adding it keeps a single handler across repeated
        // SetParameter calls.
        Slider.onValueChange -= HandleValueChange;
        Slider.onValueChange += HandleValueChange;     
    }

    private void UpdateLabels()
    {
        string strVal;
        string fmt = parameter.GetFormatLV(currentValue, out strVal);
        var value = LORVOLIA.GameIndependent.Shared.Lang.Lv.Get(fmt, null);
        value.SetValues(new object[] { strVal});
        ValueLabel.text = value.ToString();

        // Inform manager something has changed.
        if (CustomiseState != null)
        {
           CustomiseState.OnValueChanged(this);
        }
    }

    private void HandleValueChange(float val)
    {
        if (parameter.ValueType == typeof(TimeSpan))
        {
            currentValue = TimeSpan.FromSeconds(min + (max - min) * val);
        }
        else if (parameter.ValueType == typeof(int))
        {
            // Rounded: a step's value may come out a hair below the integer (e.g. 51.999996).
            currentValue = Mathf.RoundToInt(min + (max - min) * val);
        }
        else 
        {
            currentValue = min + (max - min) * val;
        }
        UpdateLabels();
    }

    private void Awake()
    {
    }

    private void Destroy()
    {
        if (Slider != null)
        {
            Slider.onValueChange -= HandleValueChange;
        }
    }

    protected void OnKey(KeyCode key)
    {
        if (!enabled || !NGUITools.GetActive(gameObject)) return;

        // Allows scrolling of slider bars when using keynav.
        // Default number of steps, used only for continuous sliders: one step per unit, so a range
        // w wide has w + 1 positions, as an int range has.
        float numSteps = Slider.numberOfSteps;
        if (numSteps < 1)
        {
            if (parameter.ValueType.IsAssignableFrom(typeof(float)))
            {
                numSteps = (float)parameter.MaximumValue - (float)parameter.MinimumValue + 1;
            }
            else if (parameter.ValueType == typeof(TimeSpan))
            {
                numSteps = (float)(((TimeSpan)parameter.MaximumValue).TotalSeconds - ((TimeSpan)parameter.MinimumValue).TotalSeconds) + 1;
            }
            else
            {
                numSteps = 100f;
            }
        }
        float oneStep = 1.0f / (numSteps - 1);

        // Scroll left and right with left and right keys
        if (key == KeyCode.LeftArrow)
        {
            Slider.sliderValue -= oneStep;
        }
        else if (key == KeyCode.RightArrow)
        {
            Slider.sliderValue += oneStep;
        }
    }
}
