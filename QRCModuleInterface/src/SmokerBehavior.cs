/*
 * Repeatedly applies smoke to a racer. From Init onward, during the first duration seconds of each
 * interval, FixedUpdate keeps one SmokeGrenadeModifier on the racer while it is alive.
 */
using System;
using UnityEngine;
using QRCModuleInterface.Racer;

public class SmokerBehavior : MonoBehaviour  
{
    float startTime = -1f;
    IRacerBase rBase;
    float interval;
    float duration;

    public void Init(IRacerBase myRacer, float interval, float duration)
    {
        rBase = myRacer;
        startTime = Time.time;
        this.interval = interval;
        this.duration = duration;
    }

    void FixedUpdate()
    {
        if (startTime >= 0f && interval > 0f)
        {
            float startDelta = Time.time - startTime;
            if (startDelta < duration && !rBase.IsDead)
            {
                if (!rBase.ExternalModifiers.Contains(typeof(SmokeGrenadeModifier)))
                {
                    // The modifier lasts only for what is left of the window. With interval 10 and
                    // duration 4, at delta 1.5 it gets 2.5 seconds and ends with the window.
                    SmokeGrenadeModifier sgm = new SmokeGrenadeModifier(duration - startDelta);
                    rBase.ExternalModifiers.Add(sgm);
                }
                
            }
            
            if (startDelta > interval)
            {
                startTime += interval;
            }
        }
    }

    void OnDestroy()
    {        
        rBase = null;
    }
}
