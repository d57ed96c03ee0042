/*
 * Runs a timed boss-fight variant of DefeatTheEnemy with a single target, where the user collects
 * bombs from pads spawned at configured checkpoints. Each bomb blows up on the user's own racer if
 * it is held longer than the countdown. When the track loads, pickup-pad triggers are built and
 * registered in track.PickupPads. While the user is active, pickup events record per-slot pickup
 * times in bombAddTimes, and OnUpdate checks each slot every frame to drop and detonate expired
 * bombs. OnUpdate also publishes LowestCountdown for the countdown GUI. The match ends either
 * through the base kill logic or when the scheduled Duration timer fires. Medals depend only on
 * when the boss (Players[1]) finally died.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using LORVOLIA.GameIndependent.Shared.Assets;
using LORVOLIA.GameIndependent.Shared.EventSystem;
using QRCModuleInterface;
using QRCModuleInterface.Racer;
using UnityEngine;

public class BombTarget : DefeatTheEnemy, ITimeLimitedRace
{
    /// <summary>
    /// Datamap template ID of the bomb pickup, used to add it to the pickup pools, fill the spawned
    /// pads and recognise bombs in the user's slots.
    /// </summary>
    public const int BOMB_PICKUP_ID = 120054;
    /// <summary>
    /// Asset-pool ID for the explosion effect, resolved in the constructor and used by
    /// ExplodeBombOnRacer; stays -1 until then.
    /// </summary>
    private int bombExplosionId = -1;

    private List<int> waypointIds;
    private float bombCountdown = 10.0f;
    /// <summary>
    /// Per-slot Time.time at which the user picked up a bomb; -1 marks a slot with no ticking bomb.
    /// </summary>
    private float[] bombAddTimes;
    private float bombDamage = 4.0f;
    /// <summary>
    /// Smallest remaining seconds across all ticking bombs, recomputed each frame by OnUpdate; -1
    /// when no bomb is held.
    /// </summary>
    public float LowestCountdown { get; protected set; }

    /// <summary>
    /// Match length in seconds; OnRaceStart schedules the forced end after this delay.
    /// </summary>
    public float Duration { get; protected set; }
    /// <summary>
    /// Explicit interface member that forwards to the RaceTime inherited from the base race.
    /// </summary>
    float ITimeLimitedRace.RaceTime { get { return RaceTime; } }

    public BombTarget(IGameModeUtilities utils, IDictionary<string, object> info) : base(utils, info)
    {
        // The base constructor has already set numTargets from "NumTargetAI"; this forces exactly
        // one target, the boss.
        numTargets = 1;
        // Each info entry is unboxed directly, so a missing key or a value of another type throws
        // instead of falling back to the field defaults.
        bombCountdown = (float)info["BombCountdown"];
        bombDamage = (float)info["BombDamage"];
        Duration = (float)info["Duration"];
        int wayPointConfigId = (int)info["TargetConfigID"];
        int[] waypointArray = utils.GetFromDatamap<int[]>(wayPointConfigId, "WaypointIDs");
        if (waypointArray == null)
        {
            throw new InvalidOperationException("Cannot instantiate BT, supplied waypoint config ID yielded null. ID is " + wayPointConfigId);
        }
        waypointIds = waypointArray.ToList();

        // Three tracked slots, all starting empty (-1).
        bombAddTimes = new float[3] { -1.0f, -1.0f, -1.0f };

        // Two datamap lookups: the bomb pickup's munition ID, then that munition's impact effect,
        // which becomes the explosion asset.
        int bombMissileId = utilities.GetFromDatamap<int>(BOMB_PICKUP_ID, "Munitionstyp");
        bombExplosionId = utilities.GetFromDatamap<int>(bombMissileId, "ImpactID");
    }

    public override Dictionary<int, int> GetAdditionalPickupPools()
    {
        // Adds one bomb to whatever the base pools already hold. TryGetValue leaves count at 0
        // when the key is absent, so a missing entry becomes 1 and an existing 2 becomes 3.
        Dictionary<int, int> result = base.GetAdditionalPickupPools();
        int count = 0;
        result.TryGetValue(BOMB_PICKUP_ID, out count);
        result[BOMB_PICKUP_ID] = count + 1;
        return result;
    }

    public override void OnTrackLoaded(ITrack track)
    {
        base.OnTrackLoaded(track);

        // Must follow base.OnTrackLoaded, because SetupBombTriggers reads the track's pickup pads
        // and checkpoint manager.
        SetupBombTriggers();
    }

    protected override void SetupGui()
    {
        base.SetupGui();

        // Sent after the base GUI setup: hides the total race time and shows the time limit, bomb
        // countdown and boss energy widgets.
        Hashtable guiInfo = new Hashtable();
        guiInfo.Add(RacerTotalTimeGuiID, false);
        guiInfo.Add(TimeLimitGuiID, true);
        guiInfo.Add(CountdownGuiID, true);
        guiInfo.Add(BossEnergyGuiID, true);
        utilities.GetGUIEventDispatcher().TriggerEvent(this, GUIEventDispatcher.EventType.SETUP_GAMEMODE_GUI, new ActionEventArgs(guiInfo));
    }

    protected override void OnRaceStart()
    {
        base.OnRaceStart();

        // Schedules the timeout that ends the match after Duration seconds, whatever the kill
        // state is.
        utilities.RunLater(EndMatchbyTime, Duration, false);
    }

    protected override void ActivateRacer(IPlayer player)
    {
        base.ActivateRacer(player);

        // Only the user's racer is tracked, because bombAddTimes holds one set of slots for a
        // single racer.
        if (player == GetUserPlayer())
        {
            player.Racer.SubscribeRacerEventHandler(RacerAttributesEventDispatcher.EventTypes.PICKUP_ADDED, OnPickupAdded);
            player.Racer.SubscribeRacerEventHandler(RacerAttributesEventDispatcher.EventTypes.PICKUPS_CHANGED, OnPickupChanged);
        }
    }

    protected override void DeactivateRacer(IPlayer player)
    {
        IRacerBase racer = player.Racer;
        if (racer != null)
        {
            if (player == GetUserPlayer())
            {
                // Clears every slot timer before unsubscribing, so a bomb still ticking cannot
                // detonate on a later update, and runs before the base removes the racer's
                // components.
                for (int i = 0; i < bombAddTimes.Length; ++i)
                {
                    bombAddTimes[i] = -1.0f;
                }
                player.Racer.UnsubscribeRacerEventHandler(RacerAttributesEventDispatcher.EventTypes.PICKUP_ADDED, OnPickupAdded);
                player.Racer.UnsubscribeRacerEventHandler(RacerAttributesEventDispatcher.EventTypes.PICKUPS_CHANGED, OnPickupChanged);
            }
        }

        base.DeactivateRacer(player);
    }

    private void EndMatchbyTime()
    {
        //now end the game prematurely
        HasFinished = true;
        EndMatch();
    }

    private void OnPickupChanged(object sender, ActionEventArgs args)
    {
        IRacerBase playerRacer = sender as IRacerBase;
        if (playerRacer != null)
        {
            for (int i = 0; i < playerRacer.ExternalPickups.SlotCount; ++i)
            {
                IPickup checkPickup = playerRacer.ExternalPickups.GetPickup(i);
                // Stops a slot's timer once that slot no longer holds a bomb, whether it is now
                // empty or holds another pickup; slots that were not ticking are left alone.
                if (bombAddTimes[i] >= 0.0f && (checkPickup == null || checkPickup.TemplateId != BOMB_PICKUP_ID))
                {
                    bombAddTimes[i] = -1.0f;
                    Debug.Log("BOMB lost!");
                }
            }
        }
    }

    private void OnPickupAdded(object sender, ActionEventArgs args)
    {
        IRacerBase playerRacer = sender as IRacerBase;
        if (playerRacer != null)
        {
            for (int i = 0; i < playerRacer.ExternalPickups.SlotCount; ++i)
            {
                IPickup checkPickup = playerRacer.ExternalPickups.GetPickup(i);
                // Starts timing only slots that hold a bomb and are not already ticking, so a bomb
                // keeps its original pickup time when other pickups are added later.
                if (checkPickup != null && checkPickup.TemplateId == BOMB_PICKUP_ID && bombAddTimes[i] < 0.0f)
                {
                    bombAddTimes[i] = Time.time;
                    Debug.Log("BOMB added!");
                }
            }
        }
    }

    protected override void OnUpdate()
    {
        base.OnUpdate();

        float lowestCountdown = -1.0f;
        IRacerBase user = GetUserPlayer().Racer;
        for (int i = 0; i < bombAddTimes.Length; ++i)
        {
            // Computed for every slot but only used when the slot is ticking; for an empty slot
            // the -1 time would give a meaningless value.
            float bombHoldTime = Time.time - bombAddTimes[i];

            // Strict comparison: with a countdown of 10 and a pickup at 5.0, the bomb goes off on
            // the first frame where Time.time is past 15.0. The slot is reset before dropping the
            // pickup and dealing damage, so it cannot trigger again.
            if (bombAddTimes[i] >= 0 && bombHoldTime > bombCountdown)
            {
                bombAddTimes[i] = -1.0f;
                user.ExternalPickups.DropPickup(i, true);
                ExplodeBombOnRacer(user);
            }

            float countDown = (bombAddTimes[i] >= 0) ? bombCountdown - bombHoldTime : -1.0f;
            // A value of -1 means "none" and loses to any real countdown. Max is used while either
            // side is -1, Min once both are real. Example: slots at -1, 3.2 and 1.5 give -1, then
            // max(-1, 3.2) = 3.2, then min(3.2, 1.5) = 1.5.
            lowestCountdown = (lowestCountdown == -1.0f || countDown == -1.0f) ? Mathf.Max(lowestCountdown, countDown) : Mathf.Min(lowestCountdown, countDown);
        }

        LowestCountdown = lowestCountdown;
    }

    private void ExplodeBombOnRacer(IRacerBase rb)
    {
        Debug.Log("Boom!");
        // The racer damages itself; the damage source object is built around the same racer.
        rb.ApplyDamage(bombDamage, 1.0f, new BTDamageSource(rb));
        IGenericAssetPool<AssetControlledGameObject> explPool = utilities.GetAssetPoolFarm().GetPool(bombExplosionId);
        if (explPool != null)
        {
            // Offsets the effect along the racer's heading by the speed capped at 50, times 0.025,
            // so it spawns at most 1.25 units ahead to stay near a moving ship.
            Vector3 vel = rb.UnityObject.transform.forward * Mathf.Min(rb.ExternalEngine.CurrentSpeed, 50.0f);
            AssetControlledGameObject expl = explPool.SpawnObject(rb.UnityObject.transform.position + vel * 0.025f);
            if (expl != null && expl.GameObject != null)
            {
                expl.GameObject.transform.rotation = rb.UnityObject.transform.rotation;
                ParticleSystem explParticle = expl.GameObject.GetComponent<ParticleSystem>();
                // Despawns slightly before the particle duration ends, or after one second when
                // the effect has no ParticleSystem.
                if (explParticle != null)
                    utilities.RunLater(expl.Despawn, explParticle.duration - 0.1f, true);
                else
                    utilities.RunLater(expl.Despawn, 1.0f, true);
            }
        }
    }

    /// <summary>
    /// Builds a template pad: a 4×4×4 trigger box raised 5.5 units, with an icon child at the same
    /// height, placed on the Ignore Raycast layer.
    /// </summary>
    private BombTargetPickupTrigger CreateBombTrigger()
    {
        GameObject triggerObject = new GameObject("Test Pickup Trigger");
        Vector3 localOffset = Vector3.up * 5.5f;
        GameObject kilo = new GameObject("PickupIcon");
        kilo.transform.parent = triggerObject.transform;
        kilo.transform.localPosition = localOffset;
        kilo.transform.localRotation = Quaternion.identity;
        
        triggerObject.layer = LayerMask.NameToLayer("Ignore Raycast");
        BoxCollider boxCol = triggerObject.AddComponent<BoxCollider>();
        boxCol.isTrigger = true;
        boxCol.center = localOffset;
        boxCol.size = new Vector3(4, 4, 4);
        BombTargetPickupTrigger pt = triggerObject.AddComponent<BombTargetPickupTrigger>();
        // When the user racer exists, only its object is put in allowedObjects; otherwise the
        // field is left as it is.
        if (GetUserPlayer() != null && GetUserPlayer().Racer != null)
        {
            pt.allowedObjects = new GameObject[] { GetUserPlayer().Racer.UnityObject };
        }
        return pt;
    }

    private void SetupBombTriggers()
    {
        List<int> padKeys = track.PickupPads.Keys.ToList();
        // New pads get keys above the largest existing key, so they never collide with existing
        // pads. With no pads at all the first new key is 1.
        int currentIdHighest = 0;
        foreach (int id in padKeys)
        {
            currentIdHighest = id > currentIdHighest ? id : currentIdHighest;
        }

        {
            // One template serves every checkpoint; each Spawnable refers to this same object.
            GameObject bombTriggerObject = CreateBombTrigger().gameObject;
            ICheckpointManager cpMgr = track.GetCheckointManager();
            foreach (ICheckpoint cp in cpMgr.Checkpoints)
            {
                // Spawns only at checkpoints whose IDs appear in the configured waypoint list.
                if (!waypointIds.Contains(cp.ID))
                {
                    continue;
                }
                CheckpointSpawner bombSpawnPoint = cp.UnityObject.AddComponent<CheckpointSpawner>();
                bombSpawnPoint.Checkpoint = cp;
                bombSpawnPoint.SpawnBehaviour = new BombSpawnBehavior(BOMB_PICKUP_ID, tier);
                bombSpawnPoint.Spawnable = new Spawnable(new ObjectDescriptor(bombTriggerObject, 0, 5));

                List<GameObject> spawns = bombSpawnPoint.Spawn();
                foreach (GameObject go in spawns)
                {
                    BombTargetPickupTrigger bombPickupPad = go.GetComponent<BombTargetPickupTrigger>();
                    // Only spawned objects that carry the pickup-trigger component are registered
                    // as pads, each filled with one bomb at the current tier.
                    if (bombPickupPad != null)
                    {
                        ++currentIdHighest;
                        track.PickupPads.Add(currentIdHighest, bombPickupPad);
                        bombPickupPad.FillWith(new int[] { BOMB_PICKUP_ID }, new int[] { 1 }, tier, false);
                    }
                }
            }
            // Removed only after every selected checkpoint has spawned from it.
            UnityEngine.Object.Destroy(bombTriggerObject);
        }
    }

    public override void SetupGuiController(int templateId, GameObject go, IGuiHelper guiHelper)
    {
        base.SetupGuiController(templateId, go, guiHelper);

        if (templateId == BossEnergyGuiID)
        {
            BossEnergyGuiController controller = go.AddComponentIfNotAttached<BossEnergyGuiController>();
            // Players[1] is the boss, because DefeatTheEnemy.StartMatch takes targets from index
            // 1; null is passed when the user is alone.
            controller.Init(guiHelper, this, Players.Count > 1 ? Players[1] : null);
        }
        else if (templateId == CountdownGuiID)
        {
            BTBombCountdownGuiController controller = go.AddComponentIfNotAttached<BTBombCountdownGuiController>();
            controller.Init(guiHelper, this);
        }
    }

    protected override RewardMedals GetRewardMedalForPlayer(IPlayer player)
    {
        // Ignores the player argument and rates the boss's final death time instead. A death at
        // any time gives bronze, with no bronzeTarget check. Example: with silver 90 and gold 60,
        // a death at 75 gives silver and one at 50 gives gold.
        RewardMedals m = RewardMedals.NONE;
        if (Players.Count > 1)
        {
            RacerDeathRespawnBehaviour targetDeathBehaviour = Players[1].Racer.UnityObject.GetComponent<RacerDeathRespawnBehaviour>();
            if (targetDeathBehaviour != null && targetDeathBehaviour.FinalDeathTime >= 0)
            {
                m = RewardMedals.BRONZE;
                if (targetDeathBehaviour.FinalDeathTime <= silverTarget)
                {
                    if (targetDeathBehaviour.FinalDeathTime <= goldTarget)
                    {
                        m = RewardMedals.GOLD;
                    }
                    else
                    {
                        m = RewardMedals.SILVER;
                    }
                }
            }
        }
        
        return m;
    }
    
    protected override string[] GetTargetRacerTags(List<IPlayer> targetPlayers)
    {
        int targetCount = targetPlayers != null ? targetPlayers.Count : 0;
        string[] result = new string[targetCount];
        for (int i = 0; i < result.Length; ++i)
        {
            // Every target is labelled as the boss, replacing the base kill-target nametag.
            result[i] = "LV_TAG_BOSS";
        }
        return result;
    }

    protected override MatchResult CreateResult()
    {
        return CreateResultForUser();
    }
}
