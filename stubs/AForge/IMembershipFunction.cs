// Stand-in for AForge.Fuzzy: the membership function of a fuzzy set.
namespace AForge.Fuzzy
{
    public interface IMembershipFunction
    {
        float LeftLimit { get; }
        float RightLimit { get; }
        float GetMembership(float x);
    }
}
