/*
 * Switches a locally controlled player's racer between driven and locked. Unlocking enables its
 * input component and freezes rigidbody rotation; locking disables input and resets its control
 * adapter. Both reset every repulsor's hover forces.
 */
using LORVOLIA.GameIndependent.Shared.EventSystem;

using QRCModuleInterface;


public class LocalPlayer : APlayer
{
    public LocalPlayer(string name) : base(name)
    {
    }

    public override void UnlockControl()
    {
        RacerInputs input = Racer.UnityObject.GetComponent<RacerInputs>();
        input.enabled = true;
        foreach (GravRepulsor repulsor in Racer.UnityObject.GetComponent<AGravitationMechanics>().Repulsors)
        {
            repulsor.ResetHoverForces();
        }
        Racer.UnityObject.rigidbody.constraints = UnityEngine.RigidbodyConstraints.FreezeRotation |
            UnityEngine.RigidbodyConstraints.FreezeRotationZ | UnityEngine.RigidbodyConstraints.FreezeRotationY;
    }

    public override void LockControl()
    {
        RacerInputs input = Racer.UnityObject.GetComponent<RacerInputs>();
        input.enabled = false;

        // Unlike AiPlayer, there is no null check here, so ControlAdapter must be set when
        // locking.
        input.ControlAdapter.Reset();

        foreach (GravRepulsor repulsor in Racer.UnityObject.GetComponent<AGravitationMechanics>().Repulsors)
        {
            repulsor.ResetHoverForces();
        }
    }
}
