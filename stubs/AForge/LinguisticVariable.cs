// Stand-in for AForge.Fuzzy: a linguistic variable (range, labels, current input value).
using System;
using System.Collections.Generic;

namespace AForge.Fuzzy
{
    public class LinguisticVariable
    {
        private readonly Dictionary<string, FuzzySet> labels = new Dictionary<string, FuzzySet>();

        public LinguisticVariable(string name, float start, float end)
        {
            Name = name;
            Start = start;
            End = end;
        }

        public string Name { get; private set; }
        public float Start { get; private set; }
        public float End { get; private set; }
        internal float NumericInput { get; set; }

        /// <summary>
        /// This stub accepts a label that reaches outside Start to End; AForge throws an
        /// ArgumentException for such a label.
        /// </summary>
        public void AddLabel(FuzzySet label)
        {
            labels.Add(label.Name, label);
        }

        internal FuzzySet GetLabel(string name)
        {
            FuzzySet label;
            if (!labels.TryGetValue(name, out label))
                throw new KeyNotFoundException("The label '" + name + "' does not exist in the variable '" + Name + "'.");
            return label;
        }
    }
}
