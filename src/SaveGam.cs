using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The menu's game setup: the chosen map, the players with their pawn colours, which colours are
/// taken and the tutorial mode.
/// </summary>
public class SaveGam : MonoBehaviour
{
    public bool baseModeTutorialSelected = true;
    public GameObject choosePawn;
    /// <summary>One entry a pawn colour: entry i stands for colour i + 1; 0 is free, 1 taken.</summary>
    public static int[] colors;
    public List<PlayerSetupList> players;
    public Board.MapType mapType;

    void Awake()
    {
        colors = new int[6];
        players = new List<PlayerSetupList>();
    }

    /// <summary>
    /// Opens the store's page, where the map can be bought.
    /// </summary>
    public void BuyMap(GameMaps map)
    {
        Application.OpenURL(PlatformVerifier.GetAppStoreURL());
    }

    /// <summary>
    /// Starts a game of this setup on the game screen.
    /// </summary>
    public void startGame()
    {
        GameStateSingleton.newGame(players, mapType, baseModeTutorialSelected);
        Application.LoadLevel("CameraStaging");
    }

    /// <summary>
    /// Closes the pawn choice panel.
    /// </summary>
    public void selectedPawnCanvas()
    {
        choosePawn.SetActive(false);
    }
}
