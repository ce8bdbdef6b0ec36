/*
 * Checks the game's rules on the USA map by feeding InfoMove values through GameState.makeMove and
 * the goods-moving methods. Each test builds a fresh three-player game through GameStateSingleton.
 * Anna, Ben and Cleo start in that order with 10 money each. ToBuilding and BuildTwoLinks replay a
 * fixed opening, so later tests start from a known phase and a known player. Results are read back
 * through ErrorBuildTrack, the player records and GameState's phase and turn fields.
 */
using System.Collections.Generic;
using System.Linq;
using Xunit;

/// <summary>The game's rules on the USA map, driven through GameState as the screens drive it.</summary>
public class RulesTests
{
    private readonly GameState game;

    public RulesTests()
    {
        game = GameStateSingleton.newGame(new List<PlayerSetupList>
        {
            new PlayerSetupList("Anna", false, PlayerInfo.PlayerColor.colorP1),
            new PlayerSetupList("Ben", true, PlayerInfo.PlayerColor.colorP2),
            new PlayerSetupList("Cleo", true, PlayerInfo.PlayerColor.colorP3)
        }, Board.MapType.MAP_000_USA, false);
    }

    /// <summary>
    /// The arguments map onto InfoMove as follows: val and the two coordinates go to the
    /// constructor, and special and specialBool go to specialVal1 and specialBool. The return value
    /// is makeMove's verdict, with isLegal and an error type.
    /// </summary>
    private ErrorBuildTrack Move(InfoMove.MooveType type, int val = 0, int x = 0, int y = 0, int special = 0, bool specialBool = false)
    {
        InfoMove move = new InfoMove(type, val, x, y);
        move.specialVal1 = special;
        move.specialBool = specialBool;
        return game.makeMove(move);
    }

    private ErrorBuildTrack Build(int row, int column, bool sideA, int rotation, int tile = 0)
    {
        // Row and column become the move's coordinates, the tile index becomes val, the rotation
        // goes in specialVal1 and the side flag in specialBool.
        return Move(InfoMove.MooveType.Build, tile, row, column, rotation, sideA);
    }

    private PlayerInfo Player(string name)
    {
        return game.playersOrderInfo.First(p => p.name == name);
    }

    /// <summary>No loans; Anna wins the auction with 1; Anna takes the locomotive, Cleo first build, Ben the engineer.</summary>
    private void ToBuilding()
    {
        // Three Buy moves of 0 mean no loans. Anna bids 1 while Ben and then Cleo pass. The turn
        // order becomes Anna, Cleo as the last to pass, then Ben, and that is the order in which
        // the three action tiles are taken.
        Move(InfoMove.MooveType.Buy, 0);
        Move(InfoMove.MooveType.Buy, 0);
        Move(InfoMove.MooveType.Buy, 0);
        Move(InfoMove.MooveType.Bid, 1);
        Move(InfoMove.MooveType.Bid, -1);
        Move(InfoMove.MooveType.Bid, -1);
        Move(InfoMove.MooveType.SelectAction, (int)GameState.ActionKeyType.Locomotive);
        Move(InfoMove.MooveType.SelectAction, (int)GameState.ActionKeyType.FirstBuild);
        Move(InfoMove.MooveType.SelectAction, (int)GameState.ActionKeyType.Engineer);
    }

    /// <summary>Cleo passes; Anna links Toronto and Detroit; Ben links Detroit and Pittsburgh.</summary>
    private void BuildTwoLinks()
    {
        ToBuilding();
        // Cleo holds first build and ends her turn at once. Anna's two tiles link Toronto and
        // Detroit, Ben's two link Detroit and Pittsburgh, and the last end of turn leads to goods
        // moving.
        Move(InfoMove.MooveType.EndTurnBuild);
        Build(1, 1, true, 0);
        Build(2, 1, false, 4);
        Move(InfoMove.MooveType.EndTurnBuild);
        Build(3, 0, true, 0);
        Build(4, 0, false, 0);
        Move(InfoMove.MooveType.EndTurnBuild);
    }

    [Fact]
    public void LoansGiveFiveEachAndStopAtTheLowestIncome()
    {
        // Each unit of loan adds 5 money and lowers income by 1. With 10 units Anna goes from 10
        // to 60 money and to an income of -10. At that income the limit reaches 0, so no more
        // loans can be taken.
        Assert.Equal(10, game.maxCapitalToBuy(0));
        Assert.False(Move(InfoMove.MooveType.Buy, 11).isLegal);
        Assert.True(Move(InfoMove.MooveType.Buy, 10).isLegal);
        Assert.Equal(60, Player("Anna").moneyCount);
        Assert.Equal(-10, Player("Anna").incomeLevel);
        Assert.Equal(0, game.maxCapitalToBuy(0));
        Assert.Equal("Ben", game.current.name);
    }

    [Fact]
    public void AuctionOrdersTheWinnerFirstThenTheLastToPass()
    {
        Move(InfoMove.MooveType.Buy, 0);
        Move(InfoMove.MooveType.Buy, 0);
        Move(InfoMove.MooveType.Buy, 0);
        Assert.Equal(GameState.GamePhase.Bid, game.gamePhase);
        // A bid equal to the current 2 is refused, and so is 11. Cleo then wins with 3 and pays
        // from her 10, leaving 7. Anna, the last to pass, keeps her 10 and comes second, ahead of
        // Ben.
        Assert.True(Move(InfoMove.MooveType.Bid, 2).isLegal);
        Assert.False(Move(InfoMove.MooveType.Bid, 2).isLegal);
        Assert.False(Move(InfoMove.MooveType.Bid, 11).isLegal);
        Move(InfoMove.MooveType.Bid, -1);
        Move(InfoMove.MooveType.Bid, 3);
        Move(InfoMove.MooveType.Bid, -1);

        Assert.Equal(GameState.GamePhase.SelectActionTiles, game.gamePhase);
        Assert.Equal(new[] { "Cleo", "Anna", "Ben" }, game.playersOrderInfo.Select(p => p.name));
        Assert.Equal(7, Player("Cleo").moneyCount);
        Assert.Equal(10, Player("Anna").moneyCount);
    }

    [Fact]
    public void ATileCannotBeTakenTwiceAndTheLocomotiveActsAtOnce()
    {
        ToBuilding();
        // Taking the locomotive raises Anna's locomotive to 2 during selection itself.
        Assert.Equal(2, Player("Anna").locomotive);
        Assert.False(game.isActionKeyFree(GameState.ActionKeyType.Engineer));
        Assert.False(game.isActionKeyFree(GameState.ActionKeyType.PassUrbanization) && !game.isActionKeyFree(GameState.ActionKeyType.Urbanization));
        Assert.Equal(GameState.GamePhase.BuildTrack, game.gamePhase);
        Assert.Equal("Cleo", game.current.name);
        // Once the build phase has begun, selecting an action tile is refused.
        Assert.False(Move(InfoMove.MooveType.SelectAction, (int)GameState.ActionKeyType.Production).isLegal);
    }

    [Fact]
    public void BuildCheckRefusesEachIllegalTile()
    {
        ToBuilding();
        // It is Cleo's first build turn, so each placement that does not fit the board or its
        // neighbours is refused with its own error type. A repeat on an already built hex counts
        // as the same tracks, and turning it counts as a redirect.
        Assert.Equal(ErrorBuildTrack.ErrorBuildTrackType.IllegalNewRail, Build(0, 1, true, 0).type);
        Assert.Equal(ErrorBuildTrack.ErrorBuildTrackType.IllegalNewRail, Build(3, 3, true, 0).type);
        Assert.Equal(ErrorBuildTrack.ErrorBuildTrackType.IllegalNewRail, Build(0, 2, true, 0).type);
        Assert.Equal(ErrorBuildTrack.ErrorBuildTrackType.VillageCityMismatch, Build(1, 2, true, 0).type);
        Assert.Equal(ErrorBuildTrack.ErrorBuildTrackType.VillageCityMismatch, Build(1, 1, true, 0, 3).type);

        Assert.True(Build(1, 1, true, 0).isLegal);
        Assert.Equal(ErrorBuildTrack.ErrorBuildTrackType.TheSameTracks, Build(1, 1, true, 0).type);
        Assert.Equal(ErrorBuildTrack.ErrorBuildTrackType.IllegalRedirect, Build(1, 1, true, 1).type);
        Assert.Equal(ErrorBuildTrack.ErrorBuildTrackType.IllegalNewRail, Build(1, 0, false, 0).type);
        Move(InfoMove.MooveType.EndTurnBuild);

        // After the end of turn Anna builds. Money is set directly so that only the money check
        // can fail: with 1 money the tile is refused, with 20 it is allowed.
        Assert.Equal(ErrorBuildTrack.ErrorBuildTrackType.IllegalNewRail, Build(2, 1, false, 4).type);
        Player("Anna").moneyCount = 1;
        Assert.Equal(ErrorBuildTrack.ErrorBuildTrackType.NoMoney, Build(0, 2, false, 3).type);
        Player("Anna").moneyCount = 20;
        Assert.True(Build(0, 2, false, 3).isLegal);
        Assert.True(Build(1, 0, true, 2, 2).isLegal);
        Assert.True(Build(3, 0, true, 0).isLegal);
        Assert.Equal(ErrorBuildTrack.ErrorBuildTrackType.Else, Build(3, 1, true, 2).type);
    }

    [Fact]
    public void LegalBuildIsPaidAndAFinishedChainBecomesALink()
    {
        ToBuilding();
        Move(InfoMove.MooveType.EndTurnBuild);
        // Anna's 9 money comes from 10 minus her winning bid of 1. Her two tiles cost 2 and 3,
        // leaving 4.
        Assert.True(Build(0, 2, false, 3).isLegal);
        Assert.True(Build(1, 2, true, 0, 3).isLegal);
        Assert.Equal(9 - 2 - 3, Player("Anna").moneyCount);

        BoardFieldHex toronto = game.board.getBoardFieldHex(0, 1);
        BoardFieldHex buffalo = game.board.getBoardFieldHex(1, 2);
        ConnectionsGraph graph = game.aimanager.connectionsGraph;
        // The finished chain is recorded in both directions for Anna's colour, and it leaves
        // Toronto in direction 2 with a single track piece.
        Assert.True(graph.checkIfConnectionsAlreadyExist(toronto, buffalo, PlayerInfo.PlayerColor.colorP1));
        Assert.True(graph.checkIfConnectionsAlreadyExist(buffalo, toronto, PlayerInfo.PlayerColor.colorP1));
        Assert.Equal(2, graph.findLink(toronto.connectionsGraphVertex, 2).direction);
        Assert.Single(graph.findLink(toronto.connectionsGraphVertex, 2).track);

        // Adding a colour to a copied hex must leave the original's list unchanged.
        BoardFieldHex copy = new BoardFieldHex(toronto);
        copy.canMoveFromThisForeignHex.Add(PlayerInfo.PlayerColor.colorP2);
        Assert.DoesNotContain(PlayerInfo.PlayerColor.colorP2, toronto.canMoveFromThisForeignHex);
    }

    [Fact]
    public void DeliveryEarnsEveryLinkOwnerAPointToChooseAsIncomeOrPoints()
    {
        BuildTwoLinks();
        Assert.Equal(GameState.GamePhase.MoveGoods, game.gamePhase);
        Assert.Equal("Anna", game.current.name);

        // Picking good index 1 on hex (5, 1) gives a path that is refused. Starting again with
        // index 0 along the same directions 5 then 1 is legal and leaves one colorC3 good on the
        // hex.
        game.moveGoodes_selectGoodToMove(5, 1, 1);
        game.moveGoodes_addDirectionToCurrentPath(5);
        game.moveGoodes_addDirectionToCurrentPath(1);
        Assert.False(game.moveGoods(game.currentPlayer, game.currentPath).isLegal);

        game.moveGoodes_startAgain();
        game.moveGoodes_selectGoodToMove(5, 1, 0);
        game.moveGoodes_addDirectionToCurrentPath(5);
        game.moveGoodes_addDirectionToCurrentPath(1);
        Assert.True(game.moveGoods(game.currentPlayer, game.currentPath).isLegal);
        Assert.Equal(new[] { BoardFieldHex.CityColor.colorC3 }, game.board.getBoardFieldHex(5, 1).goods);
        // Both link owners earn a point, player 1 listed before player 0. Ben chooses first: true
        // takes the point as a victory point. Anna then chooses false, which raises her income to
        // 1. After that the turn goes to Cleo with 2 players still to move goods.
        Assert.Equal(new[] { 1, 0 }, FinishTurn.playerAndErnedPointsList.Select(p => p.playerNumber));
        Assert.True(game.finishMoveSupplies(game.currentPlayer).isLegal);

        Assert.True(game.isChoosingIncomeOrPoints);
        Assert.Equal("Ben", game.current.name);
        Assert.True(Move(InfoMove.MooveType.VPOrIncome, 0, 0, 0, game.currentPlayer, true).isLegal);
        Assert.Equal("Anna", game.current.name);
        Move(InfoMove.MooveType.VPOrIncome, 0, 0, 0, game.currentPlayer, false);
        Assert.Equal(1, Player("Ben").victoryPoints);
        Assert.Equal(1, Player("Anna").incomeLevel);
        Assert.Equal("Cleo", game.current.name);
        Assert.Equal(2, game.unMovedGoogsPlayerLeft);
    }

    [Fact]
    public void IncomeIsPaidAfterTwoGoodsRoundsAndAPlayerWhoCannotPayIsBankrupt()
    {
        BuildTwoLinks();
        // Six end-of-move turns are two goods rounds of three players each. Cleo's income of -3
        // cannot be paid from her 2 money, so she goes bankrupt. Anna's income of 2 is added to
        // the 5 she has left, giving 7. The game moves on to round 2 with 2 active players.
        Player("Cleo").incomeLevel = -3;
        Player("Cleo").moneyCount = 2;
        Player("Anna").incomeLevel = 2;
        for (int i = 0; i < 6; i++)
        {
            Assert.True(Move(InfoMove.MooveType.EndTurnMove).isLegal);
        }

        Assert.True(Player("Cleo").isBankrupt);
        Assert.Equal(5 + 2, Player("Anna").moneyCount);
        Assert.Equal(2, game.round);
        Assert.Equal(GameState.GamePhase.PlayerOrder, game.gamePhase);
        Assert.Equal(2, game.activePlayers.Count());
    }

    [Fact]
    public void GameEndsAfterTheLastRoundOrWhenOnePlayerIsLeft()
    {
        BuildTwoLinks();
        // With rounds set to 1, finishing the first round ends the game. Ben's 3 victory points
        // make him the winner, and any later move is refused.
        game.board.rounds = 1;
        Player("Ben").victoryPoints = 3;
        for (int i = 0; i < 6; i++)
        {
            Move(InfoMove.MooveType.EndTurnMove);
        }
        Assert.True(game.gameEnded);
        Assert.Equal("Ben", game.winner().name);
        Assert.False(Move(InfoMove.MooveType.Buy, 0).isLegal);

        GameState other = GameStateSingleton.newGame(new List<PlayerSetupList>
        {
            new PlayerSetupList("Anna", false, PlayerInfo.PlayerColor.colorP1),
            new PlayerSetupList("Ben", true, PlayerInfo.PlayerColor.colorP2)
        }, Board.MapType.MAP_001_GERMANY, true);
        // In a two-player game, bankrupting player 1 leaves Anna alone, which ends the game with
        // her as winner.
        other.BankruptPlayer(1);
        Assert.True(other.gameEnded);
        Assert.Equal("Anna", other.winner().name);
    }

    [Fact]
    public void LogLoadsBackToTheSameState()
    {
        BuildTwoLinks();
        game.moveGoodes_selectGoodToMove(5, 1, 0);
        game.moveGoodes_addDirectionToCurrentPath(5);
        game.moveGoodes_addDirectionToCurrentPath(1);
        game.moveGoods(game.currentPlayer, game.currentPath);
        game.finishMoveSupplies(game.currentPlayer);
        Move(InfoMove.MooveType.VPOrIncome, 0, 0, 0, game.currentPlayer, true);
        string log = GameStateSingleton.saveGameToLog();

        // Loading with true replays every move. Saving again must give the same log text, and the
        // players and the pending income-or-points choice must match.
        GameStateSingleton.loadGameFromLog(log, true);
        GameState loaded = GameStateSingleton.getInstance();
        Assert.Equal(log, GameStateSingleton.saveGameToLog());
        Assert.Equal(game.playersOrderInfo.Select(p => (p.name, p.moneyCount, p.incomeLevel, p.victoryPoints)),
            loaded.playersOrderInfo.Select(p => (p.name, p.moneyCount, p.incomeLevel, p.victoryPoints)));
        Assert.Equal(game.currentPlayer, loaded.currentPlayer);
        Assert.True(loaded.isChoosingIncomeOrPoints);

        // Loading with false keeps every logged move unapplied in notLoadedMoves, so the game
        // stays at the PlayerOrder phase.
        GameStateSingleton.loadGameFromLog(log, false);
        Assert.Equal(game.log.Count, GameStateSingleton.getInstance().notLoadedMoves.Count);
        Assert.Equal(GameState.GamePhase.PlayerOrder, GameStateSingleton.getInstance().gamePhase);
    }
}
