// Stand-in for AForge.Fuzzy: rules parsed from "IF .. IS [NOT] .. AND/OR .. THEN .. IS ..", min/max inference.
using System;
using System.Collections.Generic;

namespace AForge.Fuzzy
{
    public class InferenceSystem
    {
        private readonly Database database;
        private readonly IDefuzzifier defuzzifier;
        private readonly List<Rule> rules = new List<Rule>();

        public InferenceSystem(Database database, IDefuzzifier defuzzifier)
        {
            this.database = database;
            this.defuzzifier = defuzzifier;
        }

        /// <summary>
        /// This stub ignores name and returns nothing; AForge returns the new Rule and keeps rules
        /// by name, throwing when the name is already in use.
        /// </summary>
        public void NewRule(string name, string text)
        {
            rules.Add(new Rule(database, text));
        }

        public void SetInput(string variableName, float value)
        {
            database.GetVariable(variableName).NumericInput = value;
        }

        public float Evaluate(string variableName)
        {
            LinguisticVariable output = database.GetVariable(variableName);
            List<KeyValuePair<FuzzySet, float>> fired = new List<KeyValuePair<FuzzySet, float>>();
            foreach (Rule rule in rules)
            {
                if (rule.Output == output)
                    fired.Add(new KeyValuePair<FuzzySet, float>(rule.OutputLabel, rule.FiringStrength()));
            }
            return defuzzifier.Defuzzify(output, fired);
        }

        /// <summary>One parsed rule: premise tree (AND = min, OR = max, NOT = 1 - x) and its output label.</summary>
        private class Rule
        {
            private readonly Database database;
            private readonly string[] tokens;
            private int pos;
            private readonly Func<float> premise;

            public LinguisticVariable Output { get; private set; }
            public FuzzySet OutputLabel { get; private set; }

            public Rule(Database database, string text)
            {
                this.database = database;
                tokens = text.Replace("(", " ( ").Replace(")", " ) ").Split(new[] { ' ', '\t', '\r', '\n' }, StringSplitOptions.RemoveEmptyEntries);
                Expect("IF");
                premise = ParseOr();
                Expect("THEN");
                Output = database.GetVariable(Next());
                Expect("IS");
                OutputLabel = Output.GetLabel(Next());
                if (pos != tokens.Length)
                    throw new ArgumentException("Unexpected '" + tokens[pos] + "' at the end of the rule: " + text);
            }

            public float FiringStrength()
            {
                return premise();
            }

            private Func<float> ParseOr()
            {
                Func<float> left = ParseAnd();
                while (Peek("OR"))
                {
                    pos++;
                    Func<float> a = left, b = ParseAnd();
                    left = () => Math.Max(a(), b());
                }
                return left;
            }

            private Func<float> ParseAnd()
            {
                Func<float> left = ParseClause();
                while (Peek("AND"))
                {
                    pos++;
                    Func<float> a = left, b = ParseClause();
                    left = () => Math.Min(a(), b());
                }
                return left;
            }

            private Func<float> ParseClause()
            {
                if (Peek("NOT"))
                {
                    pos++;
                    Func<float> inner = ParseClause();
                    return () => 1f - inner();
                }
                if (Peek("("))
                {
                    pos++;
                    Func<float> inner = ParseOr();
                    Expect(")");
                    return inner;
                }
                LinguisticVariable variable = database.GetVariable(Next());
                Expect("IS");
                bool negate = Peek("NOT");
                if (negate)
                    pos++;
                FuzzySet label = variable.GetLabel(Next());
                if (negate)
                    return () => 1f - label.GetMembership(variable.NumericInput);
                return () => label.GetMembership(variable.NumericInput);
            }

            private bool Peek(string keyword)
            {
                return pos < tokens.Length && string.Equals(tokens[pos], keyword, StringComparison.OrdinalIgnoreCase);
            }

            private string Next()
            {
                if (pos >= tokens.Length)
                    throw new ArgumentException("The rule ends too early.");
                return tokens[pos++];
            }

            private void Expect(string keyword)
            {
                if (!Peek(keyword))
                    throw new ArgumentException("'" + keyword + "' expected in the rule.");
                pos++;
            }
        }
    }
}
