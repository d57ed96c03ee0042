using LORVOLIA.GameIndependent.Shared.Serialisation;
using UnityEngine;

/// <summary>
/// The component that writes and reads an object's synchronised state; Reset forgets the received
/// state when a pooled object is reused.
/// </summary>
public abstract class SynchronizationScript : MonoBehaviour
{
	public abstract void OnSynchronization(ByteStream stream, NetworkMessageInfo info);

	public virtual void Reset()
	{
	}
}
