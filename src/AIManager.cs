/// <summary>
/// What the game keeps for its AI players' planning, among it the links graph.
/// </summary>
public class AIManager
{
    public ConnectionsGraph connectionsGraph;
}
