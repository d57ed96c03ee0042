/*
 * Plans and steps through the waypoints an AI racer follows in one track direction. waypointQueue
 * holds the plan and waypointIndex sits one past the target, so after a step TargetWaypoint is
 * queue[waypointIndex - 1]. When the plan runs out, or a queued waypoint is reported changed, the
 * queue is rebuilt from lastWaypoint by choosing an authored path or by following successors.
 * After each move FindCurrentSegment picks the segment from lastWaypoint to the target.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using QRCModuleInterface.Ai.Paths;
using UnityEngine;
using QRCModuleInterface.Ai.BehaviourData;
using LORVOLIA.GameIndependent.Shared.DebugLog;

namespace QRCModuleInterface.Ai.Behaviours
{
    public class PathfindingBehaviour : AFuzzyPilotBehaviour
    {
        /// <summary>
        /// One past TargetWaypoint in the queue; when it reaches the queue count the target is the
        /// last planned waypoint, and NextWaypoint rebuilds.
        /// </summary>
        private int waypointIndex;
        private List<IWaypoint> waypointQueue;
        private TrackDirection direction;

        /// <summary>
        /// Refreshed only by GetAPath when a pilot exists; while it is null, GetARandomPath picks
        /// uniformly.
        /// </summary>
        private PathfindingBehaviourData pb;
        /// <summary>
        /// The waypoint being left. Rebuilds start here and Activate reaches the track root through
        /// it, so it must be set before Activate.
        /// </summary>
        private IWaypoint lastWaypoint;
        private IWaypoint targetWaypoint;
        private IPathSegment lastSegment;
        private IPathSegment currentSegment;

        public IWaypoint TargetWaypoint {
            get 
            {
                return targetWaypoint;
            }
            private set 
            {
                targetWaypoint = value;
            }
        }

        public IPathSegment CurrentSegment {
            get 
            {
                return currentSegment;
            }
            private set 
            {
                currentSegment = value;
            }
        }

        /// <summary>
        /// Steps to the first successor while the checkpoint just left had several. Example: start
        /// has two successors, the first being A, and A has one successor B; the loop visits A,
        /// then B, and returns B. Each visited checkpoint needs a successor.
        /// </summary>
        public static ICheckpoint FindEndOfBranch(ICheckpoint start, TrackDirection direction)
        {
            ICheckpoint current = start;
            ICheckpoint[] temp;

            do
            {
                temp = current.GetSuccessors(direction);
                current = temp[0];
            } while (temp.Length > 1);

            return current;
        }

        /// <summary>
        /// No pilot, so path choice ignores energy and weights. NextWaypoint then leaves
        /// lastWaypoint as start, the target as queue[1] and waypointIndex at 2.
        /// </summary>
        public PathfindingBehaviour(TrackDirection dir, IWaypoint start)
            : base(null)
        {
            direction = dir;
            waypointQueue = new List<IWaypoint>(32);
            waypointQueue.Add(start);

            // setup an easy queue
            FindPathUntilBranch(start);

            // move to first waypoint
            waypointIndex = 1;
            SetTargetWaypoint(waypointQueue[waypointIndex]);

            NextWaypoint();

            // Must follow NextWaypoint, which sets the lastWaypoint that Activate reads.
            Activate();
        }

        /// <summary>
        /// start is left and next is the target. waypointIndex 2 equals the queue count, so the
        /// first NextWaypoint call rebuilds from next.
        /// </summary>
        public PathfindingBehaviour(TrackDirection dir, IWaypoint start, IWaypoint next)
            : base(null)
        {
            direction = dir;
            waypointQueue = new List<IWaypoint>(32);
            waypointQueue.Add(start);
            waypointQueue.Add(next);

            lastWaypoint = start;
            waypointIndex = 2;
            SetTargetWaypoint(next);
            FindCurrentSegment();

            Activate();
        }

        public PathfindingBehaviour(AFuzzyPilot pilot, TrackDirection dir, IWaypoint start)
            : base(pilot)
        {
            direction = dir;
            waypointQueue = new List<IWaypoint>(32);
            waypointQueue.Add(start);

            // setup an easy queue
            FindPathUntilBranch(start);

            // move to first waypoint
            waypointIndex = 1;
            SetTargetWaypoint(waypointQueue[waypointIndex]);

            NextWaypoint();

            Activate();
        }

        public void PreviousWaypoint()
        {
            try
            {
                // Below 3 there is no earlier waypoint to step back to, so nothing changes.
                if (waypointIndex >= 3)
                {
                    // move back to last waypoint
                    lastWaypoint = waypointQueue[waypointIndex - 3];
                    // Example: at waypointIndex 4 the target is queue[3]; afterwards last is
                    // queue[1], the target is queue[2] and waypointIndex is 3, which keeps the
                    // one-past rule.
                    SetTargetWaypoint(waypointQueue[waypointIndex - 2]);
                    waypointIndex -= 1;
                    FindCurrentSegment();
                }
            }
            catch (Exception e)
            {
                DebugLog.Error("Something went wrong after waypoint " + TargetWaypoint + " (index:" + waypointIndex + ", count:" + waypointQueue.Count + ")", e);
            }
        }

        public void NextWaypoint()
        {
            try
            {
                // store last wp
                lastWaypoint = waypointQueue[waypointIndex - 1];

                // take next if queue is at end
                if(waypointIndex == waypointQueue.Count)
                {
                    // Example: with five waypoints queued and waypointIndex 5, lastWaypoint is
                    // queue[4]. The queue is refilled from it, then the target becomes the new
                    // queue[0] and waypointIndex becomes 1.
                    waypointQueue.Clear();
                    waypointIndex = 0;
                    FindPathFromLastWaypoint();
                }

                SetTargetWaypoint(waypointQueue[waypointIndex]);
                waypointIndex += 1;

                FindCurrentSegment();
            }
            catch (Exception e)
            {
                DebugLog.Error("Something went wrong after waypoint " + TargetWaypoint + " (index:" + waypointIndex + ", count:" + waypointQueue.Count + ")", e);
            }
        }

        public bool QueueContains(IWaypoint wp)
        {
            return waypointQueue.Contains(wp);
        }

        public override void Activate()
        {
            // Removing before adding keeps a repeated Activate from subscribing the handler twice.
            lastWaypoint.Root.OnChangedWaypoints -= OnWaypointsChanged;
            lastWaypoint.Root.OnChangedWaypoints += OnWaypointsChanged;
        }

        public override void Deactivate()
        {
            lastWaypoint.Root.OnChangedWaypoints -= OnWaypointsChanged;
        }

        private void OnWaypointsChanged(IWaypoint[] waypoints)
        {
            // check if any of the changed waypoints are in our queue
            foreach (var x in waypoints)
            {
                // One match is enough: the queue is rebuilt from lastWaypoint as in NextWaypoint,
                // and break prevents repeat rebuilds for the same event.
                if (waypointQueue.Contains(x))
                {
                    waypointQueue.Clear();
                    waypointIndex = 0;
                    FindPathFromLastWaypoint();
                    SetTargetWaypoint(waypointQueue[waypointIndex]);
                    waypointIndex += 1;
                    FindCurrentSegment();
                    break;
                }
            }
        }

        private void FindPathFromLastWaypoint()
        {
            var paths = lastWaypoint.GetPaths(direction);
            var successors = lastWaypoint.GetSuccessors(direction);
            // Authored paths from lastWaypoint take priority. With none, a single successor is
            // followed to the next branch, and any other successor count gets a random walk.
            if (paths.Length > 0)
            {
                // chance to choose path
                waypointQueue = waypointQueue.Concat(GetAPath(paths)).ToList();
            }
            // end of branch
            else if (successors.Count() == 1)
            {
                // find next branch
                FindPathUntilBranch(lastWaypoint);
            }
            else
            {
                // random direction
                IWaypoint next = GetRandomEntry(successors);
                waypointQueue.Add(next);
                // While the newest waypoint has several successors another one is chosen at
                // random; the walk ends at a waypoint with a single successor or none.
                while (next.GetSuccessors(direction).Length > 1)
                {
                    // random direction
                    next = GetRandomEntry(next.GetSuccessors(direction));
                    waypointQueue.Add(next);
                }
            }
        }

        /// <summary>
        /// Takes the first energy path only when a pilot exists and its energy is below
        /// UseEnergyPathWhenUnder; otherwise it takes a weighted random path. Also refreshes pb for
        /// GetARandomPath.
        /// </summary>
        private IWaypoint[] GetAPath(IAiPath[] paths)
        {
            if (pilot != null)
            {
                pb = pilot.GetCurrentPathfindingBehaviour();
                EnergyBehaviourData eb = pilot.GetCurrentEnergyBehaviour();
                // if energy is low, use energy path
                if(pilot.GetCurrentEnergy() < eb.UseEnergyPathWhenUnder)
                {
                    // do we have an energy path?
                    var energyPath = GetEnergyPath(paths);
                    if (energyPath != null)
                    {
                        // take it
                        return energyPath.GetPath();
                    }
                }
            }
            return GetARandomPath(paths).GetPath();
        }

        private IAiPath GetEnergyPath(IAiPath[] paths)
        {
            foreach (var x in paths)
            {
                if (x.IsEnergyPath)
                {
                    return x;
                }
            }
            return null;
        }

        private IAiPath GetARandomPath(IAiPath[] paths)
        {
            IAiPath chosenPath = null;
            if (pb != null)
            {
                int i = UnityEngine.Random.Range(0, 100);
                int[] rates = GetDifficultyRates();

                int d = 0;

                // i runs from 0 to 99, and weights are subtracted in order until one is not below
                // the remainder. With weights 20, 30, 30, 20 and i = 45: 20 < 45 leaves 25 and d =
                // 1; 30 is not below 25, so the pick is easy. With i = 20 the loop stops at d = 0.
                while (rates[d] < i)
                {
                    i -= rates[d];
                    d += 1;
                }

                if(d == 0)
                {
                    // shortest path
                    foreach (var x in paths)
                    {
                        if(x.IsShortestPath)
                        {
                            return x;
                        }
                    }
                }

                PathDifficulty difficulty;
                if (d == 1)
                {
                    difficulty = PathDifficulty.EASY;
                }
                else if (d == 2)
                {
                    difficulty = PathDifficulty.MEDIUM;
                }
                else
                {
                    difficulty = PathDifficulty.HARD;
                }
                chosenPath = GetAPath(paths, difficulty);
            }
            // With no weights, or no path of the drawn difficulty, the choice is uniform among all
            // paths.
            if (chosenPath != null)
            {
                return chosenPath;
            }

            return GetRandomEntry(paths);
        }

        private IAiPath GetAPath(IAiPath[] paths, PathDifficulty d)
        {
            List<IAiPath> list = new List<IAiPath>();
            foreach (var x in paths)
            {
                if (x.Difficulty == d)
                {
                    list.Add(x);
                }
            }

            if (list.Count > 0)
            {
                return GetRandomEntry(list);
            }
            else
            {
                return null;
            }
        }

        /**
        * Returns a random entry from the given list.
        *
        * @param <T>  Type of list elements.
        * @param list Source list.
        * @return Random entry.
        */
        private T GetRandomEntry<T>(IList<T> list)
        {
            // Unity's int Range excludes the max, so each index from 0 to Count - 1 is equally
            // likely; the list must be non-empty.
            return list[UnityEngine.Random.Range(0, list.Count)];
        }

        private int[] GetDifficultyRates()
        {
            // The order must match the d values in GetARandomPath: 0 shortest, 1 easy, 2 medium, 3
            // hard.
            return new int[] {pb.UseShortestPath, pb.UseEasyPath, pb.UseMediumPath, pb.UseHardPath };
        }

        /// <summary>
        /// Adds current's first successor and keeps going while the newest waypoint has exactly one
        /// successor; the first waypoint with zero or several successors is added and ends the run.
        /// current must have at least one successor.
        /// </summary>
        private void FindPathUntilBranch(IWaypoint current)
        {
            IWaypoint[] temp = current.GetSuccessors(direction);
            do
            {
                current = temp[0];
                // A waypoint already in the queue is not added again, and the run ends before it.
                if(waypointQueue.Contains(current))
                {
                    // wait, endless loop ahead!
                    break;
                }
                waypointQueue.Add(current);
                temp = current.GetSuccessors(direction);
            } while (temp.Count() == 1);
        }

        /// <summary>
        /// Returns the element nearest to lastWaypoint by world distance. Ties keep the earlier
        /// index, and the list must be non-empty.
        /// </summary>
        private T GetClosest<T>(IList<T> list) where T : Component
        {
            float min = float.MaxValue;
            int m = 0;
            for (int i = 0; i < list.Count; i++)
            {
                float d = Vector3.Distance(lastWaypoint.Position, list[i].transform.position);
                if (d < min)
                {
                    min = d;
                    m = i;
                }
            }
            return list[m];
        }

        private void SetTargetWaypoint(IWaypoint obj)
        {
            TargetWaypoint = obj;
        }

        /// <summary>
        /// Picks a segment from lastWaypoint whose NextWaypoint is the target, preferring one whose
        /// NextNextWaypoint is the waypoint queued after the target. Example: S1 and S2 both reach
        /// target T and the queue continues T, U. If S1 goes on to U, the loop stops there; if
        /// neither does, S2, the last match, stays.
        /// </summary>
        private void FindCurrentSegment()
        {
            // remember the last path, which might still be true for the next target waypoint
            lastSegment = CurrentSegment;
            CurrentSegment = null;
            IList<IPathSegment> possibleSegments = lastWaypoint.GetPathSegments(direction);
            int targetIndex = waypointQueue.IndexOf(TargetWaypoint) + 1;
            IWaypoint nextTarget = null;
            if (targetIndex < waypointQueue.Count)
            {
                nextTarget = waypointQueue[targetIndex];
            }
            for (int i = 0; i < possibleSegments.Count; i++)
            {
                if (possibleSegments[i].NextWaypoint.Equals(this.TargetWaypoint))
                {
                    CurrentSegment = possibleSegments[i];
                    // see if we found the path which might still be true for the next target waypoint
                    if (nextTarget != null && possibleSegments[i].NextNextWaypoint.Equals(nextTarget))
                    {
                        CurrentSegment = possibleSegments[i];
                        break;
                    }
                }
            }
            // With no match CurrentSegment stays null; the error is only logged.
            if (CurrentSegment == null)
            {
                Debug.LogError("Could not find segment between " + lastWaypoint.ToString() + " and "
                        + TargetWaypoint.ToString());
            }
        }

    }
}
