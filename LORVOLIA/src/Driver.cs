/*
 * Holds a driver's match state; its Racer getter always throws.
 */
using System;

using QRCModuleInterface.Racer;

public class Driver
{
	public Driver()
	{
	}

    public Racer Racer
    {
        get { throw new NotImplementedException("obsolete"); }
    }

    public Match.State State
    {
        get; set;
    }
}
