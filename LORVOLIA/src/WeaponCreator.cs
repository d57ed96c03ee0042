using System;
using QRCModuleInterface;
using UnityEngine;

static public class WeaponCreator
{
    private static Type implementation;

    /// <summary>
    /// Class that manages creation and scripting interaction of  all weapons.
    /// Make sure to use IWeaponCreators.UseImplementation before calling other methods from this class.
    /// </summary>
    public static void UseImplementation<T>() where T : IWeaponCreator, new()
    {
        WeaponCreator.implementation = typeof(T);
    }

    /// <summary>
    /// Builds a new instance on every call through the parameterless constructor, so
    /// UseImplementation must run first.
    /// </summary>
    public static IWeaponCreator GetInstance()
    {
        return (IWeaponCreator)WeaponCreator.implementation.GetConstructor(Type.EmptyTypes).Invoke(null);
    }

    /// <summary>
    /// Converts a cadence (shoots/minute) into the delay (seconds) between two shots.
    /// Returns Single.MaxValue if cadence = 0 to avoid overflow.
    /// </summary>
    /// <param name="cadence"></param>
    /// <returns></returns>
    public static float Cadence2Delay(float cadence)
    {
        if(cadence == 0f)
        {
            return Single.MaxValue;
        }
        // Delay is 60 divided by shots per minute, e.g. 120 shots per minute gives 0.5 s.
        return (60 / cadence);
    }

    public static int CalculatePoolSize(float shootingDelay, float lifeTime, int maxAmmo, int numberProjectiles)
    {
        // Pool size is projectiles alive at once, capped by ammo, plus 3; lifetime 2 s, delay 0.5
        // s and 1 projectile give 4, then 7.
        int requiredSize = Mathf.RoundToInt(lifeTime / shootingDelay * numberProjectiles);
        return Math.Min(requiredSize, maxAmmo) + 3; //offset of 3 to be on the safe side
    }
}
