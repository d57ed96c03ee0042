using System;

namespace LORVOLIA.GameIndependent.Shared.Utility
{
    /// <summary>
    /// Plain float triple used for the vector ('V') columns of the datamaps; serializable with the
    /// records that hold it.
    /// </summary>
    [Serializable]
    public class LORVOLIAVector3
    {
        private float x;
        private float y;
        private float z;

        public LORVOLIAVector3()
        {
        }

        public LORVOLIAVector3(float x, float y, float z)
        {
            this.x = x;
            this.y = y;
            this.z = z;
        }

        public float X { get { return x; } }
        public float Y { get { return y; } }
        public float Z { get { return z; } }

        public UnityEngine.Vector3 Vector3
        {
            get { return new UnityEngine.Vector3(x, y, z); }
        }
    }
}
