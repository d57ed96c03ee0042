/*
 * Spawns a target at each checkpoint from one requested position, alternating between upper and
 * center alignment. The static counter is shared by all instances, so the alternation runs across
 * the whole track; Init resets it, and each clone is parented to its checkpoint.
 */
using System.Collections.Generic;
using UnityEngine;
using QRCModuleInterface;

public class TargetSpawnBehaviour : ISpawnBehaviour
{
    private static int Count { get; set; }
    public static void Init()
    {
        Count = 0;
    }
    public List<GameObject> Spawn(ICheckpoint checkpoint, Spawnable spawn)
    {
        ++Count;
        // Calls 1, 3 and 5 take the upper position; calls 2 and 4 take the center.
        bool isCenterSpawn = (Count % 2 == 0);
        
        List<Vector3> positions = spawn.GetPositions(1, isCenterSpawn ? CheckpointSpawner.Align.CENTER : CheckpointSpawner.Align.Upper, checkpoint);
        
        List<GameObject> goList = new List<GameObject>();

        foreach (Vector3 pos in positions)
        {
            GameObject obj = GameObject.Instantiate(spawn.SpawnDescriptor.Obj, pos, checkpoint.UnityObject.transform.rotation) as GameObject;
            // Parenting keeps the target with the checkpoint object.
            obj.transform.parent = checkpoint.UnityObject.transform;
            spawn.ClearDescriptor();
            goList.Add(obj);
        }
        return goList;
    }
}
