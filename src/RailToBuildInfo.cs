using System.Collections.Generic;

/// <summary>
/// One rail tile an AI plan means to build: where, which tile and side, and its track ends.
/// </summary>
public class RailToBuildInfo
{
    public bool buildBeforeCity;
    public int[] connections;
    public int indAtRailTailArray;
    public bool isBarons;
    public RailTail.Side side;
    public int whereX;
    public int whereY;

    public RailToBuildInfo(RailToBuildInfo other)
    {
        throw new System.NotImplementedException("AI players' decisions and build planning through ConnectionToBuild");
    }

    public RailToBuildInfo(int whereX, int whereY, int railIndex, int direction, RailTail.Side side)
    {
        this.whereX = whereX;
        this.whereY = whereY;
        this.indAtRailTailArray = railIndex;
        this.side = side;
    }

    public int calculateBuildCost(GameState gameState)
    {
        throw new System.NotImplementedException("AI players' decisions and build planning through ConnectionToBuild");
    }

    public static List<RailToBuildInfo> copyList(List<RailToBuildInfo> source)
    {
        throw new System.NotImplementedException("AI players' decisions and build planning through ConnectionToBuild");
    }

    public static void copyList(List<RailToBuildInfo> source, List<RailToBuildInfo> destination)
    {
        throw new System.NotImplementedException("AI players' decisions and build planning through ConnectionToBuild");
    }
}
