using System;
using System.Collections.Generic;
using System.Collections;

using LORVOLIA.GameIndependent.Shared;
using LORVOLIA.GameIndependent.Shared.DataMapping;
using LORVOLIA.GameIndependent.Shared.DebugLog;

using QRCModuleInterface;
using QRCModuleInterface.Racer;

/// <summary>
/// A helper class for all classes used by the race defintion. Should be replaced by
/// some external service class in the future.
/// </summary>
public class MatchServices : UnityEngine.MonoBehaviour
{
	public MatchServices()
	{
	}



    /// <summary>
    /// Runs on this component's coroutine, so the callback is dropped if the object is destroyed or
    /// disabled first.
    /// </summary>
    public void RunLater(Action callback, float waitForSeconds)
    {
        StartCoroutine( DoWait(callback, waitForSeconds) );
    }

    private System.Collections.IEnumerator DoWait(Action callback, float waitForSeconds)
    {
        yield return new UnityEngine.WaitForSeconds(waitForSeconds);

        callback();
    }

    /// <summary>
    /// Stops pending RunLater callbacks, so none fire after destruction.
    /// </summary>
    void OnDestroy()
    {
        StopAllCoroutines();
    }
}
