/// <summary>
/// The function of one variable that an Integration integrates.
/// </summary>
public delegate double Function(double x);

/// <summary>
/// A numerical integration of a Function over [a, b].
/// </summary>
public interface Integration
{
    float Integrate(double a, double b, Function F);
}
