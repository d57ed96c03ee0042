/*
 * Describes an object to spawn by its GameObject and two radii. The chained constructors take the
 * bounding radius from the collider's half-diagonal, or 0 without a collider, then optionally set
 * the splash radius and override the bounding radius.
 */
using UnityEngine;

namespace QRCModuleInterface
{
    public struct ObjectDescriptor
    {
        public GameObject Obj;

        public float BbRadius;
        public float SplashRadius;

        public ObjectDescriptor(GameObject ob) : this()
        {
            Obj = ob;
            BbRadius = ob.collider != null ? GetBoundsRadius(ob.collider.bounds) : 0f;
        }
        public ObjectDescriptor(GameObject ob, float splashRadius) : this (ob)
        {
            SplashRadius = splashRadius;
        }
        public ObjectDescriptor(GameObject ob, float splash, float boundsRadius) : this(ob, splash)
        {
            BbRadius = boundsRadius;
        }
		public void Clear()
		{
			Obj = null;
		}

        public static float GetBoundsRadius(Bounds bounds)
        {
            return bounds.extents.magnitude;
        }
    }
}
