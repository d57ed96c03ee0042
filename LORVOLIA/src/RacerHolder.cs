/*
 * Holds at most one racer and replaces it asynchronously through RacerFactory. SetRacer records
 * the requested config and starts creation unless a pending request already has the same visuals.
 * OnRacerCreated keeps the result only if it still matches the latest request; otherwise it
 * destroys the result. requestedInfo stays non-null while a creation is pending, and each change
 * is announced with a RACER_CHANGED event.
 */
using System.Collections;

using UnityEngine;

using LORVOLIA.GameIndependent.Shared;
using LORVOLIA.GameIndependent.Shared.DataMapping;
using LORVOLIA.GameIndependent.Shared.EventSystem;
using QRCModuleInterface;

public class RacerHolder
{
	private IShipConfigInfo requestedInfo;
	private Racer currentRacer;
	private RacerUsage usage;
	
	public RacerHolder (RacerUsage usage)
	{
		this.usage = usage;
	}

	public Racer CurrentRacer
	{
		get
		{
			return this.currentRacer;
		}
	}
	
	public IShipConfigInfo CurrentConfig
	{
		get
		{
			// Falls back to the pending request's config when no racer with a base exists.
			return this.currentRacer != null && this.currentRacer.Base != null ? this.currentRacer.Base.ShipInfo : this.requestedInfo;
		}
	}

	public bool IsLoading
	{
		get
		{
			return this.requestedInfo != null;
		}
	}
	
	public void SetRacer(IShipConfigInfo info)
	{
		// The old racer is destroyed only when no request is pending.
		if (currentRacer != null && this.requestedInfo == null)
		{
			GameObject obj = this.currentRacer.RacerGameObject;
			this.currentRacer = null;
			GameObject.Destroy(obj);
		}

		if (this.requestedInfo == null || !this.requestedInfo.HasSameVisuals(info))
		{
			this.requestedInfo = info;

			if(requestedInfo != null)
				RacerFactory.CreateRacer(info, usage, this.OnRacerCreated);
			else
				this.ThrowRacerChangedEvent(null);
		}
		else
		{
			// The visuals match the pending request, so only the config is swapped; OnRacerCreated
			// later applies it through SetShipValues.
			this.requestedInfo = info;
		}
	}

	public Racer ReleaseRacer()
	{
		Racer rcr = this.currentRacer;
		// Clearing currentRacer first stops SetRacer from destroying the racer that is handed to
		// the caller.
		this.currentRacer = null;
		this.SetRacer(null);

		if (rcr != null)
		{
			ThrowRacerChangedEvent(null);
		}

		return rcr;
	}
	
	private void OnRacerCreated (Racer racer)
	{
		// A result for an outdated or cancelled request is discarded.
		if (this.requestedInfo == null || !this.requestedInfo.HasSameVisuals(racer.Base.ShipInfo))
		{
			GameObject.Destroy(racer.Base.gameObject);
		}
		else
		{
			this.currentRacer = racer;
			RacerCreator.SetShipValues(currentRacer.Base, requestedInfo);
			this.requestedInfo = null;
			ThrowRacerChangedEvent(currentRacer.Base);
		}
	}

	private void ThrowRacerChangedEvent(ARacerBase rb)
	{
		Hashtable args = new Hashtable();
		args.Add("RacerObject", rb);
		EventSystem.GameEvents.TriggerEvent(this, GameEventDispatcher.EventType.RACER_CHANGED, new ActionEventArgs(args));
	}
}
