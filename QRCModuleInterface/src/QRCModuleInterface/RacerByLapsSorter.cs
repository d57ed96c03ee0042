/*
 * Orders players for a race ranking with the leader first, using components on each player's racer
 * object. Compare ranks first by final death time, then by progress from each RacerTimer: started
 * or not, stage, end time, lap, and finally distance to the next checkpoint or stage. The stage
 * list is read from the race's track info on first need and cached for the sorter's lifetime,
 * reordered for backward races.
 */
using UnityEngine;
using QRCModuleInterface.Racer;
using QRCModuleInterface;
using System.Collections.Generic;
using System.Linq;

namespace QRCModuleInterface
{
    public class RacerByLapsSorter : IComparer<IPlayer>
    {
        private ARace match;
        private IList<ICheckpoint> stages;
        private bool backward = false;
        
        public RacerByLapsSorter(ARace match)
        {
            this.match = match;
            backward = match.Direction == TrackDirection.BACKWARD;
        }

        /// <summary>
        /// A negative result puts p1 ahead; identical players, or a sorter without a race, compare
        /// equal.
        /// </summary>
        public virtual int Compare(IPlayer p1, IPlayer p2)
        {
            if ( ReferenceEquals(p1, p2) || match == null)
                return 0;
            
            //PHASE 1: sort all racers that finished, by their finish time
            {
                RacerDeathRespawnBehaviour rdr1 = p1.Racer.UnityObject.GetComponent<RacerDeathRespawnBehaviour>();
                RacerDeathRespawnBehaviour rdr2 = p2.Racer.UnityObject.GetComponent<RacerDeathRespawnBehaviour>();
                // A missing component gives -1. When the values differ, a negative value ranks
                // that player ahead, otherwise the larger time ranks first, e.g. f1 = 10 and f2 =
                // 12 return 1 and put p2 ahead.
                float f1 = rdr1 != null ? rdr1.FinalDeathTime : -1;
                float f2 = rdr2 != null ? rdr2.FinalDeathTime : -1;

                if( f1 != f2 )
                {
                    if (f1 < 0)
                        return -1;
                    else if (f2 < 0)
                        return 1;
                    else
                        return f2 > f1 ? 1 : -1;
                }
            }
            
            
            if (stages == null)
            {
                stages = match.TrackInfo.StageCheckpoints;

                // The list is reversed and its old first entry moved back to the front, e.g. [A,
                // B, C] becomes [C, B, A] and then [A, C, B].
                if (backward)
                {
                    stages = stages.Reverse().ToList();

                    //move last stage to the front
                    var last = stages.Last();
                    stages.Remove(last);
                    stages.Insert(0, last);
                }
            }

            RacerTimer rt1 = p1.Racer.UnityObject.GetComponent<RacerTimer>();
            RacerTimer rt2 = p2.Racer.UnityObject.GetComponent<RacerTimer>();

            // Without both timers they compare equal. Past this, a started racer ranks ahead of an
            // unstarted one, a racer with a stage ahead of one without, and one with an end time
            // ahead of one without, with earlier end times first.
            if ( rt1 == null || rt2 == null )
                return 0;

            //Phase 2: sort all racers, by stage and last checkpoint
            {
                //not started both, so sort by startup order
                if (!rt1.HasStartedRace && !rt2.HasStartedRace)
                {
                    // Neither has started, so their order in the race's player list decides.
                    return match.Players.IndexOf(p1).CompareTo(match.Players.IndexOf(p2));
                }

                //one of them has started?
                if (rt1.HasStartedRace ^ rt2.HasStartedRace)
                    return rt1.HasStartedRace ? -1 : 1;

                //neither stages exist (i.e. start/finish is the only stage, hardly possible)
                if (rt1.CurrentStage == null && rt2.CurrentStage != null)
                    return 1;
                else if (rt1.CurrentStage != null && rt2.CurrentStage == null)
                    return -1;
                else if (rt1.CurrentStage == null && rt2.CurrentStage == null)
                    return 0;

                // one of them has reached the end goal?
                if (rt1.EndTime <= 0 && rt2.EndTime > 0)
                    return 1;
                else if (rt1.EndTime > 0 && rt2.EndTime <= 0)
                    return -1;
                // both reached the goal? save sort order by end time
                else if (rt1.EndTime > 0 && rt2.EndTime > 0)
                    return (int)Mathf.Sign(rt1.EndTime - rt2.EndTime);

                // A higher lap ranks first: lap 3 against lap 2 gives -1 and puts p1 ahead.
                int lapDist = (rt2.CurrentLap - rt1.CurrentLap);
                if (lapDist != 0)
                    return lapDist;

                // In the same stage, racers at the same last checkpoint are ranked by closeness to
                // its successors. Otherwise they are ranked by closeness to the following stage.
                if (rt1.CurrentStage.Equals(rt2.CurrentStage))
                {
                    if (rt1.LastValidCheckpoint.Equals(rt2.LastValidCheckpoint))
                        return CompareAtSameCheckpoint(rt1, rt2, rt1.LastValidCheckpoint);
                    else
                    {
                        var nextStage = GetNextStage(rt1.CurrentStage);
                        return CompareAtSameStage(rt1, rt2, nextStage);
                    }
                }
                    return CompareStages(rt1.CurrentStage, rt2.CurrentStage);
            }
        }

        private int CompareAtSameCheckpoint(RacerTimer r1, RacerTimer r2, ICheckpoint checkpoint)
        {
            // Each racer's distance is its smallest straight-line distance to any successor in the
            // race direction. An empty successor list leaves both at float.MaxValue and returns 0.
            ICheckpoint[] successors = checkpoint.GetSuccessors(match.Direction);

            float minDist1 = float.MaxValue, 
                  minDist2 = float.MaxValue;

            Vector3 pos1 = r1.transform.position,
                    pos2 = r2.transform.position;

            foreach( var cp in successors)
            {
                Vector3 cpPos = cp.Position;
                float dist1 = Vector3.Distance(pos1, cpPos), 
                      dist2 = Vector3.Distance(pos2, cpPos);

                if( dist1 < minDist1)
                    minDist1 = dist1;

                if (dist2 < minDist2)
                    minDist2 = dist2;
                    
            }

            return minDist1.CompareTo(minDist2);
        }

        private int CompareAtSameStage(RacerTimer r1, RacerTimer r2, ICheckpoint nextStage)
        {
            Vector3 pos1 = r1.transform.position,
                    pos2 = r2.transform.position;
            Vector3 cpPos = nextStage.Position;
            float dist1 = Vector3.Distance(pos1, cpPos),
                  dist2 = Vector3.Distance(pos2, cpPos);

            // The racer nearer the next stage's position ranks first.
            return dist1.CompareTo(dist2);
        }

        private int CompareStages(ICheckpoint w1, ICheckpoint w2)
        {
            int stage1 = stages.IndexOf(w1);
            int stage2 = stages.IndexOf(w2);

            // The operands are swapped so the later stage ranks first. A stage missing from the
            // list gets index -1 and ranks behind all listed stages.
            int comp = stage2.CompareTo(stage1);
            
            return comp;
        }

        private ICheckpoint GetNextStage(ICheckpoint currentCP)
        {
            int i = stages.IndexOf(currentCP) + 1;

            // Wraps past the last stage, so the next stage after the last one is the first.
            if (i == stages.Count)
                i = 0;

            return stages[i];
        }
    }
}
