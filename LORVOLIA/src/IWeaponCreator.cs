using System;
using QRCModuleInterface;

/// <summary>
/// Creates a racer's primary weapons from its ship config and calls back when they are loaded
/// (see WeaponCreator.UseImplementation).
/// </summary>
public interface IWeaponCreator
{
    void CreateWeapons(ARacerBase racer, IShipConfigInfo info, Action callback);
}
