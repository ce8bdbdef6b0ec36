using UnityEngine;

/// <summary>
/// Downloads a map's data when it is not yet on the device.
/// </summary>
public class DownloadMap : MonoBehaviour
{
    public bool DownloadMapIfNeeded(string mapName)
    {
        throw new System.NotImplementedException("Menu screen: player setup, pawn colours, tutorial mode, map rules pop-up, what's-new and alerts, button sounds, maps that must be bought");
    }
}
