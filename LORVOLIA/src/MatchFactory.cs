using System;
using System.Collections.Generic;
using System.Linq;


using LORVOLIA.GameIndependent.Shared.DataMapping;

using QRCModuleInterface;

/// <summary>
/// Helper class to retrieve information about matches and gamemode item mapping data.
/// </summary>
public static class MatchFactory
{
    public const string TYPE_KEY = "type";

    /// <summary>
    /// Loaded lazily on first lookup and never refreshed afterwards.
    /// </summary>
    private static IList<AGameModeMeta> modeMetaInfo;

    #region GameMode extracting methods

    /// <summary>
    /// Retrieves Meta Information about all registered GameModes (non-instanciated mode
    /// objects)
    /// </summary>
    /// <returns>An array of Meta objects of all registered GameModes</returns>
    public static AGameModeMeta[] GetModeMetaInformation()
    {
        // fetch meta data of all GameModes, if we don't have that yet
        if (modeMetaInfo == null)
        {
            FindGameModeMetas();
        }

        return modeMetaInfo.ToArray();
    }

    /// <summary>
    /// Retrieves Meta Information about a specific GameModes matching a data map object
    /// </summary>
    /// <param name="dm">The data map object of the GameMode you wish Meta Info about</param>
    /// <returns>The meta information object for the specified GameMode</returns>
    public static AGameModeMeta GetModeMetaInformation(IDataMap dm)
    {
        // fetch meta data of all GameModes, if we don't have that yet
        if (modeMetaInfo == null)
        {
            FindGameModeMetas();
        }

        // construct internal name from Data Map class
        string name = dm.GetType().Name.Replace("_DataMap", string.Empty);

        // go through all known modes
        foreach (AGameModeMeta meta in modeMetaInfo)
        {
            // if meta's name equals the one constructed from data map...
            if (meta.InternalName == name)
            {
                // return it
                return meta;
            }
        }
        
        // no match
        return null;
    }

    /// <summary>
    /// Retrieves Meta Information about all GameModes, if we don't have any yet
    /// </summary>
    private static void FindGameModeMetas()
    {
        // get all implementing classes from the metadata manager
        modeMetaInfo = Game.Instance.ModuleManager.FoundGameModeMetaInfo;
    }

    #endregion
}
