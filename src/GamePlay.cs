using System.Collections;
using UnityEngine;

/// <summary>
/// Runs the game screen from the main camera: buttons, tokens, animations and pop-ups of a game.
/// </summary>
public class GamePlay : MonoBehaviour
{
    public bool baseModeTutorialSelected;
    public GameObject cancelBtn;
    public GameObject finishBtn;
    public static bool onGui;

    public void addTokens(BoardFieldHex hex, bool flag)
    {
        throw new System.NotImplementedException("Game screen: a game starts from the setup and AI players play it to the end by pressing its buttons; a saved log replays");
    }

    public void alphaGrowthMarkered(GameObject growthMarker)
    {
        throw new System.NotImplementedException("Game screen: a game starts from the setup and AI players play it to the end by pressing its buttons; a saved log replays");
    }

    public bool considerMoneyAnimations(GameState gameState, int playerIndex)
    {
        throw new System.NotImplementedException("Game screen: a game starts from the setup and AI players play it to the end by pressing its buttons; a saved log replays");
    }

    public static string GetSpriteNameOfPawn(PlayerInfo.PlayerColor color)
    {
        throw new System.NotImplementedException("Menu screen: player setup, pawn colours, tutorial mode, map rules pop-up, what's-new and alerts, button sounds, maps that must be bought");
    }

    public void InsertColorBlindModeCityTokenIfNeeded(BoardFieldHex hex)
    {
        throw new System.NotImplementedException("Game screen: a game starts from the setup and AI players play it to the end by pressing its buttons; a saved log replays");
    }

    public static GameObject InstantiateRailHex(GameObject prefab, Vector3 position)
    {
        throw new System.NotImplementedException("Game screen: a game starts from the setup and AI players play it to the end by pressing its buttons; a saved log replays");
    }

    public void OnUserDisconnected(object sender)
    {
        throw new System.NotImplementedException("Online game: the other players' moves are played out, surrender, save and load a game in its room");
    }

    public IEnumerator PlayerSurrendered(string playerName)
    {
        throw new System.NotImplementedException("Online game: the other players' moves are played out, surrender, save and load a game in its room");
    }

    public void RefreshUpgradeLocomotiveButtonState()
    {
        throw new System.NotImplementedException("Game screen: a game starts from the setup and AI players play it to the end by pressing its buttons; a saved log replays");
    }

    public void ShowITVP()
    {
        throw new System.NotImplementedException("Game screen: a game starts from the setup and AI players play it to the end by pressing its buttons; a saved log replays");
    }

    public void ShowJustBuiltToken(BoardFieldHex hex)
    {
        throw new System.NotImplementedException("Game screen: a game starts from the setup and AI players play it to the end by pressing its buttons; a saved log replays");
    }
}
