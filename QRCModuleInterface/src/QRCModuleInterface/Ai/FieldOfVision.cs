/*
 * Models a view volume shaped like a truncated pyramid, facing forward from a transform or
 * backward when looking behind. Its four edge rays start at the corners of a rectangle offset by
 * ±Width and ±Height, and are spread by the horizontal and vertical angles. Update caches the edge
 * directions and corner origins, so it must be called after the transform moves and before
 * IsInside or Draw. IsInside checks that the point is on the facing side and within Distance. It
 * then builds the cross-section at the point's distance and checks the point against its edges.
 */
using UnityEngine;

namespace QRCModuleInterface.Ai
{
    public class FieldOfVision
    {
        private float distance = 0;
        private Vector3 left, right, vectorBottomLeft, vectorTopLeft, vectorBottomRight, vectorTopRight, topRight, topLeft, bottomRight, bottomLeft;

        private float sqrDistance;
        private Transform transform;
        private bool lookBehind;

        public float Distance
        {
            get { return distance; }
            // Keeps sqrDistance in step with distance, so the range check can compare squared
            // lengths without a square root.
            set
            {
                distance = value;
                sqrDistance = distance * distance;
            }
        }
        public float HorizontalAngle { get; set; }
        public float VerticalAngle { get; set; }
        public float Width { get; set; }
        public float Height { get; set; }

        public FieldOfVision(Transform t, float distance, float horizontalAngle, float verticalAngle, float width, float height)
        {
            transform = t;
            Distance = distance;
            HorizontalAngle = horizontalAngle;
            VerticalAngle = verticalAngle;
            Width = width;
            Height = height;
        }

        public void Update(Quaternion rotation, bool lookBehind)
        {
            this.lookBehind = lookBehind;
            // Looking behind flips both forward and right, so the whole volume is mirrored instead
            // of only being turned around.
            int leftRight = lookBehind ? -1 : 1;
            Vector3 transFwd = transform.forward * leftRight;
            Vector3 transRight = transform.right * leftRight;

            left = (Quaternion.AngleAxis(-HorizontalAngle, transform.up) * transFwd);
            right = (Quaternion.AngleAxis(HorizontalAngle, transform.up) * transFwd);

            Quaternion bottomRotation = Quaternion.AngleAxis(VerticalAngle, transRight);
            Quaternion topRotation = Quaternion.AngleAxis(-VerticalAngle, transRight);

            // The vertical tilt is applied first, then the caller's rotation. The corner origins
            // below ignore that rotation.
            vectorBottomLeft = rotation * bottomRotation * left;
            vectorTopLeft = rotation * topRotation * left;
            vectorBottomRight = rotation * bottomRotation * right;
            vectorTopRight = rotation * topRotation * right;

            topRight = transform.position + transform.up * Height + transRight * Width; ;
            topLeft = transform.position + transform.up * Height - transRight * Width; ;
            bottomRight = transform.position + -transform.up * Height + transRight * Width; ;
            bottomLeft = transform.position + -transform.up * Height - transRight * Width; ;
        }

        public void Draw()
        {
            Debug.DrawRay(bottomLeft, vectorBottomLeft * distance, Color.red);
            Debug.DrawRay(bottomRight, vectorBottomRight * distance, Color.red);
            Debug.DrawRay(topLeft, vectorTopLeft * distance, Color.red);
            Debug.DrawRay(topRight, vectorTopRight * distance, Color.red);

            // Draws ten cross-sections at every tenth of the distance; for example, Distance 50
            // gives one every 5 units.
            for (int i = 1; i <= 10; i++)
            {
                float d = distance * i / (10);
                Debug.DrawLine(bottomLeft + vectorBottomLeft * d, topLeft + vectorTopLeft * d, Color.yellow);
                Debug.DrawLine(bottomRight + vectorBottomRight * d, topRight + vectorTopRight * d, Color.yellow);
                Debug.DrawLine(bottomLeft + vectorBottomLeft * d, bottomRight + vectorBottomRight * d, Color.yellow);
                Debug.DrawLine(topLeft + vectorTopLeft * d, topRight + vectorTopRight * d, Color.yellow);
            }
        }

        public bool IsInside(Vector3 point)
        {
            return IsInside(point, true, true);
        }

        public bool IsInsideHorizontal(Vector3 point)
        {
            return IsInside(point, true, false);
        }

        public bool IsInsideVertical(Vector3 point)
        {
            return IsInside(point, false, true);
        }

        bool IsInside(Vector3 point, bool horizontal, bool vertical)
        {
            bool inside = false;
            Vector3 dir = point - transform.position;
            if (IsInFront(dir))
            {
                float sDistance = dir.sqrMagnitude;
                // The distance check is strict, so a point exactly at Distance lies outside.
                if (sDistance < sqrDistance)
                {
                    // The cross-section is taken at the point's straight-line distance from the
                    // transform, not at its depth along forward.
                    float distance = dir.magnitude;
                    Vector3 tr = vectorTopRight * distance + topRight;
                    Vector3 tl = vectorTopLeft * distance + topLeft;
                    Vector3 br = vectorBottomRight * distance + bottomRight;
                    // A check that is switched off counts as passed, which is how the one-axis
                    // public overloads work.
                    inside = (!horizontal || IsInsideHorizontal(point, tr, tl)) && (!vertical || IsInsideVertical(point, tr, br));
                }
            }
            return inside;
        }

        bool IsInFront(Vector3 dir)
        {
            if (lookBehind)
            {
                // A point exactly to the side, with a dot product of 0, is never treated as in
                // front in either mode.
                return Vector3.Dot(transform.forward, dir) < 0;
            } else
            {
                return Vector3.Dot(transform.forward, dir) > 0;
            }
        }

        bool IsInsideVertical(Vector3 point, Vector3 trP, Vector3 brP)
        {
            return IsInsideTop(point, trP, brP) && IsInsideBottom(point, trP, brP);
        }

        bool IsInsideTop(Vector3 point, Vector3 trP, Vector3 brP)
        {
            // Together with IsInsideBottom, this checks that the point's projection onto the
            // top-right to bottom-right edge lies strictly between those two corners.
            return Vector3.Dot(brP - trP, point - trP) > 0;
        }

        bool IsInsideBottom(Vector3 point, Vector3 trP, Vector3 brP)
        {
            return Vector3.Dot(brP - trP, point - brP) < 0;
        }

        bool IsInsideHorizontal(Vector3 point, Vector3 trP, Vector3 tlP)
        {
            return IsInsideLeft(point, trP, tlP) && IsInsideRight(point, trP, tlP);
        }

        bool IsInsideLeft(Vector3 point, Vector3 trP, Vector3 tlP)
        {
            // Together with IsInsideRight, this checks that the point's projection onto the
            // top-left to top-right edge lies strictly between those corners.
            return Vector3.Dot(trP - tlP, point - tlP) > 0;
        }

        bool IsInsideRight(Vector3 point, Vector3 trP, Vector3 tlP)
        {
            return Vector3.Dot(trP - tlP, point - trP) < 0;
        }
    }
}
