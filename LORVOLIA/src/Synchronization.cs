using UnityEngine;

/// <summary>
/// Base of the components that send a SynchronizationScript's state over the network.
/// SyncDisabled stops sending (e.g. for projectiles simulated on every peer); lastSent is the
/// previous packet, the base for delta compression.
/// </summary>
public class Synchronization : MonoBehaviour
{
	public SynchronizationScript script;

	[HideInInspector]
	public bool SyncDisabled;

	protected byte[] lastSent;
}
