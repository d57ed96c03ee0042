/*
 * Item detail popup that shows one part's category, name, image and a column of stat rows. Each
 * numeric row compares the part with a reference value and places both on a bar scaled to the
 * range found among parts that share the same body filters. InitaliseGUIObjects must run first,
 * because it looks up by name every widget that the other methods use. UpdateGUI then resets the
 * header and calls SetProperties. SetProperties picks a Show*Props method by runtime type, and
 * each of those fills rows in call order through ShowProperty and the shared propIndex cursor. The
 * part image arrives later through the IAssetObserver callback.
 */
using System.Collections.Generic;
using LORVOLIA.GameIndependent.Shared.DataMapping;
using LORVOLIA.GameIndependent.Shared.Lang;
using LORVOLIA.GameIndependent.Shared.Assets;
using UnityEngine;

public class GUI_ItemInfo : AbstractGUIWindow, IAssetObserver {
	/// <summary>
	/// Localisation key appended as the unit after hitpoint values in the armor, shield and weapon
	/// labels.
	/// </summary>
	protected const string HITPOINTLV = "LV_HITPOINT";
	/// <summary>
	/// Part currently displayed. UpdateGUI returns early while this is null.
	/// </summary>
	protected IParts_DataMap data;
	protected UILabel lblCategory;
	protected UILabel lblNameFullLeft;
	protected UILabel lblNameFullRight;
	protected UILabel lblStatus;
	protected UILabel lblAction;
	protected UILabel lblActionPrice;
	protected UIButton btnInfo;
	protected GameObject infoBox;
	protected UILabel lblInfo;
	protected UILabel lblCompare;
	protected UIButton btnClose;
	protected UIButton btnAction;
	protected UILabel lblBtnAction;
	protected UISprite sprCost;
	protected GameObject entryGrid;
	protected MeshRenderer img;
	
	/// <summary>
	/// Index of the next free row in properties. SetProperties resets it to 0 and each ShowProperty
	/// call advances it by one, so rows fill in the order the calls are made.
	/// </summary>
	protected int propIndex;
	/// <summary>
	/// One entry per stat row found under the grid in InitaliseGUIObjects, kept in the order
	/// FindChildrenMatching returns them.
	/// </summary>
	protected List<PropertyEntry> properties = new List<PropertyEntry>();
	/// <summary>
	/// Render depths of the bar foregrounds, read during init and reapplied in ShowProperty. The
	/// init loop overwrites them on each row, so the last row's values are kept.
	/// </summary>
	protected int mainSliderDepth;
	protected int diffSliderDepth;
	
	/// <summary>
	/// Used together with the next field in ShowProperty, where the reverse flag swaps them. With
	/// reverse false a rise is drawn in this green and a drop in red. With reverse true it is the
	/// other way round.
	/// </summary>
	protected Color betterStatColor = new Color(0f, 1f, 0f);
	protected Color worseStatColor = new Color(1f, 0f, 0f);
	protected Color equalStatColor = new Color(1f, 1f, 1f);
	protected Color statNumericTextColor = new Color(0f, 0f, 0f);
	protected Color statNameTextColor = new Color(1f, 1f, 1f);
	
	/// <summary>
	/// The ammo tints are written as 0–255 channel values divided by 255 to get Unity's 0–1 range.
	/// </summary>
	protected static readonly Color ammoIonColor = new Color(0x11 / 255.0f, 0x5f / 255.0f, 255 / 255.0f);
	protected static readonly Color ammoLaserColor = new Color(255 / 255.0f, 34 / 255.0f, 34 / 255.0f);
	protected static readonly Color ammoProjectileColor = new Color(255 / 255.0f, 200 / 255.0f, 10 / 255.0f);
	
	/// <summary>
	/// Icon tint for rows whose caller passes no colour, or passes default(Color).
	/// </summary>
	private static readonly Color DEFAULT_ICON_COLOR = Color.white;
	
	#region IAssetObserver implementation
	/// <summary>
	/// Called by the asset manager after the request made in SetProperties. The key is not used
	/// here. Anything that is not a Texture2D is ignored, and the image stays hidden, as
	/// SetProperties left it.
	/// </summary>
	void IAssetObserver.changeAsset(int key, Object go)
	{
		Texture2D tex = go as Texture2D;
		if (img != null && tex != null) {
			img.enabled = true;
			img.material.mainTexture = tex;
		}
	}
	#endregion
	
	public IParts_DataMap Data {
		get { return data; }
	}
	
	/// <summary>
	/// Looks up the projectile data through the weapon's munition ID and picks a tint from the
	/// projectile's object name suffix. Any other suffix gives new Color(), which has all four
	/// components zero.
	/// </summary>
	public static Color getAmmoColor(PrimaryWeapons_DataMap weaponData) {
		Projectile_DataMap data = DataMapping.Instance.GetAssetDataMappingForID(weaponData.GetMunitionstyp()) as Projectile_DataMap;
		if (data.GetObjectName().EndsWith("_Ion")) {
			return ammoIonColor;
		} else if (data.GetObjectName().EndsWith("_Laser")) {
			return ammoLaserColor;
		} else if (data.GetObjectName().EndsWith("_Projectile")) {
			return ammoProjectileColor;
		} else {
			return new Color();
		}
	}

	/// <summary>
	/// Only direct children of this transform are scanned, and matching uses substrings. If several
	/// children match the same pattern, the last one wins.
	/// </summary>
	protected override void InitaliseGUIObjects() {
        base.InitaliseGUIObjects();

		for (int i = 0; i < transform.childCount; i ++) {
			Transform t = transform.GetChild(i);
			if (t.name.Contains("LV_Item_Info_Category_Head")) lblCategory = t.gameObject.GetComponent<UILabel>();
			// The Left and Right checks must come before the plain Full_Name check, because
			// LV_Item_Info_Full_Name is a substring of both names. A window with a single name
			// label gets it in lblNameFullLeft.
			if (t.name.Contains("LV_Item_Info_Full_Name_Left")) lblNameFullLeft = t.gameObject.GetComponent<UILabel>();
			else if (t.name.Contains("LV_Item_Info_Full_Name_Right")) lblNameFullRight = t.gameObject.GetComponent<UILabel>();
			else if (t.name.Contains("LV_Item_Info_Full_Name")) lblNameFullLeft = t.gameObject.GetComponent<UILabel>();
			if (t.name.Contains("LV_Item_Info_Status")) lblStatus = t.gameObject.GetComponent<UILabel>();
			if (t.name.Contains("LV_Item_Info_Action_Text")) lblAction = t.gameObject.GetComponent<UILabel>();
			if (t.name.Contains("VAR_Item_Info_Action_Text")) lblActionPrice = t.gameObject.GetComponent<UILabel>();
			if (t.name.Contains("_Close_Btn")) btnClose = t.gameObject.GetComponent<UIButton>();
			if (t.name.Contains("_Action_Btn")) {
				btnAction = t.gameObject.GetComponent<UIButton>();
				// The button's own caption is a child of the button and is found by pattern, not
				// taken from the direct-child scan.
				lblBtnAction = GameObjectTool.FindChildMatching(btnAction.gameObject, "LV_Item_.*_Action_Btn").GetComponent<UILabel>();
			}
			if (t.name.Contains("_Detail_Price_Icon")) sprCost = t.gameObject.GetComponent<UISprite>();
			if (t.name.Contains("_Img")) img = t.gameObject.GetComponent<MeshRenderer>();
			if (t.name.Contains("_Info_Btn")) btnInfo = t.gameObject.GetComponent<UIButton>();
			if (t.name.Contains("_Info_Box")) {
				infoBox = t.gameObject;
				// The info text label sits inside the info box, so it is looked up under that
				// object.
				lblInfo = GameObjectTool.FindChildMatching(infoBox, "LV_Item_Info_Box").GetComponent<UILabel>();
			}
			if (t.name.Contains("LV_Item_Comparison_Name")) lblCompare = t.gameObject.GetComponent<UILabel>();
		}
		
		// Stat rows live under a grid named Item_…_UIGrid. Each row's name ends in a number, for
		// example Item_Entry_3.
		entryGrid = GameObjectTool.FindChildMatching(gameObject, "^Item_.*_UIGrid$");
		GameObject[] entryObjects = GameObjectTool.FindChildrenMatching(entryGrid, "^Item_.*_[0-9]+$");
		foreach (GameObject entry in entryObjects) {
			PropertyEntry entryData = new PropertyEntry();
			entryData.gameObject = entry;
			// Every part of a row is found by its own pattern. The two _FG lookups take the
			// foreground sprite of each slider, which ShowProperty recolours and re-layers.
			entryData.sprite = GameObjectTool.FindChildMatching(entry, "^Item_Icon_[0-9]+$").GetComponent<UISprite>();
			entryData.label = GameObjectTool.FindChildMatching(entry, "^LV_Item_Info_[0-9]+$").GetComponent<UILabel>();
			entryData.progressBarMain = GameObjectTool.FindChildMatching(entry, "^Progress.*_Main_[0-9]+$").GetComponent<UISlider>();
			entryData.progressBarMainFG = GameObjectTool.FindChildMatching(entryData.progressBarMain.gameObject, "_FG$").GetComponent<UISprite>();
			entryData.progressBarDiff = GameObjectTool.FindChildMatching(entry, "^Progress.*_Difference_[0-9]+$").GetComponent<UISlider>();
			entryData.progressBarDiffFG = GameObjectTool.FindChildMatching(entryData.progressBarDiff.gameObject, "_FG$").GetComponent<UISprite>();
			entryData.diffValue = GameObjectTool.FindChildMatching(entry, "^VAR_Item_Difference_[0-9]+$").GetComponent<UILabel>();
			properties.Add(entryData);
			
			// Hides the grid, and every row with it, until rows are shown again. This runs once
			// per row, so with no rows the grid stays active and both depths stay 0.
			entryGrid.SetActiveRecursively(false);
			mainSliderDepth = entryData.progressBarMainFG.depth;
			diffSliderDepth = entryData.progressBarDiffFG.depth;
		}
	}
	
	protected override void ConnectEventHandlers() {
		// Removing first makes repeated calls safe: the handlers are never attached twice. Only
		// close and info are wired here, not the action button.
		DisConnectEventHandlers();
		UIEventListener.Get(btnClose.gameObject).onClick += OnCloseClicked;
		UIEventListener.Get(btnInfo.gameObject).onClick += OnInfoClicked;
	}
	
	protected override void DisConnectEventHandlers() {
		UIEventListener.Get(btnClose.gameObject).onClick -= OnCloseClicked;
		UIEventListener.Get(btnInfo.gameObject).onClick -= OnInfoClicked;
	}
	
	protected void OnCloseClicked(GameObject go) {
		// The window does not hide itself. It sends POPUP_CLOSE with itself as sender through the
		// GUI event dispatcher.
		Game.Instance.CentralDispatcher.GuiEventDispatcher.TriggerEvent(this, GUIEventDispatcher.EventType.POPUP_CLOSE);
	}
	
	protected virtual void OnInfoClicked(GameObject go) {
		// Flips the info box based on its current active flag.
		ShowInfoBox(!infoBox.active);
	}
	
	/// <summary>
	/// The info box and the part image take turns: showing one hides the other. Nothing happens
	/// unless both were found.
	/// </summary>
	protected void ShowInfoBox(bool show) {
		if(infoBox != null && img != null)
		{
			infoBox.SetActiveRecursively(show);
			img.gameObject.SetActiveRecursively(!show);
		}
	}
	
	protected virtual void UpdateGUI() {
		if (!initialised || data == null) return;
		
		// Labels get localisation keys as their object names here. initialiseLVs is called last so
		// that it sees these names and the ones set in SetProperties.
		lblNameFullLeft.name = data.GetLV();
		if (lblNameFullRight != null) lblNameFullRight.name = data.GetLV();
		
		lblStatus.name = "LV_OWNED";
		
		// The action label's name and text are both set to a single space.
		lblAction.name = lblAction.text = " ";
		
		// With a controller, selection moves from the action button to the close button before the
		// action button is deactivated below. This keeps the selection off a hidden object.
		if (UICamera.eventHandler.useController) {
			if (UICamera.selectedObject == btnAction.gameObject) {
				UICamera.selectedObject = btnClose.gameObject;
			}
		}
		
		btnAction.gameObject.SetActiveRecursively(false);
		
		sprCost.gameObject.SetActiveRecursively(false);
		
		SetProperties();
		initialiseLVs();
	}
	
	/// <summary>
	/// The reference values come from the tier average when no config is given, otherwise from the
	/// config's ship body. The bar range is the minimum and maximum over all ships whose body
	/// filter is in boundsBodyIDs. If none match, max stays 0 and ShowProperty fills both bars.
	/// </summary>
	protected void ShowShipProps(ShipConfigInfo compareConfig, Ships_DataMap newData, List<int> boundsBodyIDs) {
		float oldMass;
		float oldMod;
		float oldRot;

		float minMass = 10000000f;
		float minMod = 10000000f;
		float minRot = 10000000f;
		float maxMass = 0f;
		float maxMod = 0f;
		float maxRot = 0f;

	    if (compareConfig == null)
	    {
	        DetailInfoHelper.GetShipAverageForTier(newData.GetTier(), out oldMass, out oldMod, out oldRot);
	    }
	    else
	    {
	        var compareData = DataMapping.Instance.GetAssetDataMappingForID(compareConfig.BodyID) as Ships_DataMap;
	        DetailInfoHelper.GetShipData(compareData, out oldMass, out oldMod, out oldRot);
	    }

		List<Ships_DataMap> list = DataMapping.Instance.GetAllDataMapsForType<Ships_DataMap>();
		foreach (Ships_DataMap data in list) {
			if (!boundsBodyIDs.Contains(data.GetBodyFilter())) continue;
			
			minMass = Mathf.Min(minMass, data.GetMass());
			minMod = Mathf.Min(minMod, data.GetGravityModifier());
			minRot = Mathf.Min(minRot, data.GetOverallRotationStrength());
			maxMass = Mathf.Max(maxMass, data.GetMass());
			maxMod = Mathf.Max(maxMod, data.GetGravityModifier());
			maxRot = Mathf.Max(maxRot, data.GetOverallRotationStrength());
		}
		
		// Lower bounds are 0.8 × min so the smallest part still gets a visible bar. Example:
		// masses from 50 to 150 give a range of 40–150, and a 50 t ship fills (50−40)/110 ≈ 0.09.
		ShowProperty("mass", newData.GetMass().ToString() + " t", oldMass, newData.GetMass(), 0.8f * minMass, maxMass, false);
		ShowProperty("modifier", newData.GetGravityModifier().ToString(), oldMod, newData.GetGravityModifier(), 0.8f * minMod, maxMod, false);
		ShowProperty("rotation", newData.GetOverallRotationStrength().ToString(), oldRot, newData.GetOverallRotationStrength(), 0.8f * minRot, maxRot, false);
	}
	
	protected void ShowShieldProps(ShipConfigInfo compareConfig, Shield_DataMap newData, List<int> boundsBodyIDs) {
		float oldEff;

		float minEff = 10000000f;
		float maxEff = 0f;

	    if (compareConfig == null)
	    {
	        // The shield tier comes from the part's data through GetTierForPart, not from a
	        // GetTier call as in the ship case.
	        DetailInfoHelper.GetShieldAverageForTier(DetailInfoHelper.GetTierForPart(newData), out oldEff);
	    }
	    else
	    {
	        var compareData = DataMapping.Instance.GetAssetDataMappingForID(compareConfig.ShieldID) as Shield_DataMap;
	        DetailInfoHelper.GetShieldData(compareData, out oldEff);
	    }

		List<Shield_DataMap> list = DataMapping.Instance.GetAllDataMapsForType<Shield_DataMap>();
		foreach (Shield_DataMap data in list) {
			if (!boundsBodyIDs.Contains(data.GetBodyFilter())) continue;
			
			minEff = Mathf.Min(minEff, DetailInfoHelper.GetShieldEfficiency(data));
			maxEff = Mathf.Max(maxEff, DetailInfoHelper.GetShieldEfficiency(data));
		}

		// Efficiency is formatted with no decimals. The lower bound is the raw minimum, not 0.8 ×
		// min, so the least efficient shield sits at the empty end. Reverse is true, so a rise is
		// coloured red.
		ShowProperty("shield", DetailInfoHelper.GetShieldEfficiency(newData).ToString("0") + " MJ/" + Lv.Get(HITPOINTLV), oldEff, DetailInfoHelper.GetShieldEfficiency(newData), minEff, maxEff, true);
	}
	
	protected void ShowArmorProps(ShipConfigInfo compareConfig, Armor_DataMap newData, List<int> boundsBodyIDs) {
		float oldArm;
		float oldMass;
		float oldSteer;
		float oldAccel;
		float oldSlide;

		float minArm = 10000000f;
		float minMass = 10000000f;
		float minSteer = 10000000f;
		float minAccel = 10000000f;
		float maxArm = 0f;
		float maxMass = 0f;
		float maxSlide = 0f;

	    // The reference supplies five values, while the loop below tracks only the bounds the rows
	    // need.
	    if (compareConfig == null)
	    {
	        DetailInfoHelper.GetArmorAverageForTier(DetailInfoHelper.GetTierForPart(newData),
	            out oldArm, out oldMass, out oldSteer, out oldAccel, out oldSlide);
	    }
	    else
	    {
	        var compareData = DataMapping.Instance.GetAssetDataMappingForID(compareConfig.ArmorID) as Armor_DataMap;
	        DetailInfoHelper.GetArmorData(compareData, out oldArm, out oldMass, out oldSteer, out oldAccel, out oldSlide);
	    }
		
		List<Armor_DataMap> list = DataMapping.Instance.GetAllDataMapsForType<Armor_DataMap>();
		foreach (Armor_DataMap data in list) {
			if (!boundsBodyIDs.Contains(data.GetBodyFilter())) continue;
			minArm = Mathf.Min(minArm, data.GetArmorValue());
			minMass = Mathf.Min(minMass, data.GetMass());
			minSteer = Mathf.Min(minSteer, DetailInfoHelper.GetArmorSteerPercent(data));
			minAccel = Mathf.Min(minAccel, DetailInfoHelper.GetArmorAccelerationPercent(data));
			maxArm = Mathf.Max(maxArm, data.GetArmorValue());
			maxMass = Mathf.Max(maxMass, data.GetMass());
			maxSlide = Mathf.Max(maxSlide, DetailInfoHelper.GetArmorSlidePercent(data));
		}
		
		ShowProperty("armor", newData.GetArmorValue().ToString() + " " + Lv.Get(HITPOINTLV), oldArm, newData.GetArmorValue(), 0.8f * minArm, maxArm, false);
		ShowProperty("mass", newData.GetMass().ToString() + " t", oldMass, newData.GetMass(), 0.8f * minMass, maxMass, false);
		// The steer and acceleration rows cap at a fixed 100 %. The slide row instead uses a fixed
		// lower bound of 80 and reverse true.
		ShowProperty("steerInfluence", DetailInfoHelper.GetArmorSteerPercent(newData).ToString("0.##") + " %", oldSteer, DetailInfoHelper.GetArmorSteerPercent(newData), 0.8f * minSteer, 100f, false);
		ShowProperty("accelInfluence", DetailInfoHelper.GetArmorAccelerationPercent(newData).ToString("0.##") + " %", oldAccel, DetailInfoHelper.GetArmorAccelerationPercent(newData), 0.8f * minAccel, 100f, false);
		ShowProperty("slideInfluence", DetailInfoHelper.GetArmorSlidePercent(newData).ToString("0.##") + " %", oldSlide, DetailInfoHelper.GetArmorSlidePercent(newData), 80f, maxSlide, true);
	}
	
	protected void ShowEngineProps(ShipConfigInfo compareConfig, Engine_DataMap newData, List<int> boundsBodyIDs) {
		float oldEnergy;
		float oldCharge;
		float oldAccel;
		float oldSpeed;
		float oldRot;

		float minEnergy = 10000000f;
		float minCharge = 10000000f;
		float minAccel = 10000000f;
		float minSpeed = 10000000f;
		float minRot = 10000000f;
		float maxEnergy = 0f;
		float maxCharge = 0f;
		float maxAccel = 0f;
		float maxSpeed = 0f;
		float maxRot = 0f;
		
	    // Energy, charge, acceleration, speed and turn rate are compared against the tier average
	    // or the config's engine.
	    if (compareConfig == null)
	    {
	        DetailInfoHelper.GetEngineAverageForTier(DetailInfoHelper.GetTierForPart(newData),
	            out oldEnergy, out oldCharge, out oldAccel, out oldSpeed, out oldRot);
	    }
	    else
	    {
	        var compareData = DataMapping.Instance.GetAssetDataMappingForID(compareConfig.EngineID) as Engine_DataMap;
	        DetailInfoHelper.GetEngineData(compareData, out oldEnergy, out oldCharge, out oldAccel, out oldSpeed, out oldRot);
	    }

		List<Engine_DataMap> list = DataMapping.Instance.GetAllDataMapsForType<Engine_DataMap>();
		foreach (Engine_DataMap data in list) {
			if (!boundsBodyIDs.Contains(data.GetBodyFilter())) continue;
			
			minEnergy = Mathf.Min(minEnergy, data.GetEnergyPool());
			minCharge = Mathf.Min(minCharge, data.GetChargeSpeed());
			minAccel = Mathf.Min(minAccel, DetailInfoHelper.GetAcceleration(data));
			// Multiplying by 3.6 turns a speed in m/s into km/h, so the bounds share the unit of
			// the speed row's label.
			minSpeed = Mathf.Min(minSpeed, DetailInfoHelper.GetMaxSpeed(data) * 3.6f);
			minRot = Mathf.Min(minRot, DetailInfoHelper.GetMeanTurnSpeed(data));
			maxEnergy = Mathf.Max(maxEnergy, data.GetEnergyPool());
			maxCharge = Mathf.Max(maxCharge, data.GetChargeSpeed());
			maxAccel = Mathf.Max(maxAccel, DetailInfoHelper.GetAcceleration(data));
			maxSpeed = Mathf.Max(maxSpeed, DetailInfoHelper.GetMaxSpeed(data) * 3.6f);
			maxRot = Mathf.Max(maxRot, DetailInfoHelper.GetMeanTurnSpeed(data));
		}
		
		ShowProperty("energy", newData.GetEnergyPool().ToString() + " GJ", oldEnergy, newData.GetEnergyPool(), 0.8f * minEnergy, maxEnergy, false);
		// Charge speed is a fraction shown as a rounded percent: 0.456 becomes 46 %. Both values
		// and both bounds are scaled by 100, with 80 × min matching the 0.8 × min rule used
		// elsewhere.
		ShowProperty("charge", Mathf.Round(newData.GetChargeSpeed()*100.0f) + " %", Mathf.Round(oldCharge*100.0f), Mathf.Round(newData.GetChargeSpeed()*100.0f), 80.0f * minCharge, 100.0f * maxCharge, false);
		ShowProperty("acceleration", DetailInfoHelper.GetAcceleration(newData).ToString("0") + " m/s²", oldAccel, DetailInfoHelper.GetAcceleration(newData), 0.8f * minAccel, maxAccel, false);
		// The new speed is rounded to whole km/h before comparison, while the reference value is
		// passed as returned.
		ShowProperty("speed", Mathf.Round(DetailInfoHelper.GetMaxSpeed(newData) * 3.6f).ToString("0") + " km/h", oldSpeed, Mathf.Round(DetailInfoHelper.GetMaxSpeed(newData) * 3.6f), 0.8f * minSpeed, maxSpeed, false);
		ShowProperty("rotation", DetailInfoHelper.GetMeanTurnSpeed(newData).ToString() + " °/s", oldRot, DetailInfoHelper.GetMeanTurnSpeed(newData), 0.8f * minRot, maxRot, false);
	}
	
	/// <summary>
	/// Three rows: speed boost percent, heat per second and energy per second. The last two use
	/// reverse true, so a rise is coloured red.
	/// </summary>
	protected void ShowBoosterProps(ShipConfigInfo compareConfig, Booster_DataMap newData, List<int> boundsBodyIDs) {
		float oldBoost;
		float oldPercent;
		float oldHeat;
		float oldEnergy;

		float minHeat = 10000000f;
		float minEnergy = 10000000f;
		float maxPercent = 0f;
		float maxHeat = 0f;
		float maxEnergy = 0f;
		
		if (compareConfig == null)
		{
		    DetailInfoHelper.GetBoosterAverageForTier(DetailInfoHelper.GetTierForPart(newData),
		        out oldBoost, out oldPercent, out oldHeat, out oldEnergy);
		}
		else
		{
		    var compareData = DataMapping.Instance.GetAssetDataMappingForID(compareConfig.BoosterID) as Booster_DataMap;
		    DetailInfoHelper.GetBoosterData(compareData, out oldBoost, out oldPercent, out oldHeat, out oldEnergy);
		}

		List<Booster_DataMap> list = DataMapping.Instance.GetAllDataMapsForType<Booster_DataMap>();
		foreach (Booster_DataMap data in list) {
			if (!boundsBodyIDs.Contains(data.GetBodyFilter())) continue;
			minHeat = Mathf.Min(minHeat, data.GetHeatPerSecond());
			minEnergy = Mathf.Min(minEnergy, data.GetEnergyPerSecond());
			maxPercent = Mathf.Max(maxPercent, DetailInfoHelper.GetBoosterSpeedPercent(data));
			maxHeat = Mathf.Max(maxHeat, data.GetHeatPerSecond());
			maxEnergy = Mathf.Max(maxEnergy, data.GetEnergyPerSecond());
		}
		
		// The boost row uses a fixed lower bound of 80 and the maximum boost percent as its upper
		// bound.
		ShowProperty("speedboost", DetailInfoHelper.GetBoosterSpeedPercent(newData).ToString("0.##") + " %", oldPercent, DetailInfoHelper.GetBoosterSpeedPercent(newData), 80.0f, maxPercent, false);
		ShowProperty("heatup", newData.GetHeatPerSecond().ToString("0.##") + " °C/s", oldHeat, newData.GetHeatPerSecond(), 0.8f * minHeat, maxHeat, true);
		ShowProperty("discharge", newData.GetEnergyPerSecond().ToString("0.##") + " GJ/s", oldEnergy, newData.GetEnergyPerSecond(), 0.8f * minEnergy, maxEnergy, true);
	}
	
	/// <summary>
	/// Compares cooling rate, maximum temperature and cooling delay. Only the delay row uses
	/// reverse true.
	/// </summary>
	protected void ShowCoolerProps(ShipConfigInfo compareConfig, Cooler_DataMap newData, List<int> boundsBodyIDs) {
		float oldCooling;
		float oldMax;
		float oldCoolWait;

		float minCooling = 10000000f;
		float minMax = 10000000f;
		float minCoolWait = 10000000f;
		float maxCooling = 0f;
		float maxMax = 0f;
		float maxCoolWait = 0f;

	    if (compareConfig == null)
	    {
	        DetailInfoHelper.GetCoolerAverageForTier(DetailInfoHelper.GetTierForPart(newData),
	            out oldCooling, out oldMax, out oldCoolWait);
	    }
	    else
	    {
	        var compareData = DataMapping.Instance.GetAssetDataMappingForID(compareConfig.CoolerID) as Cooler_DataMap;
	        DetailInfoHelper.GetCoolerData(compareData, out oldCooling, out oldMax, out oldCoolWait);
	    }

		List<Cooler_DataMap> list = DataMapping.Instance.GetAllDataMapsForType<Cooler_DataMap>();
		foreach (Cooler_DataMap data in list) {
			if (!boundsBodyIDs.Contains(data.GetBodyFilter())) continue;
			minCooling = Mathf.Min(minCooling, data.GetCoolingPerSecond());
			minMax = Mathf.Min(minMax, data.GetMaxTemperature());
			minCoolWait = Mathf.Min(minCoolWait, data.GetCoolingDelay());
			maxCooling = Mathf.Max(maxCooling, data.GetCoolingPerSecond());
			maxMax = Mathf.Max(maxMax, data.GetMaxTemperature());
			maxCoolWait = Mathf.Max(maxCoolWait, data.GetCoolingDelay());
		}

		ShowProperty("cooling", newData.GetCoolingPerSecond().ToString() + " °C/s", oldCooling, newData.GetCoolingPerSecond(), 0.8f * minCooling, maxCooling, false);
		ShowProperty("maxtemp", newData.GetMaxTemperature().ToString() + " °C", oldMax, newData.GetMaxTemperature(), 0.8f * minMax, maxMax, false);
		ShowProperty("coolwaiting", newData.GetCoolingDelay().ToString() + " s", oldCoolWait, newData.GetCoolingDelay(), 0.8f * minCoolWait, maxCoolWait, true);
	}
	
	protected void ShowWeaponProps(ShipConfigInfo compareConfig, PrimaryWeapons_DataMap newData, List<int> boundsBodyIDs) {
		float oldHeat;
	    float oldSpread;
	    float oldDamage;
		float oldShield;
		float oldFire;

		float minHeat = 10000000f;
		float minDamage = 10000000f;
		float minShield = 10000000f;
		float minFire = 10000000f;
		float minSpread = 10000000f;
		float maxHeat = 0f;
		float maxDamage = 0f;
		float maxShield = 0f;
		float maxFire = 0f;
		float maxSpread = 0f;

		Projectile_DataMap projData = DataMapping.Instance.GetAssetDataMappingForID(newData.GetMunitionstyp()) as Projectile_DataMap;
		PrimaryWeapons_DataMap compareData = null;
		// With a config, the reference is its main weapon. Without one, the check below falls back
		// to the weapon itself.
		if (compareConfig != null)
		{
		    compareData = DataMapping.Instance.GetAssetDataMappingForID(compareConfig.MainWeaponID) as PrimaryWeapons_DataMap;
		}

		// Comparison happens only between two BEAM_STATIC weapons or two non-BEAM_STATIC ones.
		// Otherwise the weapon is compared with itself, so every difference is zero. SetProperties
		// writes lblCompare before calling this method, so this text replaces it.
		if (compareData == null || newData.GetWaffengattung().Equals("BEAM_STATIC") != compareData.GetWaffengattung().Equals("BEAM_STATIC")) {
			compareData = newData;
			if (lblCompare != null) lblCompare.text = Lv.Get("LV_COMPARE_INCOMPATIBLE_WEAPONS", Lv.CurrentLang).ToString();
		}

		DetailInfoHelper.GetWeaponData(compareData, out oldSpread, out oldHeat, out oldDamage, out oldShield, out oldFire);
		
		List<PrimaryWeapons_DataMap> list = DataMapping.Instance.GetAllDataMapsForType<PrimaryWeapons_DataMap>();
		foreach (PrimaryWeapons_DataMap data in list) {
			if (!boundsBodyIDs.Contains(data.GetBodyFilter())) continue;
			
			minSpread = Mathf.Min(minSpread, data.GetSpread());
			minHeat = Mathf.Min(minHeat, data.GetTemperatursteigerung());
			minDamage = Mathf.Min(minDamage, data.GetDamage());
			// Shield damage is damage × shield multiplier. The same product is used for the bounds
			// and for the new value.
			minShield = Mathf.Min(minShield, data.GetDamage() * data.GetShieldMultiplicator());
			minFire = Mathf.Min(minFire, data.GetSchussfrequenz());
			
			maxSpread = Mathf.Max(maxSpread, data.GetSpread());
			maxHeat = Mathf.Max(maxHeat, data.GetTemperatursteigerung());
			maxDamage = Mathf.Max(maxDamage, data.GetDamage());
			maxShield = Mathf.Max(maxShield, data.GetDamage() * data.GetShieldMultiplicator());
			maxFire = Mathf.Max(maxFire, data.GetSchussfrequenz());
		}
		
		string heatLabel = newData.GetTemperatursteigerung().ToString() + " °C";
		string dmgArmorLabel = newData.GetDamage().ToString() + " " + Lv.Get(HITPOINTLV);
		string dmgShieldLabel = Mathf.RoundToInt(newData.GetDamage() * newData.GetShieldMultiplicator()).ToString() + " " + Lv.Get(HITPOINTLV);
		// BEAM_STATIC values are per second, so each of these three labels gets a /s suffix.
		if (newData.GetWaffengattung().Equals("BEAM_STATIC")) {
			heatLabel += "/s";
			dmgArmorLabel += "/s";
			dmgShieldLabel += "/s";
		}
		// weapon properties
		ShowProperty("weapontype", Lv.Get("LV_" + newData.GetWaffengattung()).Format, DEFAULT_ICON_COLOR);
		ShowProperty("ammo", Lv.Get(projData.GetLV()).Format, getAmmoColor(newData));

        ShowProperty("heatup", heatLabel, oldHeat, newData.GetTemperatursteigerung(), 0.8f * minHeat, maxHeat, true);
		ShowProperty("damagearmor", dmgArmorLabel, oldDamage, newData.GetDamage(), 0.8f * minDamage, maxDamage, false);
		ShowProperty("damageshield", dmgShieldLabel, oldShield, newData.GetDamage() * newData.GetShieldMultiplicator(), 0.8f * minShield, maxShield, false);
		// Fire rate is left out for BEAM_STATIC weapons. Spread is shown only when the type
		// contains SHOTGUN, and it passes the weapon's own spread as both values, so no difference
		// is shown. Rows that are skipped stay hidden from HideAllProperties.
		if (!newData.GetWaffengattung().Equals("BEAM_STATIC")) {
			ShowProperty("firerate", newData.GetSchussfrequenz().ToString() + " " + Lv.Get("LV_PER_MINUTE").ToString(), oldFire, newData.GetSchussfrequenz(), 0.8f * minFire, maxFire, false);
		}
		if (newData.GetWaffengattung().Contains("SHOTGUN")) {
			ShowProperty("spread", newData.GetSpread().ToString(), newData.GetSpread(), newData.GetSpread(), minSpread, maxSpread, true);
		}
	}
	
	protected virtual void SetProperties() {
		// Every row is hidden and the cursor reset first, so rows left over from a previously
		// shown part do not remain.
		HideAllProperties();
		
		propIndex = 0;
		
		lblCompare.name = "VAR_Compare";
		lblCompare.text = Lv.Get("LV_COMPARED_TO", Lv.CurrentLang).ToString() + " ";

		// The reference config is the default config of the ship that the part's body filter
		// points to. When that lookup yields null, defaultInfo is null and every Show*Props method
		// falls back to tier averages.
		Ships_DataMap bodyShip = (Ships_DataMap)DataMapping.Instance.GetAssetDataMappingForID(data.GetBodyFilter());
		var defaultInfo = bodyShip != null ? ShipConfigInfo.GetDefaultInfo(bodyShip) : null;
		bool isOwnedForShip = false;
		if (isOwnedForShip) {
		    lblCompare.text += Lv.Get("LV_OWNED_SHIP_COMP", Lv.CurrentLang).ToString();
		} else {
			lblCompare.text += Lv.Get("LV_DEFAULT_FOR_PART_COMP", Lv.CurrentLang).ToString();
		}
		
		// The image stays hidden until changeAsset receives the texture for this part's GUI image
		// ID.
		img.enabled = false;
		AssetManager.Instance.GetTexture(data.GetGuiImageID(), this);
		
		List<int> boundsBodyIDs = DetailInfoHelper.GetValidBodyIdsWithTier(data.GetBodyFilter());
		// Branches test the part's runtime type. A type not listed here sets no category and fills
		// no rows.
		if (data is Ships_DataMap) {
			lblCategory.name = "LV_CATEGORY_SHIP";
			lblInfo.name = "LV_INFO_SHIP";
			ShowShipProps(defaultInfo, data as Ships_DataMap, boundsBodyIDs);
		} else if (data is Engine_DataMap) {
			lblCategory.name = "LV_CATEGORY_ENGINE";
			lblInfo.name = "LV_INFO_ENGINE";
			ShowEngineProps(defaultInfo, data as Engine_DataMap, boundsBodyIDs);
		} else if (data is Shield_DataMap) {
			lblCategory.name = "LV_CATEGORY_SHIELD";
			lblInfo.name = "LV_INFO_SHIELD";
			ShowShieldProps(defaultInfo, data as Shield_DataMap, boundsBodyIDs);
		} else if (data is Booster_DataMap) {
			lblCategory.name = "LV_CATEGORY_BOOSTER";
			lblInfo.name = "LV_INFO_BOOSTER";
			ShowBoosterProps(defaultInfo, data as Booster_DataMap, boundsBodyIDs);
		} else if (data is Cooler_DataMap) {
			lblCategory.name = "LV_CATEGORY_COOLER";
			lblInfo.name = "LV_INFO_COOLER";
			ShowCoolerProps(defaultInfo, data as Cooler_DataMap, boundsBodyIDs);
		} else if (data is Armor_DataMap) {
			lblCategory.name = "LV_CATEGORY_ARMOR";
			lblInfo.name = "LV_INFO_ARMOR";
			ShowArmorProps(defaultInfo, data as Armor_DataMap, boundsBodyIDs);
		} else if (data is PrimaryWeapons_DataMap) {
			lblCategory.name = "LV_CATEGORY_WEAPON";
			lblInfo.name = "LV_INFO_WEAPON";
			ShowWeaponProps(defaultInfo, data as PrimaryWeapons_DataMap, boundsBodyIDs);
		}
	}
	
	public virtual void HideAllProperties() {
		foreach (PropertyEntry e in properties) {
			e.gameObject.SetActiveRecursively(false);
		}
	}
	
	/// <summary>
	/// Text-only row: both bars and the difference label are hidden, the label uses
	/// statNameTextColor, and the colour is applied exactly as given. The sprite name is the icon
	/// key: ammo gives gui_icon_ammo and tooltip key LV_TT_ATTRIBUTE_AMMO.
	/// </summary>
	protected void ShowProperty(string sprite, string label, Color color) {
		properties[propIndex].sprite.color = color;
		properties[propIndex].sprite.spriteName = "gui_icon_" + sprite;
		properties[propIndex].label.text = label;
		properties[propIndex].label.name = label;
		properties[propIndex].label.color = statNameTextColor;
		properties[propIndex].progressBarMain.sliderValue = 1.0f;
		properties[propIndex].progressBarDiff.sliderValue = 0.0f;
		properties[propIndex].progressBarDiff.gameObject.SetActiveRecursively(false);
		properties[propIndex].progressBarMain.gameObject.SetActiveRecursively(false);
		properties[propIndex].gameObject.active = true;
		properties[propIndex].label.gameObject.active = true;
		properties[propIndex].sprite.gameObject.active = true;
		if (properties[propIndex].diffValue != null) {
			properties[propIndex].diffValue.gameObject.active = false;
		}
		AddToolTip(properties[propIndex].gameObject, "LV_TT_ATTRIBUTE_" + sprite.ToUpper());
		++propIndex;
	}
	
	/// <summary>
	/// Returns without effect once every row is used. A default(Color) argument means
	/// DEFAULT_ICON_COLOR. The difference text shows a sign, up to two decimals, and plain 0 for no
	/// change: old 120 and new 135.5 give +15.5.
	/// </summary>
	protected void ShowProperty(string sprite, string label, float oldValue, float newValue, float minValue, float maxValue, bool reverse, Color color = default(Color)) {
		if (propIndex >= properties.Count) return;
		
		// Activating the whole row also brings back a difference foreground that an equal-value
		// call hid on a previous use of this row.
		properties[propIndex].gameObject.SetActiveRecursively(true);
		properties[propIndex].sprite.color = color != default(Color) ? color : DEFAULT_ICON_COLOR;
		properties[propIndex].sprite.spriteName = "gui_icon_" + sprite;
		properties[propIndex].label.text = label;
		properties[propIndex].label.name = label;
		properties[propIndex].label.color = statNumericTextColor;
		if (properties[propIndex].diffValue != null) {
			properties[propIndex].diffValue.text = (newValue - oldValue).ToString("+0.##;-0.##;0");
		}
		Color betterColor = reverse ? betterStatColor : worseStatColor;
		Color worseColor = reverse ? worseStatColor : betterStatColor;
		// A range that is empty or inverted cannot scale the bars, so both are drawn full.
		if (maxValue == 0.0f || minValue >= maxValue) {
			properties[propIndex].progressBarMain.sliderValue = 1.0f;
			properties[propIndex].progressBarDiff.sliderValue = 1.0f;
		} else if (newValue >= oldValue) {
			properties[propIndex].progressBarMain.sliderValue = (oldValue - minValue) / (maxValue - minValue);
			properties[propIndex].progressBarDiff.sliderValue = (newValue - minValue) / (maxValue- minValue);
			if (newValue == oldValue) {
				properties[propIndex].progressBarDiffFG.gameObject.active = false;
			} else {
				properties[propIndex].progressBarDiffFG.color = worseColor;
			}
			properties[propIndex].progressBarMainFG.depth = mainSliderDepth;
			properties[propIndex].progressBarDiffFG.depth = diffSliderDepth;
		} else {
			properties[propIndex].progressBarMain.sliderValue = (newValue - minValue) / (maxValue - minValue);
			properties[propIndex].progressBarDiff.sliderValue = (oldValue - minValue) / (maxValue- minValue);
			properties[propIndex].progressBarDiffFG.color = betterColor;
			properties[propIndex].progressBarMainFG.depth = mainSliderDepth;
			properties[propIndex].progressBarDiffFG.depth = diffSliderDepth;
		}
		AddToolTip(properties[propIndex].gameObject, "LV_TT_ATTRIBUTE_" + sprite.ToUpper());
		++propIndex;
	}
	
	/// <summary>
	/// The key is set only on rows that carry a UITooltipText component. Others are left without a
	/// tooltip.
	/// </summary>
	protected void AddToolTip(GameObject go, string lv) {
		UITooltipText tip = go.GetComponent<UITooltipText>();
		if (tip != null) {
			tip.lv = lv;
		}
	}
	
	/// <summary>
	/// Widgets of one stat row, gathered in InitaliseGUIObjects. diffValue is checked for null
	/// before each use.
	/// </summary>
	protected class PropertyEntry {
		
		public GameObject gameObject;
		public UISprite sprite;
		public UILabel label;
		public UISlider progressBarMain;
		public UISprite progressBarMainFG;
		public UISlider progressBarDiff;
		public UISprite progressBarDiffFG;
		public UILabel diffValue;
		
	}
}
