using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The goods tokens on the map, a list for each town by townID in the order of the town's goods.
/// A token is named after its town and colour, e.g. "TorontoGood2".
/// </summary>
public class InitGoods
{
    public static List<List<GoodsState>> goodsState;

    private static Board board;

    /// <summary>A token for every good of every town, from the board.</summary>
    public static void init(Board gameBoard)
    {
        board = gameBoard;
        goodsState = new List<List<GoodsState>>();
        foreach (BoardFieldHex town in board.towns)
        {
            goodsState.Add(new List<GoodsState>());
            foreach (BoardFieldHex.CityColor color in town.goods)
            {
                addToken(town.townID, color);
            }
        }
        goodsPlacement(true);
    }

    private static void addToken(int townID, BoardFieldHex.CityColor color)
    {
        GameObject token = Object.Instantiate(Resources.Load("ListPrefab/Good"), GameObject.Find("MapCanvas").transform) as GameObject;
        token.GetComponent<UISprite>().spriteName = GoodsDragDetection.getSpriteName(color);
        token.name = board.towns[townID].cityName + "Good" + (int)color;
        goodsState[townID].Add(new GoodsState(token, goodsState[townID].Count));
    }

    /// <summary>A token for a good put on the town; the board already holds the good.</summary>
    public static void addGoods(int townID, BoardFieldHex.CityColor color, int indX, int indY)
    {
        addToken(townID, color);
    }

    /// <summary>Lays out the tokens of every town.</summary>
    public static void goodsPlacement(bool flag)
    {
        foreach (List<GoodsState> goods in goodsState)
        {
            goodsPositioning(goods, true, false);
        }
    }

    /// <summary>Lays the town's tokens out in a row under the town, in their order.</summary>
    public static void goodsPositioning(List<GoodsState> goods, bool flag1, bool flag2)
    {
        for (int townID = 0; townID < goodsState.Count; townID++)
        {
            if (goodsState[townID] != goods)
            {
                continue;
            }
            BoardFieldHex town = board.towns[townID];
            for (int i = 0; i < goods.Count; i++)
            {
                goods[i].getSprite().transform.position = new Vector3(VectorMap.points[town.indX, town.indY, 0] + (i - (goods.Count - 1) / 2f) * 0.5f, VectorMap.points[town.indX, town.indY, 1] - 0.6f, 0f);
            }
        }
    }
}
