using UnityEngine;
using QRCModuleInterface.Racer;
using QRCModuleInterface.RacerModifiers;

public class WeaponDummy : MonoBehaviour, IRacerWeapon
{
    public event BoolModHandler ModifyCanShoot;

    public bool      IsEnabled      { get; set; }
    public Transform MuzzleTransform { get; set; }

    /// <summary>
    /// Always allows shooting; ModifyCanShoot handlers are never consulted.
    /// </summary>
    public bool CanShoot() { return true; }
}
