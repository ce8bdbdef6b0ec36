using System.Collections.Generic;
using System.Linq;
using ExitGames.Client.Photon;
using ExitGames.Client.Photon.LoadBalancing;
using UnityEngine;

/// <summary>
/// The one entry point of online play, over SteamPhotonGameClient: sign-in, the game lists, rooms
/// with their players (ready, pawn colour), the start of the game, and the events that bring the
/// room's changes and the other players' moves. It lives on its own object that stays across
/// scenes and services the client every frame. Room properties: n name, m map, v basic rules,
/// p password, MaxPlayers, s started, log the saved game; player properties: r ready, c pawn colour.
/// </summary>
public class MultiplayerHelper : MonoBehaviour
{
    public class MultiplayerPlayerInfo
    {
        public int ActorNumber;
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
    public delegate void OnDisconnectedHandler(object sender);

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
    /// <summary>The connection could not be made or was lost.</summary>
    public event OnDisconnectedHandler OnDisconnected;

    private const string accountServiceUrl = "https://api.dorvazo.example/accounts/";

    private static MultiplayerHelper multiplayerHelperInstance;

    private SteamPhotonGameClient client;
    private string user;
    private string secret;
    private bool signedIn;
    private string lastRoomName;
    private bool gameStartedRaised;
    private System.Action<bool, string> onRenewed;
    private bool rejoinOnRenew;
    private bool backgroundService = true;

    public static MultiplayerHelper MultiplayerHelperInstance
    {
        get
        {
            if (multiplayerHelperInstance == null)
            {
                GameObject helperObject = new GameObject("MultiplayerHelper");
                multiplayerHelperInstance = helperObject.AddComponent<MultiplayerHelper>();
                DontDestroyOnLoad(helperObject);
            }
            return multiplayerHelperInstance;
        }
    }

    public static bool IsMultiplayerHelperInstanceActive
    {
        get { return multiplayerHelperInstance != null; }
    }

    void Update()
    {
        if (client == null || !backgroundService)
        {
            return;
        }
        client.Service();
        // Once signed in, the game lists are asked for, and a renewed session goes back to its room.
        if (!signedIn && client.LocalPlayer.UserId != null)
        {
            signedIn = true;
            RefreashSavedRoomsList();
            if (onRenewed != null && !(rejoinOnRenew && lastRoomName != null && JoinToRoom(lastRoomName)))
            {
                finishRenewal(true, null);
            }
        }
    }

    private Room room
    {
        get { return client == null ? null : client.CurrentRoom; }
    }

    public bool IsConnectedAndInRoom
    {
        get { return room != null && client.IsConnected; }
    }

    /// <summary>The owner is the active player who has been in the room longest.</summary>
    public bool IsLocalPlayerRoomOwner
    {
        get { return IsConnectedAndInRoom && room.Players.Values.Where(p => !p.IsInactive).Min(p => p.ID) == client.LocalPlayer.ID; }
    }

    /// <summary>The owner may start once every active player is ready.</summary>
    public bool CanGameBeStartedByLocalPlayer()
    {
        if (!IsLocalPlayerRoomOwner || IsGameStarted())
        {
            return false;
        }
        return room.Players.Values.Where(p => !p.IsInactive).All(p => Equals(p.CustomProperties["r"], true));
    }

    /// <summary>Asks for a room of the map and rules, with a password unless it is empty.</summary>
    public bool CreateRoom(string roomName, Board.MapType mapType, bool isBaseVariant, string password)
    {
        Hashtable properties = new Hashtable { { "n", roomName }, { "m", (int)mapType }, { "v", isBaseVariant }, { "p", password ?? "" }, { "MaxPlayers", new GameMaps(mapType).maxPlayers } };
        return client != null && client.OpCreateRoom(null, properties);
    }

    public string GetDisplayNameOfCurrentGame()
    {
        return room == null ? null : (string)room.CustomProperties["n"];
    }

    public Board.MapType GetMapTypeOfCurrentGame()
    {
        return room == null ? Board.MapType.MAP_000_USA : (Board.MapType)(int)room.CustomProperties["m"];
    }

    /// <summary>The room's players in the order they came.</summary>
    public List<MultiplayerPlayerInfo> GetMultiplayerPlayersInfoList()
    {
        if (room == null)
        {
            return new List<MultiplayerPlayerInfo>();
        }
        return room.Players.Values.OrderBy(p => p.ID).Select(p => new MultiplayerPlayerInfo
        {
            ActorNumber = p.ID,
            IsLocal = p.ID == client.LocalPlayer.ID,
            Nickname = nickname(p.UserId),
            PlayerPawnColor = p.CustomProperties["c"] is int color ? (PlayerInfo.PlayerColor)color : PlayerInfo.PlayerColor.None,
            Ready = Equals(p.CustomProperties["r"], true)
        }).ToList();
    }

    /// <summary>A Facebook user ("fb:Name") shows as the name.</summary>
    public static string nickname(string userId)
    {
        return userId != null && userId.StartsWith("fb:") ? userId.Substring(3) : userId;
    }

    public int GetNumberOfActivePlayersInRoom()
    {
        return room == null ? 0 : room.Players.Values.Count(p => !p.IsInactive);
    }

    public RoomGameInfo GetOpenRoomDetails(string roomID)
    {
        return GetOpenRoomsList().Find(r => r.RoomName == roomID);
    }

    public List<RoomGameInfo> GetOpenRoomsList()
    {
        return client == null ? new List<RoomGameInfo>() : new List<RoomGameInfo>(client.OpenSavedGames);
    }

    public List<RoomGameInfo> GetSavedGamesInfo()
    {
        return client == null ? new List<RoomGameInfo>() : new List<RoomGameInfo>(client.SavedGames);
    }

    /// <summary>The pawn colours no other player of the room has taken.</summary>
    public List<PlayerInfo.PlayerColor> GetUntakenPawnColorsList(object arg)
    {
        List<PlayerInfo.PlayerColor> colors = new List<PlayerInfo.PlayerColor>();
        for (int color = 1; color <= 6; color++)
        {
            if (room == null || !room.Players.Values.Any(p => p.ID != client.LocalPlayer.ID && Equals(p.CustomProperties["c"], color)))
            {
                colors.Add((PlayerInfo.PlayerColor)color);
            }
        }
        return colors;
    }

    public bool HasCurrentGameBaseRules()
    {
        return room != null && Equals(room.CustomProperties["v"], true);
    }

    public bool IsGameStarted()
    {
        return room != null && Equals(room.CustomProperties["s"], true);
    }

    public bool IsLocalPlayerReadyToPlay()
    {
        return room != null && Equals(client.LocalPlayer.CustomProperties["r"], true);
    }

    /// <summary>Asks to join the room, with its password when it has one.</summary>
    public bool JoinToRoom(string roomName, string password = null)
    {
        return client != null && client.OpJoinRoom(roomName, password);
    }

    /// <summary>Leaves the room to come back later, or abandons it for good.</summary>
    public bool LeaveRoom(bool abandon)
    {
        if (!IsConnectedAndInRoom)
        {
            return false;
        }
        lastRoomName = null;
        return client.OpLeaveRoom(!abandon);
    }

    /// <summary>Signs in with a name and password; without them, as the test player.</summary>
    public bool LoginToMultiplayer(string login = null, string password = null)
    {
        return connect(login ?? "TestPlayer", password ?? "TEST_PASSWORD");
    }

    /// <summary>Signs in with the Facebook token, logging in to Facebook first when needed.</summary>
    public bool LoginViaFacebook()
    {
        FacebookHelper facebook = FacebookHelper.FacebookHelperInstance;
        if (facebook.IsLoggedIn)
        {
            return connect("facebook", facebook.AccesToken);
        }
        facebook.OnUserLoggedToFacebook -= OnUserLoggedToFacebook;
        facebook.OnUserLoggedToFacebook += OnUserLoggedToFacebook;
        return facebook.LogIn();
    }

    private void OnUserLoggedToFacebook(object sender, bool success, string accessToken, string errorMessage)
    {
        if (success)
        {
            connect("facebook", accessToken);
        }
    }

    private bool connect(string login, string password)
    {
        if (client != null)
        {
            client.Disconnect();
            client.Service();
        }
        user = login;
        secret = password;
        signedIn = false;
        client = new SteamPhotonGameClient();
        client.OnJoinToRoom += OnJoinToRoom;
        client.OnJoinToRoomFailed += OnJoinToRoomFailed;
        client.OnOtherPlayerJoinToRoom += (s, e) => raiseJoined(OnOtherPlayerJoined);
        client.OnOtherPlayerLeaveRoom += (s, e) => raiseJoined(OnOtherPlayerLeft);
        client.OnOtherPlayerAbandonRoom += (s, e) => raiseJoined(OnOtherPlayerLeft);
        client.OnPropertiesUpdated += OnPropertiesUpdated;
        client.OnOpenSavedGamesListUpdate += (s, list) => OnGamesListRecived?.Invoke(this, client.SavedGames, list);
        client.OnCustomSteamEvent += OnCustomSteamEvent;
        client.OnDisconnect += OnConnectionLost;
        client.OnErrorEstablishingPhotonConnection += OnConnectionLost;
        return client.Connect(login, password);
    }

    private void raiseJoined(OnJoinedHandler handler)
    {
        handler?.Invoke(this, room.Name, room.Players.Count);
    }

    private void OnJoinToRoom(object sender, EventData photonEvent)
    {
        lastRoomName = room.Name;
        gameStartedRaised = IsGameStarted();
        raiseJoined(OnJoined);
        finishRenewal(true, null);
    }

    private void OnJoinToRoomFailed(object sender, short errorCode, string errorMessage)
    {
        OnCreateOrJoinToRoomFailed?.Invoke(this, errorMessage);
        finishRenewal(false, errorMessage);
    }

    private void OnPropertiesUpdated(object sender, EventData photonEvent)
    {
        if (!gameStartedRaised && IsGameStarted())
        {
            gameStartedRaised = true;
            OnGameStarted?.Invoke(this);
        }
    }

    private void OnConnectionLost(object sender)
    {
        finishRenewal(false, "The server cannot be reached.");
        OnDisconnected?.Invoke(this);
    }

    /// <summary>
    /// Signs in again with the last name and password and, with rejoinRoom, goes back into the
    /// room; the result comes to onRenewed. False when there is nothing to renew.
    /// </summary>
    public bool renewSession(bool rejoinRoom, System.Action<bool, string> onRenewed)
    {
        if (user == null)
        {
            return false;
        }
        string roomName = lastRoomName;
        this.onRenewed = null;
        bool sent = connect(user, secret);
        lastRoomName = roomName;
        rejoinOnRenew = rejoinRoom;
        this.onRenewed = sent ? onRenewed : null;
        return sent;
    }

    private void finishRenewal(bool success, string errorMessage)
    {
        System.Action<bool, string> callback = onRenewed;
        onRenewed = null;
        callback?.Invoke(success, errorMessage);
    }

    /// <summary>
    /// Sends a local player's delivery to the room; nothing to send outside a room, or while a
    /// logged game replays.
    /// </summary>
    public void MoveGoods(InfoMove infoMove)
    {
        if (IsConnectedAndInRoom && GameStateSingleton.getInstance().saveToLog)
        {
            client.OpRaiseEvent(goodsEvent, new object[] { client.LocalPlayer.ID, GameStateSingleton.moveText(infoMove) });
        }
    }

    private const byte loanEvent = 1, bidEvent = 2, tileEvent = 3, buildEvent = 4, goodsEvent = 5, pointsEvent = 6, surrenderEvent = 7;
    private readonly List<InfoMove> buildMoves = new List<InfoMove>();
    private InfoMove goodsMove;
    private bool firstChoiceMadeByDeliverer;
    private bool sendingMoves = true;

    /// <summary>
    /// Sends a move a local player made to the room, as one of the game's events: a build turn goes
    /// as its list of moves, a goods move once it ends (a delivery goes by MoveGoods). Replayed
    /// moves and the other players' moves are not sent. The room keeps the game saved.
    /// </summary>
    public void SendMove(InfoMove move, int playersOrderInfoIndex)
    {
        GameState gameState = GameStateSingleton.getInstance();
        PlayerInfo player = gameState.playersOrderInfo[playersOrderInfoIndex];
        if (move.mooveType == InfoMove.MooveType.VPOrIncome)
        {
            firstChoiceMadeByDeliverer = false;
        }
        if (!gameState.saveToLog || !player.isLocal || !IsConnectedAndInRoom || !sendingMoves)
        {
            return;
        }
        switch (move.mooveType)
        {
            case InfoMove.MooveType.Buy:
                client.OpRaiseEvent(loanEvent, new object[] { player.playerNumber, move.val });
                break;
            case InfoMove.MooveType.Bid:
                client.OpRaiseEvent(bidEvent, new object[] { player.playerNumber, move.val });
                break;
            case InfoMove.MooveType.SelectAction:
                client.OpRaiseEvent(tileEvent, new object[] { player.playerNumber, move.val });
                break;
            case InfoMove.MooveType.Build:
            case InfoMove.MooveType.BuildUrbanization:
            case InfoMove.MooveType.BuildCityGrowth:
            case InfoMove.MooveType.BuildBaronsToken:
                buildMoves.Add(move);
                break;
            case InfoMove.MooveType.EndTurnBuild:
                buildMoves.Add(move);
                client.OpRaiseEvent(buildEvent, new object[] { player.playerNumber, buildMoves.Select(m => (object)GameStateSingleton.moveText(m)).ToArray() });
                buildMoves.Clear();
                break;
            case InfoMove.MooveType.MooveGoods:
                goodsMove = move;
                break;
            case InfoMove.MooveType.EndTurnMove:
                if (goodsMove == null || goodsMove.specialBool)
                {
                    client.OpRaiseEvent(goodsEvent, new object[] { player.playerNumber, GameStateSingleton.moveText(goodsMove ?? move) });
                }
                goodsMove = null;
                break;
            case InfoMove.MooveType.VPOrIncome:
                client.OpRaiseEvent(pointsEvent, new object[] { player.playerNumber, move.specialBool });
                break;
            case InfoMove.MooveType.Bankrupt:
                client.OpRaiseEvent(surrenderEvent, new object[] { move.val });
                break;
        }
        SaveGameRemote();
    }

    /// <summary>The other players' moves, from the room's events; none is played out once the game is over.</summary>
    private void OnCustomSteamEvent(object sender, EventData photonEvent)
    {
        if (GameStateSingleton.getInstance() != null && GameStateSingleton.getInstance().gameEnded)
        {
            return;
        }
        object[] data = (object[])photonEvent[ParameterCode.Data];
        switch (photonEvent.Code)
        {
            case loanEvent:
                OnOtherPlayerTookLoan?.Invoke(this, (int)data[0], (int)data[1]);
                break;
            case bidEvent:
                OnOtherPlayerBid?.Invoke(this, (int)data[0], (int)data[1]);
                break;
            case tileEvent:
                OnOtherPlayerChooseActionTile?.Invoke(this, (int)data[0], (GameState.ActionKeyType)(int)data[1]);
                break;
            case buildEvent:
                OnOtherPlayerMadeBuildMove?.Invoke(this, (int)data[0], ((object[])data[1]).Select(m => GameStateSingleton.parseMove((string)m)).ToList());
                break;
            case goodsEvent:
                InfoMove goods = GameStateSingleton.parseMove((string)data[1]);
                firstChoiceMadeByDeliverer = goods.mooveType == InfoMove.MooveType.MooveGoods && !goods.specialBool && goods.specialVal1 == 0;
                OnOtherPlayerMovedGoods?.Invoke(this, (int)data[0], goods);
                break;
            case pointsEvent:
                OnOtherPlayerChoseIncomeOrVictoryPoints?.Invoke(this, (int)data[0], (bool)data[1]);
                break;
            case surrenderEvent:
                OnOtherPlayerSurrender?.Invoke(this, (int)data[0]);
                break;
        }
    }

    /// <summary>
    /// After another player's AI delivered (specialVal1 0, as AIHelp sends it), that player's game
    /// chose the first points itself, as AIHelp does; this game makes the same choice for its local
    /// chooser and does not send it. False when there is no such choice to make.
    /// </summary>
    public bool MakeFirstChoiceOfRemoteAiDelivery()
    {
        GameState gameState = GameStateSingleton.getInstance();
        if (!firstChoiceMadeByDeliverer || !gameState.isChoosingIncomeOrPoints)
        {
            return false;
        }
        InfoMove choice = new InfoMove(InfoMove.MooveType.VPOrIncome, 0, 0, 0);
        choice.specialVal1 = gameState.currentPlayer;
        choice.specialBool = gameState.ai_increaseVictoryPoints(0, gameState.current.playerNumber);
        sendingMoves = false;
        gameState.makeMove(choice);
        sendingMoves = true;
        Setloan.currentPlayer++;
        return true;
    }

    /// <summary>The move log of the game saved in the current room, or null.</summary>
    public string GetSavedGameOfCurrentRoom()
    {
        return room == null ? null : room.CustomProperties["log"] as string;
    }

    /// <summary>Asks for the games of this player and the rooms waiting for players.</summary>
    public void RefreashOpenSavedRoomsList()
    {
        RefreashSavedRoomsList();
    }

    public bool RefreashSavedRoomsList()
    {
        return client != null && client.OpWebRpc("GetGameList", null) && client.OpWebRpc("GetOpenGameList", null);
    }

    /// <summary>Saves the running game's log in the current room, to be loaded again from it.</summary>
    public void SaveGameRemote()
    {
        if (IsConnectedAndInRoom && GameStateSingleton.getInstance() != null)
        {
            client.OpSetCustomPropertiesOfRoom(new Hashtable { { "log", GameStateSingleton.saveGameToLog() } });
        }
    }

    /// <summary>
    /// Asks the sign-in service to send the account's recovery e-mail; the answer comes as
    /// OnSendAccountRecoveryEmailResultRecived.
    /// </summary>
    public bool SendAccountRecoveryEmail(string email)
    {
        if (string.IsNullOrEmpty(email))
        {
            return false;
        }
        StartCoroutine(sendAccountRecoveryEmail(email));
        return true;
    }

    private System.Collections.IEnumerator sendAccountRecoveryEmail(string email)
    {
        WWW www = new WWW(accountServiceUrl + "recover/" + System.Uri.EscapeDataString(email));
        yield return www;
        string error = www.error;
        if (error == null)
        {
            JSONObject answer = new JSONObject(www.text);
            error = answer.HasField("error") ? answer["error"].str : null;
        }
        if (OnSendAccountRecoveryEmailResultRecived != null)
        {
            OnSendAccountRecoveryEmailResultRecived(this, error == null, error);
        }
    }

    /// <summary>Whether the connection is serviced every frame, as a game about to load needs.</summary>
    public void SetBackgroundService(bool enabled)
    {
        backgroundService = enabled;
    }

    public bool SetLocalPlayerReadyToPlay()
    {
        return IsConnectedAndInRoom && client.OpSetCustomPropertiesOfActor(client.LocalPlayer.ID, new Hashtable { { "r", true } });
    }

    /// <summary>The owner starts the game for everyone in the room, once it can be started.</summary>
    public bool StartGame(bool flag)
    {
        return CanGameBeStartedByLocalPlayer() && client.OpSetCustomPropertiesOfRoom(new Hashtable { { "s", true } });
    }

    /// <summary>
    /// Asks the room for the colour; false when there is no room, as in a local game, or another
    /// player has it.
    /// </summary>
    public bool TakePawnColor(PlayerInfo.PlayerColor color)
    {
        if (!IsConnectedAndInRoom || !GetUntakenPawnColorsList(null).Contains(color))
        {
            return false;
        }
        return client.OpSetCustomPropertiesOfActor(client.LocalPlayer.ID, new Hashtable { { "c", (int)color } });
    }
}
