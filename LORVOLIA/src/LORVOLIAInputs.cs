/*
 * Connects the racer's camera to input keys. InitInputs fills any unassigned racer and camera
 * references and takes the LORVOLIACamera from the camera. Each frame, Update then applies the
 * mirror and change-camera keys from Game.Instance.CustomInput.
 */
using UnityEngine;
using LORVOLIA.GameIndependent.Shared.DebugLog;

/// <summary>
/// Put this gameobject on the LORVOLIACar to setup our inputs
/// </summary>
[AddComponentMenu("LORVOLIATools/LORVOLIAInputs")]
public class LORVOLIAInputs : MonoBehaviour
{
    /// <summary>
    /// If left unassigned, this is filled with the first object found with the "Racer" tag.
    /// </summary>
    public GameObject TestCar = null;
    public Camera CarCamera = null;
    public bool OnDoubleSizeTrack = false;
    public bool OnCanyon = true;
    public bool On30 = false;

    private ARacerBase racer = null;

    private LORVOLIACamera lorvoliaCamera;

    // Use this for initialization
    void Start()
    {
        InitInputs();
    }

    /// <summary>
    /// InitInputs is public and replaces only null references, so calling it again keeps any
    /// assigned objects.
    /// </summary>
    public void InitInputs()
    {
        if (TestCar == null)
        {
            TestCar = GameObject.FindGameObjectWithTag("Racer");
        }

        if (CarCamera == null)
        {
            CarCamera = Camera.mainCamera;
        }

        // Without a camera, lorvoliaCamera stays null and checkForCameraKeys does nothing every frame.
        if (CarCamera != null)
        {
            lorvoliaCamera = CarCamera.GetComponent<LORVOLIACamera>();
        }
    }
    void Update()
    {
        checkForCameraKeys();
        checkForGUIKey();
        checkForTransport();
    }

    void checkForCameraKeys()
    {
        if (lorvoliaCamera != null)
        {
            // While Mirror is active, the view is forced to MIRROR. Once it is no longer active
            // and the view is still MIRROR, SwitchPosition is called to leave it.
            if (Game.Instance.CustomInput[QRCustomInputs.InputKeys.Mirror].IsActive && lorvoliaCamera.CameraPosition != CameraPositions.MIRROR)
            {
                lorvoliaCamera.CameraPosition = CameraPositions.MIRROR;
            }
            if (!Game.Instance.CustomInput[QRCustomInputs.InputKeys.Mirror].IsActive && lorvoliaCamera.CameraPosition == CameraPositions.MIRROR)
            {
                lorvoliaCamera.SwitchPosition();
            }
            // ChangeCamera uses IsDown rather than IsActive, and each time it reports true the
            // camera steps to its next position.
            if (Game.Instance.CustomInput[QRCustomInputs.InputKeys.ChangeCamera].IsDown)
            {
                lorvoliaCamera.SwitchPosition();
            }
        }
    }
    void checkForGUIKey()
    {
    }

    void checkForTransport()
    {
    }
}
