// Stand-in for AForge.Fuzzy: a trapezoid membership (four points, or one edge and a shoulder).
namespace AForge.Fuzzy
{
    public class TrapezoidalFunction : IMembershipFunction
    {
        /// <summary>Left: rises from m1 to m2 and stays 1 after; Right: 1 before m1, falls to 0 at m2.</summary>
        public enum EdgeType { Left, Right }

        private readonly float m1, m2, m3, m4;
        private readonly bool fullBefore, fullAfter;

        public TrapezoidalFunction(float m1, float m2, float m3, float m4)
        {
            this.m1 = m1; this.m2 = m2; this.m3 = m3; this.m4 = m4;
        }

        public TrapezoidalFunction(float m1, float m2, EdgeType edge)
        {
            if (edge == EdgeType.Left)
            {
                this.m1 = m1; this.m2 = m2; this.m3 = m2; this.m4 = m2;
                fullAfter = true;
            }
            else
            {
                this.m1 = m1; this.m2 = m1; this.m3 = m1; this.m4 = m2;
                fullBefore = true;
            }
        }

        public float LeftLimit { get { return m1; } }
        public float RightLimit { get { return m4; } }

        public float GetMembership(float x)
        {
            if (x < m1) return fullBefore ? 1f : 0f;
            if (x > m4) return fullAfter ? 1f : 0f;
            if (x < m2) return (x - m1) / (m2 - m1);
            if (x <= m3) return 1f;
            return (m4 - x) / (m4 - m3);
        }
    }
}
