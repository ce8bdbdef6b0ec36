using System.Collections.Generic;

/// <summary>
/// A town in the links graph, pointing to its hex, with the links that leave it.
/// </summary>
public class ConnectionsGraphVertex
{
    public BoardFieldHex hex;
    public List<ConnectionsGraph.Link> links = new List<ConnectionsGraph.Link>();

    public ConnectionsGraphVertex(BoardFieldHex hex)
    {
        this.hex = hex;
    }
}
