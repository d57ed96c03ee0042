/*
 * Holds the obstacle distances to the left, front and right, with float.MaxValue meaning that
 * direction had no hit.
 */
namespace QRCModuleInterface.Ai
{
    using UnityEngine;

    public class DirectionInput
    {
        public bool HasHit { get { return HasLeftHit || HasFrontHit || HasRightHit; } }
        public bool HasLeftHit { get { return LeftDistance != float.MaxValue; } }
        public bool HasFrontHit { get { return FrontDistance != float.MaxValue; } }
        public bool HasRightHit { get { return RightDistance != float.MaxValue; } }
        public float LeftDistance { get; set; }
        public float FrontDistance { get; set; }
        public float RightDistance { get; set; }

        /// <summary>
        /// Gives float.MaxValue when none of the three directions registered a hit.
        /// </summary>
        public float ClosestDistance { get { return Mathf.Min(LeftDistance, FrontDistance, RightDistance); } }

        public DirectionInput(float left, float front, float right)
        {
            LeftDistance = left;
            FrontDistance = front;
            RightDistance = right;
        }
    }
}
