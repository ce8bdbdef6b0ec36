using System.Collections.Generic;

/// <summary>
/// One tile an AI plan means to build: where, which tile kind, side and rotation, and its track
/// ends; or a baron's token on a city facing the neighbouring city in direction rotation.
/// </summary>
public class RailToBuildInfo
{
    public bool buildBeforeCity;
    public int[] connections;
    public int indAtRailTailArray;
    public bool isBarons;
    public RailTail.Side side;
    public int rotation;
    public int whereX;
    public int whereY;

    public RailToBuildInfo(RailToBuildInfo other)
    {
        buildBeforeCity = other.buildBeforeCity;
        connections = (int[])other.connections.Clone();
        indAtRailTailArray = other.indAtRailTailArray;
        isBarons = other.isBarons;
        side = other.side;
        rotation = other.rotation;
        whereX = other.whereX;
        whereY = other.whereY;
    }

    public RailToBuildInfo(int whereX, int whereY, int indAtRailTailArray, int rotation, RailTail.Side side)
    {
        this.whereX = whereX;
        this.whereY = whereY;
        this.indAtRailTailArray = indAtRailTailArray;
        this.rotation = rotation;
        this.side = side;
        connections = side == RailTail.Side.top ? new[] { -1, -1, -1, -1, -1, -1 } : new RailTail(indAtRailTailArray).connections(side, rotation);
    }

    /// <summary>The land and the tile side, or the price of a baron's token.</summary>
    public int calculateBuildCost(GameState gameState)
    {
        if (isBarons)
        {
            return GameState.baronsTokenCost;
        }
        return gameState.board.getBoardFieldHex(whereX, whereY).landCost() + gameState.railsDictionary.railTiles[indAtRailTailArray].buildCost(side);
    }

    /// <summary>The build move that makes it.</summary>
    public InfoMove toInfoMove()
    {
        InfoMove move = new InfoMove(isBarons ? InfoMove.MooveType.BuildBaronsToken : InfoMove.MooveType.Build, indAtRailTailArray, whereX, whereY);
        move.specialVal1 = rotation;
        move.specialBool = side == RailTail.Side.A;
        return move;
    }

    /// <summary>A list of copies of the items; null stays null.</summary>
    public static List<RailToBuildInfo> copyList(List<RailToBuildInfo> source)
    {
        if (source == null)
        {
            return null;
        }
        List<RailToBuildInfo> copy = new List<RailToBuildInfo>();
        copyList(source, copy);
        return copy;
    }

    /// <summary>Appends copies of the items to destination.</summary>
    public static void copyList(List<RailToBuildInfo> source, List<RailToBuildInfo> destination)
    {
        foreach (RailToBuildInfo item in source)
        {
            destination.Add(new RailToBuildInfo(item));
        }
    }
}
