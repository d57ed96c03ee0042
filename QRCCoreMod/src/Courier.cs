/*
 * Runs a timed courier mode in which racers collect boxes spawned from a pooled asset around the
 * track; a racer's result is the number of boxes collected. The constructor reads the settings
 * from the info dictionary. OnTrackLoaded creates the box and holo pools, PrepareRace fetches them
 * and spawns the boxes, and OnRaceStart schedules the match end after Duration seconds. Each
 * activated racer gets respawn, delayed-weapon and courier behaviours, plus a held-box visual for
 * non-user players, and receives a courier modifier on every respawn. Spawned boxes are tracked in
 * spawnedObjects so they can be spaced apart, despawned and respawned elsewhere.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using LORVOLIA.GameIndependent.Shared.Assets;
using QRCModuleInterface;
using QRCModuleInterface.Ai;
using QRCModuleInterface.Racer;
using UnityEngine;

public class Courier : ARace, ITimeLimitedRace {
    const int COURIER_GUI = 152018;
    const int HOLO_ID = 1201005;
    /// <summary>
    /// Caps how many objects a racer holds at once; it sizes the holo pool per player and limits
    /// when bots pursue boxes.
    /// </summary>
    public const int MAX_HELD_OBJECTS = 3;

    float duration;
    int objectCount;
    int itemId;

    IGenericAssetPool<AssetControlledGameObject> boxPool;
    IGenericAssetPool<AssetControlledGameObject> holoPool;
    List<AssetControlledGameObject> spawnedObjects;

    public float Duration {
        get { return duration; }
    }

    public float SpeedLossRate { get; private set; }
    public float SteerLossRate { get; private set; }


    public Courier(IGameModeUtilities utils, IDictionary<string, object> info)
        : base(utils, info) {
        duration = (float)info["Duration"];
        // Loss rates arrive as percentages and are stored as fractions, so 25 becomes 0.25.
        SpeedLossRate = (float)info["SpeedLossRate"] / 100f;
        SteerLossRate = (float)info["SteerLossRate"] / 100f;
        objectCount = (int)info["NumObjects"];
        itemId = (int)info["ItemId"];

        spawnedObjects = new List<AssetControlledGameObject>(objectCount);
    }

    public override void OnTrackLoaded(ITrack track) {
        utilities.GetAssetPoolFarm().CreatePool(itemId, objectCount, true);
        // One holo per held-object slot for each player at track load, so 4 players need 4 × 3 =
        // 12.
        utilities.GetAssetPoolFarm().CreatePool(HOLO_ID, Players.Count * MAX_HELD_OBJECTS, true);
        base.OnTrackLoaded(track);
    }

    protected override void PrepareRace() {
        base.PrepareRace();
        // The pools are fetched here, after OnTrackLoaded created them; SetupObjects then waits
        // until the box pool has finished loading.
        boxPool = utilities.GetAssetPoolFarm().GetPool(itemId);
        holoPool = utilities.GetAssetPoolFarm().GetPool(HOLO_ID);
        SetupObjects();
    }

    public override void SetupGuiController(int templateId, GameObject go, IGuiHelper guiHelper) {
        if (templateId == COURIER_GUI) {
            go.AddComponent<CourierGui>();
        }
    }

    public override bool EndMatch() {
        // With the pools cleared, any InitAiObjects coroutine still waiting keeps yielding instead
        // of using them.
        boxPool = null;
        holoPool = null;
        foreach (IPlayer p in Players) {
            // Undoes the subscription made in ActivateRacer so ended matches no longer add
            // modifiers on respawn.
            p.Racer.UnsubscribeRacerEventHandler(RacerAttributesEventDispatcher.EventTypes.RACER_RESPAWNED, OnRacerRespawned);
        }
        return base.EndMatch();
    }

    protected override void ActivateRacer(IPlayer player) {
        base.ActivateRacer(player);

        var deathRespawn = player.Racer.UnityObject.AddComponent<RacerDeathRespawnBehaviour>();
        deathRespawn.Init(player, this);

        var attackDelay = player.Racer.UnityObject.AddComponent<WeaponDelayedReleaseBehavior>();
        // The last argument is true only for the user's own player.
        attackDelay.Init(player.Racer, utilities.GetGameEventDispatcher(), 5f, player.Equals(GetUserPlayer()));


        CourierRacerBehaviour crb = player.Racer.UnityObject.AddComponent<CourierRacerBehaviour>();
        crb.Init(this, player.Racer);

        if (player != GetUserPlayer()) {
            CourierNpcBoxVisual boxVisual = player.Racer.UnityObject.AddComponent<CourierNpcBoxVisual>();
            // The lambda reads holoPool each time it is invoked, so the visual always sees the
            // current pool, including null after EndMatch.
            boxVisual.Init(crb, () => holoPool);
        }

        player.Racer.SubscribeRacerEventHandler(RacerAttributesEventDispatcher.EventTypes.RACER_RESPAWNED, OnRacerRespawned);
        // Invoking the handler directly gives the racer its modifier on activation, not only after
        // later respawns.
        OnRacerRespawned(player.Racer, new LORVOLIA.GameIndependent.Shared.EventSystem.ActionEventArgs());
    }

    protected override void DeactivateRacer(IPlayer player) {
        IRacerBase racer = player.Racer;
        if (racer != null) {
            RemoveComponentSafe<RacerDeathRespawnBehaviour>(racer);
            RemoveComponentSafe<WeaponDelayedReleaseBehavior>(racer);
            RemoveComponentSafe<CourierRacerBehaviour>(racer);
            // CourierNpcBoxVisual is only added to non-user racers, so for the user's racer there
            // is nothing to remove.
            RemoveComponentSafe<CourierNpcBoxVisual>(racer);
        }

        base.DeactivateRacer(player);
    }

    void OnRacerRespawned(object sender, LORVOLIA.GameIndependent.Shared.EventSystem.ActionEventArgs args) {
        IRacerBase racer = sender as IRacerBase;
        if (racer != null) {
            // A fresh modifier with both factors at 1 is added on every respawn.
            racer.ExternalModifiers.Add(new CourierModifier(racer.ExternalEngine, 1f, 1f));
        }
    }

    protected override void SetupGui() {
        base.SetupGui();

        var data = new Hashtable();
        data.Add(COURIER_GUI, true);
        // COURIER_GUI is the template ID that SetupGuiController answers by adding a CourierGui
        // component.
        data.Add(RacerPickupsGuiID, true);

        utilities.GetGUIEventDispatcher().TriggerEvent(this, GUIEventDispatcher.EventType.SETUP_GAMEMODE_GUI, new LORVOLIA.GameIndependent.Shared.EventSystem.ActionEventArgs(data));
    }

    protected override void OnRaceStart() {
        base.OnRaceStart();

        // Ends the match after Duration seconds whatever the progress; HasFinished is set first so
        // EndMatch runs on a finished match.
        utilities.RunLater(() => {
            HasFinished = true;
            EndMatch();
        }, Duration, false);
    }

    protected override IComparer<IPlayer> GetPlayerSorter() {
        return new CourierRacerSorter(this);
    }

    protected override bool[] GetReverseResultSortingLogic() {
        // A new bool array holds false in every entry.
        var revSort = new bool[3];

        return revSort;
    }

    protected override float GetResultForPlayer(IPlayer player) {
        CourierRacerBehaviour crb = player.Racer.UnityObject.GetComponent<CourierRacerBehaviour>();
        if (crb != null) {
            return crb.TotalCollectedObjects;
        }
        // A racer without a CourierRacerBehaviour counts as having collected nothing.
        return 0;
    }

    protected override object[] GetResultDataForPlayer(IPlayer player) {
        return new object[] { player.Racer.UnityObject.GetComponent<CourierRacerBehaviour>().TotalCollectedObjects };
    }

    protected override RewardMedals GetRewardMedalForPlayer(IPlayer player) {
        // Targets are checked from gold down, so with bronze 3, silver 6 and gold 9, a racer with
        // 7 boxes gets SILVER and one with 2 gets NONE.
        int playerHasObject = (int)GetResultForPlayer(player);
        if (goldTarget <= playerHasObject)
            return RewardMedals.GOLD;
        if (silverTarget <= playerHasObject)
            return RewardMedals.SILVER;
        if (bronzeTarget <= playerHasObject)
            return RewardMedals.BRONZE;
        return RewardMedals.NONE;
    }
    #region bots
    protected override RaceAi AddAi(IPlayer player) {
        RaceAi ai = base.AddAi(player);

        // Bots added while the race is running get their box targets from a coroutine once the box
        // pool is ready.
        if (IsRunning) {
            utilities.StartCoroutine(InitAiObjects(player, ai), false);
        }
        return ai;
    }


    IEnumerator InitAiObjects(IPlayer player, RaceAi ai) {
        // Yields one frame at a time until PrepareRace has assigned the pool and it has finished
        // loading.
        while (boxPool == null || !boxPool.HasFinishedLoading()) {
            yield return null;
        }

        CourierRacerBehaviour crb = player.Racer.UnityObject.GetComponent<CourierRacerBehaviour>();
        // Every pooled box, spawned or not, is offered as a target; the condition holds only while
        // this racer carries fewer than MAX_HELD_OBJECTS.
        ai.AddTargetObjects(boxPool.Select(acgo => acgo.GameObject).Cast<GameObject>(), 200, () =>
            crb.HeldObjectCount < MAX_HELD_OBJECTS);
    }
    #endregion

    AssetControlledGameObject GetControllerForBox(GameObject go) {
        // Looks in the pool first, then in the boxes this race spawned; returns null when neither
        // knows the object.
        foreach (AssetControlledGameObject acgo in boxPool) {
            if (acgo.GameObject == go) {
                return acgo;
            }
        }

        foreach (AssetControlledGameObject acgo in spawnedObjects) {
            if (acgo.GameObject == go) {
                return acgo;
            }
        }

        return null;
    }
    /// <summary>
    /// Try to spawn the box in at random positions 3 times. if any succeed, return the gameobject, otherwise returns null
    /// </summary>
    GameObject TrySpawnBox(ICheckpoint checkpoint) {
        // Rays are cast down along the checkpoint's up axis from points spread across the track
        // width.
        Vector3 up = checkpoint.UnityObject.transform.up;
        Vector3 right = checkpoint.UnityObject.transform.right;
        float halfWidth = checkpoint.TrackWidth / 2f;
        for (int i = 0; i < 3; i++) {
            Vector3 dir = checkpoint.UnityObject.transform.position;
            Quaternion rot = Quaternion.identity;
            // A track width of 10 gives offsets between -5 and 5 along the checkpoint's right
            // axis.
            float randomDist = UnityEngine.Random.Range(-halfWidth, halfWidth);
            dir += (right * randomDist);
            Ray ray = new Ray(dir, -up);
            RaycastHit rchit;

            if (Physics.Raycast(ray, out rchit)) {
                // Hits on Item-tagged colliders are skipped so a box is not placed on top of
                // another item.
                if (!rchit.collider.tag.Equals("Item")) {
                    if (IsValidSpawnPosition(rchit.point)) {
                        rot = Quaternion.LookRotation(up, rchit.normal);
                        AssetControlledGameObject go = boxPool.SpawnObject(rchit.point);

                        if (go != null && go.GameObject != null) {
                            go.GameObject.transform.rotation = rot;
                            // Moving the box to Ignore Raycast means later default raycasts pass
                            // through it rather than landing on it.
                            go.GameObject.layer = LayerMask.NameToLayer("Ignore Raycast");
                            spawnedObjects.Add(go);
                            return go.GameObject;
                        } else {
                            // A failed pool spawn ends this call at once instead of trying the
                            // remaining offsets.
                            return null;
                        }
                    }
                }
            }
        }

        return null;
    }

    public bool DespawnBox(GameObject go) {
        AssetControlledGameObject acgoGo = GetControllerForBox(go);
        // Only boxes this race spawned are despawned, but the result is true for any object the
        // pool knows.
        if (acgoGo != null && spawnedObjects.Contains(acgoGo)) {
            acgoGo.Despawn();
            spawnedObjects.Remove(acgoGo);
        }

        return acgoGo != null;
    }

    /// <param name="go"></param>
    /// <param name="cp">If the checkpoint is null, it will be chosen automatically</param>
    public void RespawnObject(GameObject go, ICheckpoint cp) {
        // Despawning first removes the old box from spawnedObjects, so its position no longer
        // blocks spacing checks.
        DespawnBox(go);
        if (cp == null) {
            cp = GetRandomSpawnCheckpoint();
        }
        //if a box respawned on the checkpoint center it's going to block vision. so we select a new cp next
        utilities.StartCoroutine(TrySpawnBoxCo(cp, false), false);
    }

    IEnumerator TrySpawnBoxCo(ICheckpoint cp, bool randomNext) {
        GameObject tryGO;
        int mc = 0;
        // Up to five attempts are made, one per frame, and each attempt tries three offsets. After
        // each attempt the checkpoint switches to a random one, or to a random predecessor in the
        // race direction.
        do {
            tryGO = TrySpawnBox(cp);
            mc++;
            if (randomNext) {
                cp = GetRandomSpawnCheckpoint();
            } else {
                ICheckpoint[] preds = cp.GetPredecessors(Direction);
                int i = UnityEngine.Random.Range(0, preds.Length);
                cp = preds[i];
            }

            yield return null;
        } while (tryGO == null && mc < 5);
        if (tryGO != null) {
            // A box is only activated once a spawn succeeds; after five failures it stays
            // unspawned and a warning is logged.
            tryGO.SetActiveRecursively(true);
        } else {
            Debug.LogWarning("Could not spawn box! No space available or no boxes left in pool.");
        }
    }

    void SetupObjects() {
        // Retries every half second until the pool has loaded.
        if (boxPool.HasFinishedLoading()) {
            ICheckpoint[] cps = track.GetCheckointManager().Checkpoints;

            // Boxes from a previous setup are despawned so exactly objectCount new spawns are
            // started, each in its own coroutine.
            foreach (AssetControlledGameObject acgo in spawnedObjects) {
                acgo.Despawn();
            }
            spawnedObjects.Clear();


            for (int i = 0; i < objectCount; i++) {
                utilities.StartCoroutine(TrySpawnBoxCo(GetRandomSpawnCheckpoint(), true), false);
            }
        } else {
            utilities.RunLater(SetupObjects, .5f, false);
        }
    }

    bool IsValidSpawnPosition(Vector3 position) {
        foreach (AssetControlledGameObject acgo in spawnedObjects) {
            if (acgo != null && acgo.GameObject != null && acgo.GameObject.collider != null) {
                // The minimum spacing is twice an existing box's collider half-width along x, so
                // with extents.x of 0.5, spots closer than 1 unit are rejected.
                if (Vector3.Distance(acgo.GameObject.transform.position, position) < acgo.GameObject.collider.bounds.extents.x * 2) {
                    return false;
                }
            }
        }
        return true;
    }

    ICheckpoint GetRandomSpawnCheckpoint() {
        ICheckpoint[] cps = track.GetCheckointManager().Checkpoints;
        return cps[UnityEngine.Random.Range(0, cps.Length)];
    }

    #region Statistics

    float ITimeLimitedRace.RaceTime {
        get {
            // The explicit implementation exposes the race's elapsed time through
            // ITimeLimitedRace.
            return RaceTime;
        }
    }

    protected override void UpdateStats(StatsUpdater updater) {
        updater.UpdateStatsValue("Courier", "count", 1, StatsUpdater.StatsUpdateMode.Add);
        // Collected and lost counts come only from the user player's courier behaviour.
        var crb = GetUserPlayer().Racer.UnityObject.GetComponent<CourierRacerBehaviour>();
        updater.UpdateStatsValue("Courier", "collected", crb.TotalCollectedObjects, StatsUpdater.StatsUpdateMode.Add);
        updater.UpdateStatsValue("Courier", "lost", crb.LostObjects, StatsUpdater.StatsUpdateMode.Add);

        base.UpdateStats(updater);
    }
    #endregion
}
