/// <summary>
/// A player's race statistics as the obsolete Player kept them; nothing reads them any more.
/// </summary>
public class RaceStats
{
}
