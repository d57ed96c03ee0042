using LORVOLIA.Tests.Game.Race;
using QRCModuleInterface.Racer;
using UnityEngine;
using Xunit;

namespace LORVOLIA.Tests.Modules
{
    public class DevilsTripletTests
    {
        [Fact]
        public void TheBossAuraHeatsTheUserAtTheHeatupPerSecondOfTheMatch()
        {
            RaceWorld.Start();
            RaceWorld.StartRace("DevilsTriplet", true, "NumAI", 2, "HeatupPerSecond", 40f);
            RaceWorld.Frames(320);
            GameObject boss = RaceWorld.Players[1].Racer.UnityObject, user = RaceWorld.User.Racer.UnityObject;
            IRacerCooler cooler = RaceWorld.User.Racer.ExternalCooler;
            // The user's body stays in the boss's aura for one second of physics steps (the stand-in simulates no
            // trigger contacts, so they are sent as the engine would).
            Collider body = user.AddComponent<SphereCollider>();
            body.tag = boss.tag;
            GameObject aura = boss.transform.Find("HeatAura Trigger").gameObject;
            int before = cooler.CurrentTemperature;

            for (float t = 0f; t < 1f; t += Time.deltaTime)
                aura.SendMessage("OnTriggerStay", body);

            // The temperature reads in whole degrees, rounded up.
            Assert.InRange(cooler.CurrentTemperature - before, 40, 41);
        }
    }
}
