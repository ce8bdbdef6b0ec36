using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The finish turn button: it ends a build turn, or in the goods phase delivers the good along the
/// path chosen, or without one asks whether to pass (FinishMove/YesBtn passes). The statics hold the points of the last delivery and the pawns on
/// the map.
/// </summary>
public class FinishTurn : MonoBehaviour
{
    public static bool botPass;
    public static List<PlayerAndErnedPoints> playerAndErnedPointsList;
    public static List<PawnsState> pawns = new List<PawnsState>();

    public GameObject finishMoveCanvas;

    /// <summary>Takes the pawns off the hex at row indX, column indY.</summary>
    public static void RemovePawnsAt(int indX, int indY)
    {
        foreach (PawnsState pawn in pawns.FindAll(p => p.getPosX() == indX && p.getPosY() == indY))
        {
            Destroy(pawn.getSprite());
            pawns.Remove(pawn);
        }
    }

    /// <summary>
    /// An AI's build moves end its turn themselves (botPass); a player's turn ends here.
    /// </summary>
    public void finishTurn()
    {
        GameState gameState = GameStateSingleton.getInstance();
        if (gameState.gamePhase == GameState.GamePhase.BuildTrack && !botPass)
        {
            GamePlay.applyMove(new InfoMove(InfoMove.MooveType.EndTurnBuild, 0, 0, 0));
        }
        else if (gameState.gamePhase == GameState.GamePhase.MoveGoods && gameState.currentPath.vertexes.Count > 1)
        {
            Camera.main.GetComponent<GamePlay>().deliverGood();
        }
        else if (gameState.gamePhase == GameState.GamePhase.MoveGoods)
        {
            finishMoveCanvas.SetActive(true);
        }
    }

    public void confirmFinishMove()
    {
        finishMoveCanvas.SetActive(false);
        GamePlay.applyMove(new InfoMove(InfoMove.MooveType.EndTurnMove, 0, 0, 0));
    }

    public void cancelFinishMove()
    {
        finishMoveCanvas.SetActive(false);
    }
}
