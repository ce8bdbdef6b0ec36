using UnityEngine;

/// <summary>
/// The menu's player list: one slot a player of the setup, within the chosen map's player range.
/// Each slot shows the player's name and pawn.
/// </summary>
public class SelectPlayerListItems : MonoBehaviour
{
    void Start()
    {
        fitPlayersToMap();
    }

    private SaveGam setup
    {
        get { return GameObject.Find("BackgroundImg").GetComponent<SaveGam>(); }
    }

    /// <summary>
    /// Adds the given setup, or with null a new player with the next free pawn colour: the first
    /// player is a person, the others AI. Nothing happens at the map's maximum.
    /// </summary>
    public void addPlayer(object player)
    {
        SaveGam saveGam = setup;
        if (saveGam.players.Count >= AddMapListItem.getMapItem(saveGam.mapType).maxPlayers)
        {
            return;
        }

        PlayerSetupList newPlayer = player as PlayerSetupList;
        if (newPlayer == null)
        {
            int freeColor = System.Array.IndexOf(SaveGam.colors, 0);
            newPlayer = new PlayerSetupList("Player " + (saveGam.players.Count + 1), saveGam.players.Count > 0, (PlayerInfo.PlayerColor)(freeColor + 1));
        }
        SaveGam.colors[(int)newPlayer.playerColor - 1] = 1;
        saveGam.players.Add(newPlayer);

        GameObject slot = NGUITools.AddChild(gameObject, Resources.Load("ListPrefab/Player Slot", typeof(GameObject)) as GameObject);
        slot.transform.Find("Name").GetComponent<UILabel>().text = newPlayer.playerName;
        slot.transform.Find("PlayerColor/BackGroundColorImg/PlayerColorImg").GetComponent<UISprite>().spriteName = GamePlay.GetSpriteNameOfPawn(newPlayer.playerColor);
        refreshSlots();
    }

    /// <summary>
    /// Removes the player at the index, or with -1 the last one, and frees the pawn colour. Nothing
    /// happens at the map's minimum.
    /// </summary>
    public void removePlayer(int index)
    {
        SaveGam saveGam = setup;
        if (saveGam.players.Count <= AddMapListItem.getMapItem(saveGam.mapType).minPlayers)
        {
            return;
        }
        if (index < 0)
        {
            index = saveGam.players.Count - 1;
        }

        SaveGam.colors[(int)saveGam.players[index].playerColor - 1] = 0;
        saveGam.players.RemoveAt(index);
        NGUITools.Destroy(transform.GetChild(index).gameObject);
        refreshSlots();
    }

    /// <summary>
    /// Adds or removes players until their number is within the chosen map's range.
    /// </summary>
    public void fitPlayersToMap()
    {
        GameMaps map = AddMapListItem.getMapItem(setup.mapType);
        while (setup.players.Count < map.minPlayers)
        {
            addPlayer(null);
        }
        while (setup.players.Count > map.maxPlayers)
        {
            removePlayer(-1);
        }
    }

    private void refreshSlots()
    {
        for (int i = 0; i < transform.childCount; i++)
        {
            Transform slot = transform.GetChild(i);
            slot.name = "Slot" + (i + 1);
            slot.Find("PlayerColor").GetComponent<PlayerPawnClickedd>().pos = i;
        }
        GetComponent<UIGrid>().Reposition();
    }
}
