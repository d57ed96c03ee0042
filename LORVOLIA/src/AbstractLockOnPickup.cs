/*
 * Locks a weapon pickup onto the nearest valid racer ahead, and fires only after the lock has held
 * for a time that depends on the target. The first Use starts a lock. Any later Use while a lock
 * is running switches to the next nearest racer not yet tried, and each switch restarts the timer.
 * A coroutine polls every fixed update until one of two things happens: the timer runs out, so it
 * spawns the projectile and reports success, or the target stops being valid, so it reports
 * failure. Use, the coroutine and Deactivate share the lock state in fields, and racer events tell
 * the GUI about each change.
 */
using QRCModuleInterface;
using QRCModuleInterface.Ai;
using QRCModuleInterface.Racer;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// Base class for pickups that lock on to a target before serving ordinance.
/// </summary>
public abstract class AbstractLockOnPickup : AbstractWeaponPickup
{
    /// <summary>
    /// Racers already tried during the current lock-on, so that repeated Use calls cycle through
    /// new targets; it is emptied at each fresh start.
    /// </summary>
    private List<ARacerBase> previouslyLockedOn;
    /// <summary>
    /// True from the start of a lock until it fires, fails or is deactivated; it decides which
    /// branch Use takes and is reported as UsageInProgress.
    /// </summary>
    private bool lockonStarted;
    /// <summary>
    /// Seconds the current target must stay locked. It is compared with Time.realtimeSinceStartup
    /// together with lockonStartTime, so time scaling does not affect it.
    /// </summary>
    private float lockonTime;
    private float lockonStartTime;
    
    protected AbstractLockOnPickup(int id, int tier)
        : base(id, tier)
    {
        previouslyLockedOn = new List<ARacerBase>();
    }

    protected ARacerBase LockedOnRacer { get; private set; }
    public override bool UsageInProgress
    {
        get
        {
            return lockonStarted;
        }
    }
    /// <summary>
    /// Does not call the base Use, so no projectile is spawned here. The owner, weapon and callback
    /// are stored only when a new lock begins, for the coroutine to use later.
    /// </summary>
    public override void Use(IRacerBase owner, IRacerWeapon weapon, UsageComplete callback)
    {   
        if (!lockonStarted)
        {
            racer = owner;
            this.weapon = weapon;
            this.callback = callback;
            TryLockon();
        }
        else {
            // A further Use during a running lock switches the target instead of starting a second
            // coroutine.
            AquireNextTarget();
        }
    }

    protected override AbstractProjectile.AddProjectileTypeHandler GetAddProjectileHandler()
    {
        return new AbstractProjectile.AddProjectileTypeHandler(Projectile_Missile.AddProjectileType);
    }

    private void TryLockon()
    {
        lockonStarted = true;
        // Clearing the skip list makes every racer eligible again for a new lock.
        previouslyLockedOn.Clear();

        FindClosestLockonTarget();
        StartLockon();
    }

    private void FindClosestLockonTarget()
    {
        LockedOnRacer = null;

        Transform trans = racer.UnityObject.transform;

        // Sweeps a capsule of radius 100, spanning 200 units along the racer's right axis, forward
        // by the lock-on distance. It checks layer 0 and the racer's own layer, so racers to the
        // left and right of the nose are found too.
        RaycastHit[] raycastResults = Physics.CapsuleCastAll(trans.position - (trans.right * 100), trans.position + (trans.right * 100), 100, trans.forward, weaponData.GetLockonDistance(), 1 | (1 << trans.gameObject.layer));
        // The hits are reduced by their root object to distinct racer components, leaving out the
        // owner, racers already tried this cycle and any that fail IsLockOnValid. The query is
        // lazy and only runs in the foreach below.
        var tagFilter = raycastResults.Where(h => h.collider.transform.root.tag.Equals("Racer"));
        var removeSender = tagFilter.Where(h => h.collider.transform.root.gameObject != trans.gameObject);
        var racerProjection = removeSender.Select(h => h.collider.transform.root.gameObject.GetComponent<ARacerBase>());
        var removeIdenticals = racerProjection.Distinct();
        var removePreviouslyTargeted = removeIdenticals.Where(r => !previouslyLockedOn.Contains(r));
        var afterFerpchenFilter = removePreviouslyTargeted.Where(r => IsLockOnValid(r));
        // LockedOnRacer stays null when no candidate remains, and callers treat that as a failed
        // lock.
        float shortedstDistance = float.MaxValue;

        foreach (var item in afterFerpchenFilter)
        {
            float distance = Vector3.Distance(item.transform.position, trans.position);
            if (distance < shortedstDistance)
            {
                shortedstDistance = distance;
                LockedOnRacer = item;
            }
        }
    }

    private void StartLockon()
    {
        if (LockedOnRacer != null)
        {
            lockonTime = GetTotalLockonTime(LockedOnRacer);
            lockonStartTime = Time.realtimeSinceStartup;

            SendLockonEvent(LockedOnRacer, true, lockonTime);

            // The coroutine runs on Game.Instance because this pickup is a plain class and not a
            // MonoBehaviour.
            Game.Instance.StartCoroutine(ContinuousCheck());
        }
        else
        {
            // The lock flag is cleared before failure is reported, so UsageInProgress is already
            // false when the callback runs.
            lockonStarted = false;
            FinishedUsage(false);
            racer.TriggerRacerEvent(RacerAttributesEventDispatcher.EventTypes.LOCKON_FAIL, null);
        }
    }

    /// <summary>
    /// An event with "LockonTarget" and "LockonTime" as arguments.
    /// In case of an invalid target this should be a null! Existing GUI depends on that
    /// when validating the lockon possibility
    /// </summary>
    /// <param name="target"></param>
    /// <param name="time"></param>
    private void SendLockonEvent(ARacerBase target, bool state, float time)
    {
        Hashtable data = new Hashtable();
        // With state false the target is sent as null, which ends the lock display. A non-null
        // target still gets a warning with Show false.
        ARacerBase targetMachine = state ? target : null;
        data.Add("LockonTarget", targetMachine);
        data.Add("LockonTime", time);
        racer.TriggerRacerEvent(RacerAttributesEventDispatcher.EventTypes.LOCKON_TO_TARGET, data);

        // send an info-event to the target vehicle
        if (target != null)
        {
            Hashtable info = new Hashtable();
            info.Add("Show", state);
            info.Add("Duration", time);
            target.TriggerRacerEvent(RacerAttributesEventDispatcher.EventTypes.LOCKON_WARNING, info);
        }
    }
	
	private void AquireNextTarget()
	{
		// The current target is marked as tried before the search, so the nearest remaining racer
		// is picked. The coroutine keeps running and reads the new start time and duration.
		previouslyLockedOn.Add(LockedOnRacer);
		FindClosestLockonTarget();
		if (LockedOnRacer != null)
		{
			lockonTime = GetTotalLockonTime(LockedOnRacer);
			lockonStartTime = Time.realtimeSinceStartup;
			SendLockonEvent(LockedOnRacer, true, lockonTime);
		}
		else
		{
			// When no untried target is left, LockedOnRacer is null, so the running coroutine's
			// loop ends at its next check.
			lockonStarted = false;
			FinishedUsage(false);
			racer.TriggerRacerEvent(RacerAttributesEventDispatcher.EventTypes.LOCKON_FAIL, null);
		}
	}

    IEnumerator ContinuousCheck()
    {
        while (LockedOnRacer != null)
        {
            // Example: a 1.5 s lock started at 10.0 fires on the first fixed update at or after
            // 11.5.
            if (Time.realtimeSinceStartup >= lockonStartTime + lockonTime)
            {
                // The muzzle must be set before CreateProjectile, which copies its rotation.
                weapon.MuzzleTransform = GetSpawnTransform();

                lockonStarted = false;
                SendLockonEvent(LockedOnRacer, false, 0f);
                FinishedUsage(true, CreateProjectile(racer, weapon));
                break;
            }
            else if (!IsLockOnValid(LockedOnRacer))
            {
                // The target is cleared before the event is sent, so the event carries no target
                // and no warning goes to the old target.
                LockedOnRacer = null;
                lockonStarted = false;
                SendLockonEvent(LockedOnRacer, false, 0f);
                FinishedUsage(false);
                break;
            }
            else 
            {
                yield return new WaitForFixedUpdate();
            }
        }
    }

    public override void Deactivate()
    {
        base.Deactivate();
        // Clearing the target also ends a running ContinuousCheck loop at its next iteration.
        LockedOnRacer = null;
        lockonStarted = false;
    }


    /// <summary>
    /// Funktion gibt true zurück wenn die Kollisionsdistanz kleiner als die maximale Distanz ist, false ansonsten.
    /// </summary>
    private bool LockonDistanceIsGood(GameObject playerRacer, GameObject targetRacer)
    {
        float distance = Vector3.Distance(playerRacer.transform.position, targetRacer.transform.position);
        // The check is inclusive: a target exactly at the lock-on distance passes.
        return distance <= weaponData.GetLockonDistance();
    }

    /// <summary>
    /// Funktion schaut ob ein Raytrace zwischen zwei Objekten statt findet. Kollidiert sie mit einem Objekt(anstatt des für uns zu treffenden Objekts) gibt die Funktion false zurück, wenn nicht true.
    /// </summary>
    private bool LockonLOSIsClear(GameObject targetRacer)
    {
        RaycastHit hit;
        int maskIndex = LayerMask.NameToLayer("Track");
        int maskIndexWall = LayerMask.NameToLayer("TrackWall");
        // Only track and wall geometry block the line; other racers in between do not.
        int layerMask = 1 << maskIndex | 1 << maskIndexWall;
        return !Physics.Linecast(racer.UnityObject.transform.position, targetRacer.transform.position, out hit, layerMask);
    }

    /// <summary>
    /// Bestimmt die Gesamtzeit die der Anvisiervorgang (für homing) benötigt. 
    /// </summary>
    private float GetTotalLockonTime(ARacerBase target)
    {
        // The base time comes from the target's quirk for this weapon, and a
        // VisionScramblerModifier on the owner adds its extension, e.g. 2.0 + 0.5 = 2.5 s.
        float totalLockonTime = target.quirk.GetEffectiveTargetedLockonTime(weaponData.GetTemplateID());
        var modifier = racer.ExternalModifiers.GetModifier<VisionScramblerModifier>();
        if (modifier != null)
        {
            totalLockonTime += modifier.LockOnTimeExtension;
        }
        return totalLockonTime;
    }	

    /// <summary>
    /// The target must be alive, vulnerable, in range and in line of sight. After that, a racer
    /// without a working autopilot needs the target's collider bounds inside the main camera
    /// frustum. A racer with a working autopilot only needs the target in front of its forward
    /// plane.
    /// </summary>
    private bool IsLockOnValid(ARacerBase target)
    {
        if ((!target.IsDead && !target.IsInvulnerable) && LockonDistanceIsGood(racer.UnityObject, target.UnityObject) && LockonLOSIsClear(target.UnityObject))
        {
            Plane[] planes = GeometryUtility.CalculateFrustumPlanes(Camera.mainCamera);
            var pilot = racer.UnityObject.GetComponent<AAutopilot>();
            if (pilot == null || !pilot.Working) {
                if (!GeometryUtility.TestPlanesAABB(planes, target.BodyCollider.bounds))
                {
                    return false;
                }
            }  else {
                Plane plane = new Plane(racer.UnityObject.transform.forward, racer.UnityObject.transform.position);
                // GetSide is true when the target lies on the side the racer faces.
                return plane.GetSide(target.UnityObject.transform.position);
            }
            return true;
        }
        return false;
    }
}
