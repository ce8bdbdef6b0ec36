/*
 * Extends the Photon load-balancing client over UDP and turns operation responses, events and
 * connection status changes into Unity log lines and C# events for the game. Each override calls
 * the base handler first and then adds its own routing. Successful WebRpc replies go to
 * OnWebRpcResponse, which dispatches on the RPC name. Saved-game list replies are parsed into
 * RoomGameInfo lists that replace the stored lists, and chat history is sorted by time before it
 * is handed out. A plain disconnect empties the saved-game list.
 */
using System;
using System.Collections.Generic;
using UnityEngine;


public class SteamPhotonGameClient : ExitGames.Client.Photon.LoadBalancing.LoadBalancingClient
{
    /// <summary>
    /// Each GetGameList reply assigns a new list to this field instead of changing the old one.
    /// Callers that keep a reference from SavedGames or from the event therefore go on holding the
    /// earlier list.
    /// </summary>
    private List<RoomGameInfo> savedGames = new List<RoomGameInfo>();
    private List<RoomGameInfo> openSavedGames = new List<RoomGameInfo>();


    /// <summary>
    /// Returns the live field reference, not a copy, so changes a caller makes show up in the
    /// client's own state.
    /// </summary>
    public List<RoomGameInfo> SavedGames { get { return savedGames; } }
    public List<RoomGameInfo> OpenSavedGames { get { return openSavedGames; } }

    #region Defining_events
    public delegate void OnGameListUpdateHandler(object sender, List<RoomGameInfo> recivedActiveGamesList);
    public delegate void OnGlobalChatHistoryRecivedHandler(object sender, ExitGames.Client.Photon.Hashtable[] messages);
    public delegate void OnJoinToRoomHandler(object sender, ExitGames.Client.Photon.EventData photonEvent);
    public delegate void OnJoinToRoomFailedHandler(object sender, short errorCode, string errorMessage);
    public delegate void OnOtherPlayerJoinToRoomHandler(object sender, ExitGames.Client.Photon.EventData photonEvent);
    public delegate void OnOtherPlayerLeaveRoomHandler(object sender, ExitGames.Client.Photon.EventData photonEvent);
    public delegate void OnOtherPlayerAbandonRoomHandler(object sender, ExitGames.Client.Photon.EventData photonEvent);
    public delegate void OnPropertiesUpdatedHandler(object sender, ExitGames.Client.Photon.EventData photonEvent);
    public delegate void OnCustomSteamEventHandler(object sender, ExitGames.Client.Photon.EventData photonEvent);
    public delegate void OnErrorEstablishingPhotonConnectionHandler(object sender);
    public delegate void OnDisconnectHandler(object sender);

    public event OnGameListUpdateHandler OnSavedGamesListUpdate;
    public event OnGameListUpdateHandler OnOpenSavedGamesListUpdate;
    public event OnGlobalChatHistoryRecivedHandler OnGlobalChatHistoryRecived;
    public event OnJoinToRoomHandler OnJoinToRoom;
    public event OnJoinToRoomFailedHandler OnJoinToRoomFailed;
    public event OnOtherPlayerJoinToRoomHandler OnOtherPlayerJoinToRoom;
    public event OnOtherPlayerLeaveRoomHandler OnOtherPlayerLeaveRoom;
    public event OnOtherPlayerAbandonRoomHandler OnOtherPlayerAbandonRoom;
    public event OnPropertiesUpdatedHandler OnPropertiesUpdated;
    public event OnCustomSteamEventHandler OnCustomSteamEvent;
    public event OnErrorEstablishingPhotonConnectionHandler OnErrorEstablishingPhotonConnection;
    public event OnDisconnectHandler OnDisconnect;

    #endregion

    public SteamPhotonGameClient() : base(ExitGames.Client.Photon.ConnectionProtocol.Udp)
    {
    }

    public override void OnOperationResponse(ExitGames.Client.Photon.OperationResponse operationResponse)
    {
        // The base handler runs before anything below reads CurrentRoom or Server.
        base.OnOperationResponse(operationResponse);

        switch (operationResponse.OperationCode)
        {
            case ExitGames.Client.Photon.LoadBalancing.OperationCode.JoinRandomGame:
            case ExitGames.Client.Photon.LoadBalancing.OperationCode.CreateGame:
            case ExitGames.Client.Photon.LoadBalancing.OperationCode.JoinGame:
                if(operationResponse.OperationCode == ExitGames.Client.Photon.LoadBalancing.OperationCode.JoinGame)
                {
                    Debug.Log("Join");
                }

                // Any non-Ok join or create raises OnJoinToRoomFailed with the server's code and
                // message. A success produces no event here. The joined-room events come later
                // from OnEvent.
                if (operationResponse.ReturnCode != ExitGames.Client.Photon.LoadBalancing.ErrorCode.Ok)
                {
                    Debug.Log(String.Format("Join or Create failed for: '{2}' Code: {0} Msg: {1}", operationResponse.ReturnCode, operationResponse.DebugMessage, operationResponse[ExitGames.Client.Photon.LoadBalancing.ParameterCode.RoomName] as string));

                    if (OnJoinToRoomFailed != null)
                    { OnJoinToRoomFailed(this, operationResponse.ReturnCode, operationResponse.DebugMessage); }
                }

                // A success is only logged while on the game server. On any other server an Ok
                // reply passes through without a log line.
                if (this.Server == ServerConnection.GameServer && operationResponse.ReturnCode == ExitGames.Client.Photon.LoadBalancing.ErrorCode.Ok)
                {
                    Debug.Log("Join or Create succes. Room Id: " + CurrentRoom.Name);
                }
                break;

            case ExitGames.Client.Photon.LoadBalancing.OperationCode.JoinLobby:
                Debug.Log("Joined to Lobby");
                break;

            case ExitGames.Client.Photon.LoadBalancing.OperationCode.WebRpc:
                // A failed WebRpc operation is dropped without a log line. OnWebRpcResponse then
                // checks the web service's own return code, which is a separate value carried
                // inside the response parameters.
                if(operationResponse.ReturnCode == ExitGames.Client.Photon.LoadBalancing.ErrorCode.Ok)
                {
                    OnWebRpcResponse(new ExitGames.Client.Photon.WebRpcResponse(operationResponse));
                }
                break;

            case ExitGames.Client.Photon.LoadBalancing.OperationCode.Leave:
                Debug.Log("Leaved room. Room Id: " + (operationResponse[ExitGames.Client.Photon.LoadBalancing.ParameterCode.RoomName] as string));
                if(operationResponse.ReturnCode != ExitGames.Client.Photon.LoadBalancing.ErrorCode.Ok)
                {
                    Debug.Log(String.Format("Error Code: {0} Msg: {1}", operationResponse.ReturnCode, operationResponse.DebugMessage));
                }
                break;

            case ExitGames.Client.Photon.LoadBalancing.OperationCode.SetProperties:
                if (operationResponse.ReturnCode != ExitGames.Client.Photon.LoadBalancing.ErrorCode.Ok)
                {
                    // Placeholder {2} prints CurrentRoom through its ToString.
                    Debug.Log(String.Format("Update properties failed for room: '{2}' Code: {0} Msg: {1}", operationResponse.ReturnCode, operationResponse.DebugMessage, this.CurrentRoom));
                }
                else
                {
                    Debug.Log("New room's/actor's properties set.");
                }
                break;

            default:
                break;
        }
    }

    public override void OnEvent(ExitGames.Client.Photon.EventData photonEvent)
    {
        base.OnEvent(photonEvent);

        switch (photonEvent.Code)
        {
            case ExitGames.Client.Photon.LoadBalancing.EventCode.PropertiesChanged:
                Debug.Log("Got properties via event.");
                if(OnPropertiesUpdated != null)
                { OnPropertiesUpdated(this, photonEvent); }

                break;

            case ExitGames.Client.Photon.LoadBalancing.EventCode.Join:
                // The ActorNr parameter is unboxed straight to int, so it must be a boxed int.
                // Comparing it with the local player's ID separates our own join from another
                // player's.
                if (((int)photonEvent[ExitGames.Client.Photon.LoadBalancing.ParameterCode.ActorNr]) == LocalPlayer.ID)
                {
                    Debug.Log("We have joined to room.");

                    if (OnJoinToRoom != null)
                    { OnJoinToRoom(this, photonEvent); }
                }
                else
                {
                    Debug.Log("Other player has joined to room.");

                    if (OnOtherPlayerJoinToRoom != null)
                    { OnOtherPlayerJoinToRoom(this, photonEvent); }
                }
                break;

            case ExitGames.Client.Photon.LoadBalancing.EventCode.Leave:
                // A Leave event for the local actor is ignored. Only other players' departures
                // raise events.
                if (((int)photonEvent[ExitGames.Client.Photon.LoadBalancing.ParameterCode.ActorNr]) != LocalPlayer.ID)
                {
                    bool isInactive = false;
                    object isInactiveObject = null;
                    // If IsInactive is present and true, OnOtherPlayerLeaveRoom is raised. If it
                    // is missing or false, isInactive stays false and OnOtherPlayerAbandonRoom is
                    // raised instead. Exactly one of the two fires for each other-player Leave.
                    if (photonEvent.Parameters.TryGetValue(ExitGames.Client.Photon.LoadBalancing.ParameterCode.IsInactive, out isInactiveObject))
                    {
                        isInactive = (bool)isInactiveObject;
                        if (isInactive)
                        {
                            Debug.Log("Room leaved by other player.");

                            if (OnOtherPlayerLeaveRoom != null)
                            { OnOtherPlayerLeaveRoom(this, photonEvent); }
                        }
                    }

                    if (!isInactive)
                    {
                        Debug.Log("Room ahandoned by other player.");

                        if (OnOtherPlayerAbandonRoom != null)
                        { OnOtherPlayerAbandonRoom(this, photonEvent); }
                    }
                }
                break;

            default:
                // Only event codes below 200 are forwarded as custom events. Unhandled codes of
                // 200 or more are dropped.
                if (photonEvent.Code < 200)
                {
                    if (OnCustomSteamEvent != null)
                    { OnCustomSteamEvent(this, photonEvent); }
                }
                break;
        }
    }

    public override void DebugReturn(ExitGames.Client.Photon.DebugLevel level, string message)
    {
        base.DebugReturn(level, message);
        // Every message is copied to the Unity log whatever its DebugLevel is.
        Debug.Log(message);
    }

    public override void OnStatusChanged(ExitGames.Client.Photon.StatusCode statusCode)
    {
        base.OnStatusChanged(statusCode);

        // Status codes that are not listed fall through with no action.
        switch (statusCode)
        {
            //I use this as "Ok" :)
            case ExitGames.Client.Photon.StatusCode.Connect:
                break;

            // Both connect-time exceptions raise OnErrorEstablishingPhotonConnection. The runtime
            // failures below raise OnDisconnect instead.
            case ExitGames.Client.Photon.StatusCode.ExceptionOnConnect:
                Debug.LogWarning(String.Format("Exception on connection level. Is the server running? Is the address ({0}) reachable?", CurrentServerAddress));
                throwOnErrorEstablishConnectionEvent();
                break;

            case ExitGames.Client.Photon.StatusCode.SecurityExceptionOnConnect:
                Debug.LogError(String.Format("Error establishing a photon connection. StatusCode: {0}, ResentReliableCommands: {1}", statusCode, loadBalancingPeer.ResentReliableCommands));
                throwOnErrorEstablishConnectionEvent();
                break;

            case ExitGames.Client.Photon.StatusCode.Exception:
            case ExitGames.Client.Photon.StatusCode.DisconnectByServer:
            case ExitGames.Client.Photon.StatusCode.TimeoutDisconnect:
            case ExitGames.Client.Photon.StatusCode.DisconnectByServerLogic:
            case ExitGames.Client.Photon.StatusCode.ExceptionOnReceive:
                Debug.LogError(String.Format("Error on connection level. StatusCode: {0}, ResentReliableCommands: {1}", statusCode, loadBalancingPeer.ResentReliableCommands));
                throwOnDisconnectEvent();
                break;

            case ExitGames.Client.Photon.StatusCode.Disconnect:
                // A plain Disconnect clears only savedGames, in place, and raises no event.
                // openSavedGames keeps its contents.
                savedGames.Clear();
                break;

            // The server's user limit refuses the connection, a connect-time failure.
            case ExitGames.Client.Photon.StatusCode.DisconnectByServerUserLimit:
                throwOnErrorEstablishConnectionEvent();
                break;
        }
    }



    /// <summary>
    /// Despite the name, this helper throws nothing. It raises the event only when at least one
    /// handler is subscribed.
    /// </summary>
    private void throwOnErrorEstablishConnectionEvent()
    {
        if (OnErrorEstablishingPhotonConnection != null)
        {
            OnErrorEstablishingPhotonConnection(this);
        }
    }

    private void throwOnDisconnectEvent()
    {
        if (OnDisconnect != null)
        { OnDisconnect(this); }
    }


    #region Communication_with_WebRpc

    private void OnWebRpcResponse(ExitGames.Client.Photon.WebRpcResponse response)
    {
        // A return code of 0 means the web service succeeded. -1, which WebRpcResponse sets when
        // no code was sent, and any other value are logged as failures.
        if (response.ReturnCode == 0)
        {
            // The RPC name selects the handler. Names that match none of the branches are ignored
            // without logging.
            if (response.Name.Equals("GetGameList"))
            {
                // The parsed list replaces the field before the event is raised, so subscribers
                // and SavedGames see the same new list.
                savedGames = getRoomListFromResponse(response);

                if (OnSavedGamesListUpdate != null)
                { OnSavedGamesListUpdate(this, savedGames); }
            }
            else if (response.Name.Equals("GetOpenGameList"))
            {
                openSavedGames = getRoomListFromResponse(response);

                if (OnOpenSavedGamesListUpdate != null)
                { OnOpenSavedGamesListUpdate(this, openSavedGames); }
            }
            else if (response.Name.Equals("GetGameDetails"))
            {
                Dictionary<string, object> actorsInfo = response.Parameters["Actors"] as Dictionary<string, object>;
                Dictionary<string, object> gameInfo = response.Parameters["State"] as Dictionary<string, object>;

                object debugInfoObj;
                if (gameInfo.TryGetValue("DebugInfo", out debugInfoObj))
                {
                    Dictionary<string, object> debugInfo = (Dictionary<string, object>)debugInfoObj;
                    object actorNoObject;

                    int creatorId = -1;
                    if (debugInfo.TryGetValue("t", out actorNoObject))
                    {
                        creatorId = (int)actorNoObject;
                    }
                }

            }
            else if (response.Name.Equals("DeleteGame"))
            {
            }
            else if (response.Name.Equals("GetGlobalChatHistory"))
            {
                // A successful reply with no parameters is treated as an empty history, and no
                // event is raised.
                if (response.Parameters == null)
                {
                    Debug.Log("GetGlobalChatHistory executed ok but didn't get content back. Probably Global Chat history is empty for now.");
                }
                else
                {
                    // The two parallel arrays are sized to the number of entries. Each entry's key
                    // is expected to be a numeric timestamp, and its value a dictionary holding
                    // the fields n and m.
                    ExitGames.Client.Photon.Hashtable[] messages = new ExitGames.Client.Photon.Hashtable[response.Parameters.Count];
                    long[] mestime = new long[response.Parameters.Count];
                    int i = 0;
                    foreach (KeyValuePair<string, object> global in response.Parameters)
                    {
                        Dictionary<string, object> messageContent = global.Value as Dictionary<string, object>;
                        long time = 0;

                        messages[i] = new ExitGames.Client.Photon.Hashtable();
                        // A key that does not parse as a long gets no t field and keeps time 0.
                        // That message then sorts ahead of every message with a positive time.
                        if (long.TryParse(global.Key, out time))
                        {
                            messages[i]["t"] = time;
                        }
                        mestime[i] = time;

                        // The n and m fields are copied only when present. They are cast with
                        // (string), so each must be a string or null.
                        if (messageContent.ContainsKey("n"))
                        {
                            messages[i]["n"] = (string)messageContent["n"];
                        }

                        if (messageContent.ContainsKey("m"))
                        {
                            messages[i]["m"] = (string)messageContent["m"];
                        }
                        i++;
                    }

                    // A selection sort puts the messages in ascending time order. It swaps both
                    // arrays together so each message stays paired with its time. Example: times
                    // 30,10,20; at j=0 the minimum is at index 1, giving 10,30,20; at j=1 the
                    // minimum is at index 2, giving 10,20,30.
                    for (int j = 0; j < response.Parameters.Count; j++)
                    {
                        long min = j;
                        for (int k = j + 1; k < response.Parameters.Count; k++)
                        {
                            if (mestime[k] < mestime[min]) { min = k; }
                        }

                        if (min != j)
                        {
                            ExitGames.Client.Photon.Hashtable tmpObj = messages[min];
                            long tmpTime = mestime[min];

                            messages[min] = messages[j];
                            mestime[min] = mestime[j];

                            messages[j] = tmpObj;
                            mestime[j] = tmpTime;
                        }
                    }

                    // Subscribers receive the messages oldest first.
                    if (OnGlobalChatHistoryRecived != null)
                    {
                        OnGlobalChatHistoryRecived(this, messages);
                    }
                }
            }
            else if (response.Name.Equals("SendNotif"))
            {
                // Always logs 0 here, because this branch is only reached on success.
                Debug.Log(response.ReturnCode);
                Debug.Log("Response SendNotif recived.");
                object notifObj;

                // The Result dictionary is only logged, one key/value pair per line. A null
                // Parameters counts as no Result.
                if (response.Parameters != null && response.Parameters.TryGetValue("Result", out notifObj))
                {
                    Dictionary<string, object> notifResult = notifObj as Dictionary<string, object>;
                    foreach (var element in notifResult)
                    {
                        Debug.Log(String.Format("Key: {0} Value: {1}", element.Key, element.Value.ToString()));
                    }
                }
                else
                {
                    Debug.LogError("SendNotif: Result not recived!");
                }
            }
        }
        else
        {
            Debug.LogError("WebRpc failed! Code: " + response.ReturnCode + " Name: " + response.Name);
        }
    }


    /// <summary>
    /// Builds one RoomGameInfo per parameter entry, using the key as the room name. When no
    /// parameters came back it returns an empty list rather than null, so the stored lists never
    /// become null through this path.
    /// </summary>
    private List<RoomGameInfo> getRoomListFromResponse(ExitGames.Client.Photon.WebRpcResponse response)
    {
        List<RoomGameInfo> games = new List<RoomGameInfo>();

        if (response.Parameters == null)
        {
            Debug.Log("WebRpc executed ok but didn't get content back. This happens for empty save-game lists.");
        }
        else
        {
            foreach (KeyValuePair<string, object> game in response.Parameters)
            {
                Dictionary<string, object> roomContent = game.Value as Dictionary<string, object>;

                RoomGameInfo roomGame = new RoomGameInfo();

                roomGame.RoomName = game.Key;
                // The player count defaults to 0 and is overwritten only when an ac value is
                // present.
                roomGame.PlayersCount = 0;

                // Each field is set only when its key exists and otherwise keeps RoomGameInfo's
                // default. The direct casts unbox, so a value boxed as any other type than the
                // target, such as a long where an int is expected, throws InvalidCastException.
                if (roomContent.ContainsKey("ActorNr"))
                {
                    roomGame.MyPlayerId = (int)roomContent["ActorNr"];
                }

                if (roomContent.ContainsKey("n"))
                {
                    roomGame.DisplayRoomName = (string)roomContent["n"];
                }

                if (roomContent.ContainsKey("m"))
                {
                    // Unboxing to the enum succeeds only if the value is boxed as Board.MapType or
                    // as its underlying integer type.
                    roomGame.MapType = (Board.MapType)(roomContent["m"]);
                }

                if (roomContent.ContainsKey("v"))
                {
                    roomGame.IsBaseVariant = (bool)roomContent["v"];
                }

                if (roomContent.ContainsKey("p"))
                {
                    roomGame.Password = (string)roomContent["p"];
                }

                if (roomContent.ContainsKey("t"))
                {
                    roomGame.CurrentPlayerId = (int)roomContent["t"];
                }

                if (roomContent.ContainsKey("tn"))
                {
                    roomGame.CurrentPlayerNick = (string)roomContent["tn"];
                }

                if (roomContent.ContainsKey("ge"))
                {
                    roomGame.GameIsEnded = (bool)roomContent["ge"];
                }

                if (roomContent.ContainsKey("ac"))
                {
                    // The count read from ac replaces the 0 set above.
                    roomGame.PlayersCount = (int)roomContent["ac"];
                }

                if (roomContent.ContainsKey("MaxPlayers"))
                {
                    roomGame.MaxPlayers = (int)roomContent["MaxPlayers"];
                }

                games.Add(roomGame);
            }
        }

        return games;
    }
    #endregion
}
