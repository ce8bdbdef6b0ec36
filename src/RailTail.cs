/// <summary>
/// A two-sided rail tile kind: its index among the tile kinds, its village ends and its cost per
/// side.
/// </summary>
public class RailTail
{
    public enum Side
    {
        A,
        B,
        top
    }

    public int index;
    public bool isVillage1;
    public bool isVillage2;

    public int buildCost(Side side)
    {
        throw new System.NotImplementedException("Game rules: GameState and its model, maps, rail tiles, links, goods, the move log");
    }
}
