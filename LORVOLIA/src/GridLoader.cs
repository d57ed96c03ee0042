/*
 * Connects a rendering camera to a PlaneCaster so the camera draws into the caster's render
 * texture. Each frame it matches that camera's aspect ratio to the caster's scale. The instance
 * that woke last is exposed statically.
 */
using UnityEngine;
using LORVOLIA.GameIndependent.Shared.EventSystem;

public class GridLoader : MonoBehaviour
{
    public PlaneCaster Caster;
    public Camera RenderingCam;
    private static GridLoader _instance;

    public static GridLoader Instance
    {
        get
        {
            return _instance;
        }
    }

    public void Awake()
    {
        _instance = this;
    }

    public void Start()
    {
        if (RenderingCam != null && Caster != null)
        {
            RenderingCam.targetTexture = Caster.targetTexture;
            Caster.RenderingCamera = RenderingCam;
            RenderingCam.fov = 40;
        }
    }

    private void Update()
    {
        if (RenderingCam != null && Caster != null)
        {
            Vector3 scale = Caster.transform.localScale;
            // The aspect follows the caster's x/y scale, so a 4 by 3 scale gives about 1.33. A
            // zero or negative y falls back to 1.
            RenderingCam.aspect = scale.y > 0 ? scale.x / scale.y : 1;
        }
    }

    public void AdjustCameraSetting(float height, float distance)
    {
        // ActionCamera reads Height and Distance in CalcCamPos, so its position uses the new
        // values from its next LateUpdate. Its look rotation only picks them up the next time the
        // cell GUI is created.
        ActionCamera camComponent = RenderingCam.GetComponent<ActionCamera>();
        camComponent.Height = height;
        camComponent.Distance = distance;
    }
}
