using UnityEngine;
using LORVOLIA.GameIndependent.Shared.DebugLog;

/// <summary>
/// Options hub that holds only navigation buttons; it attaches no handlers of its own.
/// </summary>
public class GUIOptionsMain : AbstractGUIWindow
	{
		/// <summary>
		/// Button object that goes back to info mode
		/// </summary>
		public UIButton BackButton;

		/// <summary>
		/// Button object that launches the Graphics options menu
		/// </summary>
		public UIButton GraphicsButton;

		/// <summary>
		/// Button object that launches the Audio options menu
		/// </summary>
		public UIButton AudioButton;

		/// <summary>
		/// Button object that launches the Keyboard options menu
		/// </summary>
		public UIButton KeyboardButton;

		/// <summary>
		/// Button object that launches the Controller options menu
		/// </summary>
		public UIButton ControllerButton;

		protected override void InitaliseGUIObjects()
		{
			base.InitaliseGUIObjects();
			// Each missing button is logged separately, so all of them are reported, and the
			// window is left uninitialised.
			if (BackButton == null)
			{
				DebugLog.Warn("BackButton not set.");
				initialised = false;
			}
			if (GraphicsButton == null)
			{
				DebugLog.Warn("GraphicsButton not set.");
				initialised = false;
			}
			if (AudioButton == null)
			{
				DebugLog.Warn("AudioButton not set!");
				initialised = false;
			}
			if (KeyboardButton == null)
			{
				DebugLog.Warn("KeyboardButton not set.");
				initialised = false;
			}
			if (ControllerButton == null)
			{
				DebugLog.Warn("ControllerButton not set.");
				initialised = false;
			}
		}

		protected override void ConnectEventHandlers()
		{
			// No handlers are attached here; this only calls DisConnectEventHandlers, which is
			// empty.
			DisConnectEventHandlers();
		}

		protected override void DisConnectEventHandlers()
		{
		}
	}
