using System.Collections.Generic;

/// <summary>
/// The links between towns, one vertex per town indexed by townID. A link is a finished chain of
/// track (or a baron's token between two neighbouring cities), owned by the player who built it;
/// each town holds it with its own leaving direction.
/// </summary>
public class ConnectionsGraph
{
    public class Link
    {
        public ConnectionsGraphVertex from;
        public ConnectionsGraphVertex to;
        /// <summary>The edge of from's hex where the link leaves it.</summary>
        public int direction;
        public PlayerInfo.PlayerColor owner;
        /// <summary>The hexes of track between the two towns, in order from from.</summary>
        public List<BoardFieldHex> track;
    }

    public List<ConnectionsGraphVertex> vertexes = new List<ConnectionsGraphVertex>();

    public bool checkIfConnectionsAlreadyExist(BoardFieldHex from, BoardFieldHex to, PlayerInfo.PlayerColor color)
    {
        foreach (Link link in vertexes[from.townID].links)
        {
            if (link.to.hex == to && link.owner == color)
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Adds the link both ways, unless a link already leaves the first town in that direction.
    /// </summary>
    public bool addLink(BoardFieldHex fromHex, int direction, BoardFieldHex toHex, int toDirection, PlayerInfo.PlayerColor owner, List<BoardFieldHex> track)
    {
        ConnectionsGraphVertex from = vertexes[fromHex.townID];
        ConnectionsGraphVertex to = vertexes[toHex.townID];
        if (from == to || findLink(from, direction) != null)
        {
            return false;
        }
        List<BoardFieldHex> back = new List<BoardFieldHex>(track);
        back.Reverse();
        // A player linked to a foreign city may move goods out of it.
        foreach (BoardFieldHex town in new[] { fromHex, toHex })
        {
            if (town.isForeignCity && !town.canMoveFromThisForeignHex.Contains(owner))
            {
                town.canMoveFromThisForeignHex.Add(owner);
            }
        }
        from.links.Add(new Link { from = from, to = to, direction = direction, owner = owner, track = track });
        to.links.Add(new Link { from = to, to = from, direction = toDirection, owner = owner, track = back });
        return true;
    }

    public Link findLink(ConnectionsGraphVertex from, int direction)
    {
        return from.links.Find(link => link.direction == direction);
    }
}
