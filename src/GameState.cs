using System.Collections.Generic;

/// <summary>
/// The state of one game: players in turn order, board, phase, current player and the move log,
/// with the rule checks and moves of every phase.
/// </summary>
public class GameState
{
    public enum ActionKeyType
    {
        FirstMove,
        FirstBuild,
        Engineer,
        Locomotive,
        Urbanization,
        Production,
        TurnOrderPass,
        PassUrbanization,
        PassProduction,
        PassTurnOrder
    }

    public enum GamePhase
    {
        PlayerOrder,
        Bid,
        SelectActionTiles,
        BuildTrack,
        MoveGoods
    }

    public AIManager aimanager;
    public Board board;
    public int currentBidMinimumLevel;
    public PathForMoveGoods currentPath;
    public int currentPlayer;
    public RailTail currentRailTail;
    public GamePhase gamePhase;
    public bool IsMultiplayerGame;
    public bool IsMultiplayerTest;
    public List<InfoMove> notLoadedMoves;
    public PlayerInfo[] playersOrderInfo;
    public RailsDictionary railsDictionary;
    public bool saveToLog;
    public int tracksLimit;
    public int unMovedGoogsPlayerLeft;

    public int ai_bid()
    {
        throw new System.NotImplementedException("AI players' decisions and build planning through ConnectionToBuild");
    }

    public List<InfoMove> ai_buildTrackNew()
    {
        throw new System.NotImplementedException("AI players' decisions and build planning through ConnectionToBuild");
    }

    public int ai_buyCapital()
    {
        throw new System.NotImplementedException("AI players' decisions and build planning through ConnectionToBuild");
    }

    public bool ai_increaseVictoryPoints(int ernedPoints, int playerNumber)
    {
        throw new System.NotImplementedException("AI players' decisions and build planning through ConnectionToBuild");
    }

    public PathForMoveGoods ai_moveGoods()
    {
        throw new System.NotImplementedException("AI players' decisions and build planning through ConnectionToBuild");
    }

    public ActionKeyType ai_selectActionKey()
    {
        throw new System.NotImplementedException("AI players' decisions and build planning through ConnectionToBuild");
    }

    public void BankruptPlayer(int playersOrderInfoIndex)
    {
        throw new System.NotImplementedException("Game rules: GameState and its model, maps, rail tiles, links, goods, the move log");
    }

    public bool build(int player, List<InfoMove> moves)
    {
        throw new System.NotImplementedException("Game rules: GameState and its model, maps, rail tiles, links, goods, the move log");
    }

    public ErrorBuildTrack finishMoveSupplies(int player)
    {
        throw new System.NotImplementedException("Game rules: GameState and its model, maps, rail tiles, links, goods, the move log");
    }

    public ErrorBuildTrack makeMove(InfoMove move)
    {
        throw new System.NotImplementedException("Game rules: GameState and its model, maps, rail tiles, links, goods, the move log");
    }

    public int maxCapitalToBuy(int player)
    {
        throw new System.NotImplementedException("Game rules: GameState and its model, maps, rail tiles, links, goods, the move log");
    }

    public void moveGoodes_addDirectionToCurrentPath(int direction)
    {
        throw new System.NotImplementedException("Game rules: GameState and its model, maps, rail tiles, links, goods, the move log");
    }

    public void moveGoodes_selectGoodToMove(int indX, int indY, int goodIndex)
    {
        throw new System.NotImplementedException("Game rules: GameState and its model, maps, rail tiles, links, goods, the move log");
    }

    public void moveGoodes_startAgain()
    {
        throw new System.NotImplementedException("Game rules: GameState and its model, maps, rail tiles, links, goods, the move log");
    }

    public ErrorBuildTrack moveGoods(int player, PathForMoveGoods path)
    {
        throw new System.NotImplementedException("Game rules: GameState and its model, maps, rail tiles, links, goods, the move log");
    }
}
