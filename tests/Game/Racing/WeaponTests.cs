/*
 * Checks that a racer's primary gun, held on auto-fire, spawns bullets at the rate its data record
 * sets.
 */
using UnityEngine;
using UnityEngine.Hosting;
using Xunit;

namespace LORVOLIA.Tests.Game.Racing
{
    public class WeaponTests
    {
        [Fact]
        public void APrimaryWeaponFiresOnItsCadence()
        {
            RacingWorld.NewGame();
            RacerBase racer = new Race().Join();
            AssetPoolManager.SetupRacerProjectilePool(racer);
            DirectControlAdapter control = new DirectControlAdapter(racer.gameObject);
            // These frames run before the trigger is pressed, so the racer is set up before firing
            // starts.
            for (int i = 0; i < 50; i++)
                Engine.Frame();

            // 120 shots a minute: one every half second while the trigger is held.
            control.SetAutoFire(true);
            for (int i = 0; i < 95; i++)
                Engine.Frame();

            // FindObjectsOfType returns only active objects, so this counts the bullets out in the
            // scene.
            Assert.Equal(4, Object.FindObjectsOfType(typeof(Projectile_Bullet)).Length);
        }
    }
}
