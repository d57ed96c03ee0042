using UnityEngine;
using System;
using System.Collections.Generic;
using System.Linq;
using QRCModuleInterface;
using QRCModuleInterface.Ai;
using QRCModuleInterface.Ai.BehaviourData;
using QRCModuleInterface.Racer;

namespace QRCModuleInterface.Ai {
  /// <summary>
  /// Abstrakte Klasse für einen Autopiloten im Spiel. Autopiloten liefern die Eingaben für den Racer.
  /// </summary>
	public abstract class AAutopilot : MonoBehaviour, IAutopilot, IRacerInputAdapter {
		/// <summary>
		/// Guards TurnOn and TurnOff so each runs its side effects only on a real state change.
		/// </summary>
		private bool working;

    /// <summary>
    /// Referenz auf den Spieler, dem der Autopilot zugewiesen ist.
    /// </summary>
    protected IRacerBase racer;
    /// <summary>
    /// Der Verhaltensstil des Bots
    /// </summary>
    protected AiType aiType;
    /// <summary>
    /// Steering-Factory
    /// </summary>
    protected ISteeringFactory steeringFactory;

    /// <summary>
    /// Getter und Setter für das Working-Flag.
    /// </summary>
    public bool Working { get { return working; } private set { working = value; } }

    /// <summary>
    /// Return an AI behaviour referring to the field of view of the AI racer.
    /// This can e.g. be a Sphere to determine the overall environment of the AI, but as well
    /// narrower cones or any other form which better fits the purpose of the behaviour.
    /// </summary>
    public FieldOfVision FieldOfVision { get; protected set; }

    #region IAutopilot Members

    /// <summary>
    /// Initialisiert den Autopiloten mit dem Racer, dem Verhaltensstil und der Steering-Factory.
    /// </summary>
    /// <param name="racer">Racer, dem der Autopilot untergeordnet ist</param>
    /// <param name="aiType">Verhaltensstil des Bots</param>
    /// <param name="steeringFactory">Steering-Factory</param>
    public void Init(IRacerBase racer, AiType aiType, ISteeringFactory steeringFactory)
    {
      // SetRacer is virtual, so a subclass can act on the racer here; steeringFactory is not yet
      // set during that call.
      SetRacer(racer);
      SetTypeId(aiType);
      this.steeringFactory = steeringFactory;
    }

    /// <summary>
    /// Setzt den Spielerracer, dem der Bot obliegt.
    /// </summary>
    /// <param name="racer">IRacerBase-Objekt</param>
    public virtual void SetRacer (IRacerBase racer) {
      this.racer = racer;
    }

    /// <summary>
    /// Setzt den gewünschten Verhaltensstil.
    /// </summary>
    /// <param name="aiType">Gewünschter Verhaltensstil des Bots</param>
    public void SetTypeId (AiType aiType) {
      this.aiType = aiType;
    }

    /// <summary>
    /// Schaltet den Autopiloten ein.
    /// </summary>
    public void TurnOn() {
      if (Working == false) {
        Working = true;
        // Input sounds are muted while the autopilot drives and restored in TurnOff; racer must be
        // set by Init or SetRacer first, or this throws.
        racer.InputSoundsActivated = false;
		    // OnTurnedOn runs after Working is true, so overrides see the new state.
		    OnTurnedOn();
      }
    }

    /// <summary>
    /// Schaltet den Autopiloten aus.
    /// </summary>
    public void TurnOff() {
      if (Working) {
        Working = false;
        racer.InputSoundsActivated = true;
		    // OnTurnedOff runs after input sounds are restored and Working is false.
		    OnTurnedOff();
      }
    }

    /// <summary>
    /// Vorwärts und Rückwärts
    /// </summary>
    /// <returns>
    /// Wert von 0 bis 1
    /// </returns>
    public abstract float GetVertical();

    /// <summary>
    /// Lenken nach links und rechts
    /// </summary>
    /// <returns>
    /// Wert von 0 bis 1
    /// </returns>
    public abstract float GetHorizontal();

    /// <summary>
    /// Weapon feuern
    /// </summary>
    /// <returns>
    /// Wahr wenn das Weapon angelegt und verwendet werden kann
    /// </returns>
    public abstract bool GetFireWeapon();

    /// <summary>
    /// Weapon weiter feuern.
    /// </summary>
    /// <returns>
    /// Wahr, wenn weiter gefeuert werden soll.
    /// </returns>
    public abstract bool GetContinueFireWeapon();
    /// <summary>
    /// Airbrake Links ein
    /// </summary>
    /// <returns>
    /// Wert von 0 to 1
    /// </returns>
    public abstract float GetAirbrakeLeft();

    /// <summary>
    /// Airbrake Rechts ein
    /// </summary>
    /// <returns>
    /// Wert von 0 to 1
    /// </returns>
    public abstract float GetAirbrakeRight();

    /// <summary>
    /// Boosten ein
    /// </summary>
    /// <returns>true if boosting is on</returns>
    public abstract bool GetBoost();

    /// <summary>
    /// Pickup benutzen.
    /// </summary>
    /// <returns>
    /// Wahr wenn das Pickup angelegt und verwendet werden soll
    /// </returns>
    public abstract bool GetUsePickup();

    /// <summary>
    /// Drop Pickup
    /// </summary>
    /// <returns>
    /// Wahr wenn das Pickup abgelegt werden soll
    /// </returns>
    public abstract bool GetDropPickup();

    /// <summary>
    /// Unlike the other input members, these two carry no description of their values.
    /// </summary>
    public abstract int GetActivePickup();
    public abstract bool GetNextPickup();

    /// <summary>
    /// Dash links
    /// </summary>
    /// <returns>
    /// Wahr wenn nach links gedashed werden soll.
    /// </returns>
    public abstract bool GetDashLeft();

    /// <summary>
    /// Dash rechts
    /// </summary>
    /// <returns>
    /// Wahr, wenn nach rechts gedashed werden soll.
    /// </returns>
    public abstract bool GetDashRight();
    #endregion


		protected abstract void OnTurnedOn();
		protected abstract void OnTurnedOff();

		/// <summary>
		/// Virtual so RaceAi can set up its target list; subclasses that override it must call the
		/// base to keep that setup.
		/// </summary>
		protected virtual void Awake() {
		}
  }

  /// <summary>
  /// Abstrakte Klasse für Renn-Autopiloten mit priorisierten Zielobjekten
  /// </summary>
	public abstract class RaceAi : AAutopilot {
    /// <summary>
    /// Pickup-Priorität
    /// </summary>
		public const int PICKUP_PRIORITY = 50;
    /// <summary>
    /// Booster-Priorität
    /// </summary>
		public const int BOOSTER_PRIORITY = 100;
    /// <summary>
    /// Energy-Priorität
    /// </summary>
		public const int ENERGY_PRIORITY = 150;

    /// <summary>
    /// Information über die Rennstrecke
    /// </summary>
    protected TrackDirection trackDirection;
    /// <summary>
    /// Liste der priorisierten, zu rammenden Objekten
    /// </summary>
    protected List<TargetObjects> targetObjectsList;
    /// <summary>
    /// Liste der Gegner
    /// </summary>
    protected IList<IRacerBase> enemyRacers;

    /// <summary>
    /// Setzt ein TrackDirectionObject.
    /// </summary>
    /// <param name="trackDirection">TrackDirection-Objekt.</param>
    public virtual void SetTrackDirection (TrackDirection trackDirection) {
      // Replaces any earlier track information without merging.
      this.trackDirection = trackDirection;
    }

    /// <summary>
    /// Setzt die Pickups.
    /// </summary>
    /// <param name="pickups">GameObject-Liste der Triggers.</param>
    public virtual void SetPickupTriggers (IEnumerable<GameObject> pickups) {
      TargetObjects pickupInfos = new TargetObjects(pickups.ToArray(), PICKUP_PRIORITY);
      AddTargetObjects(pickupInfos);
    }

    /// <summary>
    /// Setzt die Booster.
    /// </summary>
    /// <param name="booster">GameObject-Liste der Triggers.</param>
    public virtual void SetBoosterTriggers (IEnumerable<GameObject> booster) {
      TargetObjects boosterInfos = new TargetObjects(booster.ToArray(), BOOSTER_PRIORITY);
      // Each call adds a new entry; calling twice with the same triggers adds them twice.
      AddTargetObjects(boosterInfos);
    }

    /// <summary>
    /// Setzt die Energy-Container.
    /// </summary>
    /// <param name="energy">GameObject-Liste der Triggers.</param>
    public virtual void SetEnergyTriggers (IEnumerable<GameObject> energy) {
      TargetObjects energyInfos = new TargetObjects(energy.ToArray(), ENERGY_PRIORITY);
      AddTargetObjects(energyInfos);
    }

    /// <summary>
    /// Fügt TargetObjects mit einer Bedingung der Liste hinzu.
    /// </summary>
    public void AddTargetObjects (IEnumerable<GameObject> objects, int priority, Func<bool> condition) {
      // The condition is passed to TargetObjects along with the objects and the priority.
      TargetObjects objs = new TargetObjects(objects.ToArray(), priority, condition);
      AddTargetObjects(objs);
    }

    /// <summary>
    /// Setzt die Liste der Gegner.
    /// </summary>
    public void SetEnemyRacers(IList<IRacerBase> enemyRacers) {
      // Keeps the caller's list, not a copy, so later changes to that list are seen here.
      this.enemyRacers = enemyRacers;
    }

		protected override void Awake() {
			// Created in Awake, so AddTargetObjects throws if called before Awake, or if a
			// subclass overrides Awake without calling the base.
			targetObjectsList = new List<TargetObjects>();
		}

    /// <summary>
    /// Fügt TargetObjects hinzu. Die Liste wird absteigend nach Priorität sortiert.
    /// </summary>
    protected void AddTargetObjects (TargetObjects objects) {
      targetObjectsList.Add (objects);
      // Re-sorted on every add so the highest priority comes first; equal priorities may change
      // order because List.Sort is not stable.
      targetObjectsList.Sort(new Comparison<TargetObjects> (delegate (TargetObjects a, TargetObjects b) {
        // Subtraction gives descending order; with priorities like 50, 100 and 150 it cannot
        // overflow.
        return b.Priority - a.Priority;
      }));
    }

  }
}
