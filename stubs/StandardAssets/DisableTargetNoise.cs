// Stand-in for Unity's Standard Assets image effects: DisableTargetNoise, a camera noise/grain effect that holds its values and draws nothing.
using UnityEngine;

public class DisableTargetNoise : MonoBehaviour
{
	public bool monochrome = true;
	public float grainIntensityMin = 0.1f;
	public float grainIntensityMax = 0.2f;
	public float grainSize = 2.0f;
	public float scratchIntensityMin = 0.05f;
	public float scratchIntensityMax = 0.25f;
	public float scratchFPS = 10.0f;
	public float scratchJitter = 0.01f;
	public Texture grainTexture;
	public Texture scratchTexture;
	public Shader shaderRGB;
	public Shader shaderYUV;
}
