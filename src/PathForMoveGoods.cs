using System.Collections.Generic;

/// <summary>
/// A goods delivery: the good picked in its town, the towns passed and the directions taken, or a
/// locomotive upgrade instead.
/// </summary>
public class PathForMoveGoods
{
    public List<int> directions;
    public int goodInd;
    public bool upgradeLocomotive;
    public List<ConnectionsGraphVertex> vertexes;

    public List<RailDirectionController> getRailDirectionControllersList(GameState gameState)
    {
        throw new System.NotImplementedException("Game rules: GameState and its model, maps, rail tiles, links, goods, the move log");
    }
}
