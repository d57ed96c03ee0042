/// <summary>
/// Compile-time constants giving the build's timestamp, name and preprocessor defines.
/// </summary>
public static class BuildInfo
{
    public const string BUILD_DATE = "12/4/2014 3:29:13 PM";
    public const string BUILD_NAME = "QR_Champions_V0.1.475.0-g773862d";
    public const string DEFINES = "CLIENT; STANDALONE; STEAMWORKS";
}
