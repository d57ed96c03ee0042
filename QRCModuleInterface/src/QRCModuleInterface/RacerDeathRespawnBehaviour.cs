/*
 * Handles racer death and respawn in a race. Init subscribes HandlePlayerDeath to the racer's
 * RACER_DEAD event and takes the respawn limit from the race, using separate limits for the user
 * player and NPCs. A death either schedules RespawnRacer after respawnTime, which places the racer
 * at its current checkpoint, or, past the limit, records FinalDeathTime, reports the player as
 * finished and hides the racer two seconds later. CountingRacerDeathRespawnBehaviour adds kill and
 * damage tallies that racers credit to each other's components.
 */
using UnityEngine;
using QRCModuleInterface;
using QRCModuleInterface.Racer;

namespace QRCModuleInterface
{
    public class RacerDeathRespawnBehaviour : MonoBehaviour
    {
        /// <summary>
        /// How long after we respawn will the player be invulnerable?
        /// </summary>
        public float invulnerabilityDuration = 2f;
        
        protected IPlayer player;
        protected IRacerBase rBase;
        protected ARace race;
        protected TrackDirection direction;
        public int deaths;
        private float finalDeathTime;
        /// <summary>
        /// A negative limit means unlimited respawns. Init replaces it from the race whenever a
        /// race is given.
        /// </summary>
        public int respawnLimit = -1;
        public float respawnTime = 1.5f;

        /// <summary>
        /// The setter only stores a value while the field is -1, which Init sets, so the first
        /// final death wins. Before Init the field is 0 and every write is ignored.
        /// </summary>
        public float FinalDeathTime
        {
            get
            {
                return finalDeathTime;
            }
            set
            {
                if (finalDeathTime == -1)
                {
                    finalDeathTime = value;
                }
            }
        }

        public virtual void Init(IPlayer player, ARace match)
        {
            this.player = player;
            this.rBase = (this.player != null) ? this.player.Racer : null;
            if (rBase != null)
            {
                rBase.SubscribeRacerEventHandler(RacerAttributesEventDispatcher.EventTypes.RACER_DEAD, HandlePlayerDeath);
            }
            race = match;
            direction = (race != null) ? race.Direction : TrackDirection.FORWARD;
            if (race != null)
            {
                if (player == race.GetUserPlayer())
                {
                    respawnLimit = race.PlayerRespawnLimit;
                }
                else
                {
                    respawnLimit = race.NpcRespawnLimit;
                }
            }
            finalDeathTime = -1f;
            deaths = 0;
        }

        protected void OnDestroy()
        {
            HandleDestroy();
            if(rBase != null)
            {
                rBase.UnsubscribeRacerEventHandler(RacerAttributesEventDispatcher.EventTypes.RACER_DEAD, HandlePlayerDeath);
                rBase = null;
            }
            player = null;
            race = null;
        }

        protected virtual void HandleDestroy()
        {

        }

        protected virtual void HandlePlayerDeath(object sender, LORVOLIA.GameIndependent.Shared.EventSystem.ActionEventArgs args)
        {
            deaths++;
            // With a limit of 2, deaths 1 and 2 respawn and death 3 ends the race for this player.
            // Without a race, reaching the limit does nothing at all.
            if (respawnLimit >= 0 && deaths > respawnLimit)
            {
                if (race != null)
                {
                    Debug.Log("Racer has hit the RespawnLimit!");
                    FinalDeathTime = Time.time - race.StartTime;
                    // Invoke finds HideRacer and RespawnRacer by name, so renaming either method
                    // stops these calls.
                    Invoke("HideRacer", 2);
                    race.RaceFinishedByPlayer(this.player, true);
                }
            }
            else
            {
                Invoke("RespawnRacer", respawnTime);
            }
        }

        /// <summary>
        /// A respawning implementation for Circuit and Checkpoint races that places the racer at the respawn point of its current checkpoint.
        /// </summary>
        protected virtual void RespawnRacer()
        {
            ICheckpoint mine = rBase.CheckpointRecorder.CurrentCheckpoint;
            Vector3 respawnPoint = rBase.CheckpointRecorder.CurrentCheckpoint.RespawnPoint;
            // The racer faces along the checkpoint's forward for the race direction, with
            // RespawnNormal as up. It comes back invulnerable for invulnerabilityDuration seconds.
            Quaternion respawnRotation = Quaternion.LookRotation(mine.GetForward(direction), mine.RespawnNormal);

            rBase.Respawn(respawnPoint, respawnRotation, true, invulnerabilityDuration);
           
        }

        protected void HideRacer()
        {
            rBase.UnityObject.SetActiveRecursively(false);
        }
    }
}

/// <summary>
/// Deaths here is counted apart from the base deaths field, though both rise by one per death.
/// </summary>
public class CountingRacerDeathRespawnBehaviour : RacerDeathRespawnBehaviour
{
    public int Deaths { get; private set; }
    public int Kills { get; private set; }
    public float LastKillTime { get; private set; }

    public float DamageDealt { get; private set; }
    public float DamageReceived { get; private set; }

    public override void Init(IPlayer player, ARace match)
    {
        base.Init(player, match);
        Deaths = 0;
        Kills = 0;
        LastKillTime = -1;

        if (rBase != null)
        {
            rBase.SubscribeRacerEventHandler(RacerAttributesEventDispatcher.EventTypes.DAMAGE_RECIEVED, OnDamage);
        }
    }

    public void AddKill()
    {
        Kills++;
        LastKillTime = Time.time;
    }

    protected override void HandlePlayerDeath(object sender, LORVOLIA.GameIndependent.Shared.EventSystem.ActionEventArgs args)
    {
        Deaths++;
        // args.Data must hold a "source" entry. A null source counts the death without crediting
        // anyone.
        IDamageSource src = (IDamageSource)args.Data["source"];
        if (src != null)
        {                
            IRacerBase killer = src.Racer;
            Debug.Log(rBase.UnityObject.name + " died of " + src.Name + " (" + src.TemplateID + ") " + ((killer == null || killer.UnityObject == null) ? "null" : killer.UnityObject.name));
            // The kill is credited on the killer's own component. Self-inflicted deaths credit
            // nobody.
            if (killer != null && killer.UnityObject != null && killer != this.rBase)
            {
                CountingRacerDeathRespawnBehaviour crdrb = killer.UnityObject.GetComponent<CountingRacerDeathRespawnBehaviour>();
                if (crdrb != null)
                {
                    crdrb.AddKill();
                }
            }
        }
        // Runs the base respawn or limit handling after the tally.
        base.HandlePlayerDeath(sender, args);
    }

    /// <summary>
    /// Runs from the base OnDestroy before rBase is cleared, so the damage subscription can still
    /// be removed.
    /// </summary>
    protected override void HandleDestroy()
    {
        if (rBase != null)
        {
            rBase.UnsubscribeRacerEventHandler(RacerAttributesEventDispatcher.EventTypes.DAMAGE_RECIEVED, OnDamage);                
        }
        base.HandleDestroy();
    }

    public void OnDamage(object sender, LORVOLIA.GameIndependent.Shared.EventSystem.ActionEventArgs args)
    {
        float damageTotal = 0;
        // Damage is the sum of the optional "armor" and "shield" entries, each a boxed float. For
        // example, 10 armor and 5 shield add 15 to DamageReceived. Unless the damage is
        // self-inflicted, the same 15 goes to the attacker's DamageDealt.
        if (args.Data.ContainsKey("armor")) damageTotal += (float)args.Data["armor"];
        if (args.Data.ContainsKey("shield")) damageTotal += (float)args.Data["shield"];
        DamageReceived += damageTotal;

        IDamageSource src = (IDamageSource)args.Data["source"];
        IRacerBase killer = (src != null) ? src.Racer : null;
        if (killer != null && killer.UnityObject != null && killer != this.rBase)
        {
            CountingRacerDeathRespawnBehaviour crdrb = killer.UnityObject.GetComponent<CountingRacerDeathRespawnBehaviour>();
            if (crdrb != null)
            {
                crdrb.DamageDealt += damageTotal;
            }
        }
    }
}
