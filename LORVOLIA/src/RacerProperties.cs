/*
 * Component that links to its racer and owning player and returns defaults when either is missing:
 * IsMainRacer is true without a racer, the ids are 0, and the match direction falls back to
 * FORWARD when no race is known. Setup stores the racer.
 */
using QRCModuleInterface;

using UnityEngine;

public class RacerProperties : MonoBehaviour
{
    private Racer racer;
    private Player owner;
    private TrackDirection matchDirection;

    public RacerProperties()
    {
    }

    public Racer Machine
    {
        get
        {
            return racer;
        }
    }
    public bool IsMainRacer
    {
        get
        {
            return racer == null || racer.IsMainRacer;
        }
    }

    public Track TrackDef
    {
        get
        {
            throw new System.NotImplementedException("obsolete");
        }
    }
    public Match Race
    {
        get
        {
            return (owner != null ? owner.Race : null);
        }
    }
    public TrackDirection MatchDirection
    {
        get
        {
            return (Race != null ? Race.Direction : TrackDirection.FORWARD);
        }
    }
    public Player Owner
    {
        get
        {
            return owner;
        }
    }

    public void Setup(Racer mob)
    {
        this.racer = mob;
    }
	
	public int GetMatchId()
	{
        if (racer == null) { return 0; }
        return racer.MatchId;
	}

    public int GetPlayerId()
    {
        if (owner == null) { return 0; }
        return owner.ID;
    }
}
