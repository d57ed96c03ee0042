// Stand-in for Unity's Standard Assets (procedural examples): Perlin gradient noise in 3D, values about -1..1.
using System;

public class Perlin
{
    private readonly int[] perm = new int[512];

    public Perlin()
    {
        int[] p = new int[256];
        for (int i = 0; i < 256; i++)
            p[i] = i;
        System.Random random = new System.Random(0x5EED);
        for (int i = 255; i > 0; i--)
        {
            int j = random.Next(i + 1);
            int t = p[i]; p[i] = p[j]; p[j] = t;
        }
        for (int i = 0; i < 512; i++)
            perm[i] = p[i & 255];
    }

    public float Noise(float x, float y, float z)
    {
        int xi = (int)Math.Floor(x), yi = (int)Math.Floor(y), zi = (int)Math.Floor(z);
        float xf = x - xi, yf = y - yi, zf = z - zi;
        xi &= 255; yi &= 255; zi &= 255;
        float u = Fade(xf), v = Fade(yf), w = Fade(zf);

        int a = perm[xi] + yi, aa = perm[a] + zi, ab = perm[a + 1] + zi;
        int b = perm[xi + 1] + yi, ba = perm[b] + zi, bb = perm[b + 1] + zi;

        float x1 = Lerp(u, Grad(perm[aa], xf, yf, zf), Grad(perm[ba], xf - 1, yf, zf));
        float x2 = Lerp(u, Grad(perm[ab], xf, yf - 1, zf), Grad(perm[bb], xf - 1, yf - 1, zf));
        float y1 = Lerp(v, x1, x2);
        x1 = Lerp(u, Grad(perm[aa + 1], xf, yf, zf - 1), Grad(perm[ba + 1], xf - 1, yf, zf - 1));
        x2 = Lerp(u, Grad(perm[ab + 1], xf, yf - 1, zf - 1), Grad(perm[bb + 1], xf - 1, yf - 1, zf - 1));
        float y2 = Lerp(v, x1, x2);
        return Lerp(w, y1, y2);
    }

    private static float Fade(float t)
    {
        return t * t * t * (t * (t * 6 - 15) + 10);
    }

    private static float Lerp(float t, float a, float b)
    {
        return a + t * (b - a);
    }

    // One of the twelve cube-edge directions, picked by the hash.
    private static float Grad(int hash, float x, float y, float z)
    {
        switch (hash % 12)
        {
            case 0: return x + y;
            case 1: return -x + y;
            case 2: return x - y;
            case 3: return -x - y;
            case 4: return x + z;
            case 5: return -x + z;
            case 6: return x - z;
            case 7: return -x - z;
            case 8: return y + z;
            case 9: return -y + z;
            case 10: return y - z;
            default: return -y - z;
        }
    }
}
