/*
 * Runs a repeating smoke effect on a racer. Init stores the racer and timing and asks AssetManager
 * for the smoke object, which arrives through changeAsset and is mounted by the Smoke setter under
 * the racer's MineLayerMuzzle. Once StartSmoke sets the start time, FixedUpdate switches the smoke
 * on for the first duration seconds of each interval and off after that or when the racer is dead.
 * isSmoking is shared by the timer and the setter, so an asset that arrives mid-cycle takes the
 * current state.
 */
using System;
using UnityEngine;
using QRCModuleInterface.Racer;

public class BossSmokerBehavior : MonoBehaviour, IAssetObserver
{
    GameObject smoke;
    float startTime = -1f;
    bool isSmoking = false;
    IRacerBase rBase;
    float interval;
    float duration;

    public GameObject Smoke
    {
        get { return smoke; }
        // Any earlier smoke object is destroyed first. The new one is hidden, then the current
        // isSmoking is applied again so it matches the cycle's phase.
        protected set
        {
            if (smoke != null)
            {
                GameObject.Destroy(smoke);
            }

            smoke = value;
            smoke.transform.parent = rBase.MineLayerMuzzle; //should give it a parent
            smoke.transform.localPosition = Vector3.zero;
            smoke.transform.localRotation = Quaternion.identity;
            smoke.SetActiveRecursively(false);
            SetSmokeEnabled(this.isSmoking);
        }
    }

    public void Init(IRacerBase myRacer, int smokeAssetId, float interval, float duration)
    {
        rBase = myRacer;        
        startTime = -1f;
        this.interval = interval;
        this.duration = duration;
        AssetManager.Instance.GetGameObject(smokeAssetId, this);
    }

    public void StartSmoke()
    {
        startTime = Time.time;
    }

    void FixedUpdate()
    {
        // startTime stays -1 until StartSmoke runs. With interval 10 and duration 3, smoke is on
        // while the delta is under 3 and off once it passes 3. After the delta passes 10,
        // startTime moves forward by 10 and the cycle repeats. The isSmoking checks stop the
        // messages being resent every tick.
        if (startTime >= 0f && interval > 0f)
        {
            float startDelta = Time.time - startTime;
            if (startDelta < duration && !rBase.IsDead && isSmoking == false)
            {
                SetSmokeEnabled(true);
            }
            
            if ((startDelta > duration || rBase.IsDead) && isSmoking == true)
            {
                SetSmokeEnabled(false);
            }

            if (startDelta > interval)
            {
                startTime += interval;
            }
        }
    }

    void SetSmokeEnabled(bool state)
    {
        isSmoking = state;

        if (smoke != null)
        {
            if (isSmoking)
            {
                smoke.SetActiveRecursively(true);
                smoke.SendMessage("ReactivateEffects");
            }
            else
            {
                // Turning off keeps the object active and only sends a message by name, so
                // lingering effects can finish.
                smoke.SendMessage("OnlyShowLingeringEffects");
            }
        }                
    }

    void OnDestroy()
    {
        if (smoke != null)
        {
            GameObject go = smoke;
            GameObject.Destroy(go);
            smoke = null;
        }
        rBase = null;
    }

    #region IAssetObserver Members

    public void changeAsset(int key, UnityEngine.Object go)
    {
        UnityEngine.GameObject gameObject = go as UnityEngine.GameObject;
        // Assets that are not GameObjects, or that arrive while the component is disabled, are
        // destroyed instead of kept.
        if (gameObject != null && enabled)
        {
            Smoke = gameObject;
        }
        else
        {
            UnityEngine.Object.Destroy(go);
        }
    }

    #endregion
}
