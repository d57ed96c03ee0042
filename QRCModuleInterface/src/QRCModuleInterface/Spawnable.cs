/*
 * Computes spawn positions in a row across a checkpoint. Slots are spaced by the object's combined
 * radii, capped by the doubled track width, laid out from the left, from the right or around the
 * centre, and dropped onto the track by raycast.
 */
using System.Collections.Generic;
using UnityEngine;
using LORVOLIA.GameIndependent.Shared.Utility;

namespace QRCModuleInterface
{
    public class Spawnable
    {
        public ObjectDescriptor SpawnDescriptor { get; protected set; }

        public Spawnable(ObjectDescriptor spawn)
        {
             SpawnDescriptor = spawn;
        }

        /// <summary>
        /// The property returns a copy of the struct, so Clear runs on a local that is then written
        /// back.
        /// </summary>
        public virtual void ClearDescriptor()
        {
            ObjectDescriptor descriptor = SpawnDescriptor;
            descriptor.Clear();
            SpawnDescriptor = descriptor;
        }

        public virtual List<Vector3> GetPositions(int number, CheckpointSpawner.Align align, ICheckpoint checkpoint)
        {
            float trackWidth = checkpoint.TrackWidth * 2;
            // Slot width is twice the summed radii, at least 0.1. E.g. TrackWidth 5, splash 0.5
            // and bounds 1 give width 10 and at most three slots of 3.
            float diameter = (SpawnDescriptor.SplashRadius + SpawnDescriptor.BbRadius) * 2f;

            if (diameter < 0.1f)
                diameter = 0.1f;

            int maxObjects = Mathf.FloorToInt(trackWidth / diameter);

            Debug.Log("CP TrackWidth: " + trackWidth + ", MaxObjects: " + maxObjects + ", Align: " + align);
            var result = new List<Vector3>();

            if (number > maxObjects)
            {
                number = maxObjects;
                Debug.LogWarning("Adjusted max objects to spawn! Provided amount did not fit on the track");
            }
            // This runs after the cap, so a track too narrow for one slot still gets one position.
            if ( !(number > 0) )
            {
                number = 1;
                Debug.LogWarning("Adjusted max objects to spawn! Provided amount was 0");
            }

            Transform trans = checkpoint.UnityObject.transform;
            Vector3 left = trans.position - trans.right * trackWidth * 0.5f;
            Vector3 right = trans.position + trans.right * trackWidth * 0.5f;

            Vector3 start, end;
            if( align == CheckpointSpawner.Align.CENTER)
            {
                // Start moves left of the middle by half the row's length. With 3 slots of 3 on
                // width 10 the offset is 0.45, so the slots fall at 2, 5 and 8 from the left edge.
                float relativeOffset = trackWidth > 0 ? (number * 0.5f) * diameter / trackWidth : 0;
                Debug.Log("Relative Offset is " + relativeOffset);
                start = Vector3.Lerp(left, right, 0.5f - relativeOffset );
                end = right;
            }
            else if( align == CheckpointSpawner.Align.LEFT )
            {
                start = left;
                end = right;
            }
            else
            {
                start = right;
                end = left;
            }

            Vector3 direction = end - start;
            float maxDistance = Vector3.Distance(start, end);
            
            Debug.DrawRay(start, Vector3.up * 100, Color.green, 1000000f);
            Debug.DrawRay(end, Vector3.up * 100, Color.blue, 1000000f);

            Ray trackLine = new Ray(start, direction / maxDistance);
            
            for (int i = 0; i < number; i++)
            {
                float distance = diameter * (i + 0.5f);

                Debug.Log("Finding point on ray on line distance " + distance + " in direction " + align);

                Vector3 pos = trackLine.GetPoint(distance);

                Debug.DrawRay(pos, Vector3.up * 10, Color.magenta, 1000000f);
                Debug.DrawRay(start, (end - start) / maxDistance, Color.gray, 100000 );

                RaycastHit hit;
                // Casts up to 500 units along the checkpoint's local down onto the Track layer;
                // without a hit the point stays on the line.
                if (Physics.Raycast(pos, trans.rotation * -Vector3.up, out hit, 500, LORVOLIAGameObject.GetLayerMask("Track")))
                {
                    pos = hit.point;
                }

                result.Add(pos);
            }

            return result;
        }

        
    }
}
