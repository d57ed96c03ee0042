/*
 * Checks two AI parts: BasicAi counts the pickup pads it is given as targets, and
 * DefensiveBehaviour subscribes to its racer's armour damage event and copes with a hit that has
 * no source.
 */
using QRCModuleInterface;
using QRCModuleInterface.Ai;
using QRCModuleInterface.Ai.Behaviours;
using QRCModuleInterface.Racer;
using UnityEngine;
using UnityEngine.Hosting;
using Xunit;

namespace LORVOLIA.Tests.ModuleInterface
{
    public class FuzzyPilotTests
    {
        [Fact]
        public void PickupPadsBecomeTargetsOfTheAi()
        {
            Engine.Reset();
            BasicAi ai = new GameObject("Npc").AddComponent<BasicAi>();
            GameObject pad = new GameObject("PickupPad");
            pad.transform.position = new Vector3(10f, 0f, 0f);

            // The pad sits 10 units from the AI at the origin, inside the range of 50 asked below.
            ai.SetPickupTriggers(new[] { pad });

            Assert.True(ai.IsTargetInRange(50));
        }

        [Fact]
        public void DamageWithoutASourceIsNoFaultForTheEvadingAi()
        {
            Fake<IRacerArmor> armor;
            IRacerArmor racerArmor = Fake<IRacerArmor>.Create(out armor);
            Fake<IRacerBase> racer;
            IRacerBase racerBase = Fake<IRacerBase>.Create(out racer);
            racer.Answers["get_ExternalArmor"] = racerArmor;
            // The constructor reads ExternalArmor from the fake racer and adds its handler to
            // OnReceivedDamage, which the fake keeps in Events.
            new DefensiveBehaviour(null, racerBase);

            ReceivedDamage hit = (ReceivedDamage)armor.Events["OnReceivedDamage"];

            // Calls the handler as the armour would, with 5 damage and a null source; any
            // exception fails the test.
            Assert.Null(Record.Exception(() => hit(5f, null)));
        }
    }
}
