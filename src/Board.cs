using System.Collections.Generic;

/// <summary>
/// The map of a game: its hexes, goods supply spaces and the rule flags the map sets.
/// </summary>
public class Board
{
    public enum MapType
    {
        MAP_000_USA,
        MAP_001_GERMANY,
        MAP_TUTORIAL,
        MAP_003_CARCASSONNE,
        MAP_005_BARONS_USA,
        MAP_006_BARONS_UK,
        MAP_E1_03_BELGIUM_LUXEMBOURG
    }

    public List<List<BoardFieldHex.CityColor>> goodsSupplySpaces;
    public bool isMapHexInverted;
    public bool isMapUrbanizationDoNotAddGoods;

    public BoardFieldHex getBoardFieldHex(int indX, int indY)
    {
        throw new System.NotImplementedException("Game rules: GameState and its model, maps, rail tiles, links, goods, the move log");
    }

    public bool useBaronsToken()
    {
        throw new System.NotImplementedException("Game rules: GameState and its model, maps, rail tiles, links, goods, the move log");
    }
}
