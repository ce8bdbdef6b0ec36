using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A map of the menu's map list, and the catalogue of every map. A click on the item chooses its map
/// for the setup, or opens the store when the map must be bought first; a map's rules pop up the
/// first time it is chosen.
/// </summary>
public class AddMapListItem : MonoBehaviour
{
    public static List<GameMaps> mapItems;

    public Board.MapType mapType;

    public static void initMapsInfo()
    {
        mapItems = new List<GameMaps>();
        foreach (Board.MapType type in Enum.GetValues(typeof(Board.MapType)))
        {
            mapItems.Add(new GameMaps(type));
        }
    }

    public static GameMaps getMapItem(Board.MapType mapType)
    {
        if (mapItems == null)
        {
            initMapsInfo();
        }
        return mapItems.Find(map => map.type == mapType);
    }

    /// <summary>
    /// Maps without a store ID come with the game; the others only once the store reports them paid.
    /// </summary>
    public static bool IsMapBought(GameMaps map)
    {
        return string.IsNullOrEmpty(map.iapID) || Billing.IsPurchased(map.iapID);
    }

    void OnClick()
    {
        SaveGam saveGam = GameObject.Find("BackgroundImg").GetComponent<SaveGam>();
        GameMaps map = getMapItem(mapType);
        if (!IsMapBought(map))
        {
            saveGam.BuyMap(map);
            return;
        }

        saveGam.mapType = mapType;
        GameObject.Find("PlayerList").GetComponent<SelectPlayerListItems>().fitPlayersToMap();

        if (ShowRulesInfoPopUp.ShouldBePopUpShowedForMap(mapType))
        {
            GetComponent<ShowRulesInfoPopUp>().ShowPopUp();
        }
    }
}
