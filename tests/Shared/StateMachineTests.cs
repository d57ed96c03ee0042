/*
 * Checks FiniteStateMachineSystem with three screens. A state leaves by requesting with a reason,
 * and the handler either performs the state's transition for it or records it. A null reason goes
 * back one entry of the crumb trail, and the lifecycle callbacks are logged in order.
 */
using System.Collections;
using System.Collections.Generic;
using LORVOLIA.GameIndependent.Shared.StateMachine;
using Xunit;

namespace LORVOLIA.Tests.Shared
{
    public class StateMachineTests
    {
        /// <summary>
        /// Logs each lifecycle callback with the state's ID so their order can be checked.
        /// </summary>
        class Screen : AbstractFiniteStateMachineState
        {
            readonly List<string> log;

            public Screen(string id, List<string> log) : base(id) { this.log = log; }

            protected override void OnEnter(Hashtable details) { log.Add("enter " + ID); }
            protected override void OnActivate() { log.Add("activate " + ID); }
            protected override void OnDeactivate() { log.Add("deactivate " + ID); }
            protected override void OnLeave() { log.Add("leave " + ID); }

            /// <summary>
            /// RequestLeave reaches the machine's handler, Menu, with this state and the reason.
            /// </summary>
            public void Leave(string reason) { RequestLeave(reason, null); }
        }

        // As the game's menu states do: a reason the state knows moves inside the machine.
        class Menu : IStateMachineEventHandler
        {
            public FiniteStateMachineSystem Machine;
            public List<string> Passed = new List<string>();

            /// <summary>
            /// A reason with a transition on the state moves the machine; any other reason is
            /// recorded in Passed.
            /// </summary>
            public void OnStateRequestedLeave(AbstractFiniteStateMachineState state, string reason, Hashtable details)
            {
                if (state.HasTransition(reason)) Machine.PerformTransition(reason, details);
                else Passed.Add(reason);
            }
        }

        [Fact]
        public void TransitionsFollowReasonsAndANullReasonGoesBackOneCrumb()
        {
            List<string> log = new List<string>();
            Menu menu = new Menu();
            // Menu and the machine refer to each other, so Machine is set right after the machine
            // is built.
            menu.Machine = new FiniteStateMachineSystem(menu, true);
            Screen pick = new Screen("pick", log), tier = new Screen("tier", log), race = new Screen("race", log);
            pick.AddTransition("next", tier);
            tier.AddTransition("next", race);
            menu.Machine.AddState(pick);
            menu.Machine.AddState(tier);
            menu.Machine.AddState(race);
            int changes = 0;
            menu.Machine.Changed += fsm => changes++;

            // Activating starts the machine in pick, and per the assertion below this raises no
            // Changed.
            menu.Machine.IsActive = true;
            // pick to tier, tier to race, then null goes back one crumb to tier: three changes.
            pick.Leave("next");
            tier.Leave("next");
            race.Leave(null);
            // tier has no mainMenuClicked transition, so the reason lands in Passed and tier stays
            // current.
            tier.Leave("mainMenuClicked");

            Assert.Same(tier, menu.Machine.CurrentState);
            // After going back, race is off the trail, which leaves pick and tier.
            Assert.Equal(new[] { "pick", "tier" }, menu.Machine.CrumbTrail.ConvertAll(c => c.State.ID));
            Assert.Equal(new[] { "mainMenuClicked" }, menu.Passed);
            Assert.Equal(3, changes); // the machine starting raises no Changed
            // pick is deactivated before it is left, and tier is entered before it is activated.
            Assert.Equal(new[] { "enter pick", "activate pick", "deactivate pick", "leave pick", "enter tier", "activate tier" },
                log.GetRange(0, 6));
            // race was left, so only tier is active.
            Assert.True(tier.IsActive);
            Assert.False(race.IsActive);
        }
    }
}
