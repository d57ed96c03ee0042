/// <summary>
/// Which mouse axes turn a free-look camera.
/// </summary>
public enum RotationAxes
{
	MOUSEXANDY,
	XONLY,
	YONLY
}
