using System.Collections.Generic;
using System.Linq;

/// <summary>
/// The state of one game and its rules. A round runs PlayerOrder (loans), Bid (the auction for
/// turn order), SelectActionTiles, BuildTrack, two rounds of MoveGoods (each delivery followed by
/// the income or points choice of the players whose links carried it), then income and expenses.
/// The game ends after the map's rounds, or when one player is left; most victory points wins.
/// Every move the players make goes through makeMove or the goods methods, which write it to the
/// log while saveToLog is on.
/// </summary>
public class GameState
{
    /// <summary>
    /// The action tiles; the first seven are the cards 1 to 7. The last three take card 5, 6 or 7
    /// as a plain pass, without its effect.
    /// </summary>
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

    public const int loanMoney = 5;
    public const int lowestIncome = -10;
    public const int highestLocomotive = 6;
    public const int startMoney = 10;
    public const int baronsTokenCost = 2;

    public AIManager aimanager;
    public Board board;
    public int currentBidMinimumLevel;
    public PathForMoveGoods currentPath = new PathForMoveGoods();
    public int currentPlayer;
    public RailTail currentRailTail = new RailTail(0);
    public GamePhase gamePhase;
    /// <summary>
    /// A game played in a room; a logged game counts as one while its moves replay, since they
    /// come in as the room's moves do.
    /// </summary>
    public bool IsMultiplayerGame
    {
        get { return isRoomGame || (notLoadedMoves != null && notLoadedMoves.Count > 0); }
        set { isRoomGame = value; }
    }
    /// <summary>
    /// In a room's game, an AI plays the local player; not while a logged game replays, whose
    /// moves all come in as the room's moves do.
    /// </summary>
    public bool IsMultiplayerTest
    {
        get { return isTestGame && !(notLoadedMoves != null && notLoadedMoves.Count > 0); }
        set { isTestGame = value; }
    }
    public List<InfoMove> notLoadedMoves;
    public PlayerInfo[] playersOrderInfo;
    public RailsDictionary railsDictionary = new RailsDictionary();
    public bool saveToLog = true;
    public int tracksLimit;
    public int unMovedGoogsPlayerLeft;

    public Board.MapType mapType;
    public bool isBaseMode;
    public int round = 1;
    public bool gameEnded;
    /// <summary>A move was made, with the playersOrderInfo index of the player who made it.</summary>
    public event System.Action<InfoMove, int> MoveMade;

    /// <summary>How many moves have been made, logged or not.</summary>
    public int movesMade;
    /// <summary>The moves made, in order, while saveToLog was on.</summary>
    public List<InfoMove> log = new List<InfoMove>();

    private bool isRoomGame;
    private bool isTestGame;
    private List<int> actingOrder = new List<int>();
    private int acting;
    private List<int> bidders;
    private List<int> passedBidders;
    private int highestBidder;
    private int highestBid;
    private bool freePassUsed;
    private int tracksBuilt;
    private bool cityBuilt;
    private int goodsRound;
    private List<int> choosers = new List<int>();
    private List<int> chooserPoints = new List<int>();
    private int goodsMover;
    private bool delivered;
    private bool choosing;

    public GameState(Board.MapType mapType, PlayerInfo[] players, bool baseMode)
    {
        this.mapType = mapType;
        isBaseMode = baseMode;
        board = new Board(mapType);
        tracksLimit = board.tracksLimit;
        aimanager = new AIManager();
        aimanager.connectionsGraph = new ConnectionsGraph();
        foreach (BoardFieldHex town in board.towns)
        {
            ConnectionsGraphVertex vertex = new ConnectionsGraphVertex(town);
            town.connectionsGraphVertex = vertex;
            aimanager.connectionsGraph.vertexes.Add(vertex);
        }
        playersOrderInfo = players;
        foreach (PlayerInfo player in players)
        {
            player.moneyCount = startMoney;
        }
        startRound();
    }

    private static ErrorBuildTrack refuse(ErrorBuildTrack.ErrorBuildTrackType type, string message)
    {
        return new ErrorBuildTrack(false, type, message);
    }

    private ErrorBuildTrack accept(InfoMove move)
    {
        movesMade++;
        if (saveToLog)
        {
            log.Add(move);
        }
        if (MoveMade != null)
        {
            MoveMade(move, move.mooveType == InfoMove.MooveType.Bankrupt ? move.val : currentPlayer);
        }
        return ErrorBuildTrack.returnTrue();
    }

    public PlayerInfo current
    {
        get { return playersOrderInfo[currentPlayer]; }
    }

    public IEnumerable<int> activePlayers
    {
        get { return Enumerable.Range(0, playersOrderInfo.Length).Where(i => !playersOrderInfo[i].isBankrupt); }
    }

    /// <summary>
    /// Applies one move of the current player (a bankruptcy names its player): loans, a bid, an
    /// action tile, a build move or the end of a build turn, a delivery, an upgrade or a pass,
    /// or an income or points choice. A refused move changes nothing and says why.
    /// </summary>
    public ErrorBuildTrack makeMove(InfoMove move)
    {
        if (gameEnded)
        {
            return refuse(ErrorBuildTrack.ErrorBuildTrackType.Else, "The game is over.");
        }
        switch (move.mooveType)
        {
            case InfoMove.MooveType.Buy:
                return takeLoans(move);
            case InfoMove.MooveType.Bid:
                return bid(move);
            case InfoMove.MooveType.SelectAction:
                return selectActionKey(move);
            case InfoMove.MooveType.Build:
            case InfoMove.MooveType.BuildUrbanization:
            case InfoMove.MooveType.BuildCityGrowth:
            case InfoMove.MooveType.BuildBaronsToken:
            case InfoMove.MooveType.EndTurnBuild:
                if (gamePhase != GamePhase.BuildTrack)
                {
                    return refuse(ErrorBuildTrack.ErrorBuildTrackType.Else, "It is not the building phase.");
                }
                return buildMove(move);
            case InfoMove.MooveType.MooveGoods:
                return moveGoodsMove(move);
            case InfoMove.MooveType.EndTurnMove:
                return finishMoveSupplies(currentPlayer);
            case InfoMove.MooveType.VPOrIncome:
                return chooseIncomeOrPoints(move);
            case InfoMove.MooveType.Bankrupt:
                BankruptPlayer(move.val);
                return ErrorBuildTrack.returnTrue();
            default:
                return ErrorBuildTrack.returnTrue();
        }
    }

    #region Rounds and turns

    private void startRound()
    {
        gamePhase = GamePhase.PlayerOrder;
        startActing(activePlayers.ToList());
    }

    private void startActing(List<int> order)
    {
        actingOrder = order;
        acting = 0;
        if (actingOrder.Count > 0)
        {
            currentPlayer = actingOrder[0];
        }
    }

    /// <summary>An order in turn order, with the holder of the tile moved to the front.</summary>
    private List<int> orderWithFirst(ActionKeyType key)
    {
        List<int> order = activePlayers.ToList();
        int holder = order.FindIndex(i => playersOrderInfo[i].holds(key));
        if (holder > 0)
        {
            int first = order[holder];
            order.RemoveAt(holder);
            order.Insert(0, first);
        }
        return order;
    }

    private void nextActing()
    {
        acting++;
        while (acting < actingOrder.Count && playersOrderInfo[actingOrder[acting]].isBankrupt)
        {
            acting++;
        }
        if (acting < actingOrder.Count)
        {
            currentPlayer = actingOrder[acting];
            return;
        }
        nextPhase();
    }

    private void nextPhase()
    {
        switch (gamePhase)
        {
            case GamePhase.PlayerOrder:
                if (isBaseMode)
                {
                    startActionTiles();
                    break;
                }
                gamePhase = GamePhase.Bid;
                bidders = activePlayers.ToList();
                passedBidders = new List<int>();
                highestBidder = -1;
                highestBid = 0;
                freePassUsed = false;
                currentBidMinimumLevel = 1;
                currentPlayer = bidders[0];
                break;
            case GamePhase.SelectActionTiles:
                gamePhase = GamePhase.BuildTrack;
                tracksBuilt = 0;
                cityBuilt = false;
                startActing(orderWithFirst(ActionKeyType.FirstBuild));
                break;
            case GamePhase.BuildTrack:
                gamePhase = GamePhase.MoveGoods;
                goodsRound = 1;
                startGoodsRound();
                break;
            case GamePhase.MoveGoods:
                if (goodsRound == 1)
                {
                    goodsRound = 2;
                    startGoodsRound();
                    break;
                }
                payIncome();
                round++;
                if (round > board.rounds || activePlayers.Count() <= 1)
                {
                    endGame();
                    break;
                }
                startRound();
                break;
        }
    }

    private void startActionTiles()
    {
        gamePhase = GamePhase.SelectActionTiles;
        foreach (PlayerInfo player in playersOrderInfo)
        {
            player.hasActionKey = false;
        }
        startActing(activePlayers.ToList());
    }

    private void startGoodsRound()
    {
        startActing(orderWithFirst(ActionKeyType.FirstMove));
        unMovedGoogsPlayerLeft = actingOrder.Count;
    }

    /// <summary>
    /// Income and expenses: a positive income level is paid out, a negative one is paid. A player
    /// who cannot pay goes bankrupt.
    /// </summary>
    private void payIncome()
    {
        foreach (int i in activePlayers.ToList())
        {
            playersOrderInfo[i].moneyCount += playersOrderInfo[i].incomeLevel;
            if (playersOrderInfo[i].moneyCount < 0)
            {
                playersOrderInfo[i].isBankrupt = true;
            }
        }
    }

    private void endGame()
    {
        gameEnded = true;
    }

    /// <summary>The player with the most victory points, more money breaking a tie.</summary>
    public PlayerInfo winner()
    {
        return activePlayers.Select(i => playersOrderInfo[i]).OrderByDescending(p => p.victoryPoints).ThenByDescending(p => p.moneyCount).FirstOrDefault();
    }

    /// <summary>
    /// The player leaves the game: skipped from now on, out of the auction, the game over when one
    /// player is left.
    /// </summary>
    public void BankruptPlayer(int playersOrderInfoIndex)
    {
        PlayerInfo player = playersOrderInfo[playersOrderInfoIndex];
        if (player.isBankrupt)
        {
            return;
        }
        player.isBankrupt = true;
        accept(new InfoMove(InfoMove.MooveType.Bankrupt, playersOrderInfoIndex, 0, 0));
        if (activePlayers.Count() <= 1)
        {
            endGame();
            return;
        }
        if (gamePhase == GamePhase.Bid && bidders.Remove(playersOrderInfoIndex))
        {
            passedBidders.Add(playersOrderInfoIndex);
            if (currentPlayer == playersOrderInfoIndex || bidders.Count == 1)
            {
                nextBidder(playersOrderInfoIndex);
            }
        }
        else if (currentPlayer == playersOrderInfoIndex)
        {
            nextActing();
        }
    }

    #endregion

    #region Loans, auction and action tiles

    /// <summary>How many more loans the player may take: income may not go below -10.</summary>
    public int maxCapitalToBuy(int player)
    {
        return System.Math.Max(0, playersOrderInfo[player].incomeLevel - lowestIncome);
    }

    private ErrorBuildTrack takeLoans(InfoMove move)
    {
        if (gamePhase != GamePhase.PlayerOrder)
        {
            return refuse(ErrorBuildTrack.ErrorBuildTrackType.Else, "Loans are taken before the auction.");
        }
        if (move.val < 0 || move.val > maxCapitalToBuy(currentPlayer))
        {
            return refuse(ErrorBuildTrack.ErrorBuildTrackType.NoMoney, "Income may not go below " + lowestIncome + ".");
        }
        current.moneyCount += loanMoney * move.val;
        current.incomeLevel -= move.val;
        accept(move);
        nextActing();
        return ErrorBuildTrack.returnTrue();
    }

    /// <summary>
    /// A bid of at least the minimum and at most the money raises the auction; -1 passes and
    /// leaves it, except the first pass of the holder of the turn order pass tile. The last one in
    /// goes first and pays the highest bid if it was theirs; the others follow, the last to pass
    /// first.
    /// </summary>
    private ErrorBuildTrack bid(InfoMove move)
    {
        if (gamePhase != GamePhase.Bid)
        {
            return refuse(ErrorBuildTrack.ErrorBuildTrackType.Else, "It is not the auction.");
        }
        int bidder = currentPlayer;
        if (move.val == -1)
        {
            if (current.holds(ActionKeyType.TurnOrderPass) && !freePassUsed)
            {
                freePassUsed = true;
            }
            else
            {
                bidders.Remove(bidder);
                passedBidders.Add(bidder);
            }
        }
        else if (move.val < currentBidMinimumLevel || move.val > current.avalibleMoney())
        {
            return refuse(ErrorBuildTrack.ErrorBuildTrackType.NoMoney, "A bid must be at least " + currentBidMinimumLevel + " and at most your money.");
        }
        else
        {
            highestBid = move.val;
            highestBidder = bidder;
            currentBidMinimumLevel = move.val + 1;
        }
        accept(move);
        nextBidder(bidder);
        return ErrorBuildTrack.returnTrue();
    }

    private void nextBidder(int previous)
    {
        if (bidders.Count > 1)
        {
            int next = bidders.FindIndex(i => i > previous);
            currentPlayer = bidders[next < 0 ? 0 : next];
            return;
        }
        int winner = bidders[0];
        if (winner == highestBidder)
        {
            playersOrderInfo[winner].moneyCount -= highestBid;
        }
        List<PlayerInfo> order = new List<PlayerInfo> { playersOrderInfo[winner] };
        for (int i = passedBidders.Count - 1; i >= 0; i--)
        {
            order.Add(playersOrderInfo[passedBidders[i]]);
        }
        foreach (PlayerInfo bankrupt in playersOrderInfo.Where(p => p.isBankrupt && !order.Contains(p)))
        {
            order.Add(bankrupt);
        }
        playersOrderInfo = order.ToArray();
        startActionTiles();
    }

    private static int card(ActionKeyType key)
    {
        return (int)key <= 6 ? (int)key : (int)key - 3;
    }

    /// <summary>Whether the tile's card is still free this round.</summary>
    public bool isActionKeyFree(ActionKeyType key)
    {
        return !playersOrderInfo.Any(p => p.hasActionKey && card(p.actionKey) == card(key));
    }

    /// <summary>
    /// Takes a free tile. The locomotive tile raises the locomotive at once; the others act in
    /// their phase: first build, first delivery, one more track, a new city, goods for a city, or
    /// one pass in the next auction that keeps its taker in.
    /// </summary>
    private ErrorBuildTrack selectActionKey(InfoMove move)
    {
        ActionKeyType key = (ActionKeyType)move.val;
        if (gamePhase != GamePhase.SelectActionTiles)
        {
            return refuse(ErrorBuildTrack.ErrorBuildTrackType.Else, "It is not the time to take an action tile.");
        }
        if (key < ActionKeyType.FirstMove || key > ActionKeyType.PassTurnOrder || !isActionKeyFree(key))
        {
            return refuse(ErrorBuildTrack.ErrorBuildTrackType.Else, "That tile is already taken.");
        }
        current.hasActionKey = true;
        current.actionKey = key;
        if (key == ActionKeyType.Locomotive && current.locomotive < highestLocomotive)
        {
            current.locomotive++;
        }
        accept(move);
        nextActing();
        return ErrorBuildTrack.returnTrue();
    }

    #endregion

    #region Building

    /// <summary>The tracks the current player may still lay this turn: one more with the engineer.</summary>
    public int tracksLeft()
    {
        return tracksLimit + (current.holds(ActionKeyType.Engineer) ? 1 : 0) - tracksBuilt;
    }

    /// <summary>
    /// Applies the player's build moves and ends the turn; with no list the turn just ends.
    /// Returns whether there were moves and all were legal.
    /// </summary>
    public bool build(int player, List<InfoMove> moves)
    {
        if (player != currentPlayer || gamePhase != GamePhase.BuildTrack)
        {
            return false;
        }
        bool built = moves != null;
        if (moves != null)
        {
            foreach (InfoMove move in moves)
            {
                if (move.mooveType != InfoMove.MooveType.EndTurnBuild)
                {
                    built &= makeMove(move).isLegal;
                }
            }
        }
        makeMove(new InfoMove(InfoMove.MooveType.EndTurnBuild, 0, 0, 0));
        return built;
    }

    private ErrorBuildTrack buildMove(InfoMove move)
    {
        ErrorBuildTrack result;
        switch (move.mooveType)
        {
            case InfoMove.MooveType.Build:
                result = buildTrack(move);
                break;
            case InfoMove.MooveType.BuildUrbanization:
                result = buildCity(move);
                break;
            case InfoMove.MooveType.BuildCityGrowth:
                result = growCity(move);
                break;
            case InfoMove.MooveType.BuildBaronsToken:
                result = placeBaronsToken(move);
                break;
            default:
                accept(move);
                tracksBuilt = 0;
                cityBuilt = false;
                nextActing();
                return ErrorBuildTrack.returnTrue();
        }
        return result.isLegal ? accept(move) : result;
    }

    /// <summary>
    /// Checks a tile (val, side A when specialBool, turned specialVal1 steps) on hex (x, y) for the
    /// current player: the hex must be free land, a village takes only village tiles, every track
    /// end must lead onto the map and not into the side of another tile or another player's
    /// track, one end must meet a city or the player's own track, a track must be left this turn,
    /// and the player must pay the land and the tile.
    /// </summary>
    public ErrorBuildTrack checkBuildTrack(InfoMove move)
    {
        BoardFieldHex hex = board.getBoardFieldHex(move.x, move.y);
        if (move.val < 0 || move.val >= railsDictionary.railTiles.Count || hex == null
            || hex.landType == BoardFieldHex.LandType.NoAxcess || hex.cityType == BoardFieldHex.CityType.City)
        {
            return refuse(ErrorBuildTrack.ErrorBuildTrackType.IllegalNewRail, "Track cannot be built there.");
        }
        RailTail tile = railsDictionary.railTiles[move.val];
        RailTail.Side side = move.specialBool ? RailTail.Side.A : RailTail.Side.B;
        if (tile.isVillage(side) != (hex.cityType == BoardFieldHex.CityType.Village))
        {
            return refuse(ErrorBuildTrack.ErrorBuildTrackType.VillageCityMismatch, "A village takes a village tile, and only a village does.");
        }
        int[] connections = tile.connections(side, move.specialVal1);
        if (hex.numberOfConnections() > 0)
        {
            return connections.SequenceEqual(hex.connections)
                ? refuse(ErrorBuildTrack.ErrorBuildTrackType.TheSameTracks, "This track is already there.")
                : refuse(ErrorBuildTrack.ErrorBuildTrackType.IllegalRedirect, "There is already a tile on this hex.");
        }
        bool joined = false;
        for (int edge = 0; edge < 6; edge++)
        {
            if (connections[edge] == -1)
            {
                continue;
            }
            BoardFieldHex next = hex.neighbours[edge];
            if (next == null || next.landType == BoardFieldHex.LandType.NoAxcess)
            {
                return refuse(ErrorBuildTrack.ErrorBuildTrackType.IllegalNewRail, "A track would leave the map.");
            }
            int back = (edge + 3) % 6;
            if (next.cityType == BoardFieldHex.CityType.City)
            {
                joined = true;
            }
            else if (next.numberOfConnections() > 0)
            {
                if (next.connections[back] == -1)
                {
                    return refuse(ErrorBuildTrack.ErrorBuildTrackType.IllegalNewRail, "A track would run into the side of a tile.");
                }
                if (next.connectionsColors[back] != current.color && next.connections[back] != RailTail.town)
                {
                    return refuse(ErrorBuildTrack.ErrorBuildTrackType.IllegalNewRail, "A track would join another player's track.");
                }
                joined = true;
            }
        }
        if (!joined)
        {
            return refuse(ErrorBuildTrack.ErrorBuildTrackType.IllegalNewRail, "New track must start at a city or your own track.");
        }
        if (tracksLeft() <= 0)
        {
            return refuse(ErrorBuildTrack.ErrorBuildTrackType.Else, "No tracks are left this turn.");
        }
        if (hex.landCost() + tile.buildCost(side) > current.moneyCount)
        {
            return refuse(ErrorBuildTrack.ErrorBuildTrackType.NoMoney, "Not enough money.");
        }
        return ErrorBuildTrack.returnTrue();
    }

    private ErrorBuildTrack buildTrack(InfoMove move)
    {
        ErrorBuildTrack check = checkBuildTrack(move);
        if (!check.isLegal)
        {
            return check;
        }
        BoardFieldHex hex = board.getBoardFieldHex(move.x, move.y);
        RailTail tile = railsDictionary.railTiles[move.val];
        RailTail.Side side = move.specialBool ? RailTail.Side.A : RailTail.Side.B;
        current.moneyCount -= hex.landCost() + tile.buildCost(side);
        hex.connections = tile.connections(side, move.specialVal1);
        hex.railName = tile.sideName(side);
        hex.railIndexAtDixtionary = move.val;
        hex.rotation = move.specialVal1;
        for (int edge = 0; edge < 6; edge++)
        {
            hex.connectionsColors[edge] = hex.connections[edge] == -1 ? PlayerInfo.PlayerColor.None : current.color;
        }
        tracksBuilt++;
        for (int edge = 0; edge < 6; edge++)
        {
            findLinkThrough(hex, edge);
        }
        return ErrorBuildTrack.returnTrue();
    }

    /// <summary>
    /// Follows the track that uses the hex's edge both ways; when both ends reach towns, the chain
    /// is a link of its builder.
    /// </summary>
    private void findLinkThrough(BoardFieldHex hex, int edge)
    {
        if (hex.connections[edge] == -1)
        {
            return;
        }
        List<BoardFieldHex> track = new List<BoardFieldHex>();
        int townDirection1, townDirection2;
        BoardFieldHex town1, town2;
        if (hex.connections[edge] == RailTail.town)
        {
            town1 = hex;
            townDirection1 = edge;
        }
        else
        {
            town1 = follow(hex, hex.connections[edge], track, out townDirection1);
            track.Reverse();
            track.Add(hex);
        }
        town2 = follow(hex, edge, track, out townDirection2);
        if (town1 != null && town2 != null)
        {
            aimanager.connectionsGraph.addLink(town1, townDirection1, town2, townDirection2, hex.connectionsColors[edge], track);
            hex.connectionsToCity[edge] = town2;
        }
    }

    /// <summary>
    /// Goes out of the hex by the edge along the track; returns the town reached (with the edge of
    /// the town's hex where the track arrives) or null at a loose end. Track hexes passed are added.
    /// </summary>
    private BoardFieldHex follow(BoardFieldHex hex, int edge, List<BoardFieldHex> track, out int townEdge)
    {
        while (true)
        {
            BoardFieldHex next = hex.neighbours[edge];
            townEdge = (edge + 3) % 6;
            if (next == null)
            {
                return null;
            }
            if (next.cityType == BoardFieldHex.CityType.City || next.connections[townEdge] == RailTail.town)
            {
                return next;
            }
            if (next.connections[townEdge] == -1 || track.Count > board.hexes.Length)
            {
                return null;
            }
            track.Add(next);
            edge = next.connections[townEdge];
            hex = next;
        }
    }

    private bool takeSupply(int space, BoardFieldHex city)
    {
        if (space < 0 || space >= board.goodsSupplySpaces.Count)
        {
            return false;
        }
        city.goods.AddRange(board.goodsSupplySpaces[space]);
        board.goodsSupplySpaces.RemoveAt(space);
        return true;
    }

    /// <summary>
    /// With the urbanization tile, once a turn: the village at (x, y) becomes a city of colour
    /// specialVal1 and takes the goods of supply space val, unless the map says otherwise.
    /// </summary>
    private ErrorBuildTrack buildCity(InfoMove move)
    {
        BoardFieldHex hex = board.getBoardFieldHex(move.x, move.y);
        if (!current.holds(ActionKeyType.Urbanization) || cityBuilt)
        {
            return refuse(ErrorBuildTrack.ErrorBuildTrackType.BuildCityProblem, "A new city needs the urbanization tile, once a turn.");
        }
        if (hex == null || hex.cityType != BoardFieldHex.CityType.Village || move.specialVal1 < 0 || move.specialVal1 > 5)
        {
            return refuse(ErrorBuildTrack.ErrorBuildTrackType.BuildCityProblem, "A new city must be built on a village.");
        }
        if (!board.isMapUrbanizationDoNotAddGoods && (move.val < 0 || move.val >= board.goodsSupplySpaces.Count))
        {
            return refuse(ErrorBuildTrack.ErrorBuildTrackType.AddGoodsProblem, "There are no such goods to add.");
        }
        hex.addCityOrVillage(hex.cityName, BoardFieldHex.CityType.City);
        hex.cityColor = (BoardFieldHex.CityColor)move.specialVal1;
        if (!board.isMapUrbanizationDoNotAddGoods)
        {
            takeSupply(move.val, hex);
        }
        cityBuilt = true;
        return ErrorBuildTrack.returnTrue();
    }

    /// <summary>With the production tile, once a turn: the goods of supply space val go to the city at (x, y).</summary>
    private ErrorBuildTrack growCity(InfoMove move)
    {
        BoardFieldHex hex = board.getBoardFieldHex(move.x, move.y);
        if (!current.holds(ActionKeyType.Production) || cityBuilt || hex == null || hex.cityType != BoardFieldHex.CityType.City)
        {
            return refuse(ErrorBuildTrack.ErrorBuildTrackType.AddGoodsProblem, "City growth needs the production tile, once a turn, on a city.");
        }
        if (!takeSupply(move.val, hex))
        {
            return refuse(ErrorBuildTrack.ErrorBuildTrackType.AddGoodsProblem, "There are no such goods to add.");
        }
        cityBuilt = true;
        return ErrorBuildTrack.returnTrue();
    }

    /// <summary>
    /// On maps with barons' tokens: links the city at (x, y) with the neighbouring city in
    /// direction specialVal1, for 2, as one of the turn's tracks.
    /// </summary>
    private ErrorBuildTrack placeBaronsToken(InfoMove move)
    {
        BoardFieldHex hex = board.getBoardFieldHex(move.x, move.y);
        if (!board.useBaronsToken() || hex == null || hex.cityType != BoardFieldHex.CityType.City || move.specialVal1 < 0 || move.specialVal1 > 5)
        {
            return refuse(ErrorBuildTrack.ErrorBuildTrackType.IllegalNewRail, "A baron's token goes on a city of a map that has them.");
        }
        BoardFieldHex other = hex.neighbours[move.specialVal1];
        if (other == null || other.cityType != BoardFieldHex.CityType.City)
        {
            return refuse(ErrorBuildTrack.ErrorBuildTrackType.VillageCityMismatch, "A baron's token links two neighbouring cities.");
        }
        if (tracksLeft() <= 0 || baronsTokenCost > current.moneyCount)
        {
            return refuse(ErrorBuildTrack.ErrorBuildTrackType.NoMoney, "No track or money is left for a baron's token.");
        }
        if (!aimanager.connectionsGraph.addLink(hex, move.specialVal1, other, (move.specialVal1 + 3) % 6, current.color, new List<BoardFieldHex>()))
        {
            return refuse(ErrorBuildTrack.ErrorBuildTrackType.TheSameTracks, "These cities are already linked.");
        }
        int slot = System.Array.IndexOf(hex.baronsColors, PlayerInfo.PlayerColor.None);
        if (slot >= 0)
        {
            hex.baronsColors[slot] = current.color;
        }
        current.moneyCount -= baronsTokenCost;
        tracksBuilt++;
        return ErrorBuildTrack.returnTrue();
    }

    #endregion

    #region Moving goods

    /// <summary>Starts a path with good goodIndex of the town at (x, y).</summary>
    public void moveGoodes_selectGoodToMove(int indX, int indY, int goodIndex)
    {
        currentPath = new PathForMoveGoods();
        currentPath.goodInd = goodIndex;
        BoardFieldHex hex = board.getBoardFieldHex(indX, indY);
        if (hex != null && hex.connectionsGraphVertex != null)
        {
            currentPath.vertexes.Add(hex.connectionsGraphVertex);
        }
    }

    /// <summary>Extends the path along the link leaving its last town in that direction, if there is one.</summary>
    public void moveGoodes_addDirectionToCurrentPath(int direction)
    {
        if (currentPath.vertexes.Count == 0)
        {
            return;
        }
        ConnectionsGraph.Link link = aimanager.connectionsGraph.findLink(currentPath.vertexes[currentPath.vertexes.Count - 1], direction);
        if (link != null)
        {
            currentPath.vertexes.Add(link.to);
            currentPath.directions.Add(direction);
        }
    }

    public void moveGoodes_startAgain()
    {
        currentPath = new PathForMoveGoods();
    }

    /// <summary>
    /// Checks a delivery: a good of a town that can give one, over at most as many links as the
    /// locomotive's level, no town twice, ending at the first city of the good's colour.
    /// </summary>
    public ErrorBuildTrack checkMoveGoods(int player, PathForMoveGoods path)
    {
        if (gamePhase != GamePhase.MoveGoods || player != currentPlayer || delivered || choosing)
        {
            return refuse(ErrorBuildTrack.ErrorBuildTrackType.Else, "It is not your delivery.");
        }
        if (path == null || path.vertexes.Count < 2 || path.directions.Count != path.vertexes.Count - 1)
        {
            return refuse(ErrorBuildTrack.ErrorBuildTrackType.Else, "A delivery needs at least one link.");
        }
        BoardFieldHex start = path.vertexes[0].hex;
        if (!start.IsPossibleToSelectHexToMoveGoods() || path.goodInd < 0 || path.goodInd >= start.goods.Count
            || !start.isForeignCityOKForCurrentPlayer(this, playersOrderInfo[player].color))
        {
            return refuse(ErrorBuildTrack.ErrorBuildTrackType.Else, "There is no such good to move.");
        }
        if (path.directions.Count > playersOrderInfo[player].locomotive)
        {
            return refuse(ErrorBuildTrack.ErrorBuildTrackType.Else, "The locomotive cannot go that far.");
        }
        BoardFieldHex.CityColor color = start.goods[path.goodInd];
        for (int i = 1; i < path.vertexes.Count; i++)
        {
            BoardFieldHex town = path.vertexes[i].hex;
            bool matches = town.cityType == BoardFieldHex.CityType.City && town.cityColor == color;
            if (path.vertexes.IndexOf(path.vertexes[i]) != i || matches != (i == path.vertexes.Count - 1))
            {
                return refuse(ErrorBuildTrack.ErrorBuildTrackType.Else, "A good must end at the first city of its colour, passing no town twice.");
            }
        }
        if (path.links(this).Any(link => link == null))
        {
            return refuse(ErrorBuildTrack.ErrorBuildTrackType.Else, "There is no link that way.");
        }
        return ErrorBuildTrack.returnTrue();
    }

    /// <summary>
    /// Delivers the good: it leaves the map, and each link's owner earns a point. Those points are
    /// chosen as income or victory points once the player finishes the move.
    /// </summary>
    public ErrorBuildTrack moveGoods(int player, PathForMoveGoods path)
    {
        ErrorBuildTrack check = checkMoveGoods(player, path);
        if (!check.isLegal)
        {
            return check;
        }
        path.vertexes[0].hex.goods.RemoveAt(path.goodInd);
        delivered = true;
        choosers.Clear();
        chooserPoints.Clear();
        foreach (ConnectionsGraph.Link link in path.links(this))
        {
            int owner = System.Array.FindIndex(playersOrderInfo, p => p.color == link.owner && !p.isBankrupt);
            if (owner < 0)
            {
                continue;
            }
            int known = choosers.IndexOf(owner);
            if (known < 0)
            {
                choosers.Add(owner);
                chooserPoints.Add(1);
            }
            else
            {
                chooserPoints[known]++;
            }
        }
        FinishTurn.playerAndErnedPointsList = choosers.Select((c, i) => new PlayerAndErnedPoints { playerNumber = playersOrderInfo[c].playerNumber, ernedPoints = chooserPoints[i] }).ToList();
        currentPath = path;
        InfoMove move = new InfoMove(InfoMove.MooveType.MooveGoods, path.goodInd, path.vertexes[0].hex.indX, path.vertexes[0].hex.indY);
        move.directions = new List<int>(path.directions);
        return accept(move);
    }

    /// <summary>
    /// A logged goods move: a delivery from (x, y) of good val along the directions, or with
    /// specialBool a locomotive upgrade instead. The move ends with finishMoveSupplies.
    /// </summary>
    private ErrorBuildTrack moveGoodsMove(InfoMove move)
    {
        if (move.specialBool)
        {
            if (gamePhase != GamePhase.MoveGoods || delivered || choosing || current.locomotive >= highestLocomotive)
            {
                return refuse(ErrorBuildTrack.ErrorBuildTrackType.Else, "The locomotive cannot be upgraded now.");
            }
            current.locomotive++;
            delivered = true;
            choosers.Clear();
            chooserPoints.Clear();
            return accept(move);
        }
        moveGoodes_selectGoodToMove(move.x, move.y, move.val);
        foreach (int direction in move.directions ?? new List<int>())
        {
            moveGoodes_addDirectionToCurrentPath(direction);
        }
        return moveGoods(currentPlayer, currentPath);
    }

    /// <summary>
    /// Ends the player's goods move (after a delivery, an upgrade, or as a pass): the players who
    /// earned points choose first, then the next player moves.
    /// </summary>
    public ErrorBuildTrack finishMoveSupplies(int player)
    {
        if (gamePhase != GamePhase.MoveGoods || player != currentPlayer || choosing)
        {
            return refuse(ErrorBuildTrack.ErrorBuildTrackType.Else, "It is not your move.");
        }
        accept(new InfoMove(InfoMove.MooveType.EndTurnMove, 0, 0, 0));
        unMovedGoogsPlayerLeft = System.Math.Max(0, unMovedGoogsPlayerLeft - 1);
        goodsMover = player;
        if (!delivered)
        {
            choosers.Clear();
            chooserPoints.Clear();
        }
        delivered = false;
        if (choosers.Count > 0)
        {
            choosing = true;
            currentPlayer = choosers[0];
            return ErrorBuildTrack.returnTrue();
        }
        nextActing();
        return ErrorBuildTrack.returnTrue();
    }

    /// <summary>Whether players are choosing income or points for a delivery.</summary>
    public bool isChoosingIncomeOrPoints
    {
        get { return choosing; }
    }

    /// <summary>The chooser (specialVal1) takes the earned points as victory points (specialBool) or income.</summary>
    private ErrorBuildTrack chooseIncomeOrPoints(InfoMove move)
    {
        if (!isChoosingIncomeOrPoints || move.specialVal1 != currentPlayer)
        {
            return refuse(ErrorBuildTrack.ErrorBuildTrackType.Else, "There are no points to choose.");
        }
        if (move.specialBool)
        {
            current.victoryPoints += chooserPoints[0];
        }
        else
        {
            current.incomeLevel += chooserPoints[0];
        }
        choosers.RemoveAt(0);
        chooserPoints.RemoveAt(0);
        accept(move);
        if (choosers.Count > 0)
        {
            currentPlayer = choosers[0];
            return ErrorBuildTrack.returnTrue();
        }
        choosing = false;
        currentPlayer = goodsMover;
        nextActing();
        return ErrorBuildTrack.returnTrue();
    }

    #endregion

    #region AI decisions

    /// <summary>The minimum bid while it is at most 3 and a third of the money, else a pass (-1).</summary>
    public int ai_bid()
    {
        int bid = currentBidMinimumLevel;
        return bid <= 3 && bid * 3 <= current.avalibleMoney() ? bid : -1;
    }

    public List<InfoMove> ai_buildTrackNew()
    {
        return aimanager.planBuild(this);
    }

    /// <summary>Loans until the money reaches 10, keeping the income at -4 or more.</summary>
    public int ai_buyCapital()
    {
        int loans = 0;
        while (current.moneyCount + loanMoney * loans < 10 && current.incomeLevel - loans > -4 && loans < maxCapitalToBuy(currentPlayer))
        {
            loans++;
        }
        return loans;
    }

    /// <summary>Income in the first half of the game, victory points in the second.</summary>
    public bool ai_increaseVictoryPoints(int ernedPoints, int playerNumber)
    {
        return round * 2 > board.rounds;
    }

    /// <summary>
    /// The delivery that earns the player most; without one, an upgrade when a longer locomotive
    /// would make one; else a pass (a path with no towns).
    /// </summary>
    public PathForMoveGoods ai_moveGoods()
    {
        PathForMoveGoods path = aimanager.bestDelivery(this, current.locomotive);
        if (path != null)
        {
            return path;
        }
        path = new PathForMoveGoods();
        path.upgradeLocomotive = current.locomotive < highestLocomotive && aimanager.bestDelivery(this, current.locomotive + 1) != null;
        return path;
    }

    /// <summary>The first free tile of: locomotive (while it is short), engineer, first move, first build, production, urbanization, turn order pass.</summary>
    public ActionKeyType ai_selectActionKey()
    {
        List<ActionKeyType> wanted = new List<ActionKeyType> { ActionKeyType.Engineer, ActionKeyType.FirstMove, ActionKeyType.FirstBuild, ActionKeyType.Production, ActionKeyType.Urbanization, ActionKeyType.TurnOrderPass };
        if (current.locomotive < 3)
        {
            wanted.Insert(0, ActionKeyType.Locomotive);
        }
        wanted.Add(ActionKeyType.Locomotive);
        return wanted.First(isActionKeyFree);
    }

    #endregion
}
