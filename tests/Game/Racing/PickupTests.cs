using UnityEngine;
using UnityEngine.Hosting;
using Xunit;

namespace LORVOLIA.Tests.Game.Racing
{
    public class PickupTests
    {
        const int Rocket = 1000;

        [Fact]
        public void APickupFromAPadIsUsedAndItsProjectileDamagesAnotherRacer()
        {
            RacingWorld.NewGame();
            RacingWorld.Record<Pickups_DataMap>(Rocket, "ObjectName", "Rocket", "TypeName", "RocketWeaponPickup",
                "Munitionstyp", RacingWorld.Bullet, "Damage", new float[] { 40f }, "ShieldMultiplicator", new float[] { 1f },
                "ProjectileSpeed", new int[] { 100 }, "LifeTime", new int[] { 3 }, "Schussfrequenz", new int[] { 60 },
                "SplashRadius", new float[] { 0f }, "Mass", new float[] { 1f }, "Temperatursteigerung", new float[] { 0f },
                "TempsteigerungZiel", new float[] { 0f });
            RacingWorld.Asset(Rocket, new GameObject("RocketHologram"));
            Race race = new Race();
            RacerBase shooter = race.Join(), target = race.Join();
            AssetPoolManager.CreatePickupPool(Rocket, 3);
            // The pad as a track scene holds it: the trigger beside its icon.
            GameObject pad = new GameObject("PickupPad");
            new GameObject("PickupIcon").transform.parent = pad.transform;
            GameObject trigger = new GameObject("Trigger");
            trigger.transform.parent = pad.transform;
            trigger.AddComponent<PickupTrigger>().FillWith(new[] { Rocket }, new[] { 1 }, 1, false);
            for (int i = 0; i < 50; i++)
                Engine.Frame();

            // The shooter drives over the pad (physics reports its hull), then fires the pickup.
            trigger.SendMessage("OnTriggerEnter", shooter.BodyCollider);
            Assert.NotNull(shooter.Pickups.SelectedPickup);
            new DirectControlAdapter(shooter.gameObject).UsePickup();
            Object[] rockets = Object.FindObjectsOfType(typeof(Projectile_Bullet));
            Assert.Single(rockets);

            // The rocket reaches the other racer's hull.
            Collision hit = new Collision();
            hit.collider = target.BodyCollider;
            ((Projectile_Bullet)rockets[0]).SendMessage("OnCollisionEnter", hit);
            Assert.Equal(60, target.Engine.CurrentEnergy);
            Assert.Equal(100, shooter.Engine.CurrentEnergy);
        }
    }
}
