using System.Collections.Generic;

/// <summary>
/// A goods delivery: the good picked in its town, the towns passed and the direction of each link
/// taken, or a locomotive upgrade instead. A path of fewer than two towns moves nothing.
/// </summary>
public class PathForMoveGoods
{
    public List<int> directions = new List<int>();
    public int goodInd;
    public bool upgradeLocomotive;
    public List<ConnectionsGraphVertex> vertexes = new List<ConnectionsGraphVertex>();

    /// <summary>The links taken, one for each direction.</summary>
    public List<ConnectionsGraph.Link> links(GameState gameState)
    {
        var result = new List<ConnectionsGraph.Link>();
        for (int i = 0; i < directions.Count && i < vertexes.Count; i++)
        {
            result.Add(gameState.aimanager.connectionsGraph.findLink(vertexes[i], directions[i]));
        }
        return result;
    }

    /// <summary>
    /// Every hex the good passes after its start: each link's track, then the town it reaches.
    /// </summary>
    public List<RailDirectionController> getRailDirectionControllersList(GameState gameState)
    {
        var result = new List<RailDirectionController>();
        foreach (ConnectionsGraph.Link link in links(gameState))
        {
            foreach (BoardFieldHex hex in link.track)
            {
                result.Add(new RailDirectionController(hex));
            }
            result.Add(new RailDirectionController(link.to.hex));
        }
        return result;
    }
}
