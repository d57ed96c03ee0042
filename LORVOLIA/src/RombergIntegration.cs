/*
 * Estimates the integral of F from a to b by Romberg's method: trapezoid sums on 1, 2, 4, 8 and 16
 * intervals, refined by Richardson extrapolation.
 */
using UnityEngine;

public class RombergIntegration : Integration {
    public float Integrate(double a, double b, Function F) {
        int i;
        int m;

        double[,] R = new double[2, 5];
        double h = (b - a);
        R[0, 0] = h * (F(a) + F(b)) / 2.0;

        // Row 0 of R holds the previous level and row 1 the new one; m = 4, 16, 64, 256 are the
        // extrapolation weights.
        for (int N = 2, k = 1; N <= 5; N++, k *= 2, h /= 2.0) {
            float sum = 0;
            for (i = 1; i <= k; ++i) sum += (float)F(a + h * (i - 0.5f));

            R[1, 0] = 0.5 * (R[0, 0] + h * sum);

            for (i = 1, m = 4; i < N; m *= 4, ++i)
                R[1, i] = (m * R[1, i - 1] - R[0, i - 1]) / (m - 1);

            for (i = 0; i < N; ++i) R[0, i] = R[1, i];
        }

        return (float)R[0, 4];
    }
}
