using System.Collections.Generic;

/// <summary>
/// The links between towns, one vertex per town, each link owned by the player who built it.
/// </summary>
public class ConnectionsGraph
{
    public List<ConnectionsGraphVertex> vertexes;

    public bool checkIfConnectionsAlreadyExist(BoardFieldHex from, BoardFieldHex to, PlayerInfo.PlayerColor color)
    {
        throw new System.NotImplementedException("Game rules: GameState and its model, maps, rail tiles, links, goods, the move log");
    }
}
