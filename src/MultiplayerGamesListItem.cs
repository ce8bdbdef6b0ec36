using UnityEngine;

/// <summary>
/// One room of the open rooms list: its name, map, rules, players and a lock when it has a
/// password. A click on it raises OnGameSelected with the room's id and password mark. The item is named
/// after the room's id.
/// </summary>
public class MultiplayerGamesListItem : MonoBehaviour
{
    public delegate void OnGameSelectedHandler(object sender, string roomID, string password);

    public event OnGameSelectedHandler OnGameSelected;

    [SerializeField]
    private UILabel nameLabel;
    [SerializeField]
    private UILabel detailsLabel;
    [SerializeField]
    private UISprite lockSprite;
    [SerializeField]
    private GameObject spacer;

    private RoomGameInfo roomInfo;

    public void SetSpacerVisibility(bool visible)
    {
        spacer.SetActive(visible);
    }

    public void SetupItem(RoomGameInfo roomInfo, bool flag1, bool flag2)
    {
        this.roomInfo = roomInfo;
        gameObject.name = roomInfo.RoomName;
        nameLabel.text = roomInfo.DisplayRoomName;
        GameMaps map = AddMapListItem.getMapItem(roomInfo.MapType);
        detailsLabel.text = map.displayMapName + ", " + Localization.Get(roomInfo.IsBaseVariant ? "BasicTxt" : "StandardTxt") + ", " + roomInfo.PlayersCount + "/" + roomInfo.MaxPlayers;
        lockSprite.gameObject.SetActive(!string.IsNullOrEmpty(roomInfo.Password));
        SetSpacerVisibility(true);
    }

    void OnClick()
    {
        if (OnGameSelected != null)
        {
            OnGameSelected(this, roomInfo.RoomName, roomInfo.Password);
        }
    }
}
