// Stand-in for Unity's Standard Assets (Pro image effects): camera effect components that hold their values and draw nothing.
using UnityEngine;

public enum AAMode { FXAA1PresetA }

public enum ColorCorrectionMode { YRGB }

public class AntialiasingAsPostEffect : MonoBehaviour
{
    public AAMode mode;
}

public class BloomAndLensFlares : MonoBehaviour
{
}

public class ColorCorrectionCurves : MonoBehaviour
{
    public AnimationCurve redChannel;
    public AnimationCurve greenChannel;
    public AnimationCurve blueChannel;
    public ColorCorrectionMode mode;

    public void UpdateParameters()
    {
    }
}

public class ContrastEnhance : MonoBehaviour
{
}

public class Crease : MonoBehaviour
{
}

public class ScreenOverlay : MonoBehaviour
{
}

public class SSAOEffect : MonoBehaviour
{
}

public class Tonemapping : MonoBehaviour
{
}

public class Vignetting : MonoBehaviour
{
}
