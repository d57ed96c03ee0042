/*
 * Tracks one racer's courier state: the objects it holds in a fixed set of slots, the total it has
 * delivered and how many it lost to deaths. Init wires it to the match, the racer's death event,
 * its lap timer and its respawn behaviour; item contacts fill slots, a lap change banks the held
 * objects, and death or respawn sends them back to the track through the match. Setter changes
 * raise OnCollectedChanged and OnHeldChanged, and the held count also drives the racer's
 * CourierModifier.
 */
using System;
using System.Linq;
using QRCModuleInterface;
using QRCModuleInterface.Racer;
using LORVOLIA.GameIndependent.Shared.EventSystem;
using LORVOLIA.GameIndependent.Shared.DebugLog;
using UnityEngine;

/// <summary>
/// Main class for the courier behaviour of a racer.
/// Handles all collecting, counting and dropping of objects.
/// </summary>
public class CourierRacerBehaviour : MonoBehaviour
{
	public delegate void CollectedChanged(int totalCollected);
	public event CollectedChanged OnCollectedChanged;

	public delegate void CurrentlyHeldChanged(int heldObjects);
	public event CurrentlyHeldChanged OnHeldChanged;

	public event EventHandler CollectDeniedFull;

	private IRacerBase racer;
	private ICheckpointRecorder checkpointRecorder;
	private Courier match;

	private int totalCollectedObjects;
	private int currentlyHeldObjects;
	private int lostObjectsByDeath;
	private float lastCollectedTime;
	/// <summary>
	/// One slot per holdable object; a null slot is free.
	/// </summary>
	private GameObject[] heldObjects = new GameObject[Courier.MAX_HELD_OBJECTS];

	public int TotalCollectedObjects
	{
		get
		{
			return totalCollectedObjects;
		}
		private set
		{
			// The event fires with the new value before the field is updated, and only when the
			// value actually changes.
			if (totalCollectedObjects != value
				&& OnCollectedChanged != null)
			{
				OnCollectedChanged(value);
			}
			totalCollectedObjects = value;
		}
	}

	public int LostObjects
	{
		get { return lostObjectsByDeath; }
	}

	public int HeldObjectCount
	{
		get
		{
			return currentlyHeldObjects;
		}

		private set
		{
            // Counts outside 0 to MAX_HELD_OBJECTS are ignored entirely, so no event fires and no modifier
            // changes.
            if (value >= 0 && value <= Courier.MAX_HELD_OBJECTS)
			{
				if (currentlyHeldObjects != value
					&& OnHeldChanged != null)
				{
					OnHeldChanged(value);
				}
				currentlyHeldObjects = value;

				// The modifier is refreshed on every accepted set, even when the count is
				// unchanged.
				CourierModifier mod = racer.ExternalModifiers.GetModifier<CourierModifier>();
				if (mod != null)
				{
					mod.SetValues(1-match.SpeedLossRate*currentlyHeldObjects, 1-match.SteerLossRate*currentlyHeldObjects);
				}
			}
		}
	}

	public float LastCollectedTime
	{
		get => lastCollectedTime;        
		private set => lastCollectedTime = value;        
    }

	public void Init(Courier match, IRacerBase racer)
	{
		this.match = match;
		this.racer = racer;

		checkpointRecorder = racer.UnityObject.GetComponentFromInterface<ICheckpointRecorder>();

		racer.SubscribeRacerEventHandler(RacerAttributesEventDispatcher.EventTypes.RACER_DEAD, OnPlayerDeath);
		racer.UnityObject.GetComponent<RacerTimer>().LapChanged += OnLapChange;
		racer.UnityObject.GetComponent<TrackShellHitRespawnBehaviour>().OnRespawn += ObjectsToLastCheckpoint;
		currentlyHeldObjects = 0;
		totalCollectedObjects = 0;
		heldObjects = new GameObject[Courier.MAX_HELD_OBJECTS];
		// The field is already 0, so this fires no event but resets the modifier factors to 1.
		HeldObjectCount = 0;
	}

	private void OnTriggerEnter(Collider other)
	{
		// Contacts while the match is not running, with colliders not tagged Item, or with an
		// object already in a slot are ignored.
		if (other.tag.Equals("Item") && match.IsRunning)
		{
			if (!heldObjects.Contains(other.gameObject))
			{
				AddObject(other.gameObject);
			}
		}
	}

	private void OnPlayerDeath(object sender, ActionEventArgs args)
	{
		IDamageSource damageSource = args.Data["source"] as IDamageSource;
		if (damageSource != null
			&& damageSource.Racer != null
			&& damageSource.Racer.UnityObject != null
			&& match.IsRunning)
		{
			CourierRacerBehaviour otherCourierBehaviour = damageSource.Racer.UnityObject.GetComponent<CourierRacerBehaviour>();

			if (otherCourierBehaviour != null
				&& heldObjects[0] != null)
			{
				// Counts held objects up to the first empty slot; the object handed to the
				// attacker is counted as lost too.
				for (int i = 0; i < heldObjects.Length && heldObjects[i] != null; i++) lostObjectsByDeath++;

				// give collected object to last attacker
				if (otherCourierBehaviour.AddObject(heldObjects[0]))
				{
					heldObjects[0] = null;
				}
			}
			else
			{
				DebugLog.Error("Couldn't find CourierObjectBehaviour on Racer " + damageSource.Racer + " ...whats going on? Where am I?");
			}
		}
		// Runs after every death, whatever the source, so any objects still held go back to the
		// track.
		ObjectsToLastCheckpoint();
	}
	
	private void OnLapChange(IRacerBase sender, int lap, bool finalLap)
	{
		if (match.IsRunning)
		{
			// Banking must come before RemoveAllObjects, which zeroes the held count; 4 delivered
			// and 2 held become 6 delivered.
			TotalCollectedObjects += HeldObjectCount;
			RemoveAllObjects();
		}
	}

	private void ObjectsToLastCheckpoint()
	{
		// drop all held objects and respawn courier boxes
		HeldObjectCount = 0;
		for (int i=0; i < heldObjects.Length; i++)
		{
			if (heldObjects[i] != null)
			{
				// Each object respawns at the first predecessor of the racer's current checkpoint
				// in the race direction.
				match.RespawnObject(heldObjects[i], checkpointRecorder.CurrentCheckpoint.GetPredecessors(match.Direction)[0]);
				heldObjects[i] = null;
			}
		}
	}

	private void RemoveAllObjects()
	{
		HeldObjectCount = 0;
		for (int i = 0; i < heldObjects.Length; i++)
		{
			if (heldObjects[i] != null)
			{
				// Unlike the checkpoint drop, no location is passed.
				match.RespawnObject(heldObjects[i], null);
				heldObjects[i] = null;
			}
		}
	}

	private void OnDestroy()
	{
		if (racer != null)
		{
			racer.UnsubscribeRacerEventHandler(RacerAttributesEventDispatcher.EventTypes.RACER_DEAD, OnPlayerDeath);

			var timer = racer.UnityObject.GetComponent<RacerTimer>();
			if (timer != null)
			{
				timer.LapChanged -= OnLapChange;
			}

			var shellHitRespawn = racer.UnityObject.GetComponent<TrackShellHitRespawnBehaviour>();
			if (shellHitRespawn != null)
			{
				shellHitRespawn.OnRespawn -= ObjectsToLastCheckpoint;
			}
			racer = null;
		}

		match = null;
		checkpointRecorder = null;
	}

	/// <summary>
	/// Puts the object in the first free slot, raising the held count, stamping the pickup time and
	/// despawning the box; with every slot full it raises CollectDeniedFull and returns false,
	/// leaving the object where it is.
	/// </summary>
	private bool AddObject(GameObject go)
	{
		for (int i = 0; i < heldObjects.Length; i++)
		{
			if (heldObjects[i] == null)
			{
				heldObjects[i] = go;
				HeldObjectCount += 1;
				LastCollectedTime = Time.time;
				match.DespawnBox(go);
				return true;
			}
		}

		if (CollectDeniedFull != null)
		{
			CollectDeniedFull(this, EventArgs.Empty);
		}
		return false;
	}
}
