/*
 * Plays games through the engine's AI decision methods, with no screen involved. NewGame seats
 * only AI players. PlayOne makes the one decision that the current phase asks for and asserts that
 * the game accepts it as legal. PlayUntil repeats PlayOne until a condition holds. The tests check
 * that whole games end with a winner, that a planned connection costs and records what it should,
 * how each action key changes the track limit, and that single decisions stay within the game's
 * bounds.
 */
using System.Collections.Generic;
using System.Linq;
using Xunit;

/// <summary>The AI players' decisions and their build planning through ConnectionToBuild.</summary>
public class AITests
{
    /// <summary>
    /// Player i gets colour i + 1, so colour 0 is never handed out. For example, three players get
    /// colours 1, 2 and 3.
    /// </summary>
    private static GameState NewGame(Board.MapType map = Board.MapType.MAP_000_USA, int players = 3)
    {
        var setup = new List<PlayerSetupList>();
        for (int i = 0; i < players; i++)
            setup.Add(new PlayerSetupList("AI " + (i + 1), true, (PlayerInfo.PlayerColor)(i + 1)));
        return GameStateSingleton.newGame(setup, map, false);
    }

    /// <summary>One decision of the player to move, made as AIHelp makes it.</summary>
    private static void PlayOne(GameState game)
    {
        // The phase alone picks which ai_ method decides. Any phase not listed here falls to the
        // goods-moving branch.
        switch (game.gamePhase)
        {
            case GameState.GamePhase.PlayerOrder:
                // Each Assert.True stops the test at the first decision the game rejects, so the
                // AI's choice must be legal as it stands.
                Assert.True(game.makeMove(new InfoMove(InfoMove.MooveType.Buy, game.ai_buyCapital(), 0, 0)).isLegal);
                break;
            case GameState.GamePhase.Bid:
                Assert.True(game.makeMove(new InfoMove(InfoMove.MooveType.Bid, game.ai_bid(), 0, 0)).isLegal);
                break;
            case GameState.GamePhase.SelectActionTiles:
                Assert.True(game.makeMove(new InfoMove(InfoMove.MooveType.SelectAction, (int)game.ai_selectActionKey(), 0, 0)).isLegal);
                break;
            case GameState.GamePhase.BuildTrack:
                // ai_buildTrackNew returns all of the turn's moves at once, and they are made in
                // order. The message names the move type and position of the first one that fails.
                foreach (InfoMove move in game.ai_buildTrackNew())
                    Assert.True(game.makeMove(move).isLegal, move.mooveType + " at " + move.x + "," + move.y);
                break;
            default:
                // A pending income-or-points choice is answered before any goods are moved.
                if (game.isChoosingIncomeOrPoints)
                {
                    InfoMove choice = new InfoMove(InfoMove.MooveType.VPOrIncome, 0, 0, 0);
                    // specialVal1 carries the player being asked. specialBool carries the AI's
                    // answer.
                    choice.specialVal1 = game.currentPlayer;
                    choice.specialBool = game.ai_increaseVictoryPoints(0, game.current.playerNumber);
                    Assert.True(game.makeMove(choice).isLegal);
                    break;
                }
                // Three outcomes are possible: an engine upgrade is made as a MooveGoods move with
                // specialBool set, a path of two or more vertexes is delivered, or nothing is
                // moved. In all three cases finishMoveSupplies then ends the turn.
                PathForMoveGoods path = game.ai_moveGoods();
                if (path.upgradeLocomotive)
                    Assert.True(game.makeMove(new InfoMove(InfoMove.MooveType.MooveGoods, 0, 0, 0) { specialBool = true }).isLegal);
                else if (path.vertexes.Count > 1)
                    Assert.True(game.moveGoods(game.currentPlayer, path).isLegal);
                Assert.True(game.finishMoveSupplies(game.currentPlayer).isLegal);
                break;
        }
    }

    private static void PlayUntil(GameState game, System.Func<bool> done)
    {
        // The cap of 5000 decisions stops a game that never meets the condition. PlayUntil does
        // not assert the condition itself, so callers check it afterwards.
        for (int i = 0; i < 5000 && !done(); i++)
            PlayOne(game);
    }

    /// <summary>
    /// The same test runs over three maps with 4, 3 and 2 players.
    /// </summary>
    [Theory]
    [InlineData(Board.MapType.MAP_000_USA, 4)]
    [InlineData(Board.MapType.MAP_005_BARONS_USA, 3)]
    [InlineData(Board.MapType.MAP_E1_03_BELGIUM_LUXEMBOURG, 2)]
    public void AllAiGamePlaysToItsEndWithAWinner(Board.MapType map, int players)
    {
        GameState game = NewGame(map, players);
        PlayUntil(game, () => game.gameEnded);

        Assert.True(game.gameEnded);
        Assert.NotNull(game.winner());
        // At least one vertex must have a link, which shows that built track reached the
        // connections graph.
        Assert.Contains(game.aimanager.connectionsGraph.vertexes, v => v.links.Count > 0);
        Assert.Contains(game.playersOrderInfo, p => p.victoryPoints > 0);
    }

    [Fact]
    public void PlannedConnectionIsLegalAffordableAndBuiltFromAProperStart()
    {
        GameState game = NewGame();
        // This stops at the first BuildTrack turn, before any of its moves are made.
        PlayUntil(game, () => game.gamePhase == GameState.GamePhase.BuildTrack);
        PlayerInfo builder = game.current;
        ConnectionToBuild connection = game.aimanager.chooseConnection(game);
        int cost = connection.calculateBuildCost(game, builder.actionKey, true);
        connection.arrangeTracksToBuild(builder.color, game);
        RailToBuildInfo first = connection.buildPhaseMoveTracks[0];
        // The first track of the arranged order must lie next to a hex that
        // checkIfVertexIsProperStartForPlayer accepts for the builder's colour.
        Assert.Contains(game.board.getBoardFieldHex(first.whereX, first.whereY).neighbours,
            n => n != null && ConnectionToBuild.checkIfVertexIsProperStartForPlayer(n, builder.color));

        int money = builder.moneyCount;
        PlayOne(game);
        Assert.Equal(money - cost, builder.moneyCount);
        Assert.True(game.aimanager.connectionsGraph.checkIfConnectionsAlreadyExist(connection.startCity, connection.goalCity, builder.color));
        Assert.True(ConnectionToBuild.checkIfMoveAlreadyExist(connection, builder.color, game.aimanager.connectionsGraph));
    }

    [Fact]
    public void EngineerAndUrbanizationRaiseTheTrackLimitOnlyAsTheyShould()
    {
        GameState game = NewGame();
        BoardFieldHex toronto = game.board.getBoardFieldHex(0, 1);
        // These four rails make a move that is one rail longer than the limit used by
        // candidateConnections(game, 3).
        var rails = Enumerable.Range(0, 4).Select(i => new RailToBuildInfo(1, i, 0, 0, RailTail.Side.A)).ToList();
        var move = new ConnectionToBuild(rails, toronto, game.board.getBoardFieldHex(5, 6));
        PlayerInfo.PlayerColor color = PlayerInfo.PlayerColor.colorP1;

        // Four rails are rejected under FirstMove and accepted under Engineer. Under Urbanization
        // they are accepted only when the last argument is false.
        Assert.False(ConnectionToBuild.checkIfBuildMoveProper(move, color, GameState.ActionKeyType.FirstMove, game, true));
        Assert.True(ConnectionToBuild.checkIfBuildMoveProper(move, color, GameState.ActionKeyType.Engineer, game, true));
        Assert.True(ConnectionToBuild.checkIfBuildMoveProper(move, color, GameState.ActionKeyType.Urbanization, game, false));
        Assert.False(ConnectionToBuild.checkIfBuildMoveProper(move, color, GameState.ActionKeyType.Urbanization, game, true));
        // A limit of 3 never yields a longer candidate, while a limit of 4 yields at least one
        // candidate of exactly four rails.
        Assert.True(game.aimanager.candidateConnections(game, 3).All(c => c.railsToBuild.Count <= 3));
        Assert.Contains(game.aimanager.candidateConnections(game, 4), c => c.railsToBuild.Count == 4);
    }

    [Fact]
    public void DecisionsStayWithinTheRules()
    {
        GameState game = NewGame();
        // Even with no money and income at -9, the capital bought must stay between 0 and
        // maxCapitalToBuy.
        game.current.moneyCount = 0;
        game.current.incomeLevel = -9;
        Assert.InRange(game.ai_buyCapital(), 0, game.maxCapitalToBuy(game.currentPlayer));
        PlayUntil(game, () => game.gamePhase == GameState.GamePhase.Bid);
        // With only 2 money, the bid decision is expected to be -1.
        game.current.moneyCount = 2;
        Assert.Equal(-1, game.ai_bid());

        PlayUntil(game, () => game.gamePhase == GameState.GamePhase.MoveGoods);
        // Play goes on past the first MoveGoods turn until an AI really delivers, meaning its path
        // has more than one vertex, or until the game ends.
        PlayUntil(game, () => game.gameEnded || (game.gamePhase == GameState.GamePhase.MoveGoods && !game.isChoosingIncomeOrPoints && game.ai_moveGoods().vertexes.Count > 1));
        PathForMoveGoods path = game.ai_moveGoods();
        BoardFieldHex start = path.vertexes[0].hex;
        BoardFieldHex end = path.vertexes.Last().hex;
        // A delivery must end at a City whose colour matches the good picked at goodInd in the
        // start hex. Its step count must lie between 1 and the player's locomotive.
        Assert.Equal(BoardFieldHex.CityType.City, end.cityType);
        Assert.Equal(end.cityColor, start.goods[path.goodInd]);
        Assert.InRange(path.directions.Count, 1, game.current.locomotive);
    }
}
