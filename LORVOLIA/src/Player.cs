/*
 * Satisfies the IPlayer contract in name only: apart from MatchStats, every member throws
 * NotImplementedException with the message "obsolete", so a call fails at run time instead of
 * returning a default. The Obsolete attribute makes the compiler warn at each use. No call order
 * succeeds, and no state can be read back. The working players are LocalPlayer and AiPlayer, which
 * are built on APlayer.
 */
using System;
using System.Collections;

using LORVOLIA.GameIndependent.Shared.EventSystem;
using LORVOLIA.GameIndependent.Shared;


using QRCModuleInterface;


using QRCModuleInterface.Racer;

/// <summary>
/// The constructor always throws, so no instance can be created.
/// </summary>
[Obsolete("Use LocalPlayer instead. Please migrate functionality/access to LocalPlayer where neccessary")]
public class Player : IPlayer
{
    protected ShipConfigInfo shipInfo;
    protected Racer playerRacer;

    protected int id;   // ID of player
    protected string name;
    protected Match match;
    protected bool spectating;

    /// <summary>
    /// The field initializer never gets to run to any effect, because the constructor throws.
    /// </summary>
    protected RaceStats raceStats = new RaceStats(); // potentially incomplete !


    /// <summary>
    /// This is the only constructor, so any subclass must chain to it and would throw as well. The
    /// virtual methods below can therefore never run on a live instance, even when they are
    /// overridden.
    /// </summary>
    public Player(int id, string name, bool isNPC) 
	{
        throw new NotImplementedException("obsolete");
	}

    public ShipConfigInfo ShipInfo
    {
        get
        {
            throw new NotImplementedException("obsolete");
        }
    }

    /// <summary>
    /// Both the getter and the setter throw, so code that hands a released racer to a player, as
    /// MatchBuilder does, needs an APlayer instead.
    /// </summary>
    public Racer PlayerRacer
    {
        get
        {
            throw new NotImplementedException("obsolete");
        }
        set
        {
            throw new NotImplementedException("obsolete");
        }
    }

    public IRacerBase Racer
    {
        get
        {
            throw new NotImplementedException("obsolete");
        }
    }

    // Statistics - to send to leaderboard
    public Hashtable MatchStats
    {
        // MatchStats is the only working member: a plain auto-property that holds statistics for
        // the leaderboard.
        get;
        set;
    }

    public RaceStats RaceStats
    {
        get
        {
            throw new NotImplementedException("obsolete");
        }
        set
        {
            throw new NotImplementedException("obsolete");
        }
    }

    public int ID
    {
        get
        {
            throw new NotImplementedException("obsolete");
        }
    }

    public string Name
    {
        get
        {
            throw new NotImplementedException("obsolete");
        }
    }

    /// <summary>
    /// The lock and unlock pair throws in both directions. LocalPlayer and AiPlayer override these
    /// to switch inputs, hover forces and rotation constraints.
    /// </summary>
    public void UnlockControl()
    {
        throw new NotImplementedException("obsolete");
    }

    public void LockControl()
    {
        throw new NotImplementedException("obsolete");
    }

    // pending removal
    public int TrackId
    {
        get
        {
            throw new NotImplementedException("obsolete");
        }
    }

    /// <summary>
    /// Race, MatchId, SideId and IsSpectator all throw, so none of the match and side data held in
    /// the fields above can be read.
    /// </summary>
    public Match Race
    {
        get
        {
            throw new NotImplementedException("obsolete");
        }
    }

    public int MatchId
    {
        get
        {
            throw new NotImplementedException("obsolete");
        }
    }

    public int SideId
    {
        get
        {
            throw new NotImplementedException("obsolete");
        }
    }

    public bool IsSpectator
    {
        get
        {
            throw new NotImplementedException("obsolete");
        }
    }


    public void LeaveRace()
    {
        throw new NotImplementedException("obsolete");
    }


    public virtual Racer MakeRacer(int id)
    {
        throw new NotImplementedException("obsolete");
    }

    public virtual void UseRacer(int id, ShipConfigInfo shipInfo)
    {
        throw new NotImplementedException("obsolete");
    }
    public virtual void UseRacer(Racer racer)
    {
        throw new NotImplementedException("obsolete");
    }

    public virtual void CreateRacer()
    {
        throw new NotImplementedException("obsolete");
    }
    public virtual void DestroyRacer()
    {
        throw new NotImplementedException("obsolete");
    }

    /// <summary>
    /// Joining, spectating and leaving all throw, so they return no result and change no state.
    /// </summary>
    public bool JoinMatch(Match match, byte sideId, byte startPosition)
    {
        throw new NotImplementedException("obsolete");
    }

    public virtual void SetupMatch(Match match)
    {
        throw new NotImplementedException("obsolete");
    }
    public virtual void ClearMatch()
    {
        throw new NotImplementedException("obsolete");
    }

    public virtual void OnRacerCreationFinished()
    {
        throw new NotImplementedException("obsolete");
    }

    public bool SpectateRace(Match match)
    {
        throw new NotImplementedException("obsolete");
    }

    /// <summary>
    /// Disposal also throws, so code that calls Dispose on a Player fails instead of doing nothing.
    /// </summary>
    public virtual void Dispose()
    {
        throw new NotImplementedException("obsolete");
    }
}
