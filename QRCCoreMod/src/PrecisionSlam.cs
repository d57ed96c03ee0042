/*
 * Runs a time-limited race against a boss racer, in which the user earns body slams by driving
 * through targets placed at selected checkpoints. At each change of the user's lap, every target
 * is despawned. If the user's new lap is then ahead of the boss's, the previous lap is recorded
 * and the match ends; otherwise a fresh set of targets is spawned. SlamBehaviour on the user's
 * racer reports trigger contacts to HitTarget, which despawns the target and fires a body-slam
 * pickup from the user. The match also ends Duration seconds after race start.
 */
using QRCModuleInterface;
using QRCModuleInterface.Racer;
using System.Collections;
using System.Collections.Generic;
using LORVOLIA.GameIndependent.Shared.EventSystem;
using LORVOLIA.GameIndependent.Shared.Assets;
using UnityEngine;

public class PrecisionSlam : ARace, ITimeLimitedRace
{
    private const int TARGET_ID = 1201009;
    private const int BODYSLAM_PICKUP_ID = 120053;

    private IGenericAssetPool<AssetControlledGameObject> targetPool;
    /// <summary>
    /// Maps each live target's GameObject to its pooled wrapper, so a trigger contact can be
    /// resolved to the object to despawn; emptied at every lap change.
    /// </summary>
    private Dictionary<GameObject, AssetControlledGameObject> spawnedTargets;
    /// <summary>
    /// Set for every non-user racer that is activated, so with several of them the last one
    /// assigned is compared in PlayerLapChanged.
    /// </summary>
    private RacerTimer bossTimer;
    /// <summary>
    /// -1 until the user's lap passes the boss's; then the user's lap minus one, which drives both
    /// the medal and the result data.
    /// </summary>
    private int finishedLap;
    private int collisionLayer;

    private float duration;
    private float slamSpeed;
    private float slamDuration;
    private float headStart;
    private int[] checkpointIds;

    public float Duration { get { return this.duration; } }

    public PrecisionSlam(IGameModeUtilities utils, IDictionary<string, object> info)
        : base(utils, info)
    {
        this.spawnedTargets = new Dictionary<GameObject, AssetControlledGameObject>();

        this.duration = (float)info["Duration"];
        this.slamSpeed = (float)info["SlamSpeed"];
        this.slamDuration = (float)info["SlamDuration"];
        this.headStart = (float)info["HeadStart"];
        int targetId = (int)info["TargetConfigID"];
        // Target checkpoint IDs come from the datamap entry chosen by TargetConfigID; their count
        // sizes both pools in OnTrackLoaded.
        this.checkpointIds = utils.GetFromDatamap<int[]>(targetId, "WaypointIDs");
        this.finishedLap = -1;
        this.collisionLayer = LayerMask.NameToLayer("Ignore Raycast");
        // Same value as the fixed, hidden PadConfig parameter in PrecisionSlamMeta.
        this.padConfig = -2;
    }

    public override void OnTrackLoaded(ITrack track)
    {
        base.OnTrackLoaded(track);
        // Sizes the pools at one target and one body-slam pickup per configured checkpoint. This
        // must run before any spawning, since targetPool is only assigned here.
        utilities.GetAssetPoolFarm().CreatePool(TARGET_ID, checkpointIds.Length, true);
        utilities.CreatePickupPool(BODYSLAM_PICKUP_ID, checkpointIds.Length);
        this.targetPool = utilities.GetAssetPoolFarm().GetPool(TARGET_ID);
    }

    public void HitTarget(GameObject obj)
    {
        // Only objects tagged "Item" that are still in spawnedTargets count, so a second contact
        // with a target already despawned does nothing.
        if (obj.tag.Equals("Item") && spawnedTargets.ContainsKey(obj))
        {
            spawnedTargets[obj].Despawn();
            spawnedTargets.Remove(obj);
            // Each target hit fires exactly one body slam from the user's racer.
            SpawnBodyslam(GetUserPlayer().Racer.CheckpointRecorder.CurrentCheckpoint);
        }
    }

    protected override void ActivateRacer(IPlayer player)
    {
        base.ActivateRacer(player);
        CountingRacerDeathRespawnBehaviour rrb = player.Racer.UnityObject.AddComponent<CountingRacerDeathRespawnBehaviour>();
        rrb.Init(player, this);

        RacerTimer timer = player.Racer.UnityObject.GetComponent<RacerTimer>();
        // Reference comparison: the user gets the lap handler and SlamBehaviour, while any other
        // racer only provides bossTimer.
        if (player == GetUserPlayer())
        {
            timer.LapChanged += PlayerLapChanged;
            SlamBehaviour slam = player.Racer.UnityObject.AddComponent<SlamBehaviour>();
            slam.Init(this);
        }
        else
        {
            this.bossTimer = timer;
        }
    }

    protected override void DeactivateRacer(IPlayer player)
    {
        IRacerBase racer = player.Racer;
        if (racer != null)
        {
            RacerTimer timer = racer.UnityObject.GetComponent<RacerTimer>();
            if (timer != null)
            {
                timer.LapChanged -= PlayerLapChanged;
            }
            RemoveComponentSafe<CountingRacerDeathRespawnBehaviour>(racer);
            RemoveComponentSafe<SlamBehaviour>(racer);
        }
        base.DeactivateRacer(player);
    }

    protected override void StartCountdown()
    {
        // The countdown lasts 4 seconds plus headStart, but the NPCs start after 4 seconds.
        // Example: with headStart 3 the countdown is 7 seconds and the boss starts moving with 3
        // of them still left.
        base.SetupCountdown(4 + this.headStart);
        utilities.RunLater(this.StartNPCs, 4.0f);
    }

    protected override void OnRaceStart()
    {
        base.OnRaceStart();
        
        // If this timer fires before the user passes the boss, finishedLap is still -1 and
        // GetRewardMedalForPlayer gives no medal.
        this.utilities.RunLater(() =>
        {
            HasFinished = true;
            EndMatch();
        }, this.Duration);
    }

    protected override RewardMedals GetRewardMedalForPlayer(IPlayer player)
    {
        RewardMedals medal = 0;
        // Lower laps are better here: with goldTarget 2 and silverTarget 4, finishedLap 2 gives
        // gold, 3 or 4 silver, and 5 or more bronze. The result does not depend on which player is
        // asked.
        if (finishedLap != -1)
        {
            medal = RewardMedals.BRONZE;
            if (finishedLap <= goldTarget)
            {
                medal = RewardMedals.GOLD;
            }
            else if (finishedLap <= silverTarget)
            {
                medal = RewardMedals.SILVER;
            }
        }
        return medal;
    }

    protected override float GetResultForPlayer(IPlayer player)
    {
        // The result is the 1-based position in the placement list, or 9999 for a player who is
        // not found.
        IList<IPlayer> rankingDesc = GetPlayerPlacements(true, false);
        for (int i = 0; i < rankingDesc.Count; i++)
        {
            if (rankingDesc[i] == player)
            {
                return i + 1;
            }
        }
        Debug.LogWarning("Odd. We couldn't find the player in the ranking!");
        return 9999;
    }

    protected override bool[] GetReverseResultSortingLogic()
    {
        return new bool[] { true, true, true };
    }

    protected override object[] GetResultDataForPlayer(IPlayer player)
    {
        return new object[] { this.finishedLap };
    }

    protected override System.Collections.Generic.IComparer<IPlayer> GetPlayerSorter()
    {
        return new RacerByLapsSorter(this);
    }

    protected override void SetupGui()
    {
        base.SetupGui();

        Hashtable singleRaceParameters = new Hashtable();
        singleRaceParameters.Add(RacerFullTimesGuiID, true);
        singleRaceParameters.Add(RacerPickupsGuiID, true);
        singleRaceParameters.Add(RacerPlacementsGuiID, true);
        singleRaceParameters.Add(TimeLimitGuiID, true);

        this.utilities.GetGUIEventDispatcher().TriggerEvent(this,
            GUIEventDispatcher.EventType.SETUP_GAMEMODE_GUI,
            new ActionEventArgs(singleRaceParameters));
    }

    private void PlayerLapChanged(IRacerBase sender, int lap, bool finalLap)
    {
        // Cleared first so no targets from the previous lap survive in either branch.
        DespawnAll();
        // Compares the user's new lap with the boss's current lap. With the boss on lap 2, the
        // user reaching lap 3 records finishedLap 2 and ends the match, while reaching lap 2 only
        // respawns the targets.
        if (lap > bossTimer.CurrentLap)
        {
            this.finishedLap = lap - 1;
            HasFinished = true;
            EndMatch();
        }
        else
        {
            SpawnTargets();
        }
    }

    private void DespawnAll()
    {
        // The loop only reads the dictionary; Clear comes after it, because removing entries
        // during enumeration would throw.
        foreach (GameObject target in spawnedTargets.Keys)
        {
            spawnedTargets[target].Despawn();
        }
        spawnedTargets.Clear();
    }

    private void StartNPCs()
    {
        foreach (IPlayer player in Players)
        {
            if (!player.Equals(GetUserPlayer()))
            {
                // Started here, not at race start, so the NPCs begin after the fixed 4-second
                // delay set in StartCountdown.
                StartRacer(player);
            }
        }
    }

    private void SpawnTargets()
    {
        // Matches each checkpoint against every configured ID, so a checkpoint whose ID is listed
        // twice gets two targets.
        foreach (ICheckpoint cp in track.GetCheckointManager().Checkpoints)
        {
            foreach (int id in checkpointIds)
            {
                if (cp.ID == id)
                {
                    SpawnTarget(cp);
                }
            }
        }
    }

    private void SpawnTarget(ICheckpoint cp)
    {
        RaycastHit hit;
        // Casts along the checkpoint's negative up axis to find the ground; if nothing is hit,
        // that checkpoint gets no target.
        if (Physics.Raycast(cp.Position, -cp.UnityObject.transform.up, out hit))
        {
            AssetControlledGameObject pooledTarget = targetPool.SpawnObject(hit.point);
            GameObject target = pooledTarget.GameObject;
            target.transform.up = hit.normal;
            target.transform.forward = cp.UnityObject.transform.forward;
            // Objects on the "Ignore Raycast" layer are skipped by Physics.Raycast's default layer
            // mask, so later ground casts pass through targets already placed.
            target.layer = collisionLayer;
            spawnedTargets[target] = pooledTarget;
        }
    }

    private void SpawnBodyslam(ICheckpoint cp)
    {
        IWeaponPickup slam = (IWeaponPickup)utilities.CreatePickup(BODYSLAM_PICKUP_ID, tier);
        ProjectileProperties props = slam.Properties;
        // Damage is zeroed and speed and effect duration come from SlamSpeed and SlamDuration.
        // Properties is read, edited and assigned back so the changes reach the pickup.
        props.damage = 0;
        props.projectileSpeed = slamSpeed;
        props.effectDuration = slamDuration;
        slam.Properties = props;
        GetUserPlayer().Racer.PickupWeapon.FirePickup(slam);
    }

    protected override MatchResult CreateResult()
    {
        return CreateResultForUser();
    }
}
