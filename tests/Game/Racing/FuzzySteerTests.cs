/*
 * Checks the sign of FuzzySteer's output for a new racer at the origin, facing along +z: a
 * waypoint ahead to the right gives a value above 0.3, one to the left below -0.3, and one
 * straight ahead stays within 0.05 of zero.
 */
using QRCModuleInterface.Ai;
using UnityEngine;
using UnityEngine.Hosting;
using Xunit;

namespace LORVOLIA.Tests.Game.Racing
{
    public class FuzzySteerTests
    {
        [Fact]
        public void SteersTowardAWaypointOffToOneSide()
        {
            Engine.Reset();
            Transform racer = new GameObject("Racer").transform;
            FuzzySteer steer = new FuzzySteer(100f, 100f, SteeringAbility.GOOD);

            float toRight, toLeft, ahead;
            steer.Inference(racer, new Vector3(30f, 0f, 30f), out toRight);
            steer.Inference(racer, new Vector3(-30f, 0f, 30f), out toLeft);
            steer.Inference(racer, new Vector3(0f, 0f, 30f), out ahead);

            Assert.True(toRight > 0.3f, "right: " + toRight);
            Assert.True(toLeft < -0.3f, "left: " + toLeft);
            Assert.InRange(ahead, -0.05f, 0.05f);
        }
    }
}
