using System;
using UnityEngine;

/// <summary>
/// Loads one GameObject and raises GameObjectLoaded when LoadedObject is there.
/// </summary>
public interface IGameObjectLoader
{
    event EventHandler GameObjectLoaded;
    GameObject LoadedObject { get; }
    void Load();
}
