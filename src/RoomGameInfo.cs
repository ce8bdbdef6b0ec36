/// <summary>
/// What the server tells about an online room or saved game: its names, map, rules, whether it has
/// a password (Password is then a mark, never the password itself), players and whose turn it is.
/// </summary>
public class RoomGameInfo
{
    public RoomGameInfo()
    {
    }

    public int CurrentPlayerId { get; set; }
    public string CurrentPlayerNick { get; set; }
    public string DisplayRoomName { get; set; }
    public bool GameIsEnded { get; set; }
    public bool IsBaseVariant { get; set; }
    public Board.MapType MapType { get; set; }
    public int MaxPlayers { get; set; }
    public int MyPlayerId { get; set; }
    public string Password { get; set; }
    public int PlayersCount { get; set; }
    public string RoomName { get; set; }
}
