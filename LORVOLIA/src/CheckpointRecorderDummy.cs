using UnityEngine;
using QRCModuleInterface;
using QRCModuleInterface.Racer;

/// <summary>
/// Test twin of CheckpointSystem: holds the checkpoint it was given.
/// </summary>
public class CheckpointRecorderDummy : MonoBehaviour, ICheckpointRecorder
{
    public event CheckpointEventHandler CheckpointChanged;

    public ICheckpoint CurrentCheckpoint { get; private set; }

    public void Init(ICheckpoint first)
    {
        CurrentCheckpoint = first;
        if (CheckpointChanged != null)
        {
            CheckpointChanged(this, first);
        }
    }
}
