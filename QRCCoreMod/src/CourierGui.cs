using UnityEngine;
using QRCModuleInterface;
/// <summary>
/// GUI Controller for Courier mode
/// </summary>
public class CourierGui : AbstractRacerGuiController
{

	//packet sprites
	private const string PACKET_SPRITE = "GM_Icon_Courier_Packet";
	private const string NO_PACKET_SPRITE = "GM_Icon_Courier_No_Packet";


	//Countdown Labels
	public GameObject countdownSlider, countdownTime;
	
	// Count of collected packets
	public GameObject safePackets;

	//slots for the packet sprites aka holding slots
	public GameObject[] packetSlots;

	private Courier myRace;

	//change sounds
	public GameObject audioCollect;
	public GameObject audioFull;
	public GameObject audioLost;
	public GameObject audioDeliver;

	//internal variables
	private CourierRacerBehaviour behaviour;
	private int lastHeld;
	private bool skipSound;

	protected override void OnActivation()
	{
		myRace = Match as Courier;

		//get the behaviour
		if (Player != null 
			&& Player.Racer != null 
			&& Player.Racer.UnityObject != null)
		{
			behaviour = Player.Racer.UnityObject.GetComponent<CourierRacerBehaviour>();
		}

		if (behaviour != null)
		{
			lastHeld = behaviour.HeldObjectCount;
			behaviour.OnCollectedChanged += OnCollectedChanged;
			behaviour.OnHeldChanged += OnCurrentlyHeldChanged;
			behaviour.CollectDeniedFull += OnCollectDeniedFull;

			//skip first trigger of sound, cuase it will always trigger, when race reaches gui activation
			skipSound = true;

			//first update
			OnCollectedChanged(behaviour.TotalCollectedObjects);
			// The collected call above set skipSound, so this first held update plays no sound and
			// clears the flag.
			OnCurrentlyHeldChanged(behaviour.HeldObjectCount);
		}
	}

	private void OnCollectDeniedFull(object sender, System.EventArgs e)
	{
		SendObjectMessage(audioFull, "Trigger");
	}

	/// <summary>
	/// Handlers are removed so the behaviour does not keep calling into a deactivated GUI.
	/// </summary>
	protected override void OnDeactivation()
	{
		if (behaviour != null)
		{
			behaviour.OnCollectedChanged -= OnCollectedChanged;
			behaviour.OnHeldChanged -= OnCurrentlyHeldChanged;
			behaviour.CollectDeniedFull -= OnCollectDeniedFull;
		}

		myRace = null;
		behaviour = null;
	}

	protected override void OnUpdate()
	{
		//update time display
		if (myRace != null)
		{
			bool hasTimelimit = myRace.Duration > 0;
			float progress = hasTimelimit ? (myRace.RaceTime / myRace.Duration) : 0f;
			SetSlider(countdownSlider, progress);
			// With no time limit (Duration 0 or less) the bar stays empty and the time reads as
			// dashes; with 120 s duration at 30 s race time the bar is at 0.25 and 90 s remain.
			string raceTimeText = hasTimelimit ? TimeStringFromSeconds(myRace.Duration - myRace.RaceTime) : "--:--:--";
			SetText(countdownTime, raceTimeText);
		}
	}

	private void Awake()
	{
		//gather all references
		countdownSlider = FindChildRecursively("Progress Bar");
		countdownTime = FindChildRecursively("VAR_Time");
		safePackets = FindChildRecursively("VAR_Courier_Save_Packets");
		// The HUD has exactly three packet slots, named with a 1-based suffix.
		packetSlots = new GameObject[3];
		for (int i = 1; i <= packetSlots.Length; i++)
		{
			packetSlots[i-1] = FindChildRecursively("Courier_Packet_Slot_"+i);
		}
		audioCollect = FindChildRecursively("CollectAudio");
		audioFull = FindChildRecursively("FullAudio");
		audioLost = FindChildRecursively("LoseAudio");
		audioDeliver = FindChildRecursively("DeliverAudio");
	}

	/// <summary>
	/// A delivery banks packets and then empties the hand, so the flag set here silences the loss
	/// sound of the held change that follows.
	/// </summary>
	private void OnCollectedChanged(int totalCollected)
	{
		//play the deliver sound unless it is to be skipped, then skip the following held change sound
		if (!skipSound)
		{
			SendObjectMessage(audioDeliver, "Trigger");
		}
		skipSound = true;

		SetText(safePackets, totalCollected.ToString());
	}

	private void OnCurrentlyHeldChanged(int heldObjects)
	{
		//check if loss or gain and play sounds accordingly
		if(heldObjects > lastHeld && !skipSound)
		{
			SendObjectMessage(audioCollect,"Trigger");
		}
		else if(heldObjects < lastHeld && !skipSound)
		{
			SendObjectMessage(audioLost,"Trigger");
		}
		lastHeld = heldObjects;
		skipSound = false;

		if (packetSlots != null)
		{
			// Three slots are filled from the left: with 2 held, slots 0 and 1 show a packet and
			// slot 2 shows the empty sprite.
			for (int i = 0; i < 3; ++i)
			{
				if (i < heldObjects)
				{
					//set the right (first) sprite here
					SetSprite(packetSlots[i], PACKET_SPRITE);
				}
				else
				{
					SetSprite(packetSlots[i], NO_PACKET_SPRITE);
				}
			}
		}
	}
}
