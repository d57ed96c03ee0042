// Stand-in for Unity's Standard Assets (procedural examples): fractal sums of Perlin noise (hybrid multifractal).
using System;

public class FractalNoise
{
    private readonly Perlin noise = new Perlin();
    private readonly float lacunarity;
    private readonly float octaves;
    private readonly float[] weights;

    /// <param name="h">fractal increment: higher is smoother</param>
    /// <param name="lacunarity">frequency step between octaves</param>
    /// <param name="octaves">number of octaves, the fraction adds a partial one</param>
    public FractalNoise(float h, float lacunarity, float octaves)
    {
        this.lacunarity = lacunarity;
        this.octaves = octaves;
        weights = new float[(int)octaves + 1];
        for (int i = 0; i < weights.Length; i++)
            weights[i] = (float)Math.Pow(lacunarity, -h * i);
    }

    public float HybridMultifractal(float x, float y, float offset)
    {
        float result = (noise.Noise(x, y, 0) + offset) * weights[0];
        float weight = result;
        x *= lacunarity;
        y *= lacunarity;
        int i;
        for (i = 1; i < (int)octaves; i++)
        {
            if (weight > 1f)
                weight = 1f;
            float signal = (noise.Noise(x, y, 0) + offset) * weights[i];
            result += weight * signal;
            weight *= signal;
            x *= lacunarity;
            y *= lacunarity;
        }
        float remainder = octaves - (int)octaves;
        if (remainder > 0f)
            result += remainder * noise.Noise(x, y, 0) * weights[i];
        return result;
    }
}
