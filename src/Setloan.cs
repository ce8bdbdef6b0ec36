using UnityEngine;

/// <summary>
/// The confirm handler of the game's choices: the loans on the loan counter, the bid or pass on the
/// bid counter, the action card taken (or taken as a pass), and income or victory points
/// (pointType) for the points of a delivery. A refused choice says why in a pop-up.
/// </summary>
public class Setloan : MonoBehaviour
{
    /// <summary>The card chosen, 1 to 7.</summary>
    public static int actionCardSelected;
    /// <summary>Which entry of FinishTurn.playerAndErnedPointsList is being chosen.</summary>
    public static int currentPlayer;
    public bool pointType;

    private bool takeAsPass;

    public void confirmState()
    {
        GameState gameState = GameStateSingleton.getInstance();
        InfoMove move = null;
        switch (gameState.gamePhase)
        {
            case GameState.GamePhase.PlayerOrder:
                move = new InfoMove(InfoMove.MooveType.Buy, int.Parse(GameObject.Find("LoanCanvas/LoanTxt").GetComponent<UILabel>().text), 0, 0);
                break;
            case GameState.GamePhase.Bid:
                string bid = GameObject.Find("BidCanvas/BidTxt").GetComponent<UILabel>().text;
                int value;
                move = new InfoMove(InfoMove.MooveType.Bid, bid == Localization.Get("PassTxt") ? -1 : int.TryParse(bid, out value) ? value : 0, 0, 0);
                break;
            case GameState.GamePhase.SelectActionTiles when actionCardSelected >= 1:
                move = new InfoMove(InfoMove.MooveType.SelectAction, actionCardSelected - 1 + (takeAsPass && actionCardSelected >= 5 ? 3 : 0), 0, 0);
                break;
            case GameState.GamePhase.MoveGoods:
                move = new InfoMove(InfoMove.MooveType.VPOrIncome, 0, 0, 0);
                move.specialVal1 = gameState.currentPlayer;
                move.specialBool = pointType;
                currentPlayer++;
                break;
        }
        takeAsPass = false;
        if (move != null)
        {
            GamePlay.applyMove(move);
        }
    }

    /// <summary>Handler of the action cards: the card clicked, ActionCard1 to ActionCard7, is chosen.</summary>
    public void selectActionCard()
    {
        if (UICamera.hoveredObject != null && UICamera.hoveredObject.name.StartsWith("ActionCard"))
        {
            actionCardSelected = int.Parse(UICamera.hoveredObject.name.Substring("ActionCard".Length));
        }
    }

    /// <summary>Takes the chosen card as a pass, without its effect.</summary>
    public void confirmPass()
    {
        takeAsPass = true;
        confirmState();
    }
}
