/*
 * Blocks a racer's booster and all of its external weapons while the racer is inside a disabler
 * trigger. Init stores the racer, DisableTarget builds one block modifier per part and adds them
 * to the racer's external modifier list, and EnableTarget removes exactly those instances, so the
 * two are meant to be called in pairs. Every time the disabled flag is set, DisabledChanged is
 * raised for the GUI controller that listens to it.
 */
using QRCModuleInterface;
using UnityEngine;
using System;

public class DisableTargetBehaviour : MonoBehaviour {
    private QRCModuleInterface.Racer.IRacerBase rBase;
    private QRCModuleInterface.RacerModifiers.ARacerModifier[] blocks;

    public event EventHandler DisabledChanged;

    private bool isTargetDisabled = false;
    public bool IsTargetDisabled {
        get { return isTargetDisabled; }
        // The setter raises DisabledChanged on every assignment, even when the value does not
        // change.
        protected set { isTargetDisabled = value; if (DisabledChanged != null) DisabledChanged(this, EventArgs.Empty); }
    }

    public void Init(QRCModuleInterface.Racer.IRacerBase target) {
        rBase = target;
    }

    public virtual void DisableTarget() {
        // Slot 0 holds the booster block and slots 1..n hold the weapon blocks, so a racer with 2
        // weapons gets an array of length 3. The same -1f value is passed to every modifier.
        blocks = new QRCModuleInterface.RacerModifiers.ARacerModifier[rBase.ExternalWeapons.Length + 1];
        blocks[0] = new BoosterBlockModifier(rBase.ExternalBooster, -1f);
        for (int i = 0; i < rBase.ExternalWeapons.Length; ++i) {
            blocks[i + 1] = new WeaponBlockModifier(rBase.ExternalWeapons[i], -1f);
        }

        for (int i = 0; i < blocks.Length; ++i) {
            rBase.ExternalModifiers.Add(blocks[i]);
        }

        IsTargetDisabled = true;
    }

    public virtual void EnableTarget() {
        // Removes by instance and only the modifiers this behaviour added. The Contains check
        // skips any that were already taken out elsewhere.
        for (int i = 0; i < blocks.Length; ++i) {
            if (rBase.ExternalModifiers.Contains(blocks[i])) {
                rBase.ExternalModifiers.Remove(blocks[i]);
            }
        }

        blocks = null;
        IsTargetDisabled = false;
    }

    /// <summary>
    /// If the component is destroyed while the target is still disabled, the blocks are lifted
    /// first so the racer is not left blocked. Clearing DisabledChanged then drops all subscribers.
    /// </summary>
    void OnDestroy() {
        if (rBase != null && blocks != null) {
            EnableTarget();
        }
        DisabledChanged = null;
    }
}
