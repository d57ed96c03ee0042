/*
 * Yes/no confirmation popup configured through Data. "Title" and "Message" are localisation keys,
 * "ShowCancel" shows the No button, and "YesText" replaces the default LV_Btn_Apply label. The
 * window is requested at construction and again on activation if it is still missing. Clicking a
 * button adds a "yes" flag to Data and leaves with "yesClicked" or "noClicked".
 */
using UnityEngine;
using System.Collections;
using LORVOLIA.GameIndependent.Shared.StateMachine;
using LORVOLIA.GameIndependent.Shared;
using LORVOLIA.GameIndependent.Shared.EventSystem;
using LORVOLIA.GameIndependent.Shared.Lang;

public class GUIConfirmPopupState : AbstractGUIPopupState
{
	public const int ConfirmPopupWindowID = 150074;
	private GUIConfirmPopup confirmPopupGUI;
	
	public GUIConfirmPopupState () : base ("GUIConfirmPopupState")
	{
		FindWindow (ConfirmPopupWindowID);
	}

	private void ConnectEventHandlers ()
	{
		// Removing first means repeated activations leave exactly one handler on each button.
		DisconnectEventHandlers ();
		UIEventListener.Get(confirmPopupGUI.YesButton.gameObject).onClick += HandleYesClicked;
		UIEventListener.Get(confirmPopupGUI.NoButton.gameObject).onClick += HandleNoClicked;
	}
	
	private void DisconnectEventHandlers ()
	{
		UIEventListener.Get(confirmPopupGUI.YesButton.gameObject).onClick -= HandleYesClicked;
		UIEventListener.Get(confirmPopupGUI.NoButton.gameObject).onClick -= HandleNoClicked;
	}

	#region AbstractGUIState implementation
	
	protected override void OnActivate ()
	{
		if(confirmPopupGUI == null) {
			FindWindow(ConfirmPopupWindowID);
		}
		if (confirmPopupGUI != null && confirmPopupGUI.initialised) {
			ConnectEventHandlers();
			// Data must already hold string Title and Message entries when the state activates.
			confirmPopupGUI.TitleLabel.text = Lv.Get((string)Data["Title"]).ToString();
			confirmPopupGUI.MessageLabel.text = Lv.Get((string)Data["Message"]).ToString();
			confirmPopupGUI.SetWindowVisible (true);
			// The No button shows only when ShowCancel is present and true.
			confirmPopupGUI.NoButton.gameObject.SetActiveRecursively(Data.ContainsKey("ShowCancel") && (bool)Data["ShowCancel"]);
			if(Data.ContainsKey("YesText")) {
				confirmPopupGUI.YesLabel.text = Lv.Get((string)Data["YesText"]).ToString();
			} else {
				confirmPopupGUI.YesLabel.text = Lv.Get ("LV_Btn_Apply").ToString();
			}
		}
	}

	protected override void OnDeactivate ()
	{
		// Only call SetWindowVisible if window is still loaded!
		// Otherwise this state would re-load the window on deactivation!
		if (confirmPopupGUI != null && confirmPopupGUI.initialised) {
			DisconnectEventHandlers ();
			confirmPopupGUI.SetWindowVisible (false);
		}
	}
	
	#endregion
	
	#region AbstractWindowLoadingGUIState implementation
	
	/// <summary>
	/// Visibility follows IsActive, so a window that arrives after activation still appears;
	/// handlers are attached only in OnActivate.
	/// </summary>
	public override void WindowFound (int assetKey, AbstractGUIWindow window)
	{
		if (assetKey == ConfirmPopupWindowID) {
			confirmPopupGUI = (GUIConfirmPopup)window;
			confirmPopupGUI.SetWindowVisible (IsActive);
		}
	}
	#endregion
	
	private void HandleNoClicked (UnityEngine.GameObject go)
	{
		Data = Data ?? new Hashtable();
		// Hashtable.Add needs Data to have no "yes" key yet; the answer is passed back in Data,
		// not in the leave reason.
		Data.Add("yes",false);
		RequestLeave("noClicked");
	}

	private void HandleYesClicked (UnityEngine.GameObject go)
	{
		Data = Data ?? new Hashtable();
		Data.Add("yes",true);
		RequestLeave("yesClicked");
	}
}
