/*
 * Builds a Color from 0–255 channel values, with alpha defaulting to opaque.
 */
using UnityEngine;

public static class ColorFactory {
    
    public static Color CreateColor(int r, int g, int b, int a = 255)
    {
        return new Color(r / 255f, g / 255f, b / 255f, a / 255f);
    }
}
