using UnityEngine;

/// <summary>
/// The menu's player list: adds and removes player slots.
/// </summary>
public class SelectPlayerListItems : MonoBehaviour
{
    public void addPlayer(object player)
    {
        throw new System.NotImplementedException("Menu screen: player setup, pawn colours, tutorial mode, map rules pop-up, what's-new and alerts, button sounds, maps that must be bought");
    }

    public void removePlayer(int index)
    {
        throw new System.NotImplementedException("Menu screen: player setup, pawn colours, tutorial mode, map rules pop-up, what's-new and alerts, button sounds, maps that must be bought");
    }
}
