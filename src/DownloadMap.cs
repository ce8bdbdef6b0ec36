using System;
using System.IO;
using UnityEngine;

/// <summary>
/// Checks that a map's data is on this machine before a game on it is joined.
/// </summary>
public class DownloadMap : MonoBehaviour
{
    /// <summary>
    /// False when the map's data file is already there; true when it is missing, so the join has to
    /// wait for it.
    /// </summary>
    public bool DownloadMapIfNeeded(string mapName)
    {
        return !File.Exists(Path.Combine(AppContext.BaseDirectory, "Resources", "Maps", mapName + ".txt"));
    }
}
