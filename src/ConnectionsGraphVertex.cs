/// <summary>
/// A town in the links graph, pointing to its hex.
/// </summary>
public class ConnectionsGraphVertex
{
    public BoardFieldHex hex;
}
