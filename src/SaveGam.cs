using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The menu's game setup: the players with their pawn colours, which colours are taken and the
/// tutorial mode.
/// </summary>
public class SaveGam : MonoBehaviour
{
    public bool baseModeTutorialSelected;
    public GameObject choosePawn;
    public static int[] colors;
    public List<PlayerSetupList> players;

    public void BuyMap(GameMaps map)
    {
        throw new System.NotImplementedException("Menu screen: player setup, pawn colours, tutorial mode, map rules pop-up, what's-new and alerts, button sounds, maps that must be bought");
    }

    public void selectedPawnCanvas()
    {
        throw new System.NotImplementedException("Menu screen: player setup, pawn colours, tutorial mode, map rules pop-up, what's-new and alerts, button sounds, maps that must be bought");
    }
}
