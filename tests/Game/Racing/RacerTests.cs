/*
 * Builds racers in the racing world and checks them through their parts: engine speed and energy,
 * booster, cooling, armor, weapons, and death and respawn events. Input goes through
 * DirectControlAdapter, damage goes through ApplyDamage, and time advances by running frames.
 */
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
            // Activated with null before the adapter drives it.
            racer.Activate(null);
            DirectControlAdapter control = new DirectControlAdapter(racer.gameObject);

            // Full input on the first axis only; after fifty frames the engine must be moving.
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
            // After the boost stops, 25 frames wait out the 0.5 s delay and 50 frames give one
            // second of cooling, about 10 degrees. The check therefore allows 7 to 13 below hot.
            Assert.InRange(racer.CoolingSystem.CurrentTemperature, hot - 13, hot - 7);
        }
    
        [Fact]
        public void ARacerWhoseShipBodyHasNoPrimaryWeaponSlotsIsStillFinished()
        {
            RacingWorld.NewGame();
            // The ship body model with a secondary weapon slot only.
            GameObject body = RacingWorld.NewBody();
            // Removing primaryweapon01 leaves the body with no primary slot before it is
            // registered as the ship's model.
            Object.DestroyImmediate(body.transform.Find("Body/Weapons/primaryweapon01").gameObject);
            RacingWorld.Asset(RacingWorld.Ship, body);

            RacerBase racer = RacingWorld.NewRacer();
            Assert.NotNull(racer);
            Assert.Empty(racer.MainWeapons);
        }

        [Fact]
        public void DamageIsTakenByTheShieldFirstAndThenByTheArmor()
        {
            RacingWorld.NewGame();
            RacerBase racer = new Race().Join();
            Frames(1);

            // 30 damage fits within 100 energy: energy drops to 70 and armor stays at 100.
            racer.ApplyDamage(30f, 1f, new DamageSource("test"));
            Assert.Equal(100, racer.Armor.CurrentArmor);
            Assert.Equal(70, racer.Engine.CurrentEnergy);

            // The next 90 uses up the 70 energy left, and the remaining 20 goes to the armor,
            // taking it from 100 to 80.
            racer.ApplyDamage(90f, 1f, new DamageSource("test"));
            Assert.Equal(0, racer.Engine.CurrentEnergy);
            Assert.Equal(80, racer.Armor.CurrentArmor);
        }

        [Fact]
        public void ARacerDiesAndRespawnsAndItsListenersHearIt()
        {
            RacingWorld.NewGame();
            RacerBase racer = new Race().Join();
            Frames(1);
            int deaths = 0, respawns = 0;
            racer.SubscribeRacerEventHandler(RacerAttributesEventDispatcher.EventTypes.RACER_DEAD, (s, e) => deaths++);
            racer.SubscribeRacerEventHandler(RacerAttributesEventDispatcher.EventTypes.RACER_RESPAWNED, (s, e) => respawns++);

            // 500 damage clears both energy and armor, so the racer dies and the handler counts
            // one death.
            racer.ApplyDamage(500f, 1f, new DamageSource("test"));
            Assert.True(racer.IsDead);
            Assert.Equal(1, deaths);

            // Respawned at z 50, after which the armor is back at 100.
            racer.Respawn(new Vector3(0f, 0f, 50f), Quaternion.identity, true, 0f);
            Assert.False(racer.IsDead);
            Assert.Equal(100, racer.Armor.CurrentArmor);
            Assert.Equal(1, respawns);
            // The position is compared to three decimal places.
            Assert.Equal(50f, racer.transform.position.z, 3);
        }
    }
}
