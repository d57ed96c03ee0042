/*
 * When a racer carrying a BoomBoomTriggerModifier enters this checkpoint's trigger with armor
 * above zero, the modifier is removed. The nearest downstream checkpoints that have an enabled
 * spawner are then asked to lay mines. Each target spawner stores the projectile data and the
 * pickup user, then places mines at its predefined transforms or spreads them across the track,
 * dropping each point onto the track with a downward raycast. Each mine is loaded through a
 * GameObjectLoader whose event returns the object, which is then set up as a Projectile_BoomBoom
 * and started. Start must run first, since it fetches the CheckpointTrigger2 that both the
 * successor search and the track width rely on.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using LORVOLIA.GameIndependent.Shared.Utility;
using QRCModuleInterface;
using QRCModuleInterface.Racer;

public class BoomBoomSpawnerTriggerer : MonoBehaviour {
    //Networking information
    public const int BoomBoomProjectileID = 190017;

    //The boomboom
    public bool IsBoomBoom = false;
    /// <summary>
    /// Copied onto every projectile this spawner creates.
    /// </summary>
    public bool SuckItUp = false;

    /// <summary>
    /// Z deviance sits inside the doubled spacing term, so one unit of deviance moves a mine two
    /// units back; minZDeviance defaults to 0.
    /// </summary>
    public float maxZDeviance = 5f;
    public float minXDeviance = -5f;
    public float maxXDeviance = 5f;
    public float minZDeviance;
    /// <summary>
    /// Overwritten in Start with twice the checkpoint's TrackWidth.
    /// </summary>
    public float trackWidth = 30f;

    /// <summary>
    /// When non-empty, these transforms replace the dynamic layout entirely; the array must not be
    /// null.
    /// </summary>
    public GameObject[] PredefinedBoomBooms;

    public int numBoomBooms;
    private Projectile_BoomBoom[] boomBoomArray;

    private CheckpointTrigger2 checkpointBehaviour;
    private ProjectileProperties boomboomProjectileData;
    private IRacerBase lastTriggeredRacer = null;

    void Start() {
        checkpointBehaviour = gameObject.GetComponent<CheckpointTrigger2>();
        trackWidth = checkpointBehaviour.TrackWidth * 2f;
    }

    void OnTriggerEnter(Collider other) {
        if (other.tag != "Racer")
            return;

        ARacerBase rracerBase;
        rracerBase = other.transform.root.GetComponent<ARacerBase>();

        // Racers without ARacerBase on their root or with no armor are ignored and keep their
        // modifier.
        if (rracerBase != null && rracerBase.Armor.CurrentArmor > 0) {
            // get the pickup component from the racer
            BoomBoomTriggerModifier modifier = rracerBase.Modifiers.GetModifier<BoomBoomTriggerModifier>();

            // If no boomboom pickup exists, exit
            // Otherwise, remove the component from the racer
            if (modifier == null)
                return;
            // The pickup is consumed here even if the search below finds no spawner.
            rracerBase.Modifiers.Remove(modifier);

            //Find boomboomtriggerers of successors
            ICheckpoint[] successors = checkpointBehaviour.GetSuccessors(rracerBase.Properties.MatchDirection);
            // Successors follow the racer's MatchDirection, so mines land ahead along its
            // direction of travel.
            List<BoomBoomSpawnerTriggerer> boomboomSpawners = FindBoomBoomSpawners(rracerBase, successors);

            lastTriggeredRacer = modifier.PickupUser;

            // spawn the boomboomLayer on each
            foreach (BoomBoomSpawnerTriggerer boomboomSpawner in boomboomSpawners) {
                boomboomSpawner.SpawnBoomBoom(modifier.BoomBoomProjectileData, lastTriggeredRacer);
            }
        }
    }

    /// <summary>
    /// Returns the enabled spawners on the given checkpoints, or else recurses into each
    /// checkpoint's successors in turn and keeps the first non-empty result. Example: with A→B→C
    /// and only C holding a spawner, a call with [B] finds none, recurses with [C] and returns C's
    /// spawner.
    /// </summary>
    private List<BoomBoomSpawnerTriggerer> FindBoomBoomSpawners(ARacerBase rbase, IEnumerable<ICheckpoint> checkPoints) {
        List<BoomBoomSpawnerTriggerer> boomSpawners = new List<BoomBoomSpawnerTriggerer>();

        foreach (ICheckpoint point in checkPoints) {
            // Try and find a boomboom triggerer
            BoomBoomSpawnerTriggerer boomSpawn = point.UnityObject.GetComponent<BoomBoomSpawnerTriggerer>();
            if (boomSpawn != null && boomSpawn.enabled)
                boomSpawners.Add(boomSpawn);
        }

        if (boomSpawners.Count == 0) {
            // Check the successors, if you didn't find anything
            // First though, stop recursive checkpoint loops
            foreach (CheckpointTrigger2 point in checkPoints) {
                // Reaching this spawner's own checkpoint means the track looped back, so the
                // search stops empty instead of recursing forever.
                if (point == checkpointBehaviour)
                    return boomSpawners;

                ICheckpoint[] successors = point.GetSuccessors(rbase.Properties.MatchDirection);
                // The result replaces the list, so only the first successor branch with spawners
                // contributes.
                boomSpawners = FindBoomBoomSpawners(rbase, successors);

                if (boomSpawners.Count > 0)
                    break;
            }
        }

        return boomSpawners;
    }

    /// <summary>
    /// The handler is attached before Load so it is in place whenever loading raises the event.
    /// </summary>
    private void SetupLoader(Vector3 position, Quaternion rotation) {
        GameObjectLoader gol = CreateBoomBoom(position, rotation);
        gol.GameObjectLoaded += OnBoomBoomCreated;
        gol.Load();
    }

    /// <summary>
    /// Stores data and owner on this instance; HandleCreatedBoomBoom reads them as each load
    /// finishes.
    /// </summary>
    public void SpawnBoomBoom(ProjectileProperties boomboomProps, IRacerBase racer) {
        IsBoomBoom = true;
        boomboomProjectileData = boomboomProps;
        lastTriggeredRacer = racer;

        if (PredefinedBoomBooms.Length > 0) {
            SpawnPredefinedBoomBooms();
        } else {
            SpawnDynamicBoomBooms(boomboomProps);
        }
    }

    private void SpawnPredefinedBoomBooms() {
        for (int i = 0; i < PredefinedBoomBooms.Length; i++) {
            SetupLoader(PredefinedBoomBooms[i].transform.position, PredefinedBoomBooms[i].transform.rotation);
        }
    }

    private void SpawnDynamicBoomBooms(ProjectileProperties boomboomProps) {
        //determine the number of boomBooms that should spawn (abritrary decision, might not be very good)
        float boomboomRadius = boomboomProps.splashRadius;
        float boomboomColRadius = boomboomProps.colliderRadius;
        // Example: trackWidth 30, splash 2, collider 0.5 gives 30 - (int)5 = 25 usable, and
        // FloorToInt(25 / 5) = 5 mines. The int cast drops the fraction of the margin, so a
        // margin of 5.8 removes only 5.
        float usableWidth = trackWidth - (int)(2 * (boomboomRadius + boomboomColRadius)); // needs to be an int to force an off-by-one error
        // A count of zero or less falls through to the single-mine branch.
        numBoomBooms = Mathf.FloorToInt(usableWidth / (2 * (boomboomRadius + boomboomColRadius)));

        int trackLayerMask = LORVOLIAGameObject.GetLayerMask("Track");

        //vector to determine which way spawning is happening
        Vector3 trackwidthDirection = -Vector3.right;
        // The random sequence depends only on whole seconds since level load, so calls within the
        // same second draw the same side and offsets.
        UnityEngine.Random.seed = (int)UnityEngine.Time.timeSinceLevelLoad;
        // Integer Range(0, 2) yields 0 or 1, picking the side at random.
        bool negative = Convert.ToBoolean(UnityEngine.Random.Range(0, 2));
        if (negative)
            trackwidthDirection = Vector3.right;

        if (numBoomBooms <= 0) {
            //Spawn a single boomboom
            Vector3 spawnPoint = this.transform.position
                + this.transform.rotation * trackwidthDirection * (trackWidth * UnityEngine.Random.Range(0.0f, 0.5f))
                + this.transform.rotation * -Vector3.forward * (2 * (boomboomRadius + boomboomColRadius + UnityEngine.Random.Range(minZDeviance, maxZDeviance)));

            RaycastHit hit;
            // Casts 100 units along the checkpoint's down axis against the Track layer and moves
            // the point onto the surface on a hit.
            if (Physics.Raycast(spawnPoint, this.transform.rotation * -Vector3.up, out hit, 100.0f, trackLayerMask))
                spawnPoint = hit.point;

            // The rotation turns the checkpoint's up axis onto the surface normal.
            SetupLoader(spawnPoint, Quaternion.FromToRotation(this.transform.TransformDirection(Vector3.up), hit.normal));
        }
        else {
            // The first mine sits half the usable width to one side, and each later one steps back
            // across. Example: usable 25 and spacing 5 with no X deviance gives offsets 12.5, 7.5,
            // 2.5, -2.5 and -7.5 from the centre.
            Vector3 firstSpawnPoint = this.transform.position
                + this.transform.rotation * trackwidthDirection * (usableWidth * 0.5f)
                + this.transform.rotation * -Vector3.forward * (2 * (boomboomRadius + boomboomColRadius + UnityEngine.Random.Range(minZDeviance, maxZDeviance)));

            // Spawn the boomboom mines
            for (int i = 0; i < numBoomBooms; i++) {
                //offset start point down trackwidth by half of the remaining trackwidth not taken
                Vector3 spawnPoint = firstSpawnPoint + this.transform.rotation * -trackwidthDirection * (i * (2 * (boomboomRadius + boomboomColRadius + UnityEngine.Random.Range(minXDeviance, maxXDeviance))))
                    + this.transform.rotation * -Vector3.forward * (2 * (boomboomRadius + boomboomColRadius + UnityEngine.Random.Range(minZDeviance, maxZDeviance)));

                RaycastHit boomBoomHit;
                if (Physics.Raycast(spawnPoint, this.transform.rotation * -Vector3.up, out boomBoomHit, 100.0f, trackLayerMask))
                    spawnPoint = boomBoomHit.point;

                SetupLoader(spawnPoint, Quaternion.FromToRotation(this.transform.TransformDirection(Vector3.up), boomBoomHit.normal));
            }
        }
    }

    private GameObjectLoader CreateBoomBoom(Vector3 origin, Quaternion direction) {
        if (Network.isServer)
            return new GameObjectLoader(1, origin, direction);

        return new GameObjectLoader(BoomBoomProjectileID, origin, direction);
    }

    void OnBoomBoomCreated(object sender, EventArgs e) {
        // The sender must be the GameObjectLoader; a null loaded object is skipped.
        GameObject boomboom = ((GameObjectLoader)sender).LoadedObject;
        if (boomboom != null)
            HandleCreatedBoomBoom(boomboom);
    }

    /// <summary>
    /// Adds Projectile_BoomBoom when it is missing, and sets wait time, data, SuckItUp and owner
    /// before StartProjectile so the projectile starts with them in place.
    /// </summary>
    void HandleCreatedBoomBoom(GameObject boomboom) {
        Projectile_BoomBoom pproj = boomboom.GetComponent<Projectile_BoomBoom>();
        if (pproj == null)
            pproj = boomboom.AddComponent<Projectile_BoomBoom>();

        float waitTime = 0.0f;

        pproj.SetWaitTime(waitTime);
        pproj.SetProjectileData(boomboomProjectileData);
        pproj.SuckItUp = SuckItUp;

        pproj.enabled = true;
        // Set the PBP as a weapon
        pproj.ownerRacer = lastTriggeredRacer;
        pproj.StartProjectile();
    }
}
