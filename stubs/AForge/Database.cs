// Stand-in for AForge.Fuzzy: the database of linguistic variables, looked up by name.
using System.Collections.Generic;

namespace AForge.Fuzzy
{
    public class Database
    {
        private readonly Dictionary<string, LinguisticVariable> variables = new Dictionary<string, LinguisticVariable>();

        public void AddVariable(LinguisticVariable variable)
        {
            variables.Add(variable.Name, variable);
        }

        internal LinguisticVariable GetVariable(string name)
        {
            LinguisticVariable variable;
            if (!variables.TryGetValue(name, out variable))
                throw new KeyNotFoundException("The variable '" + name + "' does not exist in the database.");
            return variable;
        }
    }
}
