// Stand-in for AForge.Fuzzy: a named fuzzy set (label) with its membership function.
namespace AForge.Fuzzy
{
    public class FuzzySet
    {
        private readonly IMembershipFunction function;

        public FuzzySet(string name, IMembershipFunction function)
        {
            Name = name;
            this.function = function;
        }

        public string Name { get; private set; }
        public float LeftLimit { get { return function.LeftLimit; } }
        public float RightLimit { get { return function.RightLimit; } }

        public float GetMembership(float x)
        {
            return function.GetMembership(x);
        }
    }
}
