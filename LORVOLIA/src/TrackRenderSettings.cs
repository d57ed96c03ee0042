/*
 * Keeps per-track render settings and color-correction curves as inspector values, and pushes them
 * into the global RenderSettings and onto the main camera when the object wakes. Reset, which
 * Unity calls when the component is added or reset in the editor, copies in the current global
 * settings and turns each curve into a straight line from (0,0) to (1,1).
 */
using UnityEngine;

public class TrackRenderSettings : MonoBehaviour
{
    public bool Fog;
    public Color FogColor;
    public float FogDensity;
    public Color AmbientLight;
    public float HaloStrength;
    public float FlareStrength;
    public Material SkyboxMaterial;
    public AnimationCurve redCurve;
    public AnimationCurve greenCurve;
    public AnimationCurve blueCurve;
    private bool camFound = false;


    private void Reset()
    {
        Fog = UnityEngine.RenderSettings.fog;
        FogColor = UnityEngine.RenderSettings.fogColor;
        FogDensity = UnityEngine.RenderSettings.fogDensity;
        AmbientLight = UnityEngine.RenderSettings.ambientLight;
        HaloStrength = UnityEngine.RenderSettings.haloStrength;
        FlareStrength = UnityEngine.RenderSettings.flareStrength;
        SkyboxMaterial = UnityEngine.RenderSettings.skybox;

        // Keys are removed from index 0 until none remain, so any earlier shape is gone before the
        // two straight-line keys are added.
        while (redCurve.keys.Length > 0)
        {
            redCurve.RemoveKey(0);
        }
        redCurve.AddKey(0.0f, 0.0f);
        redCurve.AddKey(1.0f, 1.0f);
        while (greenCurve.keys.Length > 0)
        {
            greenCurve.RemoveKey(0);
        }
        greenCurve.AddKey(0.0f, 0.0f);
        greenCurve.AddKey(1.0f, 1.0f);
        while (blueCurve.keys.Length > 0)
        {
            blueCurve.RemoveKey(0);
        }
        blueCurve.AddKey(0.0f, 0.0f);
        blueCurve.AddKey(1.0f, 1.0f);
    }

    private void Awake()
    {
        UnityEngine.RenderSettings.fog = Fog;
        UnityEngine.RenderSettings.fogColor = FogColor;
        UnityEngine.RenderSettings.fogDensity = FogDensity;
        UnityEngine.RenderSettings.ambientLight = AmbientLight;
        UnityEngine.RenderSettings.haloStrength = HaloStrength;
        UnityEngine.RenderSettings.flareStrength = FlareStrength;
        UnityEngine.RenderSettings.skybox = SkyboxMaterial;

        // Runs after the global settings are set, and the camera is looked for only this once.
        SetCamParameters();
    }

    private void SetCamParameters()
    {
        // With no main camera at Awake, only the global settings are applied and camFound stays
        // false.
        if (Camera.mainCamera != null)
        {
            this.camFound = true;

            //Set skybox
            Skybox skybox = Camera.mainCamera.GetComponent<Skybox>();
            if (skybox != null)
            {
                skybox.material = SkyboxMaterial;
            }

            //set color correction
            ColorCorrectionCurves CCanimator = Camera.mainCamera.GetComponent<ColorCorrectionCurves>();
            if (CCanimator != null)
            {
                // An empty curve leaves the camera's existing channel curve in place.
                if (redCurve.keys.Length > 0)
                {
                    CCanimator.redChannel = redCurve;
                }
                if (greenCurve.keys.Length > 0)
                {
                    CCanimator.greenChannel = greenCurve;
                }
                if (blueCurve.keys.Length > 0)
                {
                    CCanimator.blueChannel = blueCurve;
                }
                CCanimator.mode = ColorCorrectionMode.YRGB;
                // Called after the curves and the mode are assigned, so the recomputed correction
                // uses them.
                CCanimator.UpdateParameters();
            }
        }
    }
}
