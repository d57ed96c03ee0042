/*
 * Checks in Start that the 3D camera, the GUI camera and the GUI panel are assigned, and records
 * the result in Initialised. Every frame it removes any Rigidbody on this object's first child and
 * logs a warning each time one is found.
 */
using LORVOLIA.GameIndependent.Shared.DebugLog;
using UnityEngine;

public class LoadingNGUIBase : MonoBehaviour
{
	// Variables
	public Camera Camera3D;
	public UICamera CameraGUI;
	public GameObject PanelGUI;

	[HideInInspector]
	public bool Initialised;

	
	// Default methods ***************************************
    
	
  
	void Start ()
	{
		Initialise();		
	}
		
	// Public methods ****************************************

	// Method to initialise the scene object
	public void Initialise()
	{
		Initialised = true;
		if (Camera3D == null) { Initialised = false; }
		if (CameraGUI == null) { Initialised = false; }
		if (PanelGUI == null) { Initialised = false; }
	}
	
	
	
	void Update ()
	{
		// GetChild(0) requires this object to have at least one child.
		Rigidbody worldPart = transform.GetChild(0).rigidbody;
		if (worldPart != null) {
			DebugLog.Warn("FIXME: get rid of rigidbody in " + transform.name + "/" + transform.GetChild(0).name);			
			Destroy(worldPart);
		}
	}
}
