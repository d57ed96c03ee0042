// Stand-in for the Unity engine (4.x API): legacy networking; the game is neither server nor client, and RPCs reach no one.
using System;

namespace UnityEngine
{
    /// <summary>
    /// Legacy networking answered offline: never server or client, no connections, and network time
    /// taken from Time.time.
    /// </summary>
    public enum RPCMode { Others = 1 }
    public enum NetworkStateSynchronization { Off = 0, ReliableDeltaCompressed = 1 }

    public struct NetworkPlayer
    {
        public string ipAddress { get { return "0.0.0.0"; } }
        public string externalIP { get { return "UNASSIGNED_SYSTEM_ADDRESS"; } }
        public int externalPort { get { return 65535; } }
        public override string ToString() { return "0"; }
    }

    public struct NetworkViewID
    {
        private int m_Id;

        public static NetworkViewID unassigned { get { return new NetworkViewID(); } }
        public static bool operator ==(NetworkViewID a, NetworkViewID b) { return a.m_Id == b.m_Id; }
        public static bool operator !=(NetworkViewID a, NetworkViewID b) { return a.m_Id != b.m_Id; }
        public override bool Equals(object other) { return other is NetworkViewID && this == (NetworkViewID)other; }
        public override int GetHashCode() { return m_Id; }
        public override string ToString() { return "ViewID " + m_Id; }
    }

    public struct NetworkMessageInfo
    {
    }

    public class NetworkView : Behaviour
    {
        public NetworkViewID viewID { get; }
        public new NetworkPlayer owner { get { return new NetworkPlayer(); } }
        public NetworkStateSynchronization stateSynchronization { get; set; } = NetworkStateSynchronization.ReliableDeltaCompressed;

        /// <summary>
        /// Sends nothing; Unity would transmit the call to the chosen players.
        /// </summary>
        public void RPC(string name, RPCMode mode, params object[] args) { }
    }

    public class Network
    {
        public static bool isServer { get { return false; } }
        public static bool isClient { get { return false; } }
        public static NetworkPlayer[] connections { get { return new NetworkPlayer[0]; } }
        public static NetworkPlayer player { get { return new NetworkPlayer(); } }
        public static double time { get { return Time.time; } }
    }
}
