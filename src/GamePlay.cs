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

    /// <summary>
    /// The pawn sprite of a colour (ChoosePawnColor.getSpriteIndex reads it back); "pawn_none" for
    /// no colour.
    /// </summary>
    public static string GetSpriteNameOfPawn(PlayerInfo.PlayerColor color)
    {
        switch (color)
        {
            case PlayerInfo.PlayerColor.colorP1:
                return "pawn_red";
            case PlayerInfo.PlayerColor.colorP2:
                return "pawn_blue";
            case PlayerInfo.PlayerColor.colorP3:
                return "pawn_green";
            case PlayerInfo.PlayerColor.colorP4:
                return "pawn_yellow";
            case PlayerInfo.PlayerColor.colorP5:
                return "pawn_purple";
            case PlayerInfo.PlayerColor.colorP6:
                return "pawn_black";
            default:
                return "pawn_none";
        }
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
