using System;
using System.Collections.Generic;

/// <summary>
/// Kept for compatibility only; every member with a body throws NotImplementedException.
/// </summary>
public class Match
{
    public const int MAX_PLAYERS_COUNT = 20;

    public enum State
    {
        /// <summary>
        /// ADDING has the same value as INITIAL, so both names refer to state 0.
        /// </summary>
        INITIAL = 0,

        // match was created
        ADDING = INITIAL,

        // match is available for join
        ADDED,

        // match is available for join, but ready parameter can be changed (for example, when starting may be blocked)
        CONFIRMED,

        // match start-up procedure is performing
        READY,

        // match start-up procedure is performed and race starting
        STARTING,

        // race is started and run
        RUNNING,

        // race is finished
        FINISHED,

        /// <summary>
        /// LAST is an alias for FINISHED that marks the end of the ordered lifecycle states.
        /// </summary>
        LAST = FINISHED,

        /// <summary>
        /// REMOVED and UNDEFINED sit outside that ordered range, at the top of the byte range.
        /// </summary>
        REMOVED = 254,

        UNDEFINED = 255
    }

    // '0' is invalid value, '0' <= N <= MAX_COUNT - for correct player
    public virtual Driver this[int playerId]
    {
        get
        {
            throw new NotImplementedException("obsolete");
        }
    }

    // GetRacingPlayers - Get list of racing players
    public List<Player> SortedRacingPlayers
    {
        get
        {
            throw new NotImplementedException("obsolete");
        }
    }

    public MatchInfo Info
    {
        get
        {
            throw new NotImplementedException("obsolete");
        }
    }

    public TrackDirection Direction
    {
        get
        {
            throw new NotImplementedException("obsolete");
        }
    }

    // Leave match immediately, if not assigned to other match
    public void LeaveMatch()
    {
        throw new NotImplementedException("obsolete");
    }

    public List<Player> GetAllRacingPlayers()
    {
        throw new NotImplementedException("obsolete");
    }
    
    public void Ready(Player player)
    {
        throw new NotImplementedException("obsolete");
    }
}
