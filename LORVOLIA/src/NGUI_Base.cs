using UnityEngine;

/// <summary>
/// Root of the NGUI hierarchy in the menu scene: the panels windows are attached to and the GUI
/// cameras. GUIManager finds it after each level load.
/// </summary>
public class NGUI_Base : MonoBehaviour
{
	public GameObject PanelGUI;
	public GameObject PanelGUI_Modal;
	public UICamera CameraGUI;
	public UICamera CameraTooltip;
	public Camera CameraAnchor;

	/// <summary>
	/// Distance in front of the GUI camera at which attached windows are placed.
	/// </summary>
	public float windowDistance;

	public bool Initialised { get; private set; }

	public void Initialise()
	{
		Initialised = PanelGUI != null && PanelGUI_Modal != null;
	}
}
