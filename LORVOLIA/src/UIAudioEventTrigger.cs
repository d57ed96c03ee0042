/*
 * Posts a Fabric event in response to UI hover, press and click callbacks, choosing which callback
 * fires it by the inspector trigger value.
 */
using UnityEngine;
using Fabric;

public class UIAudioEventTrigger : EventTrigger
{
    public UIButtonSound.Trigger inspTrigger;

    // Unity Implemented //

    void Start()
    {
        this._eventTriggerType = Fabric.EventTriggerType.Scripted;
    }

    void OnDestroy()
    {

    }

    void OnHover(bool isOver)
    {
        if (base.enabled)
        {
            // Hover true matches OnMouseOver and hover false matches OnMouseOut; any other trigger
            // value ignores hover.
            if ((isOver && inspTrigger == UIButtonSound.Trigger.OnMouseOver) ||
                (!isOver && inspTrigger == UIButtonSound.Trigger.OnMouseOut))
            {
                base.PostEvent();
            }
        }
    }

    void OnPress(bool isPressed)
    {
        if (base.enabled)
        {
            // Press and release map to OnPress and OnRelease in the same way.
            if ((isPressed && inspTrigger == UIButtonSound.Trigger.OnPress) ||
                (!isPressed && inspTrigger == UIButtonSound.Trigger.OnRelease))
            {
                base.PostEvent();
            }
        }
    }

    void OnClick()
    {
        if (base.enabled)
        {
            if (inspTrigger == UIButtonSound.Trigger.OnClick)
            {
                base.PostEvent();
            }
        }
    }
}
