/*
 * An AI path component on a waypoint copies itself one waypoint further at Start. The first
 * waypoint of path gets a new FuzzyPath holding the rest of the sequence, whose own Start repeats
 * the step until the rest is empty. With applyInBothDirections, the last waypoint also gets the
 * reversed path ending at this waypoint, with the direction flipped. Before adding, Contains skips
 * any waypoint that already holds a path starting with the same sequence.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine; 
using QRCModuleInterface.Ai.Paths;


	public class FuzzyPath : MonoBehaviour, IAiPath
	{	

		public bool shortest = false;
		public bool energy = false;
		public QRCModuleInterface.Ai.Paths.PathDifficulty difficulty = QRCModuleInterface.Ai.Paths.PathDifficulty.MEDIUM;
		
		public bool applyInBothDirections = false;
		
		public Waypoint[] path;
		
		public TrackDirection direction = TrackDirection.FORWARD;
		
		public bool IsEasy()
		{
			return difficulty == QRCModuleInterface.Ai.Paths.PathDifficulty.EASY;
		}

		public bool IsMedium()
		{
			return difficulty == QRCModuleInterface.Ai.Paths.PathDifficulty.MEDIUM;
		}

		public bool IsHard()
		{
			return difficulty == QRCModuleInterface.Ai.Paths.PathDifficulty.HARD;
		}		

		public QRCModuleInterface.Ai.Paths.PathDifficulty Difficulty
		{
			get {  return difficulty; }
		}

		public bool IsShortestPath
		{
			get {  return shortest; }
		}

		public bool IsEnergyPath
		{
			get {  return energy; }
		}

		public TrackDirection Direction
		{
			get	{ return direction; }
		}

		public QRCModuleInterface.IWaypoint[] GetPath()
		{
			return path;
		}

		/// <summary>
		/// On waypoint A with path [B, C, D], B gets [C, D], C gets [D] and D gets nothing; an
		/// empty path adds nothing.
		/// </summary>
		void Start()
		{
			if (path.Length > 0)
			{
				SetPathOnNextWaypoint();

				if(applyInBothDirections)
				{
					// Copies never inherit applyInBothDirections, so only the original component
					// adds a reverse path.
					AddPathBackwards();
				}			
			}
		}

		void SetPathOnNextWaypoint()
		{
			Waypoint nextWaypoint = path.First();
			
			Waypoint[] newPath = GetTail(path).ToArray();

			// Do not add path to last waypoint or the same waypoint
			if (newPath.Length > 0)
			{
				FuzzyPath[] pathsAtWaypoint = nextWaypoint.GetComponents<FuzzyPath>();

				if (!Contains(pathsAtWaypoint, newPath))
				{			
					FuzzyPath fPath = nextWaypoint.gameObject.AddComponent<FuzzyPath>();
					fPath.CopyAttributes(this, false);
					fPath.path = newPath;
				}
			}
		}

		void AddPathBackwards()
		{
			Waypoint startWaypoint = path.Last();

			Waypoint[] newPath = GetTail(path.Reverse()).ToArray();
			// For path [B, C, D] on A, the copy placed at D holds [C, B, A].
			newPath = newPath.Concat(new Waypoint[]{ GetComponent<Waypoint>() }).ToArray();

			FuzzyPath[] pathsAtWaypoint = startWaypoint.GetComponents<FuzzyPath>();

			if (!Contains(pathsAtWaypoint, newPath))
			{            
				FuzzyPath fPath = startWaypoint.gameObject.AddComponent<FuzzyPath>();
				fPath.CopyAttributes(this, true);
				fPath.path = newPath;
			}	
		}

		IEnumerable<Waypoint> GetTail(IEnumerable<Waypoint> list)
		{
			return list.Skip(1);
		}

		void CopyAttributes(FuzzyPath path, bool oppositeDirection)
		{
			shortest = path.shortest;
			energy = path.energy;
			difficulty = path.difficulty;
			
			if(oppositeDirection)
			{
				if(path.direction == TrackDirection.FORWARD)
				{
					direction = TrackDirection.BACKWARD;				
				}
				else
				{
					direction = TrackDirection.FORWARD;				
				}				
			}
			else
			{
				direction = path.direction;
			}
		}

		bool Contains(FuzzyPath[] paths, IList<Waypoint> path)
		{
			foreach (FuzzyPath pPath in paths)
			{				
				if (pPath.StartsWith(path))
				{
					return true;
				}
			}	

			return false;
		}

		bool StartsWith(IList<Waypoint> path)
		{
			// This is true when this path is at least as long and begins with the given sequence,
			// so an existing [C, D, E] blocks adding [C, D]; an empty sequence always matches.
			if ((this.path.Length >= path.Count()))
			{
				for (int i = 0; i < this.path.Length; i++)
				{
					if (i == path.Count)
					{
						break;
					}

					if (!path[i].Equals(this.path[i]))
					{
						return false;
					}
				}

				return true;
			}
			return false;
		}
	}
