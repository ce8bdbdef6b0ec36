using System.Collections.Generic;

/// <summary>
/// The goods tokens of every town, by town ID, and their placement on the map.
/// </summary>
public class InitGoods
{
    public static List<List<GoodsState>> goodsState;

    public static void addGoods(int townID, BoardFieldHex.CityColor color, int indX, int indY)
    {
        throw new System.NotImplementedException("Game screen: a game starts from the setup and AI players play it to the end by pressing its buttons; a saved log replays");
    }

    public static void goodsPlacement(bool flag)
    {
        throw new System.NotImplementedException("Game screen: a game starts from the setup and AI players play it to the end by pressing its buttons; a saved log replays");
    }

    public static void goodsPositioning(List<GoodsState> goods, bool flag1, bool flag2)
    {
        throw new System.NotImplementedException("Game screen: a game starts from the setup and AI players play it to the end by pressing its buttons; a saved log replays");
    }
}
