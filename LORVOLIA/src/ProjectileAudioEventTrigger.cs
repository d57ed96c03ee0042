/*
 * Plays a Fabric event for a projectile when the trigger condition chosen in the inspector is
 * reported, either at the muzzle or with no parent object.
 */
using UnityEngine;
using Fabric;

public class ProjectileAudioEventTrigger : EventTrigger
{
    public enum TriggerCondition
    {
        SPAWNED,
        DESTROYED
    }

    // Public Atributes //
    public TriggerCondition inspTrigger = TriggerCondition.SPAWNED;
    public bool playAtMuzzle;

    // Unity Implemented //

	void Start () 
    {
        this._eventTriggerType = Fabric.EventTriggerType.Scripted;
	}

    void OnDestroy()
    {

    }

    public void DoTheAction(Transform muzzle, TriggerCondition trigger)
    {
        if (this._eventName == string.Empty)
            return;

        if (FabricManager.Instance != null)
        {
            if (trigger == inspTrigger)
            {
                if (playAtMuzzle && muzzle != null)
                {
                    _parentGameObject = muzzle.gameObject;
                }
                else
                {
                    // The parent is cleared when not playing at the muzzle, so a muzzle from an
                    // earlier call is not reused.
                    _parentGameObject = null;
                }
                PostEvent();
            }
        }
    }
}
