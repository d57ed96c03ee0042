/*
 * Sends this object's script state by RPC from FixedUpdate, at most once per sync interval of
 * network time. Each send writes a zero byte and the timestamp, lets the script append its data,
 * and stops if it appended nothing. After the first full packet, each later packet goes out as a
 * delta against lastSent when the delta is shorter.
 */
using UnityEngine;

using LORVOLIA.GameIndependent.Shared.Serialisation;
using LORVOLIA.GameIndependent.Shared.DebugLog;


public class FixedSynchronizationSender : Synchronization 
{

#region fields & properties

	public float syncRate = 50.0f;
	public RPCMode sendMode = RPCMode.Others;

	[HideInInspector]
	public double syncIntervall = 0.02;

	private double lastSend;

	private double elapsed;
	private double lastTime;

#endregion
	
#region methods
	
	void Start()
	{
		// At the default 50 per second this gives 0.02 seconds.
		syncIntervall = 1/syncRate;
		elapsed = 0;
	}

	void FixedUpdate()
	{
		if(SyncDisabled)
			return;

		if(Game.Instance.IsClient)
		{
			if(!networkView.enabled || networkView.viewID == NetworkViewID.unassigned || Network.connections.Length <= 0)
				return;
		}

		double timeNow = UnityNetworkTimer.time;
		
		// we are to fast so return here
		if(timeNow - lastTime < syncIntervall)
			return;

        #region compression test

        int estimatedSize = 256;

        if (lastSent != null)
            estimatedSize = lastSent.Length;

        ByteStream stream = new ByteStream(estimatedSize);

        stream.Write((byte)0);
        stream.Write(timeNow);

		// set new value for lastTime
		lastTime = timeNow;

        // check if something has been writeen
		var pos = stream.Position;

		// lastTime is already advanced here, so an empty write still waits a whole interval before
		// the next try.
		this.script.OnSynchronization(stream, new NetworkMessageInfo());

        // check if something has been writeen
		if (pos == stream.Position)
			return;
		
        DebugLog.Verbose(stream.data.Length + ", " + stream.data.Capacity + ", " + stream.Bytes.Length);

        if (lastSent == null)
        {
            lastSent = stream.Bytes;
            networkView.RPC("S", sendMode, lastSent);
        }
        else
        {
            var bytes = stream.Bytes;
            byte[] delta = DeltaCompressor.Compress(lastSent, bytes);
            // For example, 60 new bytes with a 12-byte delta send the delta, while a delta of 60
            // bytes or more sends all 60.
            if (delta.Length < bytes.Length)
            {
                networkView.RPC("S", sendMode, delta);
                DebugLog.Verbose("Send compressed: " + delta.Length);
            }
            else
            {
                networkView.RPC("S", sendMode, bytes);
                DebugLog.Verbose("Send: " + bytes.Length);
            }

            // The full bytes, not the delta, become the reference for the next comparison.
            lastSent = bytes;
        }

        #endregion
    }

    void OnEnable()
    {
        networkView.stateSynchronization = NetworkStateSynchronization.Off;
    }
    #endregion
}
