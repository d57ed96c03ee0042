/*
 * An immediate-mode GUI start screen where the user picks a run mode (Race or Garage), a ship, two
 * colours, a track, a game mode, and that mode's parameters, then starts a match or leaves for the
 * main menu. Awake builds solid-colour textures and styles, and Start sizes the page and builds
 * the popups from data maps, track names and game-mode metadata. ShowGui redraws the whole screen,
 * and the form methods share currentY as a vertical cursor that each row advances. Chosen values
 * collect in the matchInfo dictionary, which SetupMatch hands to MatchBuilder together with a
 * randomly skinned ship config.
 */
using System;
using System.Linq;
using System.Reflection;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using LORVOLIA.GameIndependent.Shared.DataMapping;
using QRCModuleInterface;
using LORVOLIA.GameIndependent.Shared.Lang;
	

public class DevelopersStartUp2 : MonoBehaviour {
	/// <summary>
	/// Used as the alpha of the tinted backgrounds and, in DrawHeader, also as the green channel of
	/// the header colour.
	/// </summary>
	private const int alpha = 220;
	private string headerText = "derp center";
	/// <summary>
	/// Only a starting value; CalculateDimensions overwrites it on every call.
	/// </summary>
	private int pageLeft = 50;
	private const int pageWidth = 500;

	private const int dataWindowHeight = 350;
	private const int parameterLabelSpace = 120;

	private GameStartupState parentState;
	
	public Texture2D windowBackground;
	public Font headerFont;
	public string[] languages;
	public Texture2D[] flags;
	private Popup languagePopup;
	public Texture2D popupListBackground;
	public Texture2D exitIcon;

	/// <summary>
	/// Indices line up with runModeEnabled and with the case numbers in ShowGui and Run: 0 is Race,
	/// 1 is Garage.
	/// </summary>
	private string[] runModes = new string[] {"Race", "Garage"};
	
	/// Should a specific run mode's right panel be enabled
	private bool[] runModeEnabled = new bool[] {true, true};
	
	/// <summary>
	/// -1 means no mode chosen yet; the data window, language row and START button stay hidden
	/// until a run-mode button sets this.
	/// </summary>
	private int runMode = -1;
	
	private Texture2D runModeNormalBackground;
	private Texture2D runModeSelectedBackground;
	private Texture2D dataWindowBackground;
	private Texture2D flagSelectedBackground;
	private GUIStyle runModeButtonTextStyle;
	private GUIStyle dataTextStyle;
	
	/// <summary>
	/// Set once START is pressed so the form stops drawing while the match or menu loads.
	/// </summary>
	private bool hide = false;
	private int dataWindowTop;
	private int dataWindowLeft;
	
	private RectOffset padding;

	public Color[] availableColors;
	/// <summary>
	/// -1 means a random colour ("RND"); clicks step through availableColors and wrap back to -1.
	/// </summary>
	private int selCol1 = -1;
	private int selCol2 = -1;
	private Texture2D colorTex1;
	private Texture2D colorTex2;
	private GUIContent colorContent1;
	private GUIContent colorContent2;
	
	
	private int lineHeight = 20;
	/// <summary>
	/// Height of the horizontal rule row, also reused as right and bottom padding and as the gap
	/// above the first data row.
	/// </summary>
	private int hrHeight = 14;
	
	private float screenWidth;
	private float screenHeight;
	
	private GUIStyle normalPopupStyle;
	private GUIStyle normalPopupListStyle;
	private GUIStyle startStyle;
	
	private GUIStyle editTextStyle;
	private GUIStyle hintTextStyle;
	
	private Popup shipsPopup;
	private int selectedShip;
	private List<Ships_DataMap> ships;
	private string[] shipNames;
	
	private Popup trackPopup;
	private int selectedTrack;
	private int[] trackIds;
	private string[] trackLVs;
	
	private Popup gameModePopup;
	private int selectedGameMode;
	private string[] gameModeNames;
	private AGameModeMeta[] gameModeMetas;

	private Popup pickupPopup;
	private int selectedPickup;
	private string[] pickupNames;
	private int[] pickupIds;
	
	/// <summary>
	/// Vertical drawing cursor: DrawDataWindowBackground resets it, and every row-drawing method
	/// adds its height after drawing.
	/// </summary>
	private int currentY;
	/// <summary>
	/// Acts as a group switch rather than a filter: true shows only optional parameters, false only
	/// required ones.
	/// </summary>
	private bool toggleOptionalParameters;
	private bool drawHiddenParameters;
	/// <summary>
	/// Recounted in DrawGameModeParameters, but DrawDisplayOptions draws first, so its label shows
	/// the count from the previous pass.
	/// </summary>
	private int numHiddenParams;
	private IDictionary<string, GameModeParameter> parameters;
	/// <summary>
	/// Values keyed by parameter name, plus "TrackID" and "Tier", which DrawGameModeParameters
	/// writes on every pass.
	/// </summary>
	private IDictionary<string, object> matchInfo;
	/// <summary>
	/// Entries are replaced when InitParameters runs for a new mode but never removed, so keys of
	/// earlier modes may stay.
	/// </summary>
	private Dictionary<string, Popup> enumPopups = new Dictionary<string, Popup>();
	
	private RacerHolder playerHolder;
	
	/// <summary>
	/// The 32x32 tiles are single-colour and stretched by GUI.DrawTexture, so their size does not
	/// matter for display.
	/// </summary>
	void Awake() {
		runModeNormalBackground = DyeGuiTexture(new Texture2D(32, 32), new Color32(33, 20, 85, alpha));
		runModeSelectedBackground = DyeGuiTexture(new Texture2D(32, 32), new Color32(95, 55, 243, alpha));
		dataWindowBackground = DyeGuiTexture(new Texture2D(32, 32), new Color32(255, 255, 255, alpha));
		flagSelectedBackground = DyeGuiTexture(new Texture2D(32, 32), new Color32(255, 0, 0, 255));
		dataTextStyle = new GUIStyle();
		dataTextStyle.normal.textColor = Color.black;
		dataTextStyle.alignment = TextAnchor.MiddleLeft;
		dataTextStyle.padding = new RectOffset(0, 0, 0, 0);
		
		normalPopupStyle = new GUIStyle();
		normalPopupStyle.normal.background = DyeGuiTexture(new Texture2D(32, 32), new Color32(160, 160, 160, 200));
		normalPopupStyle.alignment = TextAnchor.MiddleCenter;
		normalPopupStyle.padding = new RectOffset(0, 0, 0, 0);
		
		normalPopupListStyle = new GUIStyle();
		normalPopupListStyle.normal.background = DyeGuiTexture(new Texture2D(32, 32), new Color32(160, 160, 160, 200));
		normalPopupListStyle.active.background = DyeGuiTexture(new Texture2D(32, 32), new Color32(183, 255, 215, 255));
		normalPopupListStyle.onHover.background = DyeGuiTexture(new Texture2D(32, 32), new Color32(183, 255, 215, 255));
		normalPopupListStyle.alignment = TextAnchor.MiddleCenter;
		normalPopupListStyle.padding = new RectOffset(0, 0, 0, 0);
		
		startStyle = new GUIStyle();
		startStyle.alignment = TextAnchor.MiddleCenter;
		startStyle.fontStyle = FontStyle.Bold;
		startStyle.normal.textColor = Color.white;
		startStyle.normal.background = runModeNormalBackground;
		startStyle.active.textColor = Color.white;
		startStyle.active.background = runModeSelectedBackground;
		
		editTextStyle = new GUIStyle();
		editTextStyle.alignment = TextAnchor.MiddleLeft;
		editTextStyle.normal.background = DyeGuiTexture(new Texture2D(32, 32), new Color32(255, 255, 255, 200));
		editTextStyle.border = new RectOffset(1, 1, 1, 1);

		hintTextStyle = new GUIStyle();
		hintTextStyle.alignment = TextAnchor.MiddleLeft;
		hintTextStyle.fontStyle = FontStyle.Italic;
		hintTextStyle.fontSize = 11;
		
		runModeButtonTextStyle = new GUIStyle();
		runModeButtonTextStyle.normal = new GUIStyleState(); // needed to avoid issues caused by a Unity bug: https://forum.unity3d.com/threads/gui-button-enable-disable-form-script.63361/
		runModeButtonTextStyle.alignment = TextAnchor.MiddleCenter;
		runModeButtonTextStyle.fontStyle = FontStyle.Bold;
		runModeButtonTextStyle.padding = new RectOffset(0, 0, 0, 0);
	}
	
	/// <summary>
	/// Dimensions come first because every popup is built with screenHeight; the Setup calls assume
	/// index 0 exists in each list.
	/// </summary>
	void Start() {
		CalculateDimensions();
		
		colorTex1 = new Texture2D(32, 32);
		colorTex2 = new Texture2D(32, 32);
		
		// With both selections at -1, both buttons start as "RND" with no texture.
		colorContent1 = SetNewColor(colorTex1, ref selCol1);
		colorContent2 = SetNewColor(colorTex2, ref selCol2);
		
		SetupShips();
		SetupTracks();
		SetupGameModes();
		SetupPickups();
	}
	
	/// <summary>
	/// selectedShip starts at 0, so at least one ship data map must exist; the (-1,-1) rect is a
	/// placeholder until MoveTo positions the popup.
	/// </summary>
	void SetupShips() {
		ships = DataMapping.Instance.GetAllDataMapsForType<Ships_DataMap>();
		
		shipNames = ships.Select(s => s.GetLV()).ToArray();
		
		shipsPopup = new Popup(new Rect(-1, -1, 0 , 0), selectedShip, new GUIContent(shipNames[selectedShip]), shipNames, normalPopupStyle, normalPopupStyle, normalPopupListStyle, screenHeight);
	}
	
	void SetupTracks() {
		// The arrays are filled in TrackNames order, so a popup index maps straight to its track
		// id through trackIds.
		trackIds = new int[Track.Count];
		trackLVs = new string[Track.Count];
		
		int i = 0;
		foreach (KeyValuePair<int, string> kvp in Track.TrackNames) {
			trackIds[i] = kvp.Key;
			trackLVs[i++] = kvp.Value;
		}
		
		trackPopup = new Popup(new Rect(-1, -1, 0 , 0), selectedTrack, new GUIContent(trackLVs[selectedTrack]), trackLVs, normalPopupStyle, normalPopupStyle, normalPopupListStyle, screenHeight);
	}
	
	void SetupGameModes() {
		// Created here, before InitParameters writes defaults into it.
		matchInfo = new Dictionary<string, object>();
		
		gameModeMetas = MatchFactory.GetModeMetaInformation();
		
		gameModeNames = gameModeMetas.Select(gm => gm.NameLV).ToArray();
		
		gameModePopup = new Popup(new Rect(-1, -1, 0 , 0), selectedGameMode, new GUIContent(gameModeNames[selectedGameMode]), gameModeNames, normalPopupStyle, normalPopupStyle, normalPopupListStyle, screenHeight);
		
		InitParameters();
	}

	void SetupPickups() {
		List<Pickups_DataMap> pickups = DataMapping.Instance.GetAllDataMapsForType<Pickups_DataMap>();
		// Slot 0 is reserved for a random config with id -1, so data map i lands at i+1; three
		// pickups give arrays of length four.
		pickupNames = new string[pickups.Count + 1];
		pickupIds = new int[pickups.Count + 1];
		pickupNames[0] = "RANDOM CONFIG";
		pickupIds[0] = -1;
		for(int i = 0; i < pickups.Count; i++)
		{
			pickupNames[i+1] = pickups[i].GetLV().Substring(10); // Cutting off the "HardCoded_" prefix
			pickupIds[i+1] = pickups[i].GetTemplateID();
		}
		
		pickupPopup = new Popup(new Rect(-1, -1, 0 , 0), selectedPickup, new GUIContent(pickupNames[selectedPickup]), pickupNames, normalPopupStyle, normalPopupStyle, normalPopupListStyle, screenHeight);
	}

	/// <summary>
	/// Builds a popup for each enum parameter of the selected mode, then writes every parameter's
	/// DefaultValue into matchInfo.
	/// </summary>
	void InitParameters() {
		parameters = gameModeMetas[selectedGameMode].ParameterInfo;
		
		// create enum dropdowns
		foreach (KeyValuePair<string, GameModeParameter> kvp in parameters) {
			if (kvp.Value.ValueType.IsEnum) {
				List<string> eTypeNames = Enum.GetValues(kvp.Value.ValueType).Cast<object>().Select(e => e.ToString()).ToList();
				// A stored value wins for the popup's start; otherwise the first enum name is
				// used.
				string defaultValue = matchInfo.ContainsKey(kvp.Key) ? matchInfo[kvp.Key].ToString() : eTypeNames[0];
				
				// Each enum parameter gets its own popup, kept by parameter name.
				enumPopups[kvp.Key] = new Popup(new Rect(-1, -1, 0 , 0), eTypeNames.IndexOf(defaultValue), new GUIContent(defaultValue), eTypeNames.ToArray(), normalPopupStyle, normalPopupStyle, normalPopupListStyle, screenHeight);
			}
		}
		
		// set default param values
		foreach (string key in parameters.Keys) {
			// Runs after the popups are built, so it overwrites stored values; for enums,
			// DrawEnumInput later writes the popup's choice back.
			matchInfo[key] = parameters[key].DefaultValue;
		}
	}
	
	/// <summary>
	/// Screen size is read only if a camera is found, either Camera.main or one on this object;
	/// otherwise the previous values stay, zero before the first success.
	/// </summary>
	void CalculateDimensions() {
		Camera cam = Camera.main;
		if (cam == null) {
			cam = gameObject.GetComponent<Camera>();
		}
		if (cam != null) {
			screenWidth = Screen.width;
			screenHeight = Screen.height;
		}
		
		// Places the page a little left of centre; with a 1920 px screen, (1920 - 500) * 0.382 =
		// 542.44, truncated to 542.
		pageLeft = (int) ((screenWidth - pageWidth) * 0.382f);
		// Left and top padding are 20; right and bottom reuse hrHeight (14).
		padding = new RectOffset(20 , hrHeight, 20, hrHeight);
	}
	
	void OnGUI() {
	}
	
	/// <summary>
	/// parentState is looked up lazily from the FSM's current state; until a GameStartupState is
	/// found only the background is drawn.
	/// </summary>
	void ShowGui() {
		CalculateDimensions();
		
		if(parentState == null &&  Game.Instance != null && Game.Instance.GameFSM != null) {
			parentState = Game.Instance.GameFSM.CurrentState as GameStartupState;
		}
		DrawWindowBackground();
		if (!hide && parentState != null) {
			DrawHeader(pageLeft, lineHeight);
			
			DrawExitIcon();

			DrawRunModeSelection(pageLeft, 90);
			if (runMode >= 0) {
				DrawDataWindowBackground(pageLeft , 125);
				
				DrawLanguageSelection();
				switch (runMode) {
					case 0:
						DrawRaceForm();
						break;
					case 1:
						DrawToGarageForm();
						break;
				}
				// Bottom-right of the data window: x = pageLeft + 340, y = dataWindowTop + 310.
				if (GUI.Button(new Rect(pageLeft - 160 + pageWidth, dataWindowTop - 40 + dataWindowHeight, 150, 30), "START" , startStyle)) {
					hide = true;
					Run();
				}
				// Called once after every popup of this pass has been drawn.
				Popup.LateUpdate();
			}
		}
	}
	
	void DrawHeader(int left, int top) {
		Rect r = new Rect(left, top, 300, 80);
		GUIStyle textStyle = new GUIStyle();
		textStyle.fontSize = 40;
		textStyle.fontStyle = FontStyle.BoldAndItalic;
		textStyle.normal.textColor = new Color32(249, alpha, 62, 255);
		if (headerFont != null) {
			textStyle.font = headerFont;
		}
		GUI.Label(r , headerText , textStyle);
	}
	
	void DrawExitIcon() {
		// Sits 48 px above the bottom edge, left-aligned with the page.
		Rect r = new Rect(pageLeft, screenHeight-48, 32, 32);
		if (GUI.Button(r, new GUIContent(exitIcon), new GUIStyle()))
		{
			Application.Quit();
		}
	}
	
	void HR() {
		// The cast binds to (hrHeight - 1) before the division, so this is 13 / 2 = 6 px below
		// currentY.
		int lineY = (int) (hrHeight - 1)/2 + currentY;
		Rect r = new Rect(pageLeft + padding.left, lineY, pageWidth - (padding.left + padding.right), 1);
		GUI.DrawTexture(r , runModeNormalBackground);
		currentY += hrHeight;
	}
	
	void DrawRunModeSelection(int left, int top) {
		Color c = new Color32(210, 210, 210, 255);
		
		int i = 0;
		// i counts only enabled modes, so a disabled mode leaves no gap and the next button moves
		// 100 px left.
		for (int mode = 0; mode < runModeEnabled.Length; mode++) {
			bool enabled = runModeEnabled[mode];
			if (!enabled) {
				continue;
			}
			Rect r = new Rect(left + i*100, top, 95, 30);
			if (runMode == mode) {
				runModeButtonTextStyle.normal.textColor = Color.white;
				runModeButtonTextStyle.normal.background = runModeSelectedBackground;
			} else {
				runModeButtonTextStyle.normal.textColor = c;
				runModeButtonTextStyle.normal.background = runModeNormalBackground;
			}
			GUI.Label(r, runModes[mode], runModeButtonTextStyle);
			// The label draws the look; an invisible button over the same rect catches the click.
			if (GUI.Button(r, string.Empty, new GUIStyle())) {
				runMode = mode;
			}
			i++;
		}
	}
	
	void DrawRacerSelection() {
		int left = pageLeft + padding.left;
		GUI.Label(new Rect(left, currentY, 70, lineHeight), "Racer:", dataTextStyle);
		
		shipsPopup.MoveTo(new Rect(left + 70, currentY, 250, lineHeight));
		selectedShip = shipsPopup.Select();
		
		if (GUI.Button(new Rect(left + 330, currentY, 50, lineHeight), colorContent1, normalPopupStyle)) {
			// SetNewColor wraps an index past the end to -1; with three colours clicks go 0, 1, 2,
			// RND, 0.
			selCol1++;
			colorContent1 = SetNewColor(colorTex1, ref selCol1);
		}
		
		if (GUI.Button(new Rect(left + 390, currentY, 50, lineHeight), colorContent2, normalPopupStyle)) {
			selCol2++;
			colorContent2 = SetNewColor(colorTex2, ref selCol2);
		}
		
		currentY += lineHeight;
	}
	
	void DrawTrackSelection() {
		int left = pageLeft + padding.left;
		GUI.Label(new Rect(left, currentY, 70, lineHeight), "Track:", dataTextStyle);
		
		trackPopup.MoveTo(new Rect(left + 70, currentY, 250, lineHeight));
		selectedTrack = trackPopup.Select();
		
		currentY += lineHeight;
	}
	
	void DrawGameModeSelection() {
		int left = pageLeft + padding.left;
		GUI.Label(new Rect(left, currentY, 70, lineHeight), "Mode:", dataTextStyle);
		
		gameModePopup.MoveTo(new Rect(left + 70, currentY, 250, lineHeight));
		// Comparing with the previous index lets a change of mode clear matchInfo, so no value
		// from the old mode survives, before defaults are loaded.
		int last = selectedGameMode;
		selectedGameMode = gameModePopup.Select();
		if (last != selectedGameMode)
		{
			matchInfo.Clear();
			InitParameters();
		}
		
		currentY += lineHeight;
	}
	
	/// <summary>
	/// Drawn at x offset 330, two and one rows above currentY, so the toggles sit to the right of
	/// the track and mode rows.
	/// </summary>
	void DrawDisplayOptions() {
		GUIStyle toggleStyle = new GUIStyle(GUI.skin.toggle);
		toggleStyle.onActive.textColor = toggleStyle.onFocused.textColor = toggleStyle.onHover.textColor = toggleStyle.onNormal.textColor =
			toggleStyle.active.textColor = toggleStyle.hover.textColor = toggleStyle.normal.textColor = Color.black;
		
		const int left = 330;
		
		toggleOptionalParameters = GUI.Toggle(new Rect(pageLeft + padding.left + left, currentY - lineHeight*2, 120, lineHeight), toggleOptionalParameters, "Toggle Optional", toggleStyle);
		drawHiddenParameters = GUI.Toggle(new Rect(pageLeft + padding.left + left, currentY - lineHeight, 120, lineHeight), drawHiddenParameters, "Show Hidden (" + numHiddenParams + ")", toggleStyle);
	}

	void DrawGameModeParameters() {
		int left = pageLeft + padding.left;
		
		// Written before the loop so these keys always reflect the current ship and track
		// selections.
		matchInfo["TrackID"] = trackIds[selectedTrack];
		matchInfo["Tier"] = ships[selectedShip].GetTier();
		
		numHiddenParams = 0;
		foreach (KeyValuePair<string, GameModeParameter> kvp in parameters) {
			object value = matchInfo.ContainsKey(kvp.Key) ? matchInfo[kvp.Key] : null;
			// A parameter counts as hidden when it has no value, its value equals HideValue, or it
			// is flagged IsHidden.
			bool hideParam = !(value != null && !value.Equals(kvp.Value.HideValue)) || kvp.Value.IsHidden;
			
			// Only unfixed parameters of the current optional group are counted, matching what the
			// toggle can reveal.
			if (hideParam && !kvp.Value.IsFixed && kvp.Value.IsOptional == toggleOptionalParameters) {
				numHiddenParams++;
			}
			
			// Hidden ones are drawn greyed only when "Show Hidden" is on; fixed parameters are
			// never drawn.
			if (!hideParam || drawHiddenParameters) {
				if (kvp.Value.IsOptional == toggleOptionalParameters) {
					if (!kvp.Value.IsFixed) {
						GUIStyle textStyle = new GUIStyle(dataTextStyle);
						if (hideParam) {
							textStyle.normal.textColor = Color.grey;
						}
						GUI.Label(new Rect(left, currentY, parameterLabelSpace, lineHeight), kvp.Key + ":", textStyle);
						
						if (kvp.Value.ValueType.Equals(typeof(string))) {
							DrawStringInput(left, kvp);
						} else if (kvp.Value.ValueType.Equals(typeof(int))) {
							// The int parameter named "PadConfig" gets the pickup popup instead of
							// a text field.
							if (kvp.Key.Equals("PadConfig"))
							{
								DrawPadConfigInput(left, kvp);
							}
							else
							{
								DrawIntInput(left, kvp);
							}
							
						} else if (kvp.Value.ValueType.Equals(typeof(float))) {
							DrawFloatInput(left, kvp);
						} else if (kvp.Value.ValueType.Equals(typeof(bool))) {
							DrawBoolInput(left, kvp);
						} else if (kvp.Value.ValueType.Equals(typeof(TimeSpan))) {
							DrawTimeSpanInput(left, kvp);
						} else if (kvp.Value.ValueType.IsEnum) {
							DrawEnumInput(left, kvp);
						}
						
						string errDetail;
						// The formatted value is resolved through Lv for the current language; if
						// it has a placeholder, slot 0 gets errDetail.
						Lv paramValue = Lv.Get(kvp.Value.GetFormatLV(matchInfo[kvp.Key], out errDetail), Lv.CurrentLang);
						if (paramValue.VarCount > 0) {
							paramValue.SetValue(0, errDetail);
						}
						
						// The readable value goes in a column at left + 280, right of the input.
						GUI.Label(new Rect(left + parameterLabelSpace + 160, currentY, 200, lineHeight), paramValue.ToString(), textStyle);
								
						currentY += lineHeight;
					}
				}
			}
		}
	}
	
	void DrawStringInput(int left, KeyValuePair<string, GameModeParameter> kvp) {
		// A missing value shows as an empty field; any stored value is cast to string.
		string value = matchInfo.ContainsKey(kvp.Key) ? (string) matchInfo[kvp.Key] : string.Empty;
		matchInfo[kvp.Key] = GUI.TextField(new Rect(left + parameterLabelSpace, currentY, 150, lineHeight), value);
	}
	
	void DrawIntInput(int left, KeyValuePair<string, GameModeParameter> kvp) {
		// The field shows the stored value each pass and only parseable text is stored, so invalid
		// text reverts on the next pass; a missing value shows as "1".
		string value = matchInfo.ContainsKey(kvp.Key) ? matchInfo[kvp.Key].ToString() : "1";
		int i;
		if (int.TryParse(GUI.TextField(new Rect(left + parameterLabelSpace, currentY, 100, lineHeight), value), out i)) {
			matchInfo[kvp.Key] = i;
		}
	}
	
	void DrawFloatInput(int left, KeyValuePair<string, GameModeParameter> kvp) {
		string name = kvp.Key;
		GameModeParameter param = kvp.Value;
		
		string value = matchInfo.ContainsKey(kvp.Key) ? matchInfo[kvp.Key].ToString() : "1";
		float i;
		if (float.TryParse(GUI.TextField(new Rect(left + parameterLabelSpace, currentY, 100, lineHeight), value), out i)) {
			matchInfo[kvp.Key] = i;
		}
	}
	
	void DrawBoolInput(int left, KeyValuePair<string, GameModeParameter> kvp) {
		bool value = matchInfo.ContainsKey(kvp.Key) ? (bool) matchInfo[kvp.Key] : false;
		matchInfo[kvp.Key] = GUI.Toggle(new Rect(left + parameterLabelSpace, currentY, 100, lineHeight), value, string.Empty);
	}
	
	void DrawTimeSpanInput(int left, KeyValuePair<string, GameModeParameter> kvp) {
		// A missing or non-TimeSpan value is replaced by one second before the field is built.
		if (!matchInfo.ContainsKey(kvp.Key) || !(matchInfo[kvp.Key] is TimeSpan)) {
			matchInfo[kvp.Key] = TimeSpan.FromSeconds(1.0);
		}
		string value = ((TimeSpan) matchInfo[kvp.Key]).TotalSeconds.ToString();
		float i;
		// Edited as seconds; typing "90" stores 00:01:30.
		if (float.TryParse(GUI.TextField(new Rect(left + parameterLabelSpace, currentY, 100, lineHeight), value), out i)) {
			matchInfo[kvp.Key] = TimeSpan.FromSeconds(i);
		}
	}
	
	void DrawEnumInput(int left, KeyValuePair<string, GameModeParameter> kvp) {
		// Names are built in Enum.GetValues order, as in InitParameters, so the popup index maps
		// back to the same member.
		List<string> eTypeNames = Enum.GetValues(kvp.Value.ValueType).Cast<object>().Select(e => e.ToString()).ToList();
		
		Popup popup = enumPopups[kvp.Key];
		popup.MoveTo(new Rect(left + parameterLabelSpace, currentY, 100, lineHeight));
		// The enum is written back on every pass, so the popup's choice always overrides the
		// mode's default.
		matchInfo[kvp.Key] = Enum.Parse(kvp.Value.ValueType, eTypeNames[popup.Select()]);
	}

	void DrawPadConfigInput(int left, KeyValuePair<string, GameModeParameter> kvp) {
		pickupPopup.MoveTo(new Rect(left + parameterLabelSpace, currentY, 130, lineHeight));
		int lastindex = selectedPickup;
		selectedPickup = pickupPopup.Select();

		// Stores the pickup template id, or -1 for the "RANDOM CONFIG" entry at index 0.
		matchInfo[kvp.Key] = pickupIds[pickupPopup.Select()];
	}

	/// <summary>
	/// Garage shows no fields; pressing START makes Run go to the main menu.
	/// </summary>
	void DrawToGarageForm() {
		
	}
	
	/// <summary>
	/// Order matters: DrawDisplayOptions positions itself from currentY after the three selection
	/// rows, and the rule separates them from the parameters.
	/// </summary>
	void DrawRaceForm() {
		DrawRacerSelection();
		DrawTrackSelection();
		DrawGameModeSelection();
		DrawDisplayOptions();
		HR();
		DrawGameModeParameters();
	}
	
	/// <summary>
	/// Out-of-range indices become -1 (random); otherwise the texture is filled with that colour
	/// and the button shows the index with it.
	/// </summary>
	GUIContent SetNewColor(Texture2D tex, ref int sel) {
		if (sel >= availableColors.Length) {
			sel = -1;
		}
		
		GUIContent content;
		if (sel >= 0) {
			for (int x = 0; x < tex.width; x++) {
				for (int y = 0; y < tex.height; y++) {
					tex.SetPixel(x, y, availableColors[sel]);
				}
			}
			tex.Apply();
			
			content = new GUIContent(sel.ToString(), tex);
		} else {
			content = new GUIContent("RND");
		}
		return content;
	}
	
	/// <summary>
	/// Fills every pixel with one colour, uploads it with Apply, and returns the same texture so
	/// callers can build and assign in one step.
	/// </summary>
	Texture2D DyeGuiTexture(Texture2D texture, Color32 color) {
		for (int x = 0; x < texture.width; x++) {
			for (int y = 0; y < texture.height; y++) {
				texture.SetPixel(x, y, color);
			}
		}
		texture.Apply();
		return texture;
	}
	
	/// <summary>
	/// A colour slot still at -1 gets a random opaque colour here, so "RND" is settled only when
	/// the match is set up.
	/// </summary>
	ShipConfigInfo CreateShipInfo() {
		ShipConfigInfo shipConfig = null;
		
		Color primary, secondary;
		if (selCol1 >= 0) {
			primary = availableColors[selCol1];
		} else {
			primary = new Color(UnityEngine.Random.value, UnityEngine.Random.value, UnityEngine.Random.value, 1);
		}
		if (selCol2 >= 0) {
			secondary = availableColors[selCol2];
		} else {
			secondary = new Color(UnityEngine.Random.value, UnityEngine.Random.value, UnityEngine.Random.value, 1);
		}
		
		
		// get default skin
		int rand;
		// The ship's default skin is kept only when no skin's body filter matches the ship's
		// template id.
		int skinTemplateId = ships[selectedShip].GetDefaultSkin();
		Skins_DataMap[] skins = DataMapping.Instance.GetAllDataMapsForType<Skins_DataMap>().Where(p => p.GetBodyFilter() == ships[selectedShip].GetTemplateID()).ToArray();
		if (skins.Length > 0) {
			rand = Mathf.FloorToInt(UnityEngine.Random.value * skins.Length);
			// Random.value can return 1.0, which would give skins.Length; the Min clamps it, so
			// with four skins it still picks index 3.
			rand = Mathf.Min(rand, skins.Length - 1);
			skinTemplateId = skins[rand].GetTemplateID();
		}
		
		// get random underbody lights
		int underBodyTemplateId = -1;
		List<UnderbodyLights_DataMap> underBodyLights = DataMapping.Instance.GetAllDataMapsForType<UnderbodyLights_DataMap>();
		if (underBodyLights.Count > 0) {
			// The range has one extra outcome meaning no lights: with three entries, 3 (or 4 when
			// Random.value is 1.0) leaves the id at -1.
			rand = Mathf.FloorToInt(UnityEngine.Random.value * (underBodyLights.Count + 1));
			if (rand < underBodyLights.Count) {
				underBodyTemplateId = underBodyLights[rand].GetTemplateID();
			}
		}
		
		// Built from the selected ship, the chosen skin and lights, and both colours.
		shipConfig = ShipConfigInfo.GetDefaultInfo(ships[selectedShip], skinTemplateId, primary, secondary, underBodyTemplateId);
		return shipConfig;
	}
	
	/// <summary>
	/// A flag image is used when flags has an entry at that index, otherwise a text button; the
	/// current Game.Instance.Language gets a highlight.
	/// </summary>
	void DrawLanguageSelection() {
		int top = currentY;
		int left = pageLeft + padding.left;
		
		const int w = 30;
		const int padWidth = 16;
		Rect r = new Rect(left, top, w , 18);

		for (int i = 0; i < languages.Length; i++) {
			Rect rb = new Rect(r.xMin - 2, r.yMin - 2, r.width + 4 , r.height + 4);
			Color32 normalColor = new Color32(210, 210, 210, 255);
			string lang = languages[i];
			if (flags == null || flags.Length <= i) {
				if (lang.Equals(Game.Instance.Language)) {
					runModeButtonTextStyle.normal.textColor = Color.white;
					runModeButtonTextStyle.normal.background = runModeSelectedBackground;
					GUI.DrawTexture(rb , runModeSelectedBackground);	
				} else {
					runModeButtonTextStyle.normal.textColor = normalColor;
					runModeButtonTextStyle.normal.background = runModeNormalBackground;
				}
				GUI.Label(r, languages[i], runModeButtonTextStyle);
				GUI.DrawTexture(rb , runModeNormalBackground);
				
			} else {
				if (lang.Equals(Game.Instance.Language)) {
					GUI.DrawTexture(rb , flagSelectedBackground);	
				}
				GUI.DrawTexture(r, flags[i]);
			}
			
			if (GUI.Button(r, string.Empty, new GUIStyle()))
			{
				Game.Instance.Language = languages[i];
			}
			
			// Buttons step 30 + 16 = 46 px to the right.
			r.x += r.width + padWidth;
		}
		
		currentY += lineHeight;
	}
	
	void DrawDataWindowBackground(int left, int top) {
		Rect r = new Rect(left, top, pageWidth, dataWindowHeight);
		GUI.DrawTexture(r , dataWindowBackground);
		
		// Stored so the START button can be placed against the window's bottom edge.
		this.dataWindowTop = top;
		this.dataWindowLeft = left;
		// The first row (languages) starts hrHeight below the window top.
		currentY = top + hrHeight;
	}
	
	/// <summary>
	/// Scales the background to cover the screen while keeping aspect: a 1024x512 image on
	/// 1920x1080 gives height 960 &lt; 1080, so height 1080, width 2160, x = -120.
	/// </summary>
	void DrawWindowBackground() {
		Rect pos;
		pos = new Rect();
		pos.width = screenWidth;
		pos.height = windowBackground.height * (screenWidth / windowBackground.width);
		if (pos.height < screenHeight) {
			pos.height = screenHeight;
			pos.width = windowBackground.width * (screenHeight / windowBackground.height);
			pos.x = (screenWidth - pos.width) / 2;
		} else {
			pos.y = (screenHeight - pos.height) / 2;
		}
		GUI.DrawTexture(pos, windowBackground);
	}
	
	/// <summary>
	/// Race builds and starts a match; Garage goes to the main menu through the startup state.
	/// </summary>
	void Run() {
		switch (runMode) {
			case 0:
				SetupMatch();
				break;
			case 1:
				parentState.GotoMainMenu();
				break;
		}
	}
	
	void SetupMatch() {
		AGameModeMeta gameMode = gameModeMetas[selectedGameMode];
		
		// The local player's holder gets the ship config; a separate network-player holder goes to
		// the builder as well.
		playerHolder = new RacerHolder(RacerUsage.CLIENT_OWN_PLAYER);
		ShipConfigInfo config = CreateShipInfo();
		playerHolder.SetRacer(config);
		
		MatchBuilder builder = new MatchBuilder(gameMode, matchInfo, playerHolder, new RacerHolder(RacerUsage.CLIENT_NETWORKPLAYER));

		builder.AddUserPlayer("Central Derp");
		// One user player and one AI are added before the race starts with StartGame as callback.
		builder.AddAi();

		builder.StartRace(StartGame, true);
	}
	
	/// <summary>
	/// Hands the builder's result to the startup state, which must have been found in ShowGui for
	/// START to appear.
	/// </summary>
	void StartGame(Hashtable data) {
		parentState.StartGameMode(data);
	}
}
