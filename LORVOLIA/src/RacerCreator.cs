/*
 * Builds a racer GameObject from two asynchronous halves, a mechanics skeleton chosen by usage and
 * a visual body chosen from ship data, and merges them once both have arrived. Load starts both
 * loaders, and whichever of OnSkeletonLoaded and OnBodyLoaded runs second calls SetupShip.
 * SetupShip copies ship data onto the racer base, parents the body, applies the part configuration
 * and starts weapon and skin loading. RacerObjectLoaded is raised only when racerInitialized,
 * weaponsLoaded and skinLoaded are all set, so each path calls TryFireCompleteEvent after setting
 * its own flag; underbody lights are not part of that gate.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using QRCModuleInterface;
using LORVOLIA.GameIndependent.Shared.DebugLog;
using LORVOLIA.GameIndependent.Shared.DataMapping;
using UnityEngine;

/// <summary>
/// Selects which skeleton prefab Load uses, and whether SetupBody strips the body down to colliders
/// (SERVER) or colours and skins it (both client kinds).
/// </summary>
public enum RacerUsage
{
    SERVER, //a Server-Wrapper for this Racer
    CLIENT_NETWORKPLAYER, //a visual Wrapper for this racer representing a networkplayer
    CLIENT_OWN_PLAYER //a visual Wrapper for this Client's OWN player's Racer
}

public class RacerCreator
{
    /// <summary>
    /// Raised from TryFireCompleteEvent; if no handler is attached at that moment, only a warning
    /// is logged.
    /// </summary>
    public event EventHandler RacerObjectLoaded;

    /// <summary>
    /// Template IDs handed to GameObjectLoader for the skeleton, one per usage; any other usage
    /// value falls back to networkPrefabID.
    /// </summary>
    static int serverPrefabID = 2;
    static int clientPrefabID = 3;
    static int networkPrefabID = 4;

    private IShipConfigInfo info;
    private RacerUsage usage;
    private bool isLoading;

    private Vector3 pos;
    private Quaternion rot;

    /// <summary>
    /// The final pose defaults to the origin with no rotation and is applied in SetupShip,
    /// replacing the staging position set by the load callbacks.
    /// </summary>
    public RacerCreator(IShipConfigInfo info, RacerUsage usage)
    {
        this.info = info;
        this.usage = usage;
        this.pos = Vector3.zero;
        this.rot = Quaternion.identity;
    }

    public RacerCreator(IShipConfigInfo info, RacerUsage usage, Vector3 position, Quaternion rotation)
    {
        this.info = info;
        this.usage = usage;
        this.pos = position;
        this.rot = rotation;
    }

    /// <summary>
    /// Null until OnSkeletonLoaded has run, and fully configured only once RacerObjectLoaded fires.
    /// </summary>
    public GameObject RacerObject
    {
        get
        {
            return this.skeleton;
        }
    }

    /// <summary>
    /// Can differ from the constructor argument: Load replaces a null info with a default config
    /// built from the first ship data map.
    /// </summary>
    public IShipConfigInfo ConfigInfo
    {
        get
        {
            return this.info;
        }
    }

    /// <summary>
    /// Set only by SetupBody on clients with both player colours set, to the last material whose
    /// shader is named "Racer"; otherwise null.
    /// </summary>
    public Material DefaultMaterial
    {
        get
        {
            return this.defaultMat;
        }
    }

    /// <summary>
    /// Loads the RacerObject as described by the Config and Usage and fires racerObjectLoaded when it's done.
    /// </summary>
    public void Load()
    {
        // Makes Load single-shot, because isLoading is never cleared, so a second call on the same
        // instance does nothing.
        if(isLoading)
        {
            return;
        }
        isLoading = true;
        GameObjectLoader skeletonLoader;

        switch (usage)
        {
            case RacerUsage.SERVER:
                skeletonLoader = new GameObjectLoader(serverPrefabID);
                break;
            case RacerUsage.CLIENT_OWN_PLAYER:
                skeletonLoader = new GameObjectLoader(clientPrefabID);
                break;
            case RacerUsage.CLIENT_NETWORKPLAYER:
                skeletonLoader = new GameObjectLoader(networkPrefabID);
                break;
            default:
                skeletonLoader = new GameObjectLoader(networkPrefabID);
                break;
        }

        IGameObjectLoader bodyLoader;
        
        // With no config or a negative BodyID, the first ship data map is used and the game-wide
        // LoadTestRacerPrefab flag is set, which nothing here clears again; a non-null info with a
        // negative BodyID keeps its own part IDs.
        if(info == null || info.BodyID < 0)
        {
            List<Ships_DataMap> shipList = DataMapping.Instance.GetAllDataMapsForType<Ships_DataMap>();
            // Needs at least one ship data map; an empty list makes the indexer throw
            // ArgumentOutOfRangeException.
            shipData = shipList[0];
            if(info == null)
            {
                info = ShipConfigInfo.GetDefaultInfo(shipData, shipData.GetDefaultSkin(), Color.clear, Color.clear, -1);
            }
            Game.Instance.LoadTestRacerPrefab = true;
        }
        else
        {
            shipData = (Ships_DataMap)DataMapping.Instance.GetAssetDataMappingForID(info.BodyID);   
        }

        // The test prefab is instantiated synchronously through SimplePrefabLoader; otherwise the
        // body is loaded by the ship's template ID.
        if (Game.Instance.LoadTestRacerPrefab)
        {
            bodyLoader = new SimplePrefabLoader(Game.Instance.testRacerPrefab);
        }
        else
        {
            bodyLoader = new GameObjectLoader(shipData.GetTemplateID());
        }

        // Handlers are attached before each Load call, because a loader that finishes inside Load,
        // as SimplePrefabLoader does, raises GameObjectLoaded before returning. If both finish
        // synchronously, OnBodyLoaded sees skeletonLoaded already true and runs SetupShip.
        skeletonLoader.GameObjectLoaded += OnSkeletonLoaded;
        skeletonLoader.Load();
        bodyLoader.GameObjectLoaded += OnBodyLoaded;
        bodyLoader.Load();
    }

    #region Creation

    /// <summary>
    /// Also re-run by ChangeUsage. Order matters: rb must be set before PrepareEmptyShip, and
    /// ConnectBody must set bodyGrp before SetupBody reads it.
    /// </summary>
    private void SetupShip()
    {
        rb = skeleton.GetComponent<ARacerBase>();

        PrepareEmptyShip();

        ConnectBody();

        ConfigureShip();

        skeleton.transform.position = pos;
        skeleton.transform.rotation = rot;

        // Every child collider except the skeleton's root collider moves to the "RacerBodies"
        // layer, and IgnoreCollision with false re-enables collision between it and the root
        // collider.
        foreach (Collider collider in skeleton.GetComponentsInChildren<Collider>(true))
        {
            if (collider == skeleton.collider)
            {
                continue;
            }
            collider.gameObject.layer = LayerMask.NameToLayer("RacerBodies");
            Physics.IgnoreCollision(skeleton.collider, collider, false);
        }
        // DontRequireReceiver keeps SendMessage from logging an error when no skeleton component
        // handles OnRacerBodyChanged.
        skeleton.SendMessage("OnRacerBodyChanged", SendMessageOptions.DontRequireReceiver);
        SetupBody();

        // Set after SetupBody, which may have cleared skinLoaded while a skin loads, so completion
        // then waits for OnSkinLoaded.
        racerInitialized = true;
        TryFireCompleteEvent();
    }

    private void TryFireCompleteEvent()
    {
        if(racerInitialized && weaponsLoaded && skinLoaded)
        {
            if(RacerObjectLoaded != null)
            {
                DebugLog.Info("Racer creation completed!");
                RacerObjectLoaded(this, EventArgs.Empty);
            }
            else
            {
                DebugLog.Warn("There is no listener attached to RacerCreator");
            }
        }
    }

    private void ConnectBody()
    {
        // FindChild returns null when the body has no child named "Body"; later steps check
        // bodyGrp for null.
        this.bodyGrp = this.body.transform.FindChild("Body");

        // Zeroing the local pose after reparenting makes the model sit exactly on the gravitation
        // body transform and follow it.
        this.body.transform.parent = rb.GravitationMechanics.Body;
        this.body.transform.localPosition = Vector3.zero;
        this.body.transform.localRotation = Quaternion.identity;
        
        rb.GravitationMechanics.BodyModel = body.transform;
    }

    private void SetupBody()
    {
        // Assumed loaded up front; it is cleared only when a skin load is actually started below.
        skinLoaded = true;
        // The server keeps only the "Body" group; inside it, "Weapons" is left alone, children
        // with a collider are stripped to Transform, CapsuleCollider and MeshCollider, and the
        // other children are destroyed. Object.Destroy is deferred to the end of the frame, so
        // childCount stays stable while these loops run.
        if (usage == RacerUsage.SERVER)
        {
            for (int k = 0; k < this.body.transform.childCount; k++)
            {
                Transform child = this.body.transform.GetChild(k);
                if(child != this.bodyGrp)
                {
                    UnityEngine.Object.Destroy(child.gameObject);
                }
            }

            if (this.bodyGrp != null)
            {
                for (int l = 0; l < this.bodyGrp.childCount; l++)
                {
                    GameObject child = this.bodyGrp.GetChild(l).gameObject;

                    if (child.name != "Weapons")
                    {
                        if (child.collider != null)
                        {
                            Component[] components = child.GetComponents<Component>();
                            for (int m = 0; m < components.Length; m++)
                            {
                                // Exact type comparison, so other collider types such as
                                // BoxCollider are destroyed even though their child object stays.
                                if (components[m].GetType() != typeof(Transform) && components[m].GetType() != typeof(CapsuleCollider) && components[m].GetType() != typeof(MeshCollider))
                                {
                                    UnityEngine.Object.Destroy(components[m]);
                                }
                            }
                        }
                        else
                        {
                            UnityEngine.Object.Destroy(child);
                        }
                    }
                }
            }
        }
        else
        {
            // Color.clear stands for "no player colour", so both colours must be set before any
            // mask is written.
            if (info.PlayerColor1 != Color.clear && info.PlayerColor2 != Color.clear && bodyGrp != null)
            {
                for (int l = 0; l < bodyGrp.childCount; l++)
                {
                    GameObject child = bodyGrp.GetChild(l).gameObject;
                    if (child.renderer != null)
                    {
                        foreach (Material childMat in child.renderer.materials)
                        {
                            // Mask colours are written to every material, while defaultMat keeps
                            // only the last one with the "Racer" shader.
                            if (childMat.shader.name == "Racer")
                            {
                                defaultMat = childMat;
                            }
                            childMat.SetColor("_ColorMask1", info.PlayerColor1);
                            childMat.SetColor("_ColorMask2", info.PlayerColor2);
                        }
                    }
                }
            }
            // Skins that are not Skins_DataMap entries, or whose object name contains "Unknown",
            // are skipped and skinLoaded stays true.
            if (info.SkinID > 0)
            {
                Skins_DataMap skinMapping = DataMapping.Instance.GetAssetDataMappingForID(info.SkinID) as Skins_DataMap;
                if (skinMapping != null && !skinMapping.GetObjectName().Contains("Unknown"))
                {
                    skinLoaded = false;
                    GameObjectLoader skinLoader = new GameObjectLoader(info.SkinID);
                    skinLoader.GameObjectLoaded += OnSkinLoaded;
                    skinLoader.Load();
                }
            }

            // Underbody lights load independently; RacerObjectLoaded does not wait for them.
            if (info.ULightID > 0)
            {
                var ulightMapping = DataMapping.Instance.GetAssetDataMappingForID(info.ULightID) as UnderbodyLights_DataMap;
                if (ulightMapping != null)
                {
                    var ulightLoader = new GameObjectLoader(info.ULightID);
                    ulightLoader.GameObjectLoaded += OnULightLoaded;
                    ulightLoader.Load();
                }
            }
        }
    }

    private void PrepareEmptyShip()
    {
        // The manufacturer quirk is what ACoolingSystemPart.SetTemperature calls through
        // Racer.quirk.OnHeatChange.
        rb.quirk = DefaultManufacturerQuirk.Get(this.shipData.GetManufacturer());
        // rb.Mass keeps the hull mass alone; SetShipValuesInternal later sets the rigidbody mass
        // to rb.Mass plus the armor mass.
        rb.Mass = shipData.GetMass();
        rb.rigidbody.mass = shipData.GetMass();
        rb.collisionDamageModifier = shipData.GetCollisionDamageModifier();

        //scrape damage
        int tierID = Tier_DataMap.BASE_TEMPLATEID + shipData.GetTier();
        // Tier entries sit at BASE_TEMPLATEID plus the tier, for example tier 2 at BASE_TEMPLATEID
        // + 2; without an entry, scrapeDamagePerSecond keeps its current value.
        Tier_DataMap tierData = DataMapping.Instance.GetAssetDataMappingForID(tierID) as Tier_DataMap;
        if (tierData != null)
        {
            rb.scrapeDamagePerSecond = tierData.GetScrapeDamagePerSecond();
        }
        

        //rotation
        rb.GravitationMechanics.GravityModifier = shipData.GetGravityModifier();
        rb.GravitationMechanics.PitchSpeed = shipData.GetPitchSpeed();
        rb.GravitationMechanics.MaxNosePitch = shipData.GetMaxNosePitch();
        rb.GravitationMechanics.MaxAirbrakeAngleY = shipData.GetMaxYAngleAirbrake();
        rb.GravitationMechanics.MaxAirbrakeAngleZ = shipData.GetMaxZAngleAirbrake();
        rb.GravitationMechanics.SteeringParameter = shipData.GetSteeringParameter();

        rb.GravitationMechanics.BodyMaxAngle = shipData.GetBodyMaxAngle().Vector3;
        rb.GravitationMechanics.BodyRotSpeed = shipData.GetOverallRotationStrength();
        rb.GravitationMechanics.BodyPivot = shipData.GetPivot().Vector3;

        // Collected before ConnectBody parents the body, so only repulsors already under the
        // skeleton are found.
        rb.GravitationMechanics.Repulsors = rb.gameObject.GetComponentsInChildren<GravRepulsor>();
        
        rb.BodyCollider = body.GetComponentInChildren<MeshCollider>();

        CapsuleCollider col = rb.transform.root.GetComponent<CapsuleCollider>();

        if (col != null)
        {
            col.center = shipData.GetCapsuleColliderCentre().Vector3;
            col.height = shipData.GetCapsuleColliderDimensions()[1];
            // Dimensions are read as index 0 for radius and index 1 for height.
            col.radius = shipData.GetCapsuleColliderDimensions()[0];
        }

        //dash mechanics
        DashMechanics dm = rb.GetComponent<DashMechanics>();

        dm.DashDistance = shipData.GetDashDistance();
        dm.DashDuration = shipData.GetDashDuration();

        //aero/drag
        AeroDynamics aerodynamics = rb.GetComponent<AeroDynamics>();
        aerodynamics.DragMultiplier = shipData.GetDrag().Vector3;
        
        // Components flagged isMainWeapon are destroyed before ConfigureShip asks WeaponCreator
        // for weapons.
        AWeapon[] weapons = this.skeleton.GetComponents<AWeapon>();
        
        foreach (AWeapon weapon in weapons) 
        {
            if (weapon.isMainWeapon) 
            {
                UnityEngine.Object.Destroy(weapon);
            }
        }

        //disable all components
        MonoBehaviour[] components = skeleton.GetComponents<MonoBehaviour>();
        // Every MonoBehaviour on the skeleton root is disabled, the racer base included; nothing
        // in this class enables them again.
        foreach (MonoBehaviour component in components)
        {
            component.enabled = false;
        }
    }

    /// <summary>
    /// Once the usage is SERVER it can no longer change. Otherwise the whole SetupShip runs again,
    /// which needs both objects loaded, re-applies the config, creates weapons again and can raise
    /// RacerObjectLoaded a second time because the flags stay set.
    /// </summary>
    public bool ChangeUsage(RacerUsage newUsage)
    {
        if (this.usage == RacerUsage.SERVER)
        {
            return false;
        }
        this.usage = newUsage;
        SetupShip();
        return true;
    }

    private void ConfigureShip()
    {
        SetShipValuesInternal(rb, this.info);
        // Requires WeaponCreator.UseImplementation to have been called; the callback sets
        // weaponsLoaded.
        WeaponCreator.GetInstance().CreateWeapons(rb, info, HandleWeaponObjectLoaded);
    }

    /// <summary>
    /// Applies the specified configuration to a racer.
    /// Use with care, if the racer does not exactly fit the configuration, this WILL cause a mess.
    /// </summary>
    /// <param name="rBase">The racer you want to alter</param>
    /// <param name="configInfo">The configuration you want to apply onto said racer</param>
    public static void SetShipValues(ARacerBase rBase, IShipConfigInfo configInfo)
    {
        // Applies the part values to an existing racer without loading anything.
        SetShipValuesInternal(rBase, configInfo);
    }

    private static void SetShipValuesInternal(ARacerBase rBase, IShipConfigInfo configInfo) {
        // Each part's data map is fetched by its ID and hard-cast, so every part ID must resolve
        // to the matching map type.
        Armor_DataMap armorInfo = (Armor_DataMap)DataMapping.Instance.GetAssetDataMappingForID(configInfo.ArmorID);
        ARacerArmor armor = rBase.Armor;

        armor.ArmorPoints = armorInfo.GetArmorValue();
        armor.Mass = armorInfo.GetMass();
        // For example, a 10 hull with 2 armor gives a rigidbody mass of 12.
        rBase.rigidbody.mass = rBase.Mass + armor.Mass;
        armor.AccelerationInfluence = armorInfo.GetAccelerationInfluence();
        armor.SteerInfluence = armorInfo.GetSteerInfluence();
        armor.SlideInfluence = armorInfo.GetSlideInfluence();

        Shield_DataMap shieldInfo = (Shield_DataMap)DataMapping.Instance.GetAssetDataMappingForID(configInfo.ShieldID);
        RacerShield shield = rBase.GetComponent<RacerShield>();

        shield.energyUsePerDamagePoint = shieldInfo.GetEnergyPerDamage();

        Engine_DataMap engineInfo = (Engine_DataMap)DataMapping.Instance.GetAssetDataMappingForID(configInfo.EngineID);
        rBase.Engine.GearSpeeds = new float[engineInfo.GetGearSpeeds().Length];
        for (int i = 0; i < engineInfo.GetGearSpeeds().Length; i++)
        {
            rBase.Engine.GearSpeeds[i] = engineInfo.GetGearSpeeds()[i];
        }
        rBase.Engine.gearTimes = new float[engineInfo.GetGearTimes().Length];
        float armorAccelerationValue = (float)DetailInfoHelper.GetArmorAccelerationPercent(armorInfo) / 100f;
        for (int i = 0; i < rBase.Engine.gearTimes.Length; i++)
        {
            rBase.Engine.gearTimes[i] = engineInfo.GetGearTimes()[i];
            // Gear times are divided by the armor acceleration percent over 100; at 80 percent a 2
            // s gear takes 2.5 s, and 0 percent gives an infinite time.
            rBase.Engine.gearTimes[i] = rBase.Engine.gearTimes[i] / armorAccelerationValue;
        }

        rBase.Engine.energyPool = engineInfo.GetEnergyPool();
        rBase.Engine.chargeMultiplicator = engineInfo.GetChargeSpeed();
        float armorSteerValue = (float)DetailInfoHelper.GetArmorSteerPercent(armorInfo) / 100f;
        // Turn limits are scaled by the armor steer percent, so 90 percent turns a max turn of 50
        // into 45.
        rBase.Engine.MaxTurn = engineInfo.GetMaxTurn() * armorSteerValue;
        rBase.Engine.MinTurn = engineInfo.GetMinTurn() * armorSteerValue;
        rBase.Engine.AirbrakeGain = engineInfo.GetAirbrakeGain();
        rBase.Engine.ThrottleGain = engineInfo.GetThrottleGain();
        rBase.Engine.SteerGain = engineInfo.GetSteerGain();
        rBase.Engine.airBrakePowah = engineInfo.GetAirbrakePowah();

        Booster_DataMap boosterInfo = (Booster_DataMap)DataMapping.Instance.GetAssetDataMappingForID(configInfo.BoosterID);
        BoosterPart booster = rBase.GetComponent<BoosterPart>();

        booster.boostForceFactor = boosterInfo.GetForceFactor();
        booster.boostSpeedFactor = boosterInfo.GetSpeedFactor();
        booster.heatPerSecond = boosterInfo.GetHeatPerSecond();
        booster.energyUsePerSecond = boosterInfo.GetEnergyPerSecond();

        Cooler_DataMap coolerInfo = (Cooler_DataMap)DataMapping.Instance.GetAssetDataMappingForID(configInfo.CoolerID);
        CoolingSystemPart cooler = rBase.GetComponent<CoolingSystemPart>();

        cooler.maxTemperature = coolerInfo.GetMaxTemperature();
        cooler.coolingPerSec = coolerInfo.GetCoolingPerSecond();
        cooler.coolingDelay = coolerInfo.GetCoolingDelay();

        Ships_DataMap bodyInfo = (Ships_DataMap)DataMapping.Instance.GetAssetDataMappingForID(configInfo.BodyID);
        // Unlike the other parts, a missing body entry is tolerated, leaving drag and steering as
        // PrepareEmptyShip set them.
        if (bodyInfo != null)
        {
            float modifierSlide = (float)DetailInfoHelper.GetArmorSlidePercent(armorInfo) / 100f;
            AeroDynamics aerodynamics = rBase.GetComponent<AeroDynamics>();
            // Only the x drag changes: base × (1 + armorMass / hullMass × (1 − SlideInfluence)).
            // For example, base 1, armor 2, hull 10 and slide 0.5 give 1 × (1 + 0.2 × 0.5) = 1.1.
            aerodynamics.DragMultiplier.x = bodyInfo.GetDrag().X * (1.0f + armor.Mass / rBase.Mass * (1-armor.SlideInfluence));

            // Divided by the slide percent over 100, so 50 percent doubles the steering parameter.
            rBase.GravitationMechanics.SteeringParameter = bodyInfo.GetSteeringParameter() / modifierSlide;
        }
    }
    #endregion

    private void HandleWeaponObjectLoaded()
    {
        weaponsLoaded = true;
        TryFireCompleteEvent();
    }

    #region Asset Loading Callbacks

    private void OnSkeletonLoaded(System.Object sender, EventArgs e)
    {
        this.skeleton = ((IGameObjectLoader)sender).LoadedObject;
        
        this.skeletonLoaded = true;
        // Parks the skeleton at a staging point that depends on BodyID, for example x = −330 for
        // body 3, until SetupShip moves it to the final pose.
        this.skeleton.transform.position = new Vector3(-300f - 10f * this.ConfigInfo.BodyID, 0f, -50f);
        if (this.bodyLoaded)
        {
            SetupShip();
        }
    }

    private void OnBodyLoaded(System.Object sender, EventArgs e)
    {
        this.body = ((IGameObjectLoader)sender).LoadedObject;

        this.body.transform.position = new Vector3(-300f - 10f * this.ConfigInfo.BodyID, 0f, -50f);
        this.bodyLoaded = true;

        // Whichever of the two callbacks arrives second runs SetupShip.
        if (this.skeletonLoaded)
        {
            SetupShip();
        }
    }

    private void OnSkinLoaded(System.Object sender, EventArgs e)
    {
        var skin = ((GameObjectLoader)sender).LoadedObject;
        // Set before any check, so a skin that failed to load still lets the completion event
        // fire.
        this.skinLoaded = true;
        if (skin == null)
        {
            TryFireCompleteEvent();
            return;
        }

        Skins_DataMap skinMapping = DataMapping.Instance.GetAssetDataMappingForID(((GameObjectLoader)sender).AssetID) as Skins_DataMap;
        // The colourisable count picks the masks: −1 (no mapping) or 0 sets none, 1 sets the first
        // and 2 or more set both.
        int numberOfColors = -1;
        if (skinMapping != null)
        {
            numberOfColors = skinMapping.GetColourizable();
        }

        // The skin material is applied only when both player colours are set and the skin has a
        // renderer.
        if (info.PlayerColor1 != Color.clear && info.PlayerColor2 != Color.clear && skin.renderer != null && this.bodyGrp != null)
        {
            for (int l = 0; l < bodyGrp.childCount; l++)
            {
                GameObject child = bodyGrp.GetChild(l).gameObject;
                if (child.renderer != null)
                {
                    // Renderer.materials returns a copy of the array, so the edited array has to
                    // be assigned back to the renderer after the loop.
                    Material[] mats = child.renderer.materials;
                    for (int m = 0; m < mats.Length; m++)
                    {
                        if (mats[m].shader.name == "Racer")
                        {
                            mats[m] = skin.renderer.material;
                            if (numberOfColors > 0)
                            {
                                mats[m].SetColor("_ColorMask1", info.PlayerColor1);
                            }
                            if (numberOfColors > 1)
                            {
                                mats[m].SetColor("_ColorMask2", info.PlayerColor2);
                            }
                        }
                    }
                    child.renderer.materials = mats;
                }
            }
        }


        // The skin object is destroyed once its material has been handed to the body renderers.
        UnityEngine.Object.Destroy(skin);

        TryFireCompleteEvent();
    }

    void OnULightLoaded(System.Object sender, EventArgs e)
    {
        var ulight = ((GameObjectLoader)sender).LoadedObject;
        if(ulight == null)
        {
            return;
        }

        // The light object is destroyed when it has no Light or the racer has no skeleton or body
        // group; otherwise its Light goes to RacerVisualEffects when that component exists.
        if (ulight.light == null || skeleton == null || bodyGrp == null) {
            UnityEngine.Object.Destroy(ulight);
            return;
        }

        var visualFX = skeleton.GetComponent<RacerVisualEffects>();
        if(visualFX != null) {
            visualFX.UnderbodyLight = ulight.light;
        }
    }
    #endregion

    #region Variables

    //mechanics model
    private GameObject skeleton;
 
    //visual model
    private GameObject body;
    /// <summary>
    /// The body's "Body" child; null when the body has none.
    /// </summary>
    private Transform bodyGrp;
    private Material defaultMat;

    private ARacerBase rb;

    private Ships_DataMap shipData;

    /// <summary>
    /// skeletonLoaded and bodyLoaded decide which load callback runs SetupShip.
    /// </summary>
    private bool skeletonLoaded = false;

    private bool bodyLoaded = false;

    private bool racerInitialized = false;

    private bool weaponsLoaded = false;

    private bool skinLoaded = false;

    #endregion
}
