/// <summary>
/// Camera modes for games.
/// </summary>
public enum CameraModes
{
    /// <summary>
    /// Explicit values; they may be stored or compared as integers elsewhere, so do not renumber.
    /// </summary>
    FREE            = 0, // mouse move around
    SCRIPTED_MOVEMENT       = 1, // follow a spline set in the level
    FOLLOW      = 2, // follow a target, set another mode to _FOLLOW to follow target again if you set another target object
    SPECTATOR = 3, // spectate all
}

public enum PickupCategories
{
    OFFENSIVE,
    DEFENSIVE,
    MANIP_POSITIVE,
    MANIP_NEGATIVE
}

[System.Serializable]
public struct ProjectileProperties
{
    public int templateID;
    public float colliderRadius;
    public float damage;
    public float shieldMultiplicator;
    public float projectileSpeed;
    public float lifeTime;
    public float splashRadius;
    public float mass;
    public float targetTemperaturModifier;
    public float spread;
    public int numberOfProjectiles;
    public int impactID;
    public int muzzleflashID;
    public bool followGround;
    public bool selfColliding;
    public float effectDuration;
}

public enum RewardMedals { NONE, BRONZE, SILVER, GOLD };

/// <summary>
/// Starts at 1, so default(TrackDirection), which is 0, is none of the named members.
/// </summary>
public enum TrackDirection { FORWARD = 1, BACKWARD = 2, BOTH = 3, NONE = 4 };

/// <summary>
/// Values mirror TrackDirection so a cast between the two keeps its meaning; there is no NONE here.
/// </summary>
public enum TriggerDirectionMode { FORWARD = (int)TrackDirection.FORWARD, BACKWARD = (int)TrackDirection.BACKWARD, BOTH = (int)TrackDirection.BOTH };
