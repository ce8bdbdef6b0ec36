using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The window that offers the free pawn colours and reports the one picked.
/// </summary>
public class SelectPawnColorWindow : MonoBehaviour
{
    public delegate void OnPawnColorSelectedHandler(PlayerInfo.PlayerColor newPawnColor);

    public static void ShowPawnColorSelectionWindow(List<PlayerInfo.PlayerColor> availableColors, OnPawnColorSelectedHandler onSelected)
    {
        throw new System.NotImplementedException("Menu screen: player setup, pawn colours, tutorial mode, map rules pop-up, what's-new and alerts, button sounds, maps that must be bought");
    }
}
