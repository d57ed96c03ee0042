/*
 * Shows a noise effect on the user's GUI camera, and turns on audio objects, while the user's
 * racer is disabled. Start finds the child objects and takes four materials whose textures and
 * shaders feed the noise component. Activation builds that component, subscribes to the racer's
 * DisableTargetBehaviour and copies its current state. Deactivation switches everything off,
 * destroys the effect and unsubscribes. Start and activation can happen in either order, so both
 * call SetupCameraEffect, which builds the effect only once every input it needs exists.
 */
using UnityEngine;

public class DisableTargetGuiController : AbstractRacerGuiController {

    DisableTargetBehaviour target;
    Material[] holderMats;
    DisableTargetNoise camEffect;
    GameObject audioStuff;

    protected override void OnActivation() {
        SetupCameraEffect();
        target = Player.Racer.UnityObject.GetComponent<DisableTargetBehaviour>();
        if (target != null) {
            target.DisabledChanged += OnTargetDisabledChanged;
            SetNoiseActive(target.IsTargetDisabled);
        }
    }

    protected override void OnDeactivation() {
        SetNoiseActive(false);

        if (camEffect != null) {
            camEffect.enabled = false;
            GameObject.Destroy(camEffect);
        }

        if (target != null) {
            target.DisabledChanged -= OnTargetDisabledChanged;
        }

        target = null;
        camEffect = null;
    }

    protected override void OnUpdate() {}

    void OnTargetDisabledChanged(object sender, System.EventArgs e) {
        Debug.Log("Camera should look weird: " + target.IsTargetDisabled);
        // Reads the state back from the behaviour, because the event itself carries no data.
        SetNoiseActive(target != null && target.IsTargetDisabled);
    }

    /// <summary>
    /// The error is logged whenever there is no effect yet, for example when activation ran before
    /// Start had loaded the materials.
    /// </summary>
    void SetNoiseActive(bool state) {
        if (camEffect != null) {
            camEffect.enabled = state;
        } else {
            Debug.LogError("Cannot set Noise camera effect. Something is wrong!");
        }

        if (audioStuff != null) {
            audioStuff.SetActiveRecursively(state);
        }
    }

    void SetupCameraEffect() {
        // The material order matters. Index 0 supplies the grain texture, 1 the scratch texture, 2
        // the RGB shader and 3 the YUV shader. With any other count, no effect is created.
        if (camEffect == null && GuiCam != null && holderMats != null && holderMats.Length == 4) {
            camEffect = GuiCam.gameObject.AddComponent<DisableTargetNoise>();
            camEffect.grainTexture = holderMats[0].mainTexture;
            camEffect.scratchTexture = holderMats[1].mainTexture;
            camEffect.shaderRGB = holderMats[2].shader;
            camEffect.shaderYUV = holderMats[3].shader;
            camEffect.monochrome = false;

            camEffect.grainIntensityMin = 0.3f;
            camEffect.grainIntensityMax = 0f;
            camEffect.grainSize = 2f;
            camEffect.scratchIntensityMin = 0f;
            camEffect.scratchIntensityMax = 0.5f;
            camEffect.scratchFPS = 1f;
            camEffect.scratchJitter = 0.05f;

            // The effect starts disabled, and SetNoiseActive turns it on only while the target is
            // disabled.
            camEffect.enabled = false;
        }
    }

    void Start() {
        audioStuff = FindChildRecursively("AudioTriggers");
        GameObject bundleStuff = FindChildRecursively("TexturesAndShaders");
        Renderer r = bundleStuff.renderer;
        
        holderMats = r.materials;

        // Covers activation that ran before Start. The effect could not be built at that point, so
        // it is built now and given the target's current state.
        if (IsActivated) {
            SetupCameraEffect();
            SetNoiseActive(target != null && target.IsTargetDisabled);
        }
    }

    void OnDestroy() {
        holderMats = null;
    }
}
