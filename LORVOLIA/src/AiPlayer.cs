/*
 * Hands an AI-controlled player's racer between a driven and a locked state. UnlockControl finds
 * the autopilot component on the racer, builds its behaviour set from the data map for the stored
 * type id, starts it and makes it the input source of the racer's input component. LockControl
 * disables that input and turns the same autopilot off. Both reset the hover forces of every
 * repulsor.
 */
using LORVOLIA.GameIndependent.Shared.EventSystem;
using LORVOLIA.GameIndependent.Shared.DataMapping;
using LORVOLIA.GameIndependent.Shared.DebugLog;

using QRCModuleInterface;
using QRCModuleInterface.Ai;
using QRCModuleInterface.Ai.BehaviourData;

public class AiPlayer : APlayer
{
    private AAutopilot autoPilot;
    private int aiTypeId;


	public AiPlayer(string name, int typeId) : base(name)
	{
        aiTypeId = typeId;
    }

    public override void UnlockControl()
    {
        // Stored in the field so LockControl can turn off the same instance; if LockControl runs
        // first, the field is null and only a warning is logged.
        autoPilot = Racer.UnityObject.GetComponent<AAutopilot>();
        if (autoPilot != null)
        {
            // The direct cast requires aiTypeId to map to an AITypes_DataMap entry; any other
            // mapping type throws InvalidCastException.
            AITypes_DataMap type = (AITypes_DataMap)DataMapping.Instance.GetAssetDataMappingForID(aiTypeId);
            AiType typeData = new AiType(aiTypeId,
                    type.GetBoostBehaviour(),
                    type.GetDefensiveBehaviour(),
                    type.GetEnergyBehaviour(),
                    type.GetOffensiveBehaviour(),
                    type.GetPathfindingBehaviour(),
                    type.GetPickupBehaviour());

            autoPilot.Init(Racer, typeData, FuzzySteeringFactory.INSTANCE);

            autoPilot.TurnOn();

            RacerInputs input = Racer.UnityObject.GetComponent<RacerInputs>();
            if (input.ControlAdapter != null)
                input.ControlAdapter.Reset(); // makimum fetch cleanup of inputs

            // The autopilot replaces the previous input source, and input is enabled only after
            // that swap.
            input.InputAdapter = autoPilot;
            input.enabled = true;
        }
        else
        {
            LORVOLIA.GameIndependent.Shared.DebugLog.DebugLog.Warn("Player is AiPlayer but there is no AI behaviour attached to the racer " + Racer.UnityObject.name + ".");
        }

        // This runs whether or not an autopilot was found.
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
        foreach (GravRepulsor repulsor in Racer.UnityObject.GetComponent<AGravitationMechanics>().Repulsors)
        {
            repulsor.ResetHoverForces();
        }
        

        if (autoPilot != null)
        {
            autoPilot.TurnOff();
        }
        else
        {
            LORVOLIA.GameIndependent.Shared.DebugLog.DebugLog.Warn("Player is AiPlayer but there is no AI behaviour attached to the racer " + Racer.UnityObject.name + ".");
        }
    }
}
