using UnityEngine;
using Xunit;

namespace LORVOLIA.Tests.Game.Racing
{
    public class PathSegmentTests
    {
        [Fact]
        public void TheSampledSplineRunsFromThisWaypointToTheNext()
        {
            // As PathSegment builds it: the curve through prev, this, next and the one after, in 20 samples.
            LinearProxySegment spline = new LinearProxySegment(20, new CatmullRomeSegment(
                new Vector3(0f, 0f, -10f), Vector3.zero, new Vector3(0f, 0f, 10f), new Vector3(0f, 0f, 20f)), Vector3.up);

            Assert.Equal(0f, spline.StartPoint.z, 3);
            Assert.Equal(10f, spline.EndPoint.z, 3);
            Assert.Equal(5f, spline.Interpolate(0.5f).z, 3);
            Assert.Equal(10f, spline.Length, 2);
        }
    }
}
