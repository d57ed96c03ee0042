/*
 * Shows and edits the graphics settings held by the QRCGameSettings singleton, using option
 * scrollers, labels, a slider and checkboxes assigned in the inspector. InitaliseGUIObjects marks
 * the window usable only when every widget is assigned. Each time the window becomes active,
 * InitialiseSettings fills the scrollers and copies the current settings into the widgets with
 * handlers detached, then reattaches the handlers. Each handler writes its setting straight into
 * QRCGameSettings, and most also flag the settings as customised. Choosing an overall quality
 * level instead refreshes every widget from the settings. changesToApply records unsaved edits
 * until SaveConfig saves them.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using UnityEngine;
using LORVOLIA.GameIndependent.Shared.DebugLog;
using LORVOLIA.GameIndependent.Shared.Lang;

public class GUIOptionsGraphics : AbstractGUIWindow
	{
		public UIButton BackButton;

		public UIOptionScroller OverallQualityScroller;
		public UIOptionScroller ResolutionScroller;
		public UIOptionScroller ShadowSettingScroller;
		public UIOptionScroller ShadowCascadesScroller;
		public UIOptionScroller UIAntiAliasingScroller;
		public UIOptionScroller AntiAliasingTypeScroller;
		public UIOptionScroller VerticalSyncScroller;

		public UILabel ShadowResolutionLabel;
		public UILabel TextureResolutionLabel;
		public UILabel AnisotropicLabel;

		public UISlider ShadowDistanceSlider;

		public UICheckbox AntiAliasingToggle;
		public UICheckbox BloomToggle;
		public UICheckbox FullscreenToggle;

		private bool suppressCustom;
		/// <summary>
		/// Set by SetCustomSetting and by a quality level change, and cleared only by SaveConfig;
		/// resolution and shadow distance edits leave it untouched.
		/// </summary>
		private bool changesToApply;

		public GUIOptionsGraphics() { }

		public bool ChangesToApply { get { return changesToApply; } }


		protected override void InitaliseGUIObjects()
		{
			base.InitaliseGUIObjects();

			// If any widget is unassigned, initialised stays false, and InitialiseSettings and
			// CalledAfterEnabledChanged then return at once.
			initialised = BackButton != null
				&& OverallQualityScroller != null
				&& ResolutionScroller != null
				&& TextureResolutionLabel != null
				&& ShadowSettingScroller != null
				&& ShadowCascadesScroller != null
				&& UIAntiAliasingScroller != null
				&& AntiAliasingTypeScroller != null
				&& VerticalSyncScroller != null
				&& ShadowResolutionLabel != null
				&& ShadowDistanceSlider != null
				&& AntiAliasingToggle != null
				&& BloomToggle != null
				&& AnisotropicLabel != null
				&& FullscreenToggle != null;
		}

		public void SetupOptionScrollers()
		{
			// Collects the resolution strings; no other scroller uses it.
			var activeLangs = new List<string>();
			if (OverallQualityScroller != null)
			{
				// The handlers cast a scroller's CurrentIndex straight back to the enum, so each
				// enum's values must run 0, 1, 2… in the same order as Enum.GetNames lists them.
				OverallQualityScroller.PopulateOptions(GetLVsFromEnum(typeof(QRCGameSettings.GraphicsQualitySetting)));
			}
			if (ResolutionScroller != null)
			{
				activeLangs.Clear();
				// Each entry becomes "widthxheight", for example 1920x1080;
				// UpdateResolutionSetting later parses this text back by splitting on 'x'.
				for (int i = 0; i < Screen.resolutions.Length; ++i)
				{
					activeLangs.Add(Screen.resolutions[i].width.ToString() + "x" + Screen.resolutions[i].height.ToString());
				}
				ResolutionScroller.PopulateOptions(activeLangs.ToArray());
			}
			if (ShadowSettingScroller != null)
			{
				ShadowSettingScroller.PopulateOptions(GetLVsFromEnum(typeof(QRCGameSettings.ShadowsSetting)));
			}
			if (ShadowCascadesScroller != null)
			{
				ShadowCascadesScroller.PopulateOptions(GetLVsFromEnum(typeof(QRCGameSettings.ShadowCascadesSetting)));
			}
			if (UIAntiAliasingScroller != null)
			{
				UIAntiAliasingScroller.PopulateOptions(GetLVsFromEnum(typeof(QRCGameSettings.GUIAASetting)));
			}
			if (AntiAliasingTypeScroller != null)
			{
				// AA mode names are shown as they are, without localisation.
				AntiAliasingTypeScroller.PopulateOptions(Enum.GetNames(typeof(AAMode)));
			}
			if (VerticalSyncScroller != null)
			{
				VerticalSyncScroller.PopulateOptions(GetLVsFromEnum(typeof(QRCGameSettings.VsyncSetting)));
			}
		}
		public void InitialiseSettings()
		{
			// Without every widget assigned, the method returns before touching any of them.
			if (!initialised) return;

			// Handlers are detached while the widgets are filled, so that change events raised
			// during filling do not write back into the settings or set the customised flag.
			DisConnectEventHandlers();

			SetupOptionScrollers();

			// One slider step per unit of distance; for example, a minimum of 20 and a maximum of
			// 120 give 100 steps, and any fractional part of the range is truncated.
			ShadowDistanceSlider.numberOfSteps = (int)(QRCGameSettings.shadowDistanceMax - QRCGameSettings.shadowDistanceMin);
			ResolutionScroller.SetSelection(QRCGameSettings.Instance.GetCurrentResolutionAsString());
			
			if (QRCGameSettings.Instance != null)
			{
				OverallQualityScroller.SetSelectionDisplayOnly((int)QRCGameSettings.Instance.OverallQualityLevel);
				
				// Any anisotropic mode other than Disable is shown as on.
				var anisoLv = (QRCGameSettings.Instance.Anisotropic != AnisotropicFiltering.Disable) ? "LV_ON" : "LV_OFF";
				AnisotropicLabel.text = Lv.Get(anisoLv, Lv.CurrentLang).Format;
				// Texture and shadow resolution are display-only labels here; the enum value's
				// name is used as the localisation key.
				TextureResolutionLabel.text = Lv.Get(QRCGameSettings.Instance.TextureRes.ToString(), Lv.CurrentLang).Format;
				ShadowResolutionLabel.text = Lv.Get(QRCGameSettings.Instance.ShadowResolution.ToString(), Lv.CurrentLang).Format;
				ShadowSettingScroller.SetSelectionDisplayOnly((int)QRCGameSettings.Instance.Shadows);
				ShadowCascadesScroller.SetSelectionDisplayOnly((int)QRCGameSettings.Instance.ShadowCascade);
				UIAntiAliasingScroller.SetSelectionDisplayOnly((int)QRCGameSettings.Instance.UIAntiAliasing);
				VerticalSyncScroller.SetSelectionDisplayOnly((int)QRCGameSettings.Instance.Vsync);
				AntiAliasingTypeScroller.SetSelectionDisplayOnly((int)QRCGameSettings.Instance.GameAntiAliasing);
				// Maps the distance onto the slider's 0–1 range: with a minimum of 20, a maximum
				// of 120 and a distance of 70, the value is (70-20)/(120-20) = 0.5.
				ShadowDistanceSlider.sliderValue = (QRCGameSettings.Instance.ShadowDistance - QRCGameSettings.shadowDistanceMin) / (QRCGameSettings.shadowDistanceMax - QRCGameSettings.shadowDistanceMin);
				AntiAliasingToggle.isChecked = QRCGameSettings.Instance.GameAntiAliasingToggle;
				BloomToggle.isChecked = QRCGameSettings.Instance.BloomNLens;
				FullscreenToggle.isChecked = QRCGameSettings.Instance.Fullscreen;
			}

			ConnectEventHandlers();
		}

		public override void CalledAfterEnabledChanged(bool active)
		{
			if (!initialised) return;
			// Reloading on every activation makes the widgets show any settings that changed while
			// the window was hidden.
			if (active)
			{
				InitialiseSettings();
			}
		}

		protected override void ConnectEventHandlers()
		{
			// Detaching first stops repeated calls from adding a handler twice; removing a
			// delegate that is not attached does nothing.
			DisConnectEventHandlers();

			OverallQualityScroller.onSelectionChange += OnOverallQualityChanged;
			ResolutionScroller.onSelectionChange += OnScreenResOptionChanged;
			ShadowSettingScroller.onSelectionChange += OnShadowSettingOptionChanged;
			ShadowCascadesScroller.onSelectionChange += OnShadowCascadesOptionChanged;
			UIAntiAliasingScroller.onSelectionChange += OnUIAAOptionChanged;
			AntiAliasingTypeScroller.onSelectionChange += OnScreenAAOptionChanged;
			VerticalSyncScroller.onSelectionChange += OnVSyncOptionChanged;
			ShadowDistanceSlider.onValueChange += OnSliderChanged;
			AntiAliasingToggle.onStateChange += OnAAToggleChanged;
			BloomToggle.onStateChange += OnBloomToggleChanged;
			FullscreenToggle.onStateChange += OnFullscreenToggleChanged;
		}

		protected override void DisConnectEventHandlers()
		{
			OverallQualityScroller.onSelectionChange -= OnOverallQualityChanged;
			ResolutionScroller.onSelectionChange -= OnScreenResOptionChanged;
			ShadowSettingScroller.onSelectionChange -= OnShadowSettingOptionChanged;
			ShadowCascadesScroller.onSelectionChange -= OnShadowCascadesOptionChanged;
			UIAntiAliasingScroller.onSelectionChange -= OnUIAAOptionChanged;
			AntiAliasingTypeScroller.onSelectionChange -= OnScreenAAOptionChanged;
			VerticalSyncScroller.onSelectionChange -= OnVSyncOptionChanged;
			ShadowDistanceSlider.onValueChange -= OnSliderChanged;
			AntiAliasingToggle.onStateChange -= OnAAToggleChanged;
			BloomToggle.onStateChange -= OnBloomToggleChanged;
			FullscreenToggle.onStateChange -= OnFullscreenToggleChanged;
		}

		public void SaveConfig()
		{
			// changesToApply is cleared only after SaveGFXSettings returns, so if saving throws,
			// the flag stays true.
			QRCGameSettings.Instance.SaveGFXSettings();
			changesToApply = false;
		}

		private string[] GetLVsFromEnum(Type @enum)
		{
			// Each enum member's name is the localisation key, and it is passed with a null
			// language argument.
			return Enum.GetNames(@enum).Select(e => Lv.Get(e, (string)null).ToString()).ToArray();
		}

		private void OnVSyncOptionChanged(object sender)
		{
			// The sender is the scroller that raised the event; a null sender is ignored.
			if (sender == null) return;
			UIOptionScroller scroller = (UIOptionScroller)sender;
			if (scroller == null) return;

			// The customised flag is set before the value is written, marking the settings as no
			// longer matching a quality preset.
			SetCustomSetting();
			UpdateVSyncSetting(scroller.CurrentIndex);
		}

		private void OnScreenAAOptionChanged(object sender)
		{
			if (sender == null) return;
			UIOptionScroller scroller = (UIOptionScroller)sender;
			if (scroller == null) return;

			SetCustomSetting();
			UpdateGameAASetting(scroller.CurrentIndex);
		}

		private void OnUIAAOptionChanged(object sender)
		{
			if (sender == null) return;
			UIOptionScroller scroller = (UIOptionScroller)sender;
			if (scroller == null) return;

			SetCustomSetting();
			UpdateUIAASetting(scroller.CurrentIndex);
		}

		private void OnShadowCascadesOptionChanged(object sender)
		{
			if (sender == null) return;
			UIOptionScroller scroller = (UIOptionScroller)sender;
			if (scroller == null) return;

			SetCustomSetting();
			UpdateShadowCascadesSetting(scroller.CurrentIndex);
		}

		private void OnShadowSettingOptionChanged(object sender)
		{
			if (sender == null) return;
			UIOptionScroller scroller = (UIOptionScroller)sender;
			if (scroller == null) return;

			SetCustomSetting();
			UpdateShadowSetting(scroller.CurrentIndex);
		}

		private void OnTextureResOptionChanged(object sender)
		{
			if (sender == null) return;
			UIOptionScroller scroller = (UIOptionScroller)sender;
			if (scroller == null) return;

			SetCustomSetting();
			UpdateTextureQualitySetting(scroller.CurrentIndex);
		}

		private void OnScreenResOptionChanged(object sender)
		{
			if (sender == null) return;
			UIOptionScroller scroller = (UIOptionScroller)sender;
			if (scroller == null) return;

			// Resolution is read from the selected label text, not from the index, and it is not
			// counted as a customisation or a pending change.
			UpdateResolutionSetting(scroller.SelectionLabel.text);
		}

		private void OnAAToggleChanged(bool state)
		{
			SetCustomSetting();

			UpdateGameAAToggleSetting(state);
		}

		private void OnBloomToggleChanged(bool state)
		{
			SetCustomSetting();

			UpdateBloomSetting(state);
		}

		private void OnAnisoToggleChanged(bool state)
		{
			SetCustomSetting();

			UpdateAnisotropicSetting(state);
		}

		private void OnFullscreenToggleChanged(bool state)
		{
			SetCustomSetting();

			UpdateFullscreenSetting(state);
		}

		private void OnSliderChanged(float val)
		{
			// Shadow distance goes straight into the settings without setting changesToApply or
			// IsCustomised.
			UpdateShadowDistanceSetting(val);
		}

		/// <summary>
		/// Shared by each individual edit: it records an unsaved change and marks the settings as
		/// customised.
		/// </summary>
		private void SetCustomSetting()
		{
			changesToApply = true;
			QRCGameSettings.Instance.IsCustomised = true;
		}

		private void OnOverallQualityChanged(object sender)
		{
			if (sender == null) return;
			UIOptionScroller scroller = (UIOptionScroller)sender;
			if (scroller == null) return;

			// Reselecting the current level returns early, so nothing is marked as changed and the
			// handlers stay as they are.
			if(scroller.CurrentIndex == (int)QRCGameSettings.Instance.OverallQualityLevel)
				return;

			// Handlers are detached so that change events raised while every widget is refreshed
			// do not reach them; their SetCustomSetting calls would otherwise set IsCustomised
			// back to true.
			DisConnectEventHandlers();

			// After the level is assigned, the widgets below are refilled from QRCGameSettings, so
			// they show whatever values the settings now hold.
			QRCGameSettings.Instance.OverallQualityLevel = (QRCGameSettings.GraphicsQualitySetting)scroller.CurrentIndex;			
			var anisoLv = (QRCGameSettings.Instance.Anisotropic != AnisotropicFiltering.Disable) ? "LV_ON" : "LV_OFF";
			AnisotropicLabel.text = Lv.Get(anisoLv, Lv.CurrentLang).Format;
			TextureResolutionLabel.text = Lv.Get(QRCGameSettings.Instance.TextureRes.ToString(), Lv.CurrentLang).Format;
			ShadowResolutionLabel.text = Lv.Get(QRCGameSettings.Instance.ShadowResolution.ToString(), Lv.CurrentLang).Format;
			// A chosen level does not count as a customisation, yet changesToApply is still raised
			// so that the new level waits for SaveConfig.
			QRCGameSettings.Instance.IsCustomised = false;
			changesToApply = true;
			ShadowSettingScroller.SetSelectionDisplayOnly((int)QRCGameSettings.Instance.Shadows);
			ShadowCascadesScroller.SetSelectionDisplayOnly((int)QRCGameSettings.Instance.ShadowCascade);
			UIAntiAliasingScroller.SetSelectionDisplayOnly((int)QRCGameSettings.Instance.UIAntiAliasing);
			VerticalSyncScroller.SetSelectionDisplayOnly((int)QRCGameSettings.Instance.Vsync);
			AntiAliasingTypeScroller.SetSelectionDisplayOnly((int)QRCGameSettings.Instance.GameAntiAliasing);
			ShadowDistanceSlider.sliderValue = (QRCGameSettings.Instance.ShadowDistance - QRCGameSettings.shadowDistanceMin) / (QRCGameSettings.shadowDistanceMax - QRCGameSettings.shadowDistanceMin);
			AntiAliasingToggle.isChecked = QRCGameSettings.Instance.GameAntiAliasingToggle;
			BloomToggle.isChecked = QRCGameSettings.Instance.BloomNLens;
			FullscreenToggle.isChecked = QRCGameSettings.Instance.Fullscreen;

			ConnectEventHandlers();
		}

		private void UpdateResolutionSetting(string item)
		{
			// Empty selection text is skipped.
			if(item == string.Empty) return;

			// "1280x720" splits into "1280" and "720". Text without an 'x' gives one part and is
			// ignored, and parts that are not numbers make int.Parse throw FormatException.
			var split = item.Split(new char[] { 'x' });
			if (split.Length > 1)
			{
				var width = int.Parse(split[0]);
				var height = int.Parse(split[1]);
				// The current Screen.fullScreen state is passed on, not the Fullscreen checkbox.
				QRCGameSettings.Instance.SetResolution(width, height, Screen.fullScreen);
			}
		}
		private void UpdateShadowSetting(int index)
		{
			// The scroller lists ShadowsSetting names, but the index is cast to Unity's
			// LightShadows (None, Hard, Soft), so the two enums must line up position for
			// position.
			QRCGameSettings.Instance.Shadows = ( (LightShadows)index );
		}
		private void UpdateShadowCascadesSetting(int index)
		{
			QRCGameSettings.Instance.ShadowCascade = ( (QRCGameSettings.ShadowCascadesSetting) index );
		}
		private void UpdateUIAASetting(int index)
		{
			QRCGameSettings.Instance.UIAntiAliasing = ( (QRCGameSettings.GUIAASetting)index );
		}
		private void UpdateGameAASetting(int index)
		{
			// This scroller is filled from Enum.GetNames(typeof(AAMode)) itself, so the index maps
			// back to the member at the same position as long as the values are 0-based and
			// consecutive.
			QRCGameSettings.Instance.GameAntiAliasing = ( (AAMode)index );
		}
		private void UpdateVSyncSetting(int index)
		{
			QRCGameSettings.Instance.Vsync = ( (QRCGameSettings.VsyncSetting)index );
		}
		private void UpdateTextureQualitySetting(int index)
		{
			QRCGameSettings.Instance.TextureRes = ( (QRCGameSettings.TextureResolution)index );
		}
		private void UpdateGameAAToggleSetting(bool state)
		{
			QRCGameSettings.Instance.GameAntiAliasingToggle = state;
		}
		private void UpdateBloomSetting(bool state)
		{
			QRCGameSettings.Instance.BloomNLens = state;
		}
		private void UpdateFullscreenSetting(bool state)
		{
			QRCGameSettings.Instance.Fullscreen = state;
		}
		private void UpdateAnisotropicSetting(bool state)
		{
			// true forces anisotropic filtering on for all textures and false disables it; the
			// plain Enable mode is never chosen here.
			if (state)
			{
				QRCGameSettings.Instance.Anisotropic = AnisotropicFiltering.ForceEnable;
			}
			else
			{
				QRCGameSettings.Instance.Anisotropic = AnisotropicFiltering.Disable;
			}
		}
		private void UpdateShadowDistanceSetting(float val)
		{
			// This reverses the mapping used in InitialiseSettings: with a minimum of 20, a
			// maximum of 120 and a slider value of 0.25, the result is 20 + 100 * 0.25 = 45.
			var newVal = QRCGameSettings.shadowDistanceMin;
			newVal += (QRCGameSettings.shadowDistanceMax - QRCGameSettings.shadowDistanceMin) * val;
			QRCGameSettings.Instance.ShadowDistance = newVal;
		}
	}
