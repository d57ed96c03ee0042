/*
 * Loads the scene named by LevelName additively and asynchronously at start, then logs once
 * loading has finished.
 */
using UnityEngine;
using System.Collections;

public class DemoLevelLoader : MonoBehaviour
{
    public string LevelName;

    private IEnumerator Start()
    {
        AsyncOperation async = Application.LoadLevelAdditiveAsync(LevelName);
        yield return async;
        Debug.Log("Loading complete");
    }
}
