/*
 * Orders deathmatch players by more kills first, then fewer deaths, then earlier last kill time.
 * Each comparison reads the counters from each racer's CountingRacerDeathRespawnBehaviour.
 */
using System.Collections.Generic;
using UnityEngine;
using QRCModuleInterface;

public class DeathMatchRacerSorter : IComparer<IPlayer>
{
    private DeathMatchRace match;

    public DeathMatchRacerSorter(DeathMatchRace match)
    {
        this.match = match;
    }

    public int Compare(IPlayer p1, IPlayer p2)
    {
        // The same player must compare equal.
        if (p1 == p2)
        {
            return 0;
        }

        CountingRacerDeathRespawnBehaviour timer1 = p1.Racer.UnityObject.GetComponent<CountingRacerDeathRespawnBehaviour>();
        CountingRacerDeathRespawnBehaviour timer2 = p2.Racer.UnityObject.GetComponent<CountingRacerDeathRespawnBehaviour>();

        if (timer1 == null || timer2 == null)
        {
            Debug.LogError("A racer on the track has no RacerTimer component attached! Check your setup!");
            // A racer without the counter is logged and compares as a tie.
            return 0;
        }

        // first tiebreaker: total kills
        if(timer1.Kills != timer2.Kills)
        {
            // Kills of 7 against 4 give -3, so p1 sorts ahead.
            return timer2.Kills - timer1.Kills;
        }

        // second tiebreaker: total deaths
        if (timer1.Deaths != timer2.Deaths)
        {
            // Kills are equal here, and fewer deaths sorts first.
            return timer1.Deaths - timer2.Deaths;
        }

        // third tiebreaker: last killtime
        return timer1.LastKillTime > timer2.LastKillTime ? 1 : (timer1.LastKillTime < timer2.LastKillTime ? -1 : 0);
    }
}
