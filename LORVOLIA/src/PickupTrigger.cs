/*
 * Hands items to racers and then goes dormant. When a racer's RacerPickups accepts the current
 * item, the shared pad config advances to its next item and the pad stays inactive for 2 seconds
 * of network time. Its visual root is hidden until Update, on clients only, shows it again.
 * SetItem loads the item's hologram asynchronously by template id and parents it under the visual
 * root, but only when the item id changes. Setup must run before SetItem, which reads
 * padConfig.Tier.
 */
using System;
using QRCModuleInterface;
using QRCModuleInterface.Racer;
using UnityEngine;

public class PickupTrigger : TriggerAbstract, IPickupTrigger
{
	public Transform pickupVisualRoot;
	public GameObject Hologram { get; set; }
	AbstractPickup item;
	double inactiveUntil;
	IPickupConfiguration padConfig;
	float durationDeactivation = 2;
	int lastId = -1;
	
	public Vector3 Position { get{return base.transform.position;} }
	
	public void FillWith(int[] itemIds, int[] charges, int tier, bool random)
	{
		Setup (new PickupState (itemIds, charges, tier, random));
	}

	/// <summary>
	/// SetActive sets the time to 0, which makes the pad active at once.
	/// </summary>
	public bool IsActive { get{return UnityNetworkTimer.time> inactiveUntil;} }



	void Awake()
	{
		//Find the visual root if it's otherwise not wired
		if (pickupVisualRoot == null)
		{
			// A sibling named PickupIcon is tried first, then a child of the same name.
			pickupVisualRoot = transform.parent.Find("PickupIcon");
		}

		if (pickupVisualRoot == null)
		{
			pickupVisualRoot = transform.Find("PickupIcon");
		}
	}
	
	public void Setup(IPickupConfiguration config) {
		padConfig = config;
		
		if (padConfig != null && !padConfig.IsTurnedOff)
		{
			SetItem(padConfig.CurrentItem, padConfig.CurrentCharges);
		}
	}
	
	public void SetItem(int id, int charges)
	{
		this.item = PickupGenerator.GetItem (id, padConfig.Tier);

		// lastId starts at -1, so the first item always loads a visual; repeated ids skip the
		// reload.
		if (this.lastId != id)
			SetupVisual();

		this.lastId = id;
	}

	public void SetInactive(int nextId, int nextCharges, double until)
	{
		this.inactiveUntil = until;
		this.pickupVisualRoot.gameObject.SetActiveRecursively( false);
		SetItem(nextId, nextCharges);
	}
	
	public void SetActive()
	{
		inactiveUntil = 0;
	}

	void Update()
	{
		//Server works without Graphics
		if (Network.isServer)
			return;

		if ((pickupVisualRoot != null) && (IsActive && !(pickupVisualRoot.gameObject).active))
		{
            pickupVisualRoot.gameObject.SetActiveRecursively(true);
		} 

	}

	private void SetupVisual()
	{
		if (pickupVisualRoot != null && !Network.isServer && item!=null)
		{
			var pLoader = new GameObjectLoader(item.TemplateId);
			pLoader.GameObjectLoaded += HandleGameObjectLoaded;
			pLoader.Load ();
		}
	}

	/// <summary>
	/// Destroys the previous hologram before taking the new one. The new one keeps its own local
	/// rotation but is reset to the root's origin at unit scale, and it copies the root's current
	/// active state.
	/// </summary>
	public void HandleGameObjectLoaded (object sender, EventArgs e)
	{
		//Remove existing holo
		if (Hologram != null)
		{
			var oldHolo = Hologram;
			Destroy(oldHolo);
			Hologram = null;
		}

		Hologram = ((GameObjectLoader)sender).LoadedObject;

		//Keep the hologram's own rotation
		Quaternion originalPadRot = Hologram.transform.localRotation;
		
		//Setup the new holo
		Hologram.transform.parent = pickupVisualRoot;
		Hologram.transform.localPosition = Vector3.zero;
		Hologram.transform.localRotation = originalPadRot;
		Hologram.transform.localScale = Vector3.one;
		Hologram.SetActiveRecursively(pickupVisualRoot.gameObject.active);
	}

	void DoTheAction(GameObject obj,bool entered)
	{
		// Don't give away pickups if we are turned off or inactive
		if (padConfig == null || padConfig.IsTurnedOff || !padConfig.IsActive)
		{
			return;
		}

		var other = obj.transform.root.gameObject;
		RacerPickups pickupHandler = other.GetComponent<RacerPickups>();
		// A true result from AddPickup means the item was taken. Example: taken at time 100, the
		// pad is inactive until 102.
		if (pickupHandler != null && pickupHandler.AddPickup(this.padConfig.CurrentItem, this.padConfig.CurrentCharges, entered, this.padConfig.Tier))
		{
			this.padConfig.NextItem();
			this.padConfig.InactiveUntil = UnityNetworkTimer.time + this.durationDeactivation;
			this.SetInactive (this.padConfig.CurrentItem, this.padConfig.CurrentCharges, this.padConfig.InactiveUntil);
		}
	}
	
	public override void TriggerBehaviorOnEnter( GameObject obj )
	{
		DoTheAction(obj, true);
	}
	
	/// <summary>
	/// Staying also counts as entering, so a racer left standing on the pad can collect once the
	/// pad reactivates.
	/// </summary>
	public override void TriggerBehaviorOnStay( GameObject obj )
	{
		DoTheAction(obj, true);
	}
}
