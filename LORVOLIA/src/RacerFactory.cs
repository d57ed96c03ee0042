/*
 * Creates racers asynchronously: a helper starts a RacerCreator load and, once the object arrives,
 * wraps it in a fully initialised Racer, deactivates its base and passes it to the caller's
 * callback.
 */
using UnityEngine;

public static class RacerFactory
{
	public delegate void RacerCreated (Racer racer);

	private class MyRacerCreator
	{
		private QRCModuleInterface.IShipConfigInfo info;

		private RacerCreated callback;

		public MyRacerCreator(QRCModuleInterface.IShipConfigInfo info, RacerUsage usage, RacerCreated callback){
			this.info = info;
			this.callback = callback;
			
			RacerCreator rc = new RacerCreator(info, usage);
			rc.RacerObjectLoaded += OnRacerCreated;
			rc.Load();
		}
		
		private void OnRacerCreated(object sender, System.EventArgs e)
		{
			// The config must be a concrete ShipConfigInfo for this cast to succeed.
			Racer racer = new Racer(((RacerCreator)sender).RacerObject, (ShipConfigInfo)info);
			if(racer.Base != null)
			{
				racer.Base.Deactivate();
			}

			callback(racer);

			callback = null;
		}
	}

	public static void CreateRacer(QRCModuleInterface.IShipConfigInfo info, RacerUsage usage, RacerCreated callback)
	{
		new MyRacerCreator(info,usage,callback);
	}
}
