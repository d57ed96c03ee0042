using UnityEngine;
using UnityEngine.Hosting;
using Xunit;

namespace LORVOLIA.Tests.Game.Racing
{
    public class RacerTests
    {
        static void Frames(int n)
        {
            for (int i = 0; i < n; i++)
                Engine.Frame();
        }

        [Fact]
        public void ARacerFromItsShipConfigDrivesBoostsHeatsAndCools()
        {
            RacingWorld.NewGame();
            RacerBase racer = RacingWorld.NewRacer();
            Assert.NotNull(racer);
            racer.Activate(null);
            DirectControlAdapter control = new DirectControlAdapter(racer.gameObject);

            control.SetAxes(1f, 0f, 0f, 0f);
            Frames(50);
            float cruising = racer.Engine.CurrentSpeed;
            Assert.True(cruising > 0f, "speed " + cruising);

            // One second of boost at 50 heat per second, then the cooler (10 per second after 0.5 s) takes over.
            control.SetBoost(true);
            Frames(50);
            Assert.True(racer.Booster.IsBoosting);
            int hot = racer.CoolingSystem.CurrentTemperature;
            Assert.True(hot >= 50, "heat " + hot);
            control.SetBoost(false);
            Frames(25 + 50);
            Assert.InRange(racer.CoolingSystem.CurrentTemperature, hot - 13, hot - 7);
        }
    }
}
