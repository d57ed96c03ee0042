/*
 * Shows one game-mode parameter on a slider and converts between the parameter's own range and the
 * slider's 0..1 position. UpdateValue must run first, because it stores the parameter, min and
 * max. HandleValueChange later uses those to turn slider positions back into a TimeSpan, int or
 * float held in currentValue. Both paths end in UpdateLabels, which formats currentValue through
 * the parameter's format key into the value label. The back button only hides the window.
 */
using System;

public class GUIArcadeSlider : AbstractGUIWindow
{
	public UIButton OKButton;
	public UIButton BackButton;
	public UISlider Slider;
	public UILabel TitleLabel;
	public UILabel DescriptionLabel;
	public UILabel ValueLabel;
    private QRCModuleInterface.GameModeParameter parameter;
	/// <summary>
	/// Boxed value in the parameter's own type (TimeSpan, int or float), not the slider position;
	/// this is what UpdateLabels formats.
	/// </summary>
	private object currentValue;
	/// <summary>
	/// Range bounds as floats; TimeSpan bounds are held in seconds, so HandleValueChange converts
	/// back with FromSeconds.
	/// </summary>
	private float min;
	private float max;
	
	protected override void InitaliseGUIObjects()
	{
		base.InitaliseGUIObjects();
		
		// Each required reference is ANDed in, so a single missing reference leaves initialised
		// false.
		initialised = true;
		initialised &= (OKButton != null);
		initialised &= (BackButton != null);
		initialised &= (Slider != null);
		initialised &= (TitleLabel != null);
		initialised &= (DescriptionLabel != null);
		initialised &= (ValueLabel != null);
	}
    
	protected override void DisConnectEventHandlers()
	{
		UIEventListener.Get(BackButton.gameObject).onClick -= HandleBackButton;
		Slider.onValueChange -= HandleValueChange;
	}

	protected override void ConnectEventHandlers()
	{	
		// Removing first stops the handlers from being attached twice when this runs again;
		// removing a delegate that is not attached does nothing.
		DisConnectEventHandlers();
		
		UIEventListener.Get(BackButton.gameObject).onClick += HandleBackButton;
		Slider.onValueChange += HandleValueChange;
	}
	
	private void HandleBackButton(UnityEngine.GameObject go)
	{
		SetWindowVisible(false);
	}
	
	/// <summary>
	/// Maps the parameter range onto the slider's 0..1 range. For integers, steps = max - min + 1 snaps
	/// the slider to whole values, e.g. a range of 1..5 gives 5 steps. TimeSpan values are handled
	/// in seconds. If min equals max, the division yields NaN or infinity.
	/// </summary>
	public void UpdateValue(QRCModuleInterface.GameModeParameter parameter, object val)
	{
		this.parameter = parameter;
		int steps = 0;
		float currentVal;

		if (parameter.ValueType == typeof(TimeSpan))
		{
			min = (float)((TimeSpan)parameter.MinimumValue).TotalSeconds;
			max = (float)((TimeSpan)parameter.MaximumValue).TotalSeconds;
			currentVal = (float) ((TimeSpan)val).TotalSeconds;
			steps = 0;
		}
		else if (parameter.ValueType == typeof(int))
		{
			min = (int) parameter.MinimumValue;
			max = (int) parameter.MaximumValue;
			currentVal = (int) val;
			steps = (int)(max - min) + 1;
		}
		else
		{
			min = (float) parameter.MinimumValue;
			max = (float) parameter.MaximumValue;
			currentVal = (float)val;
			steps = 0;
		}
		
		currentValue = val;
		Slider.numberOfSteps = steps;
		Slider.sliderValue = (currentVal - min) / (max - min);
		
		UpdateLabels();
	}
	
	private void HandleValueChange(float val)
	{
		if (parameter.ValueType == typeof(TimeSpan))
		{
			// Maps the position back to seconds, e.g. a 60..120 second range at position 0.5 gives
			// 60 + 60 * 0.5 = 90 seconds.
			currentValue = TimeSpan.FromSeconds((double) (min + (max - min) * val));
		}
		else if (parameter.ValueType == typeof(int))
		{
			// The cast truncates toward zero: with min 1, max 5 and position 0.6 the result is 1 +
			// 4 * 0.6 = 3.4, which becomes 3.
			currentValue = (int) (min + (max - min) * val);
		}
		else
		{
			currentValue = min + (max - min) * val;
		}
		
		UpdateLabels();
	}
	
	private void UpdateLabels()
	{
		string valueString;
		 
        // GetFormatLV returns a language key and passes out the formatted value, which fills the
        // first placeholder of that text.
        string LV = parameter.GetFormatLV(currentValue, out valueString);
		LORVOLIA.GameIndependent.Shared.Lang.Lv text = LORVOLIA.GameIndependent.Shared.Lang.Lv.Get (LV);
		text.SetValues (new object[]{valueString});
		
		ValueLabel.text = text.ToString ();
	}
}
