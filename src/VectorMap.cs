using UnityEngine;

/// <summary>
/// The world positions of the map's hexes and the rail or city object placed on each, indexed by
/// row and column.
/// </summary>
public class VectorMap
{
    public static GameObject[,] mappedRails;
    public static float[,,] points;

    public static int findX(float worldX)
    {
        throw new System.NotImplementedException("Game screen: a game starts from the setup and AI players play it to the end by pressing its buttons; a saved log replays");
    }

    public static int findY(float worldY, int column)
    {
        throw new System.NotImplementedException("Game screen: a game starts from the setup and AI players play it to the end by pressing its buttons; a saved log replays");
    }
}
