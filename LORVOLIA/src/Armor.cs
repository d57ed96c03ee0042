/*
 * Concrete racer armor component that adds nothing to its ARacerArmor base.
 */
using UnityEngine;


public class Armor : ARacerArmor
{
}
