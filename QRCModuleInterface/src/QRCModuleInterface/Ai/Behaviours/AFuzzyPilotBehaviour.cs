/*
 * Base for pilot behaviours that holds the owning pilot. The finalizer clears pilot before it
 * calls Deactivate, so overrides of Deactivate must not use pilot.
 */
namespace QRCModuleInterface.Ai.Behaviours
{
    public abstract class AFuzzyPilotBehaviour
    {
        protected AFuzzyPilot pilot;

        public AFuzzyPilotBehaviour(AFuzzyPilot pilot)
        {
            this.pilot = pilot;
        }

        ~AFuzzyPilotBehaviour()
        {
            pilot = null;
            Deactivate();
        }

        public virtual void Activate() { }
        public virtual void Deactivate() { }
    }
}
