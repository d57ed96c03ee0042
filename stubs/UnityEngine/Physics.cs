// Stand-in for the Unity engine (4.x API): physics parts that hold their values; no physics engine, casts hit nothing.
using System;

namespace UnityEngine
{
    /// <summary>
    /// Bodies and colliders only hold their values, and no simulation steps them, so positions
    /// change only through the transform.
    /// </summary>
    public enum ForceMode { Force = 0, Impulse = 1, VelocityChange = 2 }

    [Flags]
    public enum RigidbodyConstraints
    {
        None = 0,
        FreezePositionX = 2, FreezePositionY = 4, FreezePositionZ = 8,
        FreezeRotationY = 32, FreezeRotationZ = 64,
        FreezeRotation = 112, FreezeAll = 126
    }

    public enum CollisionDetectionMode { ContinuousDynamic = 2 }

    /// <summary>Holds the body's values; forces change the velocities at once as one physics step would.</summary>
    public class Rigidbody : Component
    {
        private float m_Mass = 1f;

        public Vector3 velocity { get; set; }
        public Vector3 angularVelocity { get; set; }
        public float mass { get { return m_Mass; } set { m_Mass = Math.Max(value, 1E-07f); } }
        public float drag { get; set; }
        public float angularDrag { get; set; } = 0.05f;
        public bool useGravity { get; set; } = true;
        public bool isKinematic { get; set; }
        public bool freezeRotation { get; set; }
        public RigidbodyConstraints constraints { get; set; }
        public CollisionDetectionMode collisionDetectionMode { get; set; }

        public Vector3 position { get { return transform.position; } set { transform.position = value; } }
        public Quaternion rotation { get { return transform.rotation; } set { transform.rotation = value; } }

        private Vector3 Change(Vector3 amount, ForceMode mode)
        {
            switch (mode)
            {
                case ForceMode.Force: return amount * (Time.fixedDeltaTime / m_Mass);
                case ForceMode.Impulse: return amount / m_Mass;
                default: return amount;
            }
        }

        public void AddForce(Vector3 force) { AddForce(force, ForceMode.Force); }
        public void AddForce(Vector3 force, ForceMode mode) { if (!isKinematic) velocity += Change(force, mode); }
        public void AddRelativeForce(Vector3 force) { AddRelativeForce(force, ForceMode.Force); }
        public void AddRelativeForce(Vector3 force, ForceMode mode) { AddForce(transform.rotation * force, mode); }
        /// <summary>
        /// Torque is divided by mass here, while Unity divides it by the body's inertia tensor, so
        /// spin rates differ from the engine's.
        /// </summary>
        public void AddTorque(Vector3 torque, ForceMode mode)
        {
            if (!isKinematic && !freezeRotation) angularVelocity += Change(torque, mode);
        }
        public void AddForceAtPosition(Vector3 force, Vector3 position, ForceMode mode)
        {
            AddForce(force, mode);
            AddTorque(Vector3.Cross(position - transform.position, force), mode);
        }
    }

    public class PhysicMaterial : Object
    {
        public PhysicMaterial(string name) { this.name = name; }
    }

    public class Collider : Component
    {
        private bool m_Enabled = true;
        private PhysicMaterial m_Material;

        public bool enabled { get { return m_Enabled; } set { m_Enabled = value; } }
        public bool isTrigger { get; set; }
        public PhysicMaterial material
        {
            get { return m_Material ?? (m_Material = new PhysicMaterial("Default (Instance)")); }
        }

        // The collider's box in its own space.
        internal virtual Vector3 LocalCenter { get { return Vector3.zero; } }
        internal virtual Vector3 LocalSize { get { return Vector3.one; } }

        /// <summary>World axis-aligned box around the collider's local box as the transform places it.</summary>
        public Bounds bounds
        {
            get
            {
                Transform t = transform;
                Vector3 s = Vector3.Scale(LocalSize * 0.5f, t.lossyScale);
                Quaternion q = t.rotation;
                Vector3 ax = q * new Vector3(s.x, 0f, 0f), ay = q * new Vector3(0f, s.y, 0f), az = q * new Vector3(0f, 0f, s.z);
                Vector3 e = new Vector3(Math.Abs(ax.x) + Math.Abs(ay.x) + Math.Abs(az.x),
                    Math.Abs(ax.y) + Math.Abs(ay.y) + Math.Abs(az.y), Math.Abs(ax.z) + Math.Abs(ay.z) + Math.Abs(az.z));
                return new Bounds(t.TransformPoint(LocalCenter), e * 2f);
            }
        }

        /// <summary>
        /// Always a miss with an empty hit; Unity tests the ray against this collider's shape.
        /// </summary>
        public bool Raycast(Ray ray, out RaycastHit hitInfo, float distance) { hitInfo = new RaycastHit(); return false; }
    }

    public class BoxCollider : Collider
    {
        public Vector3 center { get; set; }
        public Vector3 size { get; set; } = Vector3.one;
        internal override Vector3 LocalCenter { get { return center; } }
        internal override Vector3 LocalSize { get { return size; } }
    }

    public class SphereCollider : Collider
    {
        public Vector3 center { get; }
        public float radius { get; set; } = 0.5f;
        internal override Vector3 LocalCenter { get { return center; } }
        /// <summary>
        /// In bounds this box scales per axis with lossyScale, so it stretches; Unity keeps the
        /// sphere round and scales the radius by the largest axis.
        /// </summary>
        internal override Vector3 LocalSize { get { return Vector3.one * (2f * radius); } }
    }

    public class CapsuleCollider : Collider
    {
        public Vector3 center { get; set; }
        public float radius { get; set; } = 0.5f;
        public float height { get; set; } = 2f;
        internal override Vector3 LocalCenter { get { return center; } }
        internal override Vector3 LocalSize
        {
            get
            {
                float d = 2f * radius, h = Math.Max(height, d);
                return new Vector3(d, h, d);
            }
        }
    }

    /// <summary>
    /// Takes the base unit box, so its bounds ignore any mesh; Unity's come from the mesh.
    /// </summary>
    public class MeshCollider : Collider { }

    public struct ContactPoint
    {
        public Vector3 point { get; }
        public Vector3 normal { get; }
        public Collider thisCollider { get; set; }
        public Collider otherCollider { get; }
    }

    public class Collision
    {
        public Collision() { contacts = new ContactPoint[0]; }

        public Collider collider { get; set; }
        public Rigidbody rigidbody { get { return collider != null ? collider.gameObject.GetComponent<Rigidbody>() : null; } }
        public Transform transform { get { return collider != null ? collider.transform : null; } }
        public GameObject gameObject { get { return collider != null ? collider.gameObject : null; } }
        public ContactPoint[] contacts { get; set; }
        public Vector3 impactForceSum { get; }
    }

    public struct RaycastHit
    {
        public Vector3 point { get; }
        public Vector3 normal { get; }
        public float distance { get; }
        public Collider collider { get; }
    }

    public class FixedJoint : Component { }

    /// <summary>No physics world: every cast and overlap finds nothing.</summary>
    public static class Physics
    {
        /// <summary>
        /// Read-only here; Unity lets gravity be set.
        /// </summary>
        public static Vector3 gravity { get; } = new Vector3(0f, -9.81f, 0f);

        public static bool Raycast(Vector3 origin, Vector3 direction, float distance, int layerMask) { return false; }
        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo) { hitInfo = new RaycastHit(); return false; }
        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float distance, int layerMask) { hitInfo = new RaycastHit(); return false; }
        public static bool Raycast(Ray ray, out RaycastHit hitInfo) { hitInfo = new RaycastHit(); return false; }
        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float distance) { hitInfo = new RaycastHit(); return false; }
        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float distance, int layerMask) { hitInfo = new RaycastHit(); return false; }

        public static bool Linecast(Vector3 start, Vector3 end, out RaycastHit hitInfo) { hitInfo = new RaycastHit(); return false; }
        public static bool Linecast(Vector3 start, Vector3 end, out RaycastHit hitInfo, int layerMask) { hitInfo = new RaycastHit(); return false; }

        public static bool SphereCast(Ray ray, float radius, out RaycastHit hitInfo, float distance, int layerMask) { hitInfo = new RaycastHit(); return false; }

        public static RaycastHit[] CapsuleCastAll(Vector3 point1, Vector3 point2, float radius, Vector3 direction, float distance, int layermask)
        {
            return new RaycastHit[0];
        }

        public static Collider[] OverlapSphere(Vector3 position, float radius) { return new Collider[0]; }

        public static void IgnoreCollision(Collider collider1, Collider collider2, bool ignore) { }
    }
}
