/*
 * Feeds a racer's engine speed, armor damage and boost state into the parameters of a Fabric event
 * while that event is active on this object. Init finds the first racer component under the
 * transform root and caches its engine, armor and booster. Update then reads them every frame, and
 * stores the last gear speed once as the top speed.
 */
using UnityEngine;
using Fabric;

public class GravEngineAudioTrigger : EventTrigger
{
    // Private Attributes //
    private AEngine engine;
    private ARacerArmor armor;
    private ABoosterPart booster;
    
    private float maxSpeed;

    // Unity Implemented //

    void Start()
    {
        this._eventTriggerType = Fabric.EventTriggerType.Scripted;

        Init();
    }

    public void Init()
    {
        // Get the racer component so that we can find our engine to get data from
        ARacerBase[] racers = this.transform.root.gameObject.GetComponentsInChildren<ARacerBase>(true);

        if (racers.Length > 0)
        {
            engine = racers[0].GetComponent<AEngine> ();
            armor = racers[0].GetComponent<ARacerArmor>();
            booster = racers[0].GetComponent<ABoosterPart>();
        }
    }

    void OnDestroy()
    {
     
    }

    void Update()
    {
        if (engine == null || EventManager.Instance == null)
            return;

        if (EventManager.Instance.IsEventActive(_eventName, this.gameObject))
        {
            // Get the max game speed
            if (maxSpeed == 0 && engine.gearSpeeds.Length > 0)
                maxSpeed = engine.GearSpeeds[engine.GearSpeeds.Length - 1];

            // Make sure we don't devide by zero
            if (maxSpeed > 0)
            {

                // Speed as a fraction of the top gear speed, clamped to 0..1; for example a speed
                // of 60 with a top gear of 120 gives 0.5.
                float velocity = Mathf.Clamp(engine.CurrentSpeed / (maxSpeed), 0f, 1f);
                // Damage is the share of armor lost: 25 of 100 armor points left gives 1 - 0.25 =
                // 0.75.
                float damage = 1f - Mathf.Clamp((float)armor.CurrentArmor / armor.ArmorPoints, 0f, 1f);
                float boost = booster.IsBoosting ? 1f : 0f;

                if (EventManager.Instance != null)
                {
                    EventManager.Instance.SetParameter(_eventName, "Velocity", velocity, this.gameObject);
                    EventManager.Instance.SetParameter(_eventName, "Damage", damage, this.gameObject);
                    EventManager.Instance.SetParameter(_eventName, "Boost", boost, this.gameObject);
                }
            }
        }
    }
}
