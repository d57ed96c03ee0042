/*
 * Concrete shield component with only an empty constructor; all of its behavior comes from
 * ARacerShield.
 */
using UnityEngine;
using QRCModuleInterface.RacerModifiers;

public class RacerShield : ARacerShield
{
    public RacerShield() {
    
    }
}
