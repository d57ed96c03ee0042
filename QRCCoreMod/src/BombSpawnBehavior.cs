/*
 * Spawns the spawnable's descriptor object at each position computed for a checkpoint, using the
 * checkpoint's rotation, and returns the created objects. The constructor ignores its arguments.
 */
using LORVOLIA.GameIndependent.Shared.DataMapping;
using QRCModuleInterface;
using System.Collections.Generic;
using UnityEngine;

class BombSpawnBehavior : ISpawnBehaviour
{
    public BombSpawnBehavior(int bombPickupId, int tier)
    { }

    public List<GameObject> Spawn(ICheckpoint checkpoint, Spawnable spawn)
    {
        // Requests one center-aligned position on the checkpoint.
        List<Vector3> positions = spawn.GetPositions(1, CheckpointSpawner.Align.CENTER, checkpoint);
        List<GameObject> goList = new List<GameObject>();

        GameObject g;
        foreach (Vector3 position in positions)
        {
            g = Object.Instantiate(spawn.SpawnDescriptor.Obj, position, checkpoint.UnityObject.transform.rotation) as GameObject;
            spawn.ClearDescriptor();
            goList.Add(g);
        }

        return goList;
    }
}
