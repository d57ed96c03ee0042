/*
 * Tests pickup behaviour on racers in a fresh game. TakePickup puts two racers in a race, fills a
 * pad with one pickup kind and touches it with the first racer's hull. The tests then use that
 * pickup through the racer's control adapter and count the Projectile_Bullet objects found in the
 * scene. LaunchSlam builds a body slam projectile by hand, and Hit delivers its collision message
 * to a racer; the slam tests then read the pushed racer's velocity and top speed. The firewall
 * test uses the pickup twice on one racer and counts its FirewallModifier entries.
 */
using UnityEngine;
using UnityEngine.Hosting;
using Xunit;

namespace LORVOLIA.Tests.Game.Racing
{
    public class PickupTests
    {
        // Two racers in a race; the first drives over a pickup pad filled with the given pickup.
        static RacerBase TakePickup(int id, int charges, out RacerBase target)
        {
            RacingWorld.NewGame();
            Race race = new Race();
            RacerBase shooter = race.Join();
            target = race.Join();
            // The pool holds twelve instances of the pickup, so a volley can take its projectiles
            // from it.
            AssetPoolManager.CreatePickupPool(id, 12);
            // The pad as a track scene holds it: the trigger beside its icon.
            GameObject pad = new GameObject("PickupPad");
            new GameObject("PickupIcon").transform.parent = pad.transform;
            GameObject trigger = new GameObject("Trigger");
            trigger.transform.parent = pad.transform;
            // The pad holds one pickup kind with the given number of charges.
            trigger.AddComponent<PickupTrigger>().FillWith(new[] { id }, new[] { charges }, 1, false);
            for (int i = 0; i < 50; i++)
                Engine.Frame();

            // Physics reports the shooter's hull on the pad.
            trigger.SendMessage("OnTriggerEnter", shooter.BodyCollider);
            return shooter;
        }

        static Object[] Rockets()
        {
            // Every Projectile_Bullet in the scene is found, so a count covers all projectiles
            // fired since the game started.
            return Object.FindObjectsOfType(typeof(Projectile_Bullet));
        }

        [Fact]
        public void APickupFromAPadIsUsedAndItsProjectileDamagesAnotherRacer()
        {
            RacerBase target;
            RacerBase shooter = TakePickup(RacingWorld.Rocket, 1, out target);
            Assert.NotNull(shooter.Pickups.SelectedPickup);

            new DirectControlAdapter(shooter.gameObject).UsePickup();
            Object[] rockets = Rockets();
            Assert.Single(rockets);

            // The rocket reaches the other racer's hull.
            Collision hit = new Collision();
            hit.collider = target.BodyCollider;
            ((Projectile_Bullet)rockets[0]).SendMessage("OnCollisionEnter", hit);
            // The rocket's hit leaves the target at 60 energy, while the shooter's energy stays at
            // 100.
            Assert.Equal(60, target.Engine.CurrentEnergy);
            Assert.Equal(100, shooter.Engine.CurrentEnergy);
        }

        [Fact]
        public void ASixwayRocketWaitsItsShotDelayBeforeTheNextCharge()
        {
            RacerBase target;
            RacerBase shooter = TakePickup(RacingWorld.SixwayRocket, 2, out target);
            DirectControlAdapter control = new DirectControlAdapter(shooter.gameObject);

            control.UsePickup();
            // Only one frame passes between the two uses, which is shorter than the shot delay.
            Engine.Frame();
            control.UsePickup();

            // Six rockets means only the first charge fired its volley; a second volley would make
            // twelve.
            Assert.Equal(6, Rockets().Length);
        }
    
        [Fact]
        public void UsingAFirewallWhileOneIsActiveExtendsItInsteadOfAddingASecond()
        {
            RacingWorld.NewGame();
            RacerBase racer = new Race().Join();
            Engine.Frame();
            // The pickup record gives the firewall a lifetime of 5 and zero damage, so only its
            // modifier is checked.
            RacingWorld.Record<Pickups_DataMap>(1002, "TypeName", "FirewallPickup", "LifeTime", new int[] { 5 },
                "Damage", new float[] { 0f }, "ShieldMultiplicator", new float[] { 1f }, "SplashRadius", new float[] { 0f },
                "TempsteigerungZiel", new float[] { 0f });

            new FirewallPickup(1002, 1).Use(racer, racer.PickupWeapon, (id, ok, p) => { });
            // The second use comes while the first firewall is still active.
            new FirewallPickup(1002, 1).Use(racer, racer.PickupWeapon, (id, ok, p) => { });

            Assert.Single(racer.ExternalModifiers.GetModifiers<FirewallModifier>());
        }

        // Two racers in a race; the first one's pickup launches a body slam of the given type.
        static ProjectileNavigation LaunchSlam(System.Type slamType, out RacerBase target)
        {
            RacingWorld.NewGame();
            Race race = new Race();
            RacerBase shooter = race.Join();
            target = race.Join();
            for (int i = 0; i < 10; i++)
                Engine.Frame();
            GameObject slam = new GameObject("BodySlam");
            slam.AddComponent<Rigidbody>();
            slam.AddComponent<SphereCollider>();
            // The projectile type is added at run time, so one helper serves both slam types.
            AbstractProjectile projectile = (AbstractProjectile)slam.AddComponent(slamType);
            ProjectileProperties props = new ProjectileProperties();
            props.damage = 10f;
            props.shieldMultiplicator = 1f;
            props.lifeTime = 5f;
            // Init binds the projectile to the shooter's pickup weapon and to the shooter as its
            // owner.
            projectile.Init(props, (PickupWeapon)shooter.PickupWeapon, shooter);
            return slam.GetComponent<ProjectileNavigation>();
        }

        // The slam's own collider reaches the racer's hull.
        static void Hit(ProjectileNavigation slam, RacerBase racer)
        {
            Collision hit = new Collision();
            hit.collider = racer.BodyCollider;
            // The collision carries a single contact whose own collider is the slam's collider, so
            // the hit is read as the slam touching the racer.
            ContactPoint contact = new ContactPoint();
            contact.thisCollider = slam.collider;
            hit.contacts = new[] { contact };
            slam.SendMessage("OnCollisionEnter", hit);
        }

        [Theory]
        [InlineData(typeof(Projectile_BodySlam))]
        [InlineData(typeof(Projectile_Precisionslam))]
        public void ABodySlamPushesTheRacerItHits(System.Type slamType)
        {
            RacerBase target;
            ProjectileNavigation slam = LaunchSlam(slamType, out target);
            // Homed in on the target.
            slam.TargetRacer = target;

            Hit(slam, target);

            // A negative vertical velocity shows the target was pushed downward.
            Assert.True(target.rigidbody.velocity.y < 0f, "target pushed: " + target.rigidbody.velocity);
            // The slam also caps the target's top speed (100 in top gear) at 90 while it lasts.
            Assert.Equal(90f, target.Engine.CurrentTopSpeed);
        }

        [Theory]
        [InlineData(typeof(Projectile_BodySlam))]
        [InlineData(typeof(Projectile_Precisionslam))]
        public void ABodySlamWithoutATargetSlamsTheRacerItRunsInto(System.Type slamType)
        {
            RacerBase target;
            ProjectileNavigation slam = LaunchSlam(slamType, out target);

            // No target is set, so the hit comes only from the collision.
            Hit(slam, target);

            Assert.Equal(90f, target.Engine.CurrentTopSpeed);
        }
    }
}
