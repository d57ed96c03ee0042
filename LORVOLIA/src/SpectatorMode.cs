/// <summary>
/// What the spectator camera does: fly freely, look at the target from a static or orbiting
/// point, or ride on one of the target's camera mounts, looking at it or freely.
/// </summary>
public enum SpectatorMode
{
	SPECTATOR_FREECAM,
	SPECTATOR_STATIC_LOOKAT,
	SPECTATOR_ORBIT_LOOKAT,
	SPECTATOR_MOUNTED_LOOKAT,
	SPECTATOR_MOUNTED_FREELOOK
}
