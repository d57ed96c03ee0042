/*
 * Tracks one racer's laps, stage, last valid checkpoint, lap times and facing direction. Init must
 * run first: it resets state and subscribes to the checkpoint recorder, whose CheckpointChanged
 * events drive OnNewCheckpoint, which advances laps at the start/finish checkpoint. Update checks
 * direction every frame, and OnDestroy unsubscribes. A time of -1 means not yet set.
 */
using UnityEngine;
using QRCModuleInterface.Racer;
using QRCModuleInterface;

public class RacerTimer : MonoBehaviour
{
    public delegate void LapChangedEventHandler(IRacerBase sender, int lap, bool finalLap);
    public delegate void BestLapTimeEventHandler(IRacerBase sender, float time);
    public delegate void WrongDirectionChangedEventHandler(IRacerBase sender, bool wrongDir);


    public event LapChangedEventHandler LapChanged;
    public event BestLapTimeEventHandler BestLapTimeChanged;
    public event WrongDirectionChangedEventHandler WrongDirectionChanged;
    public CheckpointEventHandler InvalidCheckpointPassed;

    private ARace match;
    private IRacerBase racer;
    private ICheckpointRecorder	 checkpointSystem;

    private float		currentLapStartTime	= 0,
                        bestLapTime			= 0,
                        racerEndTime		= 0;

    public TrackDirection RaceDirection { get; private set; }
    public bool IsWrongDirection { get; protected set; } = false;

    public ICheckpoint LastValidCheckpoint { get; private set; }
    public ICheckpoint CurrentStage { get; private set; }
    private float maxAngleCos;
    public float maxAngleBackwards = 90;
    /// <summary>
    /// This is 0 before the first start/finish crossing and each crossing adds one. With 3 laps the
    /// fourth crossing makes it 4 and ends the race.
    /// </summary>
    protected int	currentLap;

    public int CurrentLap
    {
        // The reported lap stays in 1..MaxLaps, or is at least 1 when MaxLaps is 0, which means no
        // lap limit and no finish.
        get { return MaxLaps > 0 ? Mathf.Clamp(currentLap, 1, MaxLaps) : Mathf.Max(1, currentLap); }
    }

    public int MaxLaps { get; private set; }

    public bool HasStartedRace
    {
        get { return HasStartedFirstLap; }
    }

    public bool HasFinishedRace
    {
        get { return MaxLaps != 0 && currentLap > MaxLaps; }
    }

    private bool HasStartedFirstLap
    {
        get { return currentLap > 0; }
    }

    private bool HasFinishedFirstLap
    {
        get { return bestLapTime != -1; }
    }

    public float CurrentLapTime
    {
        get { return HasStartedFirstLap && !HasFinishedRace ? Time.time - currentLapStartTime : 0f; }
    }

    public float BestLapTime
    {
        get { return HasFinishedFirstLap ? bestLapTime : 0; }
    }
    
    public float EndTime
    {
        // The finish time relative to the race start, or -1 until the racer finishes.
        get { return HasFinishedRace && match != null && match.LapCount > 0 ? racerEndTime - match.StartTime : -1; }
    }

    public void Init(ARace match, IRacerBase racer, ICheckpointRecorder checkpointSystem, int maxLaps, TrackDirection direction)
    {
        this.match					= match;
        this.RaceDirection          = direction;
        this.racer					= racer;
        this.checkpointSystem		= checkpointSystem;
        currentLap					= 0;
        MaxLaps						= maxLaps;
        currentLapStartTime = bestLapTime = racerEndTime = -1;

        checkpointSystem.CheckpointChanged += OnNewCheckpoint;
    }

    private void OnNewCheckpoint(object sender, ICheckpoint newCheckpoint)
    {
        // A checkpoint is accepted only if it follows the last valid one in the race direction,
        // and the first one is always accepted. A rejected checkpoint goes to
        // InvalidCheckpointPassed and changes no state.
        bool accept = LastValidCheckpoint != null ? LastValidCheckpoint.IsPredecessorOf( newCheckpoint, RaceDirection ) : true;
        
        if ( accept )
        {
            LastValidCheckpoint = newCheckpoint;

            if(LastValidCheckpoint.IsStageStart)
            {
                CurrentStage = LastValidCheckpoint;
            }

            if ( LastValidCheckpoint.IsStartFinish )
                OnNewLap();

            // Each accepted checkpoint re-announces the current direction flag.
            WrongDirectionChanged?.Invoke(racer, IsWrongDirection);
        }
        else
        {
            InvalidCheckpointPassed?.Invoke(this, newCheckpoint);
        }
    }

    private void OnDestroy()
    {
        if (checkpointSystem != null)
            checkpointSystem.CheckpointChanged -= OnNewCheckpoint;

        match					= null;
        racer					= null;
        checkpointSystem		= null;
    }
    
    private void OnNewLap()
    {
        currentLap++;
        // True on the crossing that completes the last lap, e.g. currentLap 4 with MaxLaps 3.
        bool isFinalLap = MaxLaps > 0 && currentLap == MaxLaps + 1;

        if ( HasStartedFirstLap )
        {
            float time = Time.time - currentLapStartTime;

            // The crossing that starts lap 1 measures no lap, so only crossings from lap 2 onward
            // can set a best time.
            if (currentLap > 1 && (bestLapTime == -1 || time < bestLapTime))
            {
                bestLapTime = time;
                BestLapTimeChanged?.Invoke(racer, bestLapTime);
            }

            if ( isFinalLap)
            {
                racerEndTime = Time.time;
            }
        }

        // This is raised before the lap start time resets, so handlers reading CurrentLapTime see
        // the time since the previous crossing, or 0 once the race has ended.
        LapChanged?.Invoke(racer, CurrentLap, isFinalLap);
        currentLapStartTime = Time.time;
    }

    private void Start()
    {
        // This is computed once, so later changes to maxAngleBackwards have no effect.
        maxAngleCos = Mathf.Cos(maxAngleBackwards * Mathf.Deg2Rad);
    }

    protected void Update()
    {
        CheckDirection();
    }

    private void CheckDirection()
    {
        // With no subscriber this is skipped and IsWrongDirection stays unchanged.
        if(WrongDirectionChanged != null)
        {
            bool wrongDir = false;

            if ( racer.CheckpointRecorder.CurrentCheckpoint != null )
            {
                Vector3[] forwardVectors;
                if (RaceDirection == TrackDirection.BACKWARD)
                    forwardVectors = racer.CheckpointRecorder.CurrentCheckpoint.BackwardRaceDirections;
                else
                    forwardVectors = racer.CheckpointRecorder.CurrentCheckpoint.ForwardRaceDirections;

                bool matchingRaceDir = false;
                foreach (var raceDir in forwardVectors)
                {
                    // Facing within 90 degrees of any race direction of the current checkpoint
                    // counts as correct.
                    if (Vector3.Dot(racer.UnityObject.transform.forward, raceDir) >= 0)
                    {
                        matchingRaceDir = true;
                        break;
                    }
                }

                if( !matchingRaceDir)
                {
                    //overshot checkpoint, and fly back from a later checkpoint?
                    Vector3 dirToCp = (this.racer.UnityObject.transform.position - this.racer.CheckpointRecorder.CurrentCheckpoint.Position).normalized;
                    // Otherwise the racer is wrong only if its heading is more than
                    // maxAngleBackwards degrees from the vector from checkpoint to racer. At the
                    // default 90 this means heading back toward the checkpoint.
                    float dot = Vector3.Dot(racer.UnityObject.transform.forward, dirToCp);
                    if (dot < maxAngleCos)
                    {
                        wrongDir = true;
                    }
                }    
            }

            // The event fires only when the state changes.
            if (wrongDir != IsWrongDirection)
            {
                IsWrongDirection = wrongDir;
                WrongDirectionChanged(racer, wrongDir);
            }
        }
    }
}
