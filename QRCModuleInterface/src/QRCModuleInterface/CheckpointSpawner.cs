/*
 * Unity component that holds a spawnable object, a spawn behaviour and a checkpoint, set in the
 * inspector or through its properties. Spawn passes the checkpoint and spawnable to the behaviour
 * and returns its list of GameObjects.
 */
using System.Collections.Generic;
using UnityEngine;

namespace QRCModuleInterface
{
    public class CheckpointSpawner : MonoBehaviour
    {
        /// <summary>
        /// Spawnable.GetPositions lays out from the right for every value besides CENTER and LEFT.
        /// </summary>
        public enum Align
        {
            CENTER,
            LEFT,
            RIGHT,
            Upper,
        }

        [SerializeField]
        private Spawnable spawnable;
        
        [SerializeField]
        private ISpawnBehaviour spawnBehavior;
        [SerializeField]
        private ICheckpoint checkpoint;

        public Spawnable Spawnable
        {
            get { return spawnable; }
            set { spawnable = value; }
        }

        public ISpawnBehaviour SpawnBehaviour
        {
            get { return spawnBehavior; }
            set { spawnBehavior = value; }
        }

        public ICheckpoint Checkpoint
        {
            get { return checkpoint; }
            set { checkpoint = value; }
        }

        public List<GameObject> Spawn()
        {
            return SpawnBehaviour.Spawn(Checkpoint, this.Spawnable);
        }
        
        
    }

}
