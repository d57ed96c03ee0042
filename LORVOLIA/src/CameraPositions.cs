/// <summary>
/// Where the race camera sits: behind the racer, in its cockpit, or looking back (mirror).
/// </summary>
public enum CameraPositions
{
	BEHIND,
	COCKPIT,
	MIRROR
}
