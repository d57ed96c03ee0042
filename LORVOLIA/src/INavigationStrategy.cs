/// <summary>
///   One homing strategy of a ProjectileNavigation: Init when it takes over, Move once per
///   physics step, returning the strategy for the next step (itself to stay).
/// </summary>
public interface INavigationStrategy
{
  void Init();
  INavigationStrategy Move();
}
