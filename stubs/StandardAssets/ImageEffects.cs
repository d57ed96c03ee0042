// Stand-in for Unity's Standard Assets (Pro image effects): camera effect components that hold their values and draw nothing.
using UnityEngine;

public enum AAMode { FXAA1PresetA }

public enum ColorCorrectionMode { YRGB }

public class PostEffectsBase : MonoBehaviour
{
}

public class AntialiasingAsPostEffect : PostEffectsBase
{
    public AAMode mode;
}

public class BloomAndLensFlares : PostEffectsBase
{
}

public class ColorCorrectionCurves : PostEffectsBase
{
    public AnimationCurve redChannel;
    public AnimationCurve greenChannel;
    public AnimationCurve blueChannel;
    public ColorCorrectionMode mode;

    public void UpdateParameters()
    {
    }
}

public class ContrastEnhance : PostEffectsBase
{
}

public class Crease : PostEffectsBase
{
}

public class ScreenOverlay : PostEffectsBase
{
}

public class SSAOEffect : MonoBehaviour
{
}

public class Tonemapping : PostEffectsBase
{
}

public class Vignetting : PostEffectsBase
{
}
