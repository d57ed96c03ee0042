/*
 * Exposes a Tier property whose getter always throws NotImplementedException.
 */
using System;


public class MatchInfo
{
	public MatchInfo()
	{
	}

    public int Tier
    {
        get
        {
            throw new NotImplementedException("obsolete");
        }
    }
}
