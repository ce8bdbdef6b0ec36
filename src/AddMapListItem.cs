using System.Collections.Generic;

/// <summary>
/// The catalogue of maps: each map's details and whether a map that must be bought has been bought.
/// </summary>
public class AddMapListItem
{
    public static List<GameMaps> mapItems;

    public static GameMaps getMapItem(Board.MapType mapType)
    {
        throw new System.NotImplementedException("Menu screen: player setup, pawn colours, tutorial mode, map rules pop-up, what's-new and alerts, button sounds, maps that must be bought");
    }

    public static void initMapsInfo()
    {
        throw new System.NotImplementedException("Menu screen: player setup, pawn colours, tutorial mode, map rules pop-up, what's-new and alerts, button sounds, maps that must be bought");
    }

    public static bool IsMapBought(GameMaps map)
    {
        throw new System.NotImplementedException("Menu screen: player setup, pawn colours, tutorial mode, map rules pop-up, what's-new and alerts, button sounds, maps that must be bought");
    }
}
