/*
 * Drives a racer's visual feedback (damage shading, impact sparks, shield flashes, invulnerability
 * blinking, pad, thruster and pickup effects) from the racer's event dispatcher and from per-frame
 * polling. Init must run first: it finds named effect objects under the root and the body model,
 * switches them off, and subscribes to racer and GUI events only when every required piece was
 * found. If a piece is missing, initialised stays false and Update and most handlers do nothing.
 * Each frame, Update checks pad expiry times, animates the blink alpha and reapplies damage
 * shading when armor changes, while LateUpdate feeds engine speed and throttle to the thruster
 * effects. A pad effect stays visible only while EnablePadVisualEffects keeps pushing its expiry
 * time forward.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Collections;

using LORVOLIA.GameIndependent.Shared.EventSystem;
using LORVOLIA.GameIndependent.Shared.Utility;
using LORVOLIA.GameIndependent.Shared.DebugLog;

/// <summary>
/// Activates visual effects when certain events for the racer occur.
/// </summary>
/// <remarks>
/// To work this needs to be added to a game object that also has a RacerBase derived component.
/// </remarks>
public class RacerVisualEffects : MonoBehaviour 
{
    /// <summary>
    /// Name of the child under the body model that holds the underbody light; the UnderbodyLight
    /// setter creates this node when it is absent.
    /// </summary>
    public const string UNDERBODYLIGHT_NODE = "UnderbodyLightPosition";

    /// <summary>
    /// While blinking is on, alpha swings between minBlinkAlpha and maxBlinkAlpha at blinkFrequency
    /// cycles per second. With 0.2, 0.8 and 1.0 it starts at 0.8, reaches 0.2 after half a second
    /// and is back at 0.8 after one second.
    /// </summary>
    public float minBlinkAlpha = 0.2f;
    public float maxBlinkAlpha = 0.8f;
    public float blinkFrequency = 1.0f;   
 
    /// <summary>
    /// Armor fraction at or below which DamageFunction returns full damage 1.0; it is also the low
    /// end of the linear range built by ComputeFunctionParameters.
    /// </summary>
    private const float extremeValue = 0.01f;
    /// <summary>
    /// Shading value the linear damage function reaches at the extremeValue fraction. With 0.8 and
    /// 0.01 the line runs from 0.8 at 1% armor down to 0 at full armor.
    /// </summary>
    private const float damageVisibility = 0.8f;
    public float thrusterMaxStartSpeed = 50.0f;

    /// <summary>
    /// Slope of the linear damage function, set by ComputeFunctionParameters; with the defaults it
    /// is about -0.808.
    /// </summary>
    private float a = 1.0f;

    /// <summary>
    /// Intercept of the linear damage function; it is always the negated slope, so the function
    /// returns 0 at full armor.
    /// </summary>
    private float b = 1.0f;

    /// <summary>
    /// Time the current blink started. The cosine phase is measured from it, so every blink begins
    /// at maxBlinkAlpha.
    /// </summary>
    private float blinkStartTime = -1.0f;

    /// <summary>
    /// Seconds a shield flash takes to fade from alpha 1 to 0 after its last start or restart.
    /// </summary>
    private float shieldFadeDuration = 1.0f;
    
    /// <summary>
    /// SetBlinkingShader matches materials by this shader's name and swaps them with
    /// racerBlinkShader. Init looks the shader up by name when none is assigned.
    /// </summary>
    public Shader racerShader;

    public Shader racerBlinkShader;

    /// <summary>
    /// The uncolored pair works the same way: uncoloredShader swaps with uncoloredBlinkShader.
    /// </summary>
    public Shader uncoloredShader;

    public Shader uncoloredBlinkShader;

    /// <summary>
    /// Four slots filled from the objects ParticleTail1 to ParticleTail4. A slot stays null when
    /// its object is missing, and every loop over the array skips null slots.
    /// </summary>
    private ThrusterEffect[] thrusterEffects = new ThrusterEffect[4];

    private Light underbodyLight;
    private float initStartSize;
    private float visionScramblerTotalTime = 0.0f;

    /// <summary>
    /// Body renderers followed by weapon renderers; damage and blink values are written to every
    /// material of each one.
    /// </summary>
    private MeshRenderer[] racerMeshParts;

    private bool initialised = false;

    public bool Initialised
    {
        get { return initialised; }
    }

    public bool Dead
    {
        get { return dead; }
    }

    /// <summary>
    /// True while invulnerability blinking is on; it makes Update rewrite _Alpha on every mesh part
    /// each frame.
    /// </summary>
    private bool updateBlinkShader;
    private bool dead;
    /// <summary>
    /// Set when a shield hit arrives while FadeShield is already running; the coroutine then resets
    /// its timer and clears the flag.
    /// </summary>
    private bool restartShieldFade;
    private bool boosterActive;
    private bool speedBoostActive;
    private bool finishedRace;
    private GameObject smokeGrenadeEffect;
    private GameObject firewallEffect;
    private GameObject smokeEffect;
    private GameObject sparksEffect;
    private GameObject shieldEffect;
    private GameObject boostEffect;
    private GameObject magneticPadEffect;
    private GameObject decelerationPadEffect;
    private GameObject pitstopPadEffect;
    private GameObject cameraGameObject;
    private GameObject bodySlamEffectParent;
    private GameObject bodySlamEffectStay;
    private GameObject bodySlamEffectIn;
    private GameObject bodySlamEffectOut;
    private GameObject coolingTankEffect;
    private GameObject energyCellEffect;
    
    /// <summary>
    /// One object per child of ImpactSparks. HandleArmorChanged uses slot 0 for front and rear
    /// hits, slot 1 for contacts with positive local x and slot 2 for the others.
    /// </summary>
    private GameObject[] impactSparksEffect;
    /// <summary>
    /// Emission rate of the first spark system, read in Init. Each hit sets the rate to this value
    /// times engine speed, so a hit at speed 0 emits nothing and one at speed 20 emits twenty times
    /// the default.
    /// </summary>
    private float impactSparksDefaultEmissionRate;

    private ARacerArmor armor;
    private AGravitationMechanics gravMech;
    private AEngine engine;
    private ARacerBase racer;
    private ParticleSystem boostEffectParticleSystem;
    private Camera parentCam;
    private LORVOLIASpectatorCamera spectatorControls;

    // Pad effect overlapping - taking the pad type as the dictionary parameter
    private TriggerVisualEffects.PadType[] padTypeHelper;
    /// <summary>
    /// Expiry time per pad type, or -1 while that pad effect is off. Init adds -1 for every enum
    /// value, so lookups by any PadType always find an entry.
    /// </summary>
    private Dictionary<TriggerVisualEffects.PadType, float> padEffectOverlap;
    private RacerProperties racerProperties;
    /// <summary>
    /// Last armor value that Update applied to the damage shading. It starts at ArmorPoints, so
    /// nothing is redrawn until armor first differs.
    /// </summary>
    private int oldArmor;

    public Light UnderbodyLight
    {
        get
        {
            // Finds the light lazily under the UnderbodyLightPosition node on the first read and
            // caches it. It returns null while gravMech, its body model, the node or a light under
            // it is missing.
            if (this.underbodyLight == null && this.gravMech != null && this.gravMech.BodyModel != null)
            {
                GameObject underbodyPosition = LORVOLIAGameObject.FindChildObject(this.gravMech.BodyModel.gameObject, UNDERBODYLIGHT_NODE);
                if (underbodyPosition != null)
                {
                    this.underbodyLight = underbodyPosition.GetComponentInChildren<Light>();
                }
            }
            return this.underbodyLight;
        }
        set
        {
            // The setter needs gravMech, which Init provides, so it initialises on demand and
            // silently does nothing if Init leaves the component uninitialised.
            if (!this.initialised)
            {
                this.Init();
            }            
            if (!this.initialised)
            {
                return;
            }

            if (this.gravMech != null && this.gravMech.BodyModel != null)
            {
                GameObject underbodyPosition = LORVOLIAGameObject.FindChildObject(this.gravMech.BodyModel.gameObject, UNDERBODYLIGHT_NODE);
                if(underbodyPosition == null)
                {
                    underbodyPosition = new GameObject(UNDERBODYLIGHT_NODE);
                    underbodyPosition.transform.parent = this.gravMech.BodyModel;
                    underbodyPosition.transform.localPosition = Vector3.zero;
                    underbodyPosition.transform.localRotation = Quaternion.identity;
                }
                // Only a previous light that is parented directly to the node is destroyed; a
                // cached light living elsewhere is left in the scene when it is replaced.
                if (this.underbodyLight != null && this.underbodyLight.transform.parent == underbodyPosition.transform)
                {
                    GameObject.Destroy(this.underbodyLight.gameObject);
                }

                if (value != null)
                {
                    value.transform.parent = underbodyPosition.transform;
                    // Turning 90 degrees about local x points the light's forward axis along the
                    // node's negative y, so a spot light shines downward.
                    value.transform.localRotation = Quaternion.AngleAxis(90f, Vector3.right);
                    value.transform.localPosition = Vector3.zero;
                    value.enabled = true;

                    // size correction for better view
                    //ASSUMING: 'localPosition.y' to be about half-height of the vehicle
                    value.range += underbodyPosition.transform.localPosition.y;
                }
                // Assigning null removes the node's old light and clears the cache, so the next
                // read searches the node again.
                this.underbodyLight = value;
            }
        }
    }
    public bool IsFirewallActive()
    {
        return (this.firewallEffect != null && this.firewallEffect.active);
    }
    
    private bool IsMainRacer
    {
        get
        {
            // Without a RacerProperties component, the racer is treated as the main racer.
            if (this.racerProperties == null)
            {
                return true;
            }
            else
            {
                return this.racerProperties.IsMainRacer;
            }
        }
    }

    public void Init()
    {
        // Set first, then cleared by each missing piece, so it ends true only when every required
        // effect, the armor and the event dispatcher are present.
        this.initialised = true;

        // RacerProperties and gravMech are read from this object, while armor, engine and racer
        // are read from the root.
        this.racerProperties = this.gameObject.GetComponent<RacerProperties>();

        this.armor = this.transform.root.GetComponent<ARacerArmor>();
        this.engine = this.transform.root.GetComponent<AEngine>();
        this.racer = this.transform.root.GetComponent<ARacerBase>();

        // The enum values are cached once for the loops in Update and HandleRacerDead.
        this.padTypeHelper = (TriggerVisualEffects.PadType[])System.Enum.GetValues(typeof(TriggerVisualEffects.PadType));
        this.padEffectOverlap = new Dictionary<TriggerVisualEffects.PadType, float>();
        foreach (TriggerVisualEffects.PadType type in padTypeHelper)
        {
            this.padEffectOverlap.Add(type, -1f);
        }

        // assign shader if none assigned
        if (this.racerShader == null)
        {
            this.racerShader = Shader.Find("Racer");
        }

        if (this.racerBlinkShader == null)
        {
            this.racerBlinkShader = Shader.Find("Racer_Trans");
        }

        if (this.uncoloredShader == null)
        {
            this.uncoloredShader = Shader.Find("SpecularBumpReflection");
        }

        if (this.uncoloredBlinkShader == null)
        {
            this.uncoloredBlinkShader = Shader.Find("SpecularBumpReflection_Trans");
        }

        // read in the visual effects on runtime
        bodySlamEffectParent = LORVOLIAGameObject.FindChildObject(this.transform.root.gameObject, "BodySlamImpact", true);
        // SetBodySlamEnabled plays the In part on start, keeps the Stay part with its animation
        // while active, and plays the Out part on end.
        bodySlamEffectIn = GameObjectTool.FindChildMatching(bodySlamEffectParent, "BodySlamImpactParticleIn");
        bodySlamEffectStay = GameObjectTool.FindChildMatching(bodySlamEffectParent, "BodySlamImpactSphere");
        bodySlamEffectOut = GameObjectTool.FindChildMatching(bodySlamEffectParent, "BodySlamImpactParticleOut");
        
        // single objects
        coolingTankEffect = LORVOLIAGameObject.FindChildObject(this.transform.root.gameObject, "NitrogenCooling", true);
        energyCellEffect = LORVOLIAGameObject.FindChildObject(this.transform.root.gameObject, "EnergyBooster", true);

        // object containing impact sparks
        GameObject temp = LORVOLIAGameObject.FindChildObject(this.transform.root.gameObject, "ImpactSparks", true);

        // The array is sized to the child count of ImpactSparks, in child order.
        impactSparksEffect = new GameObject[temp.transform.GetChildCount()];

        for (int i=0; i < impactSparksEffect.Length; i++)
        {
            impactSparksEffect[i] = temp.transform.GetChild(i).gameObject;
        }
        
        // get the default emission rate (they should all be the same amount)
        ParticleSystem sparksParticleSystem = impactSparksEffect[0].GetComponent<ParticleSystem>();

        impactSparksDefaultEmissionRate = sparksParticleSystem.emissionRate;
        
        gravMech = this.gameObject.GetComponent<AGravitationMechanics>();

        if (gravMech != null)
        {
            // read in the visual effects on gravitation mechanics
            shieldEffect = LORVOLIAGameObject.FindChildObject(gravMech.BodyModel.gameObject, "Shield", true);
            firewallEffect = LORVOLIAGameObject.FindChildObject(gravMech.BodyModel.gameObject, "Firewall", true);
            smokeEffect = LORVOLIAGameObject.FindChildObject(gravMech.BodyModel.gameObject, "Smoke", true);
            sparksEffect = LORVOLIAGameObject.FindChildObject(gravMech.BodyModel.gameObject, "Sparks", true);
            boostEffect = LORVOLIAGameObject.FindChildObject(gravMech.BodyModel.gameObject, "Boost", true);
            // The pad effects and the smoke grenade are searched from the root, while the other
            // effects come from the body model. All of them are looked up only when gravMech
            // exists.
            magneticPadEffect = LORVOLIAGameObject.FindChildObject(this.transform.root.gameObject, "MagneticForce", true);
            decelerationPadEffect = LORVOLIAGameObject.FindChildObject(this.transform.root.gameObject, "Slowdown", true);
            pitstopPadEffect = LORVOLIAGameObject.FindChildObject(this.transform.root.gameObject, "EnergyFuel", true);
            smokeGrenadeEffect = LORVOLIAGameObject.FindChildObject(this.transform.root.gameObject, "SmokeGrenade", true);
        }

        if (boostEffect != null)
        {
            if (this.boostEffectParticleSystem == null)
            {
                // The boost particle system is cached only once, so later Init calls keep the
                // first one found.
                this.boostEffectParticleSystem = boostEffect.GetComponentInChildren<ParticleSystem>();
            }
        }
        else
        {
            this.initialised = false;
        }
            
        // read in thruster effect
        GameObject tmp = LORVOLIAGameObject.FindChildObject(this.transform.root.gameObject, "ParticleTail1", true);
        if (tmp != null)
        {
            thrusterEffects[0] = tmp.GetComponent<ThrusterEffect>();
        }

        tmp = LORVOLIAGameObject.FindChildObject(this.transform.root.gameObject, "ParticleTail2", true);
        if (tmp != null)
        {
            thrusterEffects[1] = tmp.GetComponent<ThrusterEffect>();
        }

        tmp = LORVOLIAGameObject.FindChildObject(this.transform.root.gameObject, "ParticleTail3", true);
        if (tmp != null)
        {
            thrusterEffects[2] = tmp.GetComponent<ThrusterEffect>();
        }

        tmp = LORVOLIAGameObject.FindChildObject(this.transform.root.gameObject, "ParticleTail4", true);
        if (tmp != null)
        {
            thrusterEffects[3] = tmp.GetComponent<ThrusterEffect>();
        }
        
        if (bodySlamEffectParent != null)
        {
            // Each found effect is switched off here, so it stays hidden until its event arrives.
            bodySlamEffectParent.SetActiveRecursively(false);
        }
        else
        {
            this.initialised = false;
        }
        
        if (coolingTankEffect != null)
        {
            // move the effect to the parent position (steering node for body)
            // temporary, effects should be designed to attach to model itself!
            //move the effect to the parent position 
            //ASSUMING: root object has correct scale
            GameObject parent = LORVOLIAGameObject.FindChildObject(this.gravMech.BodyModel.gameObject, "NitrogenCoolingGO", true);
            if (parent != null)
            {
                coolingTankEffect.transform.parent = parent.transform;
                coolingTankEffect.transform.localPosition = Vector3.zero;
                coolingTankEffect.transform.localRotation = Quaternion.identity;
                coolingTankEffect.transform.localScale = Vector3.one;
            }

            coolingTankEffect.SetActiveRecursively(false);
        }
        else
        {
            this.initialised = false;
        }

        if (energyCellEffect != null)
        {
            energyCellEffect.SetActiveRecursively(false);
        }
        else
        {
            this.initialised = false;
        }

        if (impactSparksEffect != null)
        {
            foreach (GameObject effect in impactSparksEffect)
            {
                effect.SetActiveRecursively(false);
            }
        }
        
        if (shieldEffect != null)
        {           
            // Shield alpha is reset to fully opaque before hiding, so the next flash starts from
            // 1.
            shieldEffect.renderer.material.SetFloat("_Alpha", 1.0f);
            shieldEffect.SetActiveRecursively(false);
        }
        else
        {
            this.initialised = false;
        }

        if (smokeGrenadeEffect != null)
        {
            this.smokeGrenadeEffect.SetActiveRecursively(false);
        }
        else
        {
            this.initialised = false;
        }

        if (firewallEffect != null)
        {
            this.firewallEffect.SetActiveRecursively(false);
        }
        else
        {
            this.initialised = false;
        }
        
        if (smokeEffect != null)
        {
            this.smokeEffect.SetActiveRecursively(false);
        }
        else
        {
            this.initialised = false;
        }

        if (sparksEffect != null)
        {
            this.sparksEffect.SetActiveRecursively(false);
        }
        else
        {
            this.initialised = false;
        }

        if (boostEffect != null)
        {
            boostEffect.SetActiveRecursively(false);
        }
        else
        {
            this.initialised = false;
        }

        if (magneticPadEffect != null)
        {
            // Each bolt targets the child of MagneticForceTargets named Target plus the last
            // character of the bolt's name, so a bolt ending in 2 aims at Target2. A missing
            // targets node leaves the bolts unchanged and marks the component uninitialised.
            LightningBoltWithParticleSystem[] lboltArray = magneticPadEffect.GetComponentsInChildren<LightningBoltWithParticleSystem>();
            Transform targetParent = this.transform.FindChild("MagneticForceTargets");
            if (targetParent != null)
            {
                foreach (LightningBoltWithParticleSystem lbolt in lboltArray)
                {
                    string tmpName = lbolt.name.Substring(lbolt.name.Length - 1, 1);
                    lbolt.target = targetParent.FindChild("Target" + tmpName);
                }
            }
            else
            {
                this.initialised = false;
            }
                        
            this.magneticPadEffect.SetActiveRecursively(false);
        }
        else
        {
            this.initialised = false;
        }

        if (decelerationPadEffect != null)
        {
            this.decelerationPadEffect.SetActiveRecursively(false);
        }
        else
        {
            this.initialised = false;
        }

        if (pitstopPadEffect != null)
        {
            this.pitstopPadEffect.SetActiveRecursively(false);
        }
        else
        {
            this.initialised = false;
        }

        if (armor != null)
        {
            // Full armor becomes the starting point for Update's change detection.
            this.oldArmor = armor.ArmorPoints;
        }
        else
        {
            this.initialised = false;
        }
            

        // Subscriptions happen only after a fully successful Init. SubscribeToEventDispatchers can
        // still clear initialised when the racer has no dispatcher.
        if (initialised)
        {
            SubscribeToEventDispatchers();
        }

        if (gravMech.BodyModel != null)
        {
            // Renderers are collected from the Body child and its Weapons child, and damage is
            // zeroed so the racer starts looking undamaged.
            Transform mainBody = gravMech.BodyModel.FindChild("Body");
            MeshRenderer[] racerBodyMesh = mainBody.GetComponentsInChildren<MeshRenderer>();
            MeshRenderer[] racerWeaponsMesh = mainBody.FindChild("Weapons").GetComponentsInChildren<MeshRenderer>();
            racerMeshParts = new MeshRenderer[racerWeaponsMesh.Length + racerBodyMesh.Length];
            racerBodyMesh.CopyTo(racerMeshParts, 0);
            racerWeaponsMesh.CopyTo(racerMeshParts, racerBodyMesh.Length);
            foreach (MeshRenderer mr in racerMeshParts)
            {
                SetMaterialValue(mr, "_DamageValue", 0.0f);
            }
        }

        // Builds slope a and intercept b for DamageFunction from the two constants.
        ComputeFunctionParameters(extremeValue, damageVisibility);

        if (!initialised)
        {
            DebugLog.Warn("RacerVisualEffects not fully initialised.");
        }
    }

    private void SubscribeToEventDispatchers()
    {
        // Without a dispatcher nothing is subscribed, and the component stays uninitialised.
        if (racer.RacerEventDispatcher == null)
        {
            this.initialised = false;
            return;
        }

        // Both the impact and the on-stay variants of armor damage go to one handler; the shield
        // pair below works the same way.
        racer.RacerEventDispatcher.SubscribeFrom(racer, RacerAttributesEventDispatcher.EventTypes.ARMOR_DAMAGE_EFFECT_IMPACT, HandleArmorChanged);
        racer.RacerEventDispatcher.SubscribeFrom(racer, RacerAttributesEventDispatcher.EventTypes.ARMOR_DAMAGE_EFFECT_ONSTAY, HandleArmorChanged);
        racer.RacerEventDispatcher.SubscribeFrom(racer, RacerAttributesEventDispatcher.EventTypes.SHIELD_DAMAGE_EFFECT_IMPACT, HandleDamagedShield);
        racer.RacerEventDispatcher.SubscribeFrom(racer, RacerAttributesEventDispatcher.EventTypes.SHIELD_DAMAGE_EFFECT_ONSTAY, HandleDamagedShield);
        racer.RacerEventDispatcher.SubscribeFrom(racer, RacerAttributesEventDispatcher.EventTypes.RACER_DEAD, HandleRacerDead);
        racer.RacerEventDispatcher.SubscribeFrom(racer, RacerAttributesEventDispatcher.EventTypes.RACER_RESPAWNED, HandleRacerRespawned);
        racer.RacerEventDispatcher.SubscribeFrom(racer, RacerAttributesEventDispatcher.EventTypes.INVULNERABILITY_CHANGED, HandleBlinkingChanged);
        racer.RacerEventDispatcher.SubscribeFrom(racer, RacerAttributesEventDispatcher.EventTypes.FIREWALL_CHANGED, HandleFirewallChanged);
        racer.RacerEventDispatcher.SubscribeFrom(racer, RacerAttributesEventDispatcher.EventTypes.BODYSLAM_CHANGED, HandleBodySlamChanged);
        racer.RacerEventDispatcher.SubscribeFrom(racer, RacerAttributesEventDispatcher.EventTypes.NITROGENCOOLING_CHANGED, HandleCoolingTankChanged);
        racer.RacerEventDispatcher.SubscribeFrom(racer, RacerAttributesEventDispatcher.EventTypes.BOOSTERENERGYCELL_CHANGED, HandleEnergyCellChanged);
        racer.RacerEventDispatcher.SubscribeFrom(racer, RacerAttributesEventDispatcher.EventTypes.SMOKE_GRENADE_CHANGE, HandleSmokeGrenadeChanged);   

        // race end event
        Game.Instance.CentralDispatcher.GuiEventDispatcher.SubscribeEventHandler((int)GUIEventDispatcher.EventType.PLAYER_FINISHED_RACE, HandleRaceEnd);
    }

    // Update is called once per frame
    void Update()
    {
        if (!this.initialised)
        {
            return;
        }

        float now = Time.time;

        foreach (TriggerVisualEffects.PadType type in padTypeHelper)
        {
            GameObject parentGO = this.GetPadEffect(type);

            // A pad enabled at time 10 gets expiry 10.3 and stays shown while now is at most 10.3;
            // it is reactivated if something hid it. At the first frame after expiry it is turned
            // off through DeactivatePadEffect, which resets the expiry to -1, so this happens
            // once.
            if (padEffectOverlap[type] >= now)
            {
                if (parentGO != null && !parentGO.active)
                {
                    parentGO.SetActiveRecursively(true);
                }
            }
            else if (padEffectOverlap[type] != -1f)
            {
                // we did not receive another signal, so turn remaining effects off
                this.DeactivatePadEffect(type, false);
            }
        }

        //update racer shader and visual effects according to damage level
        if (updateBlinkShader)
        {
            // With alpha range 0.2 to 0.8, halfRange is 0.3 and alpha is 0.5 + 0.3·cos(2π·t·f):
            // 0.8 at t = 0 and 0.2 half a period later.
            float halfRange = (maxBlinkAlpha - minBlinkAlpha) * 0.5f;
            float shaderAlpha = minBlinkAlpha + halfRange + halfRange * Mathf.Cos(2 * Mathf.PI * (Time.time - blinkStartTime) * blinkFrequency);

            foreach (MeshRenderer mr in racerMeshParts)
            {
                SetMaterialValue(mr, "_Alpha", shaderAlpha);
            }                
        }
        // Shading is redrawn only when armor differs from the last applied value, not every frame.
        if (armor.CurrentArmor != oldArmor)
        {
            UpdateDamageEffects(armor.CurrentArmor);
            oldArmor = armor.CurrentArmor;
        }
    }

    public void DeactivatePadEffect(TriggerVisualEffects.PadType pType, bool immediately)
    {
        // The expiry is cleared first so a running pitstop fade sees -1 and finishes.
        // PADEFFECT_CHANGED with false fires even when the effect was already off or the type has
        // no effect object.
        GameObject effect = this.GetPadEffect(pType);
        padEffectOverlap[pType] = -1f;
        if (effect != null && effect.active)
        {
            // The pitstop effect fades out instead of vanishing unless immediately is true; its
            // current _Black colour is passed along so the coroutine can restore it afterwards.
            if (effect == pitstopPadEffect && !immediately)
            {
                Color c = pitstopPadEffect.renderer.material.GetColor("_Black");
                this.StartCoroutine(this.FadePitstopPadEffect(c.r, c.g, c.b));
            }
            else
            {
                effect.SetActiveRecursively(false);
            }
        }

        this.TriggerPadEffectEvent(pType, false);
    }
    
    private void LateUpdate()
    {
        for (int i = 0; i < thrusterEffects.Length; i++)
        {
            if (thrusterEffects[i] != null)
            {
                // Speed is normalised by the top gear speed, so 60 out of a top gear of 120 gives
                // 0.5.
                thrusterEffects[i].SetMotionValues(engine.CurrentSpeed / engine.GearSpeeds[engine.GearSpeeds.Length - 1], engine.CurrentThrottleInput);
            }
        }        
    }

    public void SetThrusterParticleDisplay(bool enable)
    {
        foreach (ThrusterEffect thruster in thrusterEffects)
        {
            if (thruster != null)
            {
                thruster.SetEnabled(enable);
            }
        }   
    }

    private void HandleRacerDead(object sender, ActionEventArgs args)
    {
        // The dead flag is set even when the component is uninitialised; the visuals are only
        // touched when it is initialised.
        this.dead = true;

        if (this.initialised)
        {
            if (shieldEffect.active)
            {
                shieldEffect.SetActiveRecursively(false);
            }

            if (magneticPadEffect.active)
            {
                magneticPadEffect.SetActiveRecursively(false);
            }

            if (decelerationPadEffect.active)
            {
                decelerationPadEffect.SetActiveRecursively(false);
            }

            if (pitstopPadEffect.active)
            {
                pitstopPadEffect.SetActiveRecursively(false);
            }

            SetThrusterParticleDisplay(false);

            foreach (TriggerVisualEffects.PadType type in padTypeHelper)
            {
                // Each pad is deactivated immediately, so the pitstop effect skips its fade and
                // every pad type reports a disabled event.
                DeactivatePadEffect(type, true);
            }
            
            // An armor value of 0 gives fraction 0, so DamageFunction returns 1.0 and both sparks
            // and smoke turn on.
            UpdateDamageEffects(0.0f);
        }
    }

    private void HandleRacerRespawned(object sender, ActionEventArgs args)
    {
        this.dead = false;
        if (this.initialised)
        {
            this.SetThrusterParticleDisplay(true);
            // After a respawn, thrusters return and the shading matches whatever armor the racer
            // came back with.
            this.UpdateDamageEffects(armor.CurrentArmor);
            
        }
    }

    private void HandleArmorChanged(object sender, ActionEventArgs args)
    {
        if (!this.initialised)
        {
            return;
        }

        // assumes argument to be of type 'Collision'
        Collision collision = (Collision)args.Data["Collision"];

        // show impact sparks at contact points (up to three: front/rear, left and right)
        if (collision != null && impactSparksEffect != null)
        {
            // One flag per direction means each spark slot is placed once per collision, at the
            // first contact that maps to it.
            bool[] effectsVisible = new bool[3];

            foreach (ContactPoint contact in collision.contacts)
            {
                // The normal is taken into racer space and its vertical part dropped, so only the
                // horizontal direction picks the slot.
                Vector3 relativeNormal = this.transform.InverseTransformDirection(contact.normal);
                Vector3 dir = new Vector3(relativeNormal.x, 0, relativeNormal.z).normalized;

                int index = -1;

                // A local normal of (0.707, 0, 0.707) has |z| above 0.7 and maps to slot 0; (0.8,
                // 0, 0.6) maps to slot 1; (-0.8, 0, 0.6) maps to slot 2.
                if (Mathf.Abs(dir.z) > 0.7f)
                {
                    // front or rear contact
                    index = 0;   
                }
                else
                {
                    // side contacts (left / right)
                    if (dir.x > 0.0f)
                        index = 1;
                    else
                        index = 2;
                }

                if (effectsVisible[index])
                    continue;

                // Slots beyond the number of ImpactSparks children are skipped.
                if (index >= impactSparksEffect.Length)
                    continue;

                // mark the effect as viewed
                effectsVisible[index] = true;

                // if particle effect is not active, activate it
                if (!impactSparksEffect[index].active)
                {
                    impactSparksEffect[index].SetActiveRecursively(true);
                }

                // set first point of contact as particle position, and normal as its coordinate system
                impactSparksEffect[index].transform.position = contact.point;
                impactSparksEffect[index].transform.up = contact.normal;

                ParticleSystem currentSparksParticleSystem = impactSparksEffect[index].GetComponent<ParticleSystem>();

                if (currentSparksParticleSystem.isPlaying)
                {
                    // A system that is already playing is rewound to time 0, so a new hit restarts
                    // the burst instead of stacking a second one.
                    currentSparksParticleSystem.time = 0.0f;
                }
                else
                {
                    currentSparksParticleSystem.Play();
                }

                // scale the emission factor by speed
                currentSparksParticleSystem.emissionRate = this.impactSparksDefaultEmissionRate * this.engine.CurrentSpeed;
            }
        }
    }

    public void UpdateDamageEffects(float currentArmor)
    {
        // With 100 armor points and 50 current armor, the fraction is 0.5 and the shading is about
        // -0.808·0.5 + 0.808 ≈ 0.404.
        float damageVal = DamageFunction(currentArmor / armor.ArmorPoints);
        foreach (MeshRenderer mr in racerMeshParts)
        {
            SetMaterialValue(mr, "_DamageValue", damageVal);
        }
        
        // show particles for smoke and sparks
        float armorProportion = currentArmor / armor.ArmorPoints;

        // update for sparks state
        if (armorProportion < 0.5f)
        {
            sparksEffect.SetActiveRecursively(true);
        }
        else
        {
            sparksEffect.SetActiveRecursively(false);
        }

        // update for smoke state
        if (armorProportion < 0.25f)
        {
            smokeEffect.SetActiveRecursively(true);
        }
        else
        {
            smokeEffect.SetActiveRecursively(false);
        }

    }

    private void HandleDamagedShield(object sender, ActionEventArgs args)
    {
        if (!initialised)
        { 
            return;
        }

        // visualisations disabled while firewall is active
        if(this.IsFirewallActive())
        {
            return;
        }
        
        // check for event arguments before casting to avoid exception
        if(!(args == null || args.Data == null || (bool)args.Data["Enabled"] == true))
        {
            return;
        }

        // A hidden shield starts a new fade; a shield that is still fading is only restarted
        // through the flag, so two coroutines never run for one flash.
        if (!shieldEffect.active)
        {            
            StartCoroutine(FadeShield());
        }
        else //reply damage animation
        {
            restartShieldFade = true;
        }
    }



    IEnumerator FadeShield()
    {
        double startTime = Time.time;
        shieldEffect.SetActiveRecursively(true);               

        float alphaValue = 1.0f;
        while (alphaValue > 0.0f)
        {
            if (restartShieldFade)
            {
                // setting start time back to zero, so the speed of the fade animation will
                // be in sync with the shield effect duration
                startTime = Time.time;
                restartShieldFade = false;
            }
            // With a duration of 1, alpha is cos(t·π/2): 1 at t = 0, about 0.71 at 0.5 s and 0
            // near 1 s. The loop ends once alpha is at or below zero.
            alphaValue = Mathf.Cos((float)(Time.time - startTime) * Mathf.PI / (2.0f * shieldFadeDuration));
            shieldEffect.renderer.material.SetFloat("_Alpha", Mathf.Clamp(alphaValue, 0.0f, 1.0f));
            yield return null;
        }
        // The shield is hidden once the fade ends; alpha on the material is left at 0 until Init
        // resets it.
        shieldEffect.SetActiveRecursively(false);
    }
    
    /// <summary>
    /// point when the effects begin to become visible (i.e. [min] armor / ([max] armor - [min] armor))
    /// </summary>
    /// <param name="val"></param>
    /// <param name="visibility"></param>
    private void ComputeFunctionParameters(float val, float visibility)
    {
        // With val 0.01 and visibility 0.8, a ≈ -0.808 and b ≈ 0.808, so the line gives 0.8 at
        // fraction 0.01 and 0 at fraction 1.
        a = -visibility / (1 - val);
        b = -a;
    }

    private float DamageFunction(float percentageArmor)
    {
        // The cut-off uses the same 0.01 as extremeValue. A fraction of 0.02 gives about 0.792,
        // and 0.01 or below jumps to full damage 1.0.
        if (percentageArmor > 0.01)
        {
            // f(x) = a*x + b
            // a = -visibility / (1 - val)
            // b = -a, and thus b = visibility/(1 - val)
            return a * percentageArmor + b;
        }
        else
        {
            return 1.0f;
        }
    }

    private void OnRacerBodyChanged()
    {
       this.Init();
    }

    private void SetMaterialValue(MeshRenderer mr, string parameterName, float val)
    {
        // The value is written to every material slot of the renderer, so multi-material parts are
        // shaded consistently.
        Material[] newMaterials = mr.materials;
        foreach (Material m in newMaterials)
        {
             m.SetFloat(parameterName, val);           
        }
    }

    /// <summary>
    /// Changes the blinking shader to the blinking variant and vice versa. Wrong shader assigned results in unexpected racer texture
    /// </summary>
    /// <param name="mr"></param>
    private void SetBlinkingShader(MeshRenderer mr, bool blinking)
    {
        Material[] newMaterials = mr.materials;
        foreach (Material m in mr.materials)
        {
            if (blinking)
            {
                // Materials are matched by shader name, and shaders outside the two pairs are left
                // unchanged.
                if (m.shader.name == racerShader.name) m.shader = racerBlinkShader;
                if (m.shader.name == uncoloredShader.name) m.shader = uncoloredBlinkShader;
            }
            else
            {
                if (m.shader.name == racerBlinkShader.name) m.shader = racerShader;
                if (m.shader.name == uncoloredBlinkShader.name) m.shader = uncoloredShader;
            }
        }
        mr.materials = newMaterials;
    }

    private void HandleBlinkingChanged(object sender, ActionEventArgs args)
    {
        if (!this.initialised)
        {
            return;
        }

        // The event data must carry a bool under Enabled; the same value drives both the per-frame
        // alpha update and the shader swap.
        bool blinking = (bool)args.Data["Enabled"];
        updateBlinkShader = blinking;
        
        //Blink the racer 
        if (blinking)
        {
            // Resetting the start time restarts the cosine at its peak, so the racer does not jump
            // to a low alpha.
            blinkStartTime = Time.time;
            foreach (MeshRenderer mr in racerMeshParts)
            {
                SetBlinkingShader(mr, true);                
            }
        }
        else
        {
            //set back to full alpha
            foreach (MeshRenderer mr in racerMeshParts)
            {
                SetBlinkingShader(mr, false);                
            }
        }
    }

    private void HandleBodySlamChanged(object sender, ActionEventArgs args)
    {
        // This handler does not check initialised itself; SetBodySlamEnabled ignores the call
        // while uninitialised.
        bool bodySlam = (bool)args.Data["Enabled"];
        SetBodySlamEnabled(bodySlam);
   }

    public void SetBodySlamEnabled(bool state)
    {
        if (this.initialised)
        {                    
            if (state)
            {
                bodySlamEffectParent.active = true;
                bodySlamEffectIn.active = true;
                // The Stay part is shown and its animation played in a callback passed to
                // Game.Instance.RunLater, with the In particle system's duration as the delay.
                Game.Instance.RunLater(() =>
                {
                    if (bodySlamEffectStay != null)
                    {
                        bodySlamEffectStay.active = true;

                        Animation bodySlamAnimation = bodySlamEffectStay.GetComponent<Animation>();

                        bodySlamAnimation.Play();
                    }
                }, this.bodySlamEffectIn.GetComponent<ParticleSystem>().duration);
            }
            else
            {
                // Ending hides the Stay part, shows the Out part and passes the Out particle
                // duration to RunLater before the whole hierarchy is deactivated.
                bodySlamEffectStay.active = false;
                bodySlamEffectOut.active = true;
                Game.Instance.RunLater(() =>
                {
                if (bodySlamEffectParent != null)
                {
                    bodySlamEffectParent.SetActiveRecursively(false);
                }
                }, this.bodySlamEffectOut.GetComponent<ParticleSystem>().duration);
            }
        }
    }
    private void HandleSmokeGrenadeChanged(object sender, ActionEventArgs args)
    {
        if (!this.initialised)
        {
            return;
        }
        // Events without an Enabled key are ignored; nothing changes unless the smoke object
        // carries a LingeringEffectsHolder.
        if (args.Data.ContainsKey("Enabled"))
        {
            bool show = (bool)args.Data["Enabled"];
            
            LingeringEffectsHolder lingerScript = this.smokeGrenadeEffect.GetComponent<LingeringEffectsHolder>();
            if (lingerScript != null)
            {
                if (show)
                {
                    this.smokeGrenadeEffect.SetActiveRecursively(true);
                    lingerScript.ReactivateEffects();
                }
                else
                {
                    // When hiding, only OnlyShowLingeringEffects is called; the object itself is
                    // not deactivated here.
                    lingerScript.OnlyShowLingeringEffects();
                }
            }
        }
    }
    private void HandleCoolingTankChanged(object sender, ActionEventArgs args)
    {
        if (!this.initialised)
        {
            return;
        }

        bool showCooling = (bool)args.Data["Enabled"];

        if (showCooling)
        {
            // Deactivating before activating restarts the effect on every enable, even when it is
            // already shown.
            this.coolingTankEffect.SetActiveRecursively(false);
            this.coolingTankEffect.SetActiveRecursively(true);
            // Passing true includes inactive children, so every particle system under the effect
            // is played or stopped.
            foreach (ParticleSystem p in this.coolingTankEffect.GetComponentsInChildren<ParticleSystem>(true))
            {
                p.Play();
            }
        }
        else
        {
            this.coolingTankEffect.SetActiveRecursively(false);
            foreach (ParticleSystem p in this.coolingTankEffect.GetComponentsInChildren<ParticleSystem>(true))
            {
                p.Stop();
            }
        }
    }

    private void HandleEnergyCellChanged(object sender, ActionEventArgs args)
    {
        if (!this.initialised)
        {
            return;
        }

        bool showEnergy = (bool)args.Data["Enabled"];

        if (showEnergy)
        {
            this.energyCellEffect.SetActiveRecursively(true);
            foreach (ParticleSystem p in this.energyCellEffect.GetComponentsInChildren<ParticleSystem>(true))
            {
                p.Play();
            }
        }
        else
        {
            this.energyCellEffect.SetActiveRecursively(false);
            foreach (ParticleSystem p in this.energyCellEffect.GetComponentsInChildren<ParticleSystem>(true))
            {
                p.Stop();
            }
        }
    }

    private void HandleFirewallChanged(object sender, ActionEventArgs args)
    {
        if (!this.initialised)
        {
            return;
        }

        bool firewallActive = (bool)args.Data["Enabled"];

        // hide shield while firewall is active
        if (firewallActive && this.shieldEffect.active)
        {
            this.shieldEffect.SetActiveRecursively(false);
        }
        
        if (this.firewallEffect != null)
        {
            this.firewallEffect.SetActiveRecursively(firewallActive);
        }
    }

    private void HandleRaceEnd(object sender, ActionEventArgs args)
    {
        // Only records that the race ended; none of the code here reads the flag.
        this.finishedRace = true;
    }       

    public void EnablePadVisualEffects(TriggerVisualEffects.PadType type, bool enabled)
    {
        if (!this.initialised)
        {
            return;
        }

        if (enabled)
        {
            // Only the first enable after an off state fires PADEFFECT_CHANGED; repeated enables
            // inside the window only extend it.
            if (padEffectOverlap[type] == -1f)
            {
                TriggerPadEffectEvent(type, true);
            }

            // A pad enabled at 10.0 and again at 10.2 ends up with expiry 10.5; with no further
            // calls, Update turns it off on the first frame after 10.5.
            padEffectOverlap[type] = Time.time + 0.3f;
        }
    }

    /// <summary>
    /// Hack to re-colour the pitstop effect with a fade-in, till we uses a single particle colour for the effect.
    /// </summary>
    /// <param name="r"></param>
    /// <param name="g"></param>
    /// <param name="b"></param>
    /// <returns></returns>
    IEnumerator FadePitstopPadEffect(float r, float g, float b)
    {
        int counter = 0;
        float timeParameter = 1.0f;
        // The fade stops early if the pitstop pad is enabled again, which sets its expiry away
        // from -1.
        while (timeParameter > 0 && padEffectOverlap[TriggerVisualEffects.PadType.PITSTOP] == -1f) 
        {
            pitstopPadEffect.renderer.material.SetColor("_Black", new Color(r * timeParameter, g * timeParameter, b * timeParameter));
            counter++;
            // Each frame lowers the factor by fixedDeltaTime; at 0.02 the fade takes 50 frames.
            timeParameter = 1.0f - counter * Time.fixedDeltaTime;
            yield return new WaitForEndOfFrame();
        }
        // The pad is hidden only if it is still off; a pad that was re-enabled during the fade
        // stays visible.
        if (padEffectOverlap[TriggerVisualEffects.PadType.PITSTOP] == -1f)
        {
            pitstopPadEffect.SetActiveRecursively(false);
        }
        // The original colour is restored in every case, so the next activation starts at full
        // colour.
        pitstopPadEffect.renderer.material.SetColor("_Black", new Color(r, g, b));
    }

    private GameObject GetPadEffect(TriggerVisualEffects.PadType type)
    {
        GameObject ret = null;
        // Pad types without a mapped effect return null, which Update and DeactivatePadEffect
        // tolerate.
        if (type == TriggerVisualEffects.PadType.MAGNETIC)
        {
            ret = this.magneticPadEffect;
        }
        else if (type == TriggerVisualEffects.PadType.DECELERATION)
        {
            ret = this.decelerationPadEffect;
        }
        else if (type == TriggerVisualEffects.PadType.PITSTOP)
        {
            ret = this.pitstopPadEffect;
        }

        return ret;
    }

    private void TriggerPadEffectEvent(TriggerVisualEffects.PadType pType, bool pEnabled)
    {
        Hashtable args = new Hashtable();
        // The payload carries the state under Enabled and the pad type as an int under
        // PadEffectType.
        args.Add("Enabled", pEnabled);
        args.Add("PadEffectType", (int)pType);
        this.racer.RacerEventDispatcher.TriggerEvent(racer, RacerAttributesEventDispatcher.EventTypes.PADEFFECT_CHANGED, new ActionEventArgs(args));
    }

    private void LateAwake()
    {
        this.Init();
    }

    private void Reset()
    {
        // Clears the dead flag, then restores full-armor shading and ends any body slam effect
        // when initialised.
        this.dead = false;
        if (this.initialised)
        {
            this.UpdateDamageEffects(armor.ArmorPoints);
            this.SetBodySlamEnabled(false);
        }
    }
}
