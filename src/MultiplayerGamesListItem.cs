using UnityEngine;

/// <summary>
/// One room in the online games list; reports the room picked, with the password typed for it.
/// </summary>
public class MultiplayerGamesListItem : MonoBehaviour
{
    public delegate void OnGameSelectedHandler(object sender, string roomID, string password);

    public event OnGameSelectedHandler OnGameSelected;

    public void SetSpacerVisibility(bool visible)
    {
        throw new System.NotImplementedException("Online windows: open rooms with filters and passwords, the room with its players, reset password");
    }

    public void SetupItem(RoomGameInfo roomInfo, bool flag1, bool flag2)
    {
        throw new System.NotImplementedException("Online windows: open rooms with filters and passwords, the room with its players, reset password");
    }
}
