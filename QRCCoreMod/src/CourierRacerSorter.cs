/*
 * Orders players for the Courier standings by their CourierRacerBehaviour state; the same player
 * compared with itself is equal.
 */
using System.Collections.Generic;
using QRCModuleInterface;
using LORVOLIA.GameIndependent.Shared.DebugLog;
using UnityEngine;


/// <summary>
/// Handles sorting all racers of a race by their collected objects
/// </summary>
public class CourierRacerSorter : IComparer<IPlayer>
{
	//match reference
	private Courier match;

	public CourierRacerSorter(Courier match)
	{
		this.match = match;
	}


	public int Compare(IPlayer p1, IPlayer p2)
	{
		if (p1 == p2)
		{
			return 0;
		}
		else
		{
			CourierRacerBehaviour cb1 = p1.Racer.UnityObject.GetComponent<CourierRacerBehaviour>();
			CourierRacerBehaviour cb2 = p2.Racer.UnityObject.GetComponent<CourierRacerBehaviour>();

			// A missing behaviour is logged and the pair is treated as equal.
			if (cb1 == null
				|| cb2 == null)
			{
				DebugLog.Error("A racer on the track has no CourierRacerBehaviour component attached! Check your setup!");
				return 0;
			}

			// More delivered objects ranks first: 5 against 3 returns -2, putting p1 ahead.
			if (cb1.TotalCollectedObjects != cb2.TotalCollectedObjects)
			{
				return cb2.TotalCollectedObjects - cb1.TotalCollectedObjects;
			}

			// On equal totals the player holding fewer objects ranks first, then the one with the
			// earlier last pickup.
			if (cb1.HeldObjectCount != cb2.HeldObjectCount)
			{
				return cb1.HeldObjectCount - cb2.HeldObjectCount;
			}

			// Equal pickup times compare equal.
			return cb1.LastCollectedTime > cb2.LastCollectedTime ? 1 : (cb1.LastCollectedTime < cb2.LastCollectedTime ? -1 : 0);
		}
	}
}
