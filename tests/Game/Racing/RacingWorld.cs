using System;
using System.Collections.Generic;
using System.Reflection;
using QRCModuleInterface;
using QRCModuleInterface.Racer;
using LORVOLIA.GameIndependent.Shared.DataMapping;
using LORVOLIA.GameIndependent.Shared.Utility;
using UnityEngine;

namespace LORVOLIA.Tests.Game.Racing
{
    // What a race scene and the shipped data and asset bundles would hold for the racing jobs: the Game
    // object (not started, so no menus run), the asset manager with the racer skeleton, ship body and gun
    // models a bundle would give, and the data records of one ship with its parts.
    // The race a game mode runs, as far as the racers ask it: who is in it.
    class Race : IGameModeInfo
    {
        public readonly List<IRacerBase> Racers = new List<IRacerBase>();

        public IList<IRacerBase> GetSortedRacers() { return Racers; }

        // Racers built by RacerFactory and activated by the race, as the game mode does at its start.
        public RacerBase Join()
        {
            RacerBase racer = RacingWorld.NewRacer();
            Racers.Add(racer);
            racer.Activate(this);
            return racer;
        }
    }

    static class RacingWorld
    {
        public const int Skeleton = 3, Ship = 100, EngineId = 200, ShieldId = 300, BoosterId = 400, CoolerId = 500,
            ArmorId = 600, Gun = 700, Bullet = 800, Rocket = 1000, SixwayRocket = 1001;

        public static global::Game NewGame()
        {
            TestData.NewDataDir();
            GameObject main = new GameObject("MainGameObject");
            global::Game game = main.AddComponent<global::Game>();
            game.enabled = false;
            new GameObject("AssetManager").AddComponent<AssetManager>();

            Record<Standard_DataMap>(Skeleton, "ObjectName", "RacerClient");
            Record<Ships_DataMap>(Ship, "ObjectName", "TestShip", "Mass", 10, "DashDistance", 20, "DashDuration", 0.5f,
                "CapsuleColliderDimensions", new float[] { 1f, 4f }, "Drag", new LORVOLIAVector3(1f, 1f, 1f),
                "RespawnArmorPercent", 1f, "RespawnShieldPercent", 1f, "Tier", 1);
            Record<Engine_DataMap>(EngineId, "BodyFilter", Ship, "GearSpeeds", new int[] { 50, 100 }, "GearTimes", new float[] { 1f, 2f },
                "EnergyPool", 100, "ChargeSpeed", 10f, "MaxTurn", 60, "MinTurn", 30, "ThrottleGain", 1, "SteerGain", 1f,
                "AirbrakeGain", 1f);
            Record<Shield_DataMap>(ShieldId, "BodyFilter", Ship, "EnergyPerDamage", 1f);
            Record<Booster_DataMap>(BoosterId, "BodyFilter", Ship, "ForceFactor", 2f, "SpeedFactor", 1.5f, "HeatPerSecond", 50f, "EnergyPerSecond", 5f);
            Record<Cooler_DataMap>(CoolerId, "BodyFilter", Ship, "MaxTemperature", 100f, "CoolingPerSecond", 10f, "CoolingDelay", 0.5f);
            Record<Armor_DataMap>(ArmorId, "BodyFilter", Ship, "ArmorValue", 100, "Mass", 2, "AccelerationInfluence", 0f, "SteerInfluence", 0f,
                "SlideInfluence", 0f);
            Record<PrimaryWeapons_DataMap>(Gun, "BodyFilter", Ship, "ObjectName", "Gun", "Waffengattung", "auto_fire", "Schussfrequenz", 120,
                "Munitionstyp", Bullet, "Damage", 10f, "LifeTime", 2f, "ProjectileSpeed", 100f, "ProjectileNumber", 1);
            Record<Projectile_DataMap>(Bullet, "ObjectName", "Bullet", "ProjectileRadius", 0.5f);

            foreach (int id in new[] { Rocket, SixwayRocket })
            {
                Record<Pickups_DataMap>(id, "TypeName", id == Rocket ? "RocketWeaponPickup" : "SixwayRocketWeaponPickup",
                    "Munitionstyp", Bullet, "Damage", new float[] { 40f }, "ShieldMultiplicator", new float[] { 1f },
                    "ProjectileSpeed", new int[] { 100 }, "LifeTime", new int[] { 3 }, "Schussfrequenz", new int[] { 60 },
                    "SplashRadius", new float[] { 0f }, "Mass", new float[] { 1f }, "Temperatursteigerung", new float[] { 0f },
                    "TempsteigerungZiel", new float[] { 0f });
                Asset(id, new GameObject("RocketHologram"));
            }

            Asset(Skeleton, NewSkeleton());
            Asset(Ship, NewBody());
            GameObject gun = new GameObject("GunModel");
            new GameObject("muzzle").transform.parent = gun.transform;
            Asset(Gun, gun);
            GameObject bullet = new GameObject("Bullet");
            bullet.AddComponent<Rigidbody>();
            Asset(Bullet, bullet);
            return game;
        }

        // A racer as RacerFactory builds it from the ship config, not yet activated.
        public static RacerBase NewRacer()
        {
            Racer racer = null;
            RacerFactory.CreateRacer(Config(), RacerUsage.CLIENT_OWN_PLAYER, r => racer = r);
            return racer == null ? null : racer.Base;
        }

        public static ShipConfigInfo Config()
        {
            return new ShipConfigInfo("Test", Ship, EngineId, ShieldId, BoosterId, CoolerId, ArmorId, Gun, 0, 0, 0, 0,
                Color.clear, Color.clear);
        }

        // An object an asset bundle would hold: out of the way, its scripts asleep as in a bundle.
        public static void Asset(int id, GameObject prefab)
        {
            prefab.transform.position = new Vector3(0f, -1000f, 0f);
            foreach (MonoBehaviour b in prefab.GetComponentsInChildren<MonoBehaviour>(true))
                b.enabled = false;
            AssetManager.Instance.IdToGameObject[id] = prefab;
        }

        // The racer skeleton prefab: rigidbody, capsule and the racer parts, with the body mount.
        static GameObject NewSkeleton()
        {
            GameObject racer = new GameObject("RacerSkeleton");
            racer.SetActive(false); // put together whole before its scripts wake, as a prefab is
            racer.AddComponent<Rigidbody>();
            racer.AddComponent<CapsuleCollider>();
            new GameObject("Body").transform.parent = racer.transform;
            racer.AddComponent<GravitationMechanics>().Body = racer.transform.FindChild("Body");
            racer.AddComponent<DashMechanics>();
            racer.AddComponent<AeroDynamics>();
            racer.AddComponent<GravRunnerEngine>();
            racer.AddComponent<CoolingSystemPart>();
            racer.AddComponent<Armor>();
            racer.AddComponent<RacerShield>();
            racer.AddComponent<BoosterPart>();
            racer.AddComponent<RacerPickups>();
            racer.AddComponent<RacerInputs>();
            racer.AddComponent<RacerBase>().shotgunPellets = new List<GameObject>(); // a serialised list: empty, not null
            foreach (MonoBehaviour b in racer.GetComponents<MonoBehaviour>())
                b.enabled = false;
            racer.SetActive(true);
            UnityEngine.Object.DestroyImmediate(racer.GetComponent<PickupWeapon>());
            return racer;
        }

        // The ship body model, with its visual effects: its Body group holds the weapon slots.
        public static GameObject NewBody()
        {
            GameObject body = new GameObject("TestShip");
            body.AddComponent<RacerVisualEffects>();
            GameObject grp = new GameObject("Body");
            grp.transform.parent = body.transform;
            GameObject weapons = new GameObject("Weapons");
            weapons.transform.parent = grp.transform;
            new GameObject("primaryweapon01").transform.parent = weapons.transform;
            new GameObject("secondaryweapon01").transform.parent = weapons.transform;
            GameObject hull = new GameObject("Hull");
            hull.transform.parent = grp.transform;
            hull.tag = "RacerBody";
            hull.AddComponent<MeshCollider>();
            return body;
        }

        // A data record as the loader makes it: every column the record class reads, the given ones set.
        public static T Record<T>(int id, params object[] values) where T : IDataMap
        {
            SortedList<string, BinaryDataMap.Value> columns = new SortedList<string, BinaryDataMap.Value>();
            foreach (FieldInfo f in typeof(T).GetFields(BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public))
                if (f.Name.StartsWith("m_"))
                    columns[f.Name.Substring(2)] = Value(f.FieldType, null);
            columns["TemplateID"] = new BinaryDataMap.Value(id);
            for (int i = 0; i < values.Length; i += 2)
            {
                // A number is stored as the type the record reads it as.
                FieldInfo f = typeof(T).GetField("m_" + values[i], BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public);
                object v = values[i + 1];
                if (f != null && (f.FieldType == typeof(int) || f.FieldType == typeof(float)))
                    v = Convert.ChangeType(v, f.FieldType);
                columns[(string)values[i]] = Value(v.GetType(), v);
            }
            BinaryDataMap data = new BinaryDataMap(columns);
            T record = (T)Activator.CreateInstance(typeof(T), data);
            record.Data = data;
            DataMapping.Instance.AddAssetDataMapping(record);
            return record;
        }

        static BinaryDataMap.Value Value(Type type, object v)
        {
            if (type == typeof(int)) return new BinaryDataMap.Value(v == null ? 0 : (int)v);
            if (type == typeof(float)) return new BinaryDataMap.Value(v == null ? 0f : (float)v);
            if (type == typeof(bool)) return new BinaryDataMap.Value(v != null && (bool)v);
            if (type == typeof(string)) return new BinaryDataMap.Value(v == null ? "" : (string)v);
            if (type == typeof(int[])) return new BinaryDataMap.Value(v == null ? new int[0] : (int[])v);
            if (type == typeof(float[])) return new BinaryDataMap.Value(v == null ? new float[0] : (float[])v);
            if (type == typeof(string[])) return new BinaryDataMap.Value(v == null ? new string[0] : (string[])v);
            if (type == typeof(LORVOLIAVector3)) return new BinaryDataMap.Value(v == null ? new LORVOLIAVector3() : (LORVOLIAVector3)v);
            if (type == typeof(Dictionary<int, int>)) return new BinaryDataMap.Value(v == null ? new Dictionary<int, int>() : (Dictionary<int, int>)v);
            throw new ArgumentException("no column type for " + type);
        }
    }
}
