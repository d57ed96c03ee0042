// Stand-in for AForge.Fuzzy: the centroid defuzzifier, sampling the output range at fixed intervals.
using System;
using System.Collections.Generic;

namespace AForge.Fuzzy
{
    public interface IDefuzzifier
    {
        float Defuzzify(LinguisticVariable output, IList<KeyValuePair<FuzzySet, float>> firedLabels);
    }

    public class CentroidDefuzzifier : IDefuzzifier
    {
        private readonly int intervals;

        public CentroidDefuzzifier(int intervals)
        {
            this.intervals = intervals;
        }

        public float Defuzzify(LinguisticVariable output, IList<KeyValuePair<FuzzySet, float>> firedLabels)
        {
            float step = (output.End - output.Start) / intervals;
            float weighted = 0f, total = 0f;
            for (int i = 0; i <= intervals; i++)
            {
                float x = output.Start + i * step;
                float mu = 0f;
                foreach (KeyValuePair<FuzzySet, float> fired in firedLabels)
                    mu = Math.Max(mu, Math.Min(fired.Value, fired.Key.GetMembership(x)));
                weighted += x * mu;
                total += mu;
            }
            if (total == 0f)
                throw new Exception("The numerical output is unavaliable. All memberships are zero.");
            return weighted / total;
        }
    }
}
