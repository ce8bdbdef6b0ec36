using UnityEngine;

/// <summary>
/// The audio settings on the main camera: whether sound effects and music are on.
/// </summary>
public class AudioPlaySource : MonoBehaviour
{
    public bool isEffects()
    {
        throw new System.NotImplementedException("Menu screen: player setup, pawn colours, tutorial mode, map rules pop-up, what's-new and alerts, button sounds, maps that must be bought");
    }

    public bool isMusic()
    {
        throw new System.NotImplementedException("Menu screen: player setup, pawn colours, tutorial mode, map rules pop-up, what's-new and alerts, button sounds, maps that must be bought");
    }
}
