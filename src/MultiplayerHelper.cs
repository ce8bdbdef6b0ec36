using System.Collections.Generic;

/// <summary>
/// The one entry point of online play: sign-in, rooms, the local player's moves and the events
/// that bring the other players' moves and room changes.
/// </summary>
public class MultiplayerHelper
{
    public class MultiplayerPlayerInfo
    {
        public bool IsLocal;
        public string Nickname;
        public PlayerInfo.PlayerColor PlayerPawnColor;
        public bool Ready;
    }

    public delegate void OnCreateOrJoinToRoomFailedHandler(object sender, string message);
    public delegate void OnGamesListRecivedHandler(object sender, List<RoomGameInfo> savedGamesList, List<RoomGameInfo> openRoomsList);
    public delegate void OnGameStartedHandler(object sender);
    public delegate void OnJoinedHandler(object sender, string roomName, int amountOfPlayersInRoom);
    public delegate void OnOtherPlayerBidHandler(object sender, int playerNumber, int bidValue);
    public delegate void OnOtherPlayerChooseActionTileHandler(object sender, int playerNumber, GameState.ActionKeyType actionType);
    public delegate void OnOtherPlayerChoseIncomeOrVictoryPointsHandler(object sender, int playerNumber, bool playerChoseVP);
    public delegate void OnOtherPlayerMadeBuildMoveHandler(object sender, int playerNumber, List<InfoMove> buildInfoMoves);
    public delegate void OnOtherPlayerMovedGoodsHandler(object sender, int playerNumber, InfoMove moveGoodsInfoMove);
    public delegate void OnOtherPlayerSurrenderHandler(object sender, int playersOrderInfoIndex);
    public delegate void OnOtherPlayerTookLoanHandler(object sender, int playerNumber, int loanLevel);
    public delegate void OnSendAccountRecoveryEmailResultRecivedHandler(object sender, bool success, string errorMessage);

    public event OnCreateOrJoinToRoomFailedHandler OnCreateOrJoinToRoomFailed;
    public event OnGamesListRecivedHandler OnGamesListRecived;
    public event OnGameStartedHandler OnGameStarted;
    public event OnJoinedHandler OnJoined;
    public event OnOtherPlayerBidHandler OnOtherPlayerBid;
    public event OnOtherPlayerChooseActionTileHandler OnOtherPlayerChooseActionTile;
    public event OnOtherPlayerChoseIncomeOrVictoryPointsHandler OnOtherPlayerChoseIncomeOrVictoryPoints;
    public event OnJoinedHandler OnOtherPlayerJoined;
    public event OnJoinedHandler OnOtherPlayerLeft;
    public event OnOtherPlayerMadeBuildMoveHandler OnOtherPlayerMadeBuildMove;
    public event OnOtherPlayerMovedGoodsHandler OnOtherPlayerMovedGoods;
    public event OnOtherPlayerSurrenderHandler OnOtherPlayerSurrender;
    public event OnOtherPlayerTookLoanHandler OnOtherPlayerTookLoan;
    public event OnSendAccountRecoveryEmailResultRecivedHandler OnSendAccountRecoveryEmailResultRecived;

    private static MultiplayerHelper multiplayerHelperInstance;

    private SteamPhotonGameClient client;

    public static MultiplayerHelper MultiplayerHelperInstance
    {
        get
        {
            if (multiplayerHelperInstance == null)
            {
                multiplayerHelperInstance = new MultiplayerHelper();
            }
            return multiplayerHelperInstance;
        }
    }

    public static bool IsMultiplayerHelperInstanceActive
    {
        get { return multiplayerHelperInstance != null; }
    }

    public bool IsConnectedAndInRoom
    {
        get { return client != null && client.CurrentRoom != null; }
    }

    public bool IsLocalPlayerRoomOwner
    {
        get
        {
            throw new System.NotImplementedException("Online: Photon client replacement and room server stand-in, MultiplayerHelper and SessionManager, Facebook sign-in stand-in; the multiplayer test screen works");
        }
    }

    public bool CanGameBeStartedByLocalPlayer()
    {
        throw new System.NotImplementedException("Online: Photon client replacement and room server stand-in, MultiplayerHelper and SessionManager, Facebook sign-in stand-in; the multiplayer test screen works");
    }

    public bool CreateRoom(string roomName, Board.MapType mapType, bool isBaseVariant, string password)
    {
        throw new System.NotImplementedException("Online: Photon client replacement and room server stand-in, MultiplayerHelper and SessionManager, Facebook sign-in stand-in; the multiplayer test screen works");
    }

    public string GetDisplayNameOfCurrentGame()
    {
        throw new System.NotImplementedException("Online: Photon client replacement and room server stand-in, MultiplayerHelper and SessionManager, Facebook sign-in stand-in; the multiplayer test screen works");
    }

    public Board.MapType GetMapTypeOfCurrentGame()
    {
        throw new System.NotImplementedException("Online: Photon client replacement and room server stand-in, MultiplayerHelper and SessionManager, Facebook sign-in stand-in; the multiplayer test screen works");
    }

    public List<MultiplayerPlayerInfo> GetMultiplayerPlayersInfoList()
    {
        throw new System.NotImplementedException("Online: Photon client replacement and room server stand-in, MultiplayerHelper and SessionManager, Facebook sign-in stand-in; the multiplayer test screen works");
    }

    public int GetNumberOfActivePlayersInRoom()
    {
        throw new System.NotImplementedException("Online: Photon client replacement and room server stand-in, MultiplayerHelper and SessionManager, Facebook sign-in stand-in; the multiplayer test screen works");
    }

    public RoomGameInfo GetOpenRoomDetails(string roomID)
    {
        throw new System.NotImplementedException("Online: Photon client replacement and room server stand-in, MultiplayerHelper and SessionManager, Facebook sign-in stand-in; the multiplayer test screen works");
    }

    public List<RoomGameInfo> GetOpenRoomsList()
    {
        throw new System.NotImplementedException("Online: Photon client replacement and room server stand-in, MultiplayerHelper and SessionManager, Facebook sign-in stand-in; the multiplayer test screen works");
    }

    public List<RoomGameInfo> GetSavedGamesInfo()
    {
        throw new System.NotImplementedException("Online: Photon client replacement and room server stand-in, MultiplayerHelper and SessionManager, Facebook sign-in stand-in; the multiplayer test screen works");
    }

    public List<PlayerInfo.PlayerColor> GetUntakenPawnColorsList(object arg)
    {
        throw new System.NotImplementedException("Online: Photon client replacement and room server stand-in, MultiplayerHelper and SessionManager, Facebook sign-in stand-in; the multiplayer test screen works");
    }

    public bool HasCurrentGameBaseRules()
    {
        throw new System.NotImplementedException("Online: Photon client replacement and room server stand-in, MultiplayerHelper and SessionManager, Facebook sign-in stand-in; the multiplayer test screen works");
    }

    public bool IsGameStarted()
    {
        throw new System.NotImplementedException("Online: Photon client replacement and room server stand-in, MultiplayerHelper and SessionManager, Facebook sign-in stand-in; the multiplayer test screen works");
    }

    public bool IsLocalPlayerReadyToPlay()
    {
        throw new System.NotImplementedException("Online: Photon client replacement and room server stand-in, MultiplayerHelper and SessionManager, Facebook sign-in stand-in; the multiplayer test screen works");
    }

    public bool JoinToRoom(string roomName)
    {
        throw new System.NotImplementedException("Online: Photon client replacement and room server stand-in, MultiplayerHelper and SessionManager, Facebook sign-in stand-in; the multiplayer test screen works");
    }

    public bool LeaveRoom(bool abandon)
    {
        throw new System.NotImplementedException("Online: Photon client replacement and room server stand-in, MultiplayerHelper and SessionManager, Facebook sign-in stand-in; the multiplayer test screen works");
    }

    public bool LoginToMultiplayer(string login = null, string password = null)
    {
        throw new System.NotImplementedException("Online: Photon client replacement and room server stand-in, MultiplayerHelper and SessionManager, Facebook sign-in stand-in; the multiplayer test screen works");
    }

    public bool LoginViaFacebook()
    {
        throw new System.NotImplementedException("Online: Photon client replacement and room server stand-in, MultiplayerHelper and SessionManager, Facebook sign-in stand-in; the multiplayer test screen works");
    }

    /// <summary>
    /// Sends a local player's goods move to the room; nothing to send outside a room, as when a
    /// logged game replays.
    /// </summary>
    public void MoveGoods(InfoMove infoMove)
    {
        if (!IsConnectedAndInRoom)
        {
            return;
        }
        throw new System.NotImplementedException("Online game: the other players' moves are played out, surrender, save and load a game in its room");
    }

    public void RefreashOpenSavedRoomsList()
    {
        throw new System.NotImplementedException("Online: Photon client replacement and room server stand-in, MultiplayerHelper and SessionManager, Facebook sign-in stand-in; the multiplayer test screen works");
    }

    public bool RefreashSavedRoomsList()
    {
        throw new System.NotImplementedException("Online: Photon client replacement and room server stand-in, MultiplayerHelper and SessionManager, Facebook sign-in stand-in; the multiplayer test screen works");
    }

    public void SaveGameRemote()
    {
        throw new System.NotImplementedException("Online game: the other players' moves are played out, surrender, save and load a game in its room");
    }

    public bool SendAccountRecoveryEmail(string email)
    {
        throw new System.NotImplementedException("Online: Photon client replacement and room server stand-in, MultiplayerHelper and SessionManager, Facebook sign-in stand-in; the multiplayer test screen works");
    }

    public void SetBackgroundService(bool enabled)
    {
        throw new System.NotImplementedException("Online game: the other players' moves are played out, surrender, save and load a game in its room");
    }

    public bool SetLocalPlayerReadyToPlay()
    {
        throw new System.NotImplementedException("Online: Photon client replacement and room server stand-in, MultiplayerHelper and SessionManager, Facebook sign-in stand-in; the multiplayer test screen works");
    }

    public bool StartGame(bool flag)
    {
        throw new System.NotImplementedException("Online: Photon client replacement and room server stand-in, MultiplayerHelper and SessionManager, Facebook sign-in stand-in; the multiplayer test screen works");
    }

    /// <summary>
    /// Asks the room for the colour; false when there is no room, as in a local game.
    /// </summary>
    public bool TakePawnColor(PlayerInfo.PlayerColor color)
    {
        if (!IsConnectedAndInRoom)
        {
            return false;
        }
        throw new System.NotImplementedException("Online: Photon client replacement and room server stand-in, MultiplayerHelper and SessionManager, Facebook sign-in stand-in; the multiplayer test screen works");
    }
}
