/*
 * A singleton factory that builds FuzzySteer steering systems, either from an engine's max nominal
 * speed and minimum turn or from values given directly.
 */
using QRCModuleInterface.Ai;
using QRCModuleInterface.Racer;

public sealed class FuzzySteeringFactory : ISteeringFactory
{
    /// <summary>
    /// The static constructor creates the single instance before INSTANCE is first read.
    /// </summary>
    static FuzzySteeringFactory()
    {
        INSTANCE = new FuzzySteeringFactory();
    }

    private FuzzySteeringFactory() { }

    public static FuzzySteeringFactory INSTANCE { get; private set; }

    public ISteeringInferenceSystem CreateSteeringInferenceSystem(IRacerEngine engine, SteeringAbility ability)
    {
        return new FuzzySteer(engine.MaxNominalSpeed, engine.MinTurn, ability);
    }

    public ISteeringInferenceSystem CreateSteeringInferenceSystem(float maxSpeed, float minTurn, SteeringAbility ability)
    {
        return new FuzzySteer(maxSpeed, minTurn, ability);
    }
}
