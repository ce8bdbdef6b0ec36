using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

/// <summary>
/// What the game keeps for its AI players' planning: the links graph, and the plans made from it
/// for the player to move. Nothing here touches the engine: building is planned on a worker thread.
/// </summary>
public class AIManager
{
    public ConnectionsGraph connectionsGraph;

    private int tutorialRoundShown;

    private static bool isTown(BoardFieldHex hex)
    {
        return hex.cityType == BoardFieldHex.CityType.City || hex.cityType == BoardFieldHex.CityType.Village;
    }

    private static bool isFree(BoardFieldHex hex)
    {
        return hex.landType != BoardFieldHex.LandType.NoAxcess && hex.cityType == BoardFieldHex.CityType.Empty && hex.numberOfConnections() == 0;
    }

    /// <summary>The one-track tile from edge a to edge b: sharp, gentle or straight.</summary>
    private static RailToBuildInfo track(BoardFieldHex hex, int a, int b)
    {
        int apart = Math.Min((b - a + 6) % 6, (a - b + 6) % 6);
        int rotation = (a + apart) % 6 == b ? a : b;
        return apart == 1 ? new RailToBuildInfo(hex.indX, hex.indY, 2, rotation, RailTail.Side.A)
            : new RailToBuildInfo(hex.indX, hex.indY, 0, rotation, apart == 2 ? RailTail.Side.B : RailTail.Side.A);
    }

    /// <summary>
    /// What a village end needs: nothing when its tile already has an exit that way, a one-exit
    /// village tile when it has none; null when its tile has no exit that way.
    /// </summary>
    private static bool villageEnd(BoardFieldHex town, int edge, List<RailToBuildInfo> rails, bool first)
    {
        if (town.cityType != BoardFieldHex.CityType.Village)
        {
            return true;
        }
        if (town.numberOfConnections() > 0)
        {
            return town.connections[edge] == RailTail.town;
        }
        rails.Insert(first ? 0 : rails.Count, new RailToBuildInfo(town.indX, town.indY, 3, edge, RailTail.Side.A));
        return true;
    }

    /// <summary>
    /// Every connection of up to `tracks` tiles over free hexes between two towns, its tiles listed
    /// from the town of lower townID; neighbouring cities are linked with a baron's token where the
    /// map has them.
    /// </summary>
    public List<ConnectionToBuild> candidateConnections(GameState gameState, int tracks)
    {
        List<ConnectionToBuild> result = new List<ConnectionToBuild>();
        foreach (BoardFieldHex start in gameState.board.towns)
        {
            Dictionary<BoardFieldHex, BoardFieldHex> previous = new Dictionary<BoardFieldHex, BoardFieldHex> { { start, null } };
            Queue<BoardFieldHex> queue = new Queue<BoardFieldHex>();
            queue.Enqueue(start);
            while (queue.Count > 0)
            {
                BoardFieldHex hex = queue.Dequeue();
                List<BoardFieldHex> path = new List<BoardFieldHex>();
                for (BoardFieldHex step = hex; step != start; step = previous[step])
                {
                    path.Insert(0, step);
                }
                foreach (BoardFieldHex next in hex.neighbours)
                {
                    if (next == null || previous.ContainsKey(next))
                    {
                        continue;
                    }
                    if (isTown(next) && next.townID > start.townID)
                    {
                        ConnectionToBuild connection = connect(gameState, start, path, next, tracks);
                        if (connection != null)
                        {
                            result.Add(connection);
                        }
                    }
                    else if (isFree(next) && path.Count < tracks)
                    {
                        previous[next] = hex;
                        queue.Enqueue(next);
                    }
                }
            }
        }
        return result;
    }

    private static ConnectionToBuild connect(GameState gameState, BoardFieldHex start, List<BoardFieldHex> path, BoardFieldHex goal, int tracks)
    {
        List<RailToBuildInfo> rails = new List<RailToBuildInfo>();
        List<BoardFieldHex> hexes = new List<BoardFieldHex> { start };
        hexes.AddRange(path);
        hexes.Add(goal);
        for (int i = 1; i < hexes.Count - 1; i++)
        {
            rails.Add(track(hexes[i], Array.IndexOf(hexes[i].neighbours, hexes[i - 1]), Array.IndexOf(hexes[i].neighbours, hexes[i + 1])));
        }
        int startEdge = Array.IndexOf(start.neighbours, hexes[1]);
        if (path.Count == 0 && start.cityType == BoardFieldHex.CityType.City && goal.cityType == BoardFieldHex.CityType.City)
        {
            if (!gameState.board.useBaronsToken() || gameState.aimanager.connectionsGraph.findLink(start.connectionsGraphVertex, startEdge) != null)
            {
                return null;
            }
            rails.Add(new RailToBuildInfo(start.indX, start.indY, 0, startEdge, RailTail.Side.top) { isBarons = true });
        }
        if (!villageEnd(start, startEdge, rails, true) || !villageEnd(goal, Array.IndexOf(goal.neighbours, hexes[hexes.Count - 2]), rails, false))
        {
            return null;
        }
        return rails.Count <= tracks ? new ConnectionToBuild(rails, start, goal) : null;
    }

    private static GameState.ActionKeyType heldKey(PlayerInfo player)
    {
        return player.hasActionKey ? player.actionKey : GameState.ActionKeyType.FirstMove;
    }

    /// <summary>Whether a good of one end can be delivered to the other.</summary>
    private static bool opensDelivery(ConnectionToBuild connection)
    {
        return deliverable(connection.startCity, connection.goalCity) || deliverable(connection.goalCity, connection.startCity);
    }

    private static bool deliverable(BoardFieldHex from, BoardFieldHex to)
    {
        return to.cityType == BoardFieldHex.CityType.City && from.goods.Contains(to.cityColor);
    }

    /// <summary>
    /// The connection to build this turn: of those the player does not have yet, that start
    /// properly within the track limit and that the player can pay, one that opens a delivery
    /// first, then the cheapest; its tiles in build order. Null when there is none.
    /// </summary>
    public ConnectionToBuild chooseConnection(GameState gameState)
    {
        PlayerInfo player = gameState.current;
        GameState.ActionKeyType key = heldKey(player);
        return candidateConnections(gameState, gameState.tracksLeft())
            .Where(c => !ConnectionToBuild.checkIfMoveAlreadyExist(c, player.color, connectionsGraph)
                && ConnectionToBuild.checkIfBuildMoveProper(c, player.color, key, gameState, true)
                && c.calculateBuildCost(gameState, key, true) <= player.moneyCount)
            .OrderByDescending(opensDelivery)
            .ThenBy(c => c.calculateBuildCost(gameState, key, true))
            .FirstOrDefault();
    }

    /// <summary>
    /// The build turn: a new city with the urbanization tile, goods for a linked city with the
    /// production tile, the chosen connection's tiles, then the end of the turn.
    /// </summary>
    public List<InfoMove> planBuild(GameState gameState)
    {
        PlayerInfo player = gameState.current;
        List<InfoMove> moves = new List<InfoMove>();
        if (gameState.mapType == Board.MapType.MAP_TUTORIAL && tutorialRoundShown < gameState.round)
        {
            tutorialRoundShown = gameState.round;
            moves.AddRange(tutorialMessages(gameState.round));
        }
        ConnectionToBuild connection = chooseConnection(gameState);
        List<BoardFieldHex> used = new List<BoardFieldHex>();
        if (connection != null)
        {
            connection.arrangeTracksToBuild(player.color, gameState);
            used.Add(connection.startCity);
            used.Add(connection.goalCity);
        }
        bool supply = gameState.board.goodsSupplySpaces.Count > 0;
        BoardFieldHex village = gameState.board.towns.FirstOrDefault(t => t.cityType == BoardFieldHex.CityType.Village && t.numberOfConnections() == 0 && !used.Contains(t));
        if (player.holds(GameState.ActionKeyType.Urbanization) && village != null && (supply || gameState.board.isMapUrbanizationDoNotAddGoods))
        {
            InfoMove city = new InfoMove(InfoMove.MooveType.BuildUrbanization, 0, village.indX, village.indY);
            city.specialVal1 = (int)commonestGoodsColor(gameState);
            moves.Add(city);
        }
        BoardFieldHex linked = connectionsGraph.vertexes.Where(v => v.hex.cityType == BoardFieldHex.CityType.City && v.links.Any(l => l.owner == player.color)).Select(v => v.hex).FirstOrDefault();
        if (player.holds(GameState.ActionKeyType.Production) && supply && linked != null)
        {
            moves.Add(new InfoMove(InfoMove.MooveType.BuildCityGrowth, 0, linked.indX, linked.indY));
        }
        if (connection != null)
        {
            moves.AddRange(connection.buildPhaseMoveTracks.Select(rail => rail.toInfoMove()));
        }
        moves.Add(new InfoMove(InfoMove.MooveType.EndTurnBuild, 0, 0, 0));
        return moves;
    }

    /// <summary>The tutorial's messages for the round, from Resources/Tutorial.txt.</summary>
    private static IEnumerable<InfoMove> tutorialMessages(int round)
    {
        foreach (string line in File.ReadAllLines(Path.Combine(AppContext.BaseDirectory, "Resources", "Tutorial.txt")))
        {
            string[] words = line.Split(' ', 2);
            if (words.Length == 2 && words[0] == round.ToString())
            {
                yield return new InfoMove(InfoMove.MooveType.TutorialTxt, 0, 0, 0) { txt = words[1] };
            }
        }
    }

    private static BoardFieldHex.CityColor commonestGoodsColor(GameState gameState)
    {
        return gameState.board.towns.SelectMany(t => t.goods).Where(c => c <= BoardFieldHex.CityColor.colorC5)
            .GroupBy(c => c).OrderByDescending(g => g.Count()).Select(g => g.Key).DefaultIfEmpty(BoardFieldHex.CityColor.colorC0).First();
    }

    /// <summary>
    /// The delivery of at most `links` links that earns the player the most points (the fewest
    /// links on a tie), from a town the player may take a good from to the first city of the
    /// good's colour; null when none earns the player a point.
    /// </summary>
    public PathForMoveGoods bestDelivery(GameState gameState, int links)
    {
        PlayerInfo player = gameState.current;
        PathForMoveGoods best = null;
        int bestPoints = 0;
        foreach (ConnectionsGraphVertex start in connectionsGraph.vertexes)
        {
            if (!start.hex.IsPossibleToSelectHexToMoveGoods() || !start.hex.isForeignCityOKForCurrentPlayer(gameState, player.color))
            {
                continue;
            }
            for (int good = 0; good < start.hex.goods.Count; good++)
            {
                PathForMoveGoods path = new PathForMoveGoods { goodInd = good };
                path.vertexes.Add(start);
                foreach (PathForMoveGoods found in deliveries(path, start.hex.goods[good], links))
                {
                    int points = found.links(gameState).Count(l => l.owner == player.color);
                    if (points > bestPoints || (points == bestPoints && best != null && found.directions.Count < best.directions.Count))
                    {
                        best = found;
                        bestPoints = points;
                    }
                }
            }
        }
        return best;
    }

    private IEnumerable<PathForMoveGoods> deliveries(PathForMoveGoods path, BoardFieldHex.CityColor color, int links)
    {
        ConnectionsGraphVertex last = path.vertexes[path.vertexes.Count - 1];
        foreach (ConnectionsGraph.Link link in last.links)
        {
            if (path.vertexes.Contains(link.to))
            {
                continue;
            }
            PathForMoveGoods longer = new PathForMoveGoods { goodInd = path.goodInd };
            longer.vertexes.AddRange(path.vertexes);
            longer.vertexes.Add(link.to);
            longer.directions.AddRange(path.directions);
            longer.directions.Add(link.direction);
            if (link.to.hex.cityType == BoardFieldHex.CityType.City && link.to.hex.cityColor == color)
            {
                yield return longer;
            }
            else if (longer.directions.Count < links)
            {
                foreach (PathForMoveGoods found in deliveries(longer, color, links))
                {
                    yield return found;
                }
            }
        }
    }
}
