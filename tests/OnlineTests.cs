/*
 * Tests the multiplayer client directly, the lobby test screen and the Facebook sign-in against a
 * RoomServer started for each test. The constructor picks a free port, starts the server and
 * points PHOTON_SERVER at it; Dispose stops it and clears the variable. FreePort and Until are
 * shared by the other online test classes. Until is the only way the tests let time pass: it steps
 * the host's frames and services the given clients until a condition holds.
 */
extern alias server;
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using ExitGames.Client.Photon;
using UnityEngine;
using Xunit;

/// <summary>The Photon client, the multiplayer test screen and the Facebook sign-in, against the room server stand-in, started by each test.</summary>
public class OnlineTests : IDisposable
{
    private readonly server::RoomServer server;

    public OnlineTests()
    {
        int port = FreePort();
        server = server::RoomServer.Start(port);
        Environment.SetEnvironmentVariable("PHOTON_SERVER", "127.0.0.1:" + port);
    }

    public void Dispose()
    {
        server.Stop();
        Environment.SetEnvironmentVariable("PHOTON_SERVER", null);
    }

    /// <summary>
    /// A listener bound to port 0 gets a free loopback port from the operating system. The port is
    /// read and the listener is stopped, so the server can bind that port next.
    /// </summary>
    public static int FreePort()
    {
        var listener = new TcpListener(IPAddress.Loopback, 0);
        listener.Start();
        int port = ((IPEndPoint)listener.LocalEndpoint).Port;
        listener.Stop();
        return port;
    }

    /// <summary>Runs frames and the given clients' services until done, at most three seconds.</summary>
    public static void Until(Func<bool> done, params SteamPhotonGameClient[] clients)
    {
        // The limit is 300 tries with a 10 ms sleep each, about three seconds plus frame time.
        // Each try steps one host frame and services every passed client, so both the screen's own
        // networking and the test's clients make progress.
        for (int i = 0; i < 300 && !done(); i++)
        {
            Host.Frames(1);
            foreach (SteamPhotonGameClient client in clients)
                client.Service();
            Thread.Sleep(10);
        }
        // The condition is checked again, so a timeout fails the test instead of returning
        // quietly.
        Assert.True(done());
    }

    private static SteamPhotonGameClient SignedIn(string user)
    {
        var client = new SteamPhotonGameClient();
        // Connect must report success before the wait for the user id even starts.
        Assert.True(client.Connect(user, "TEST_PASSWORD"));
        Until(() => client.LocalPlayer.UserId != null, client);
        return client;
    }

    [Fact]
    public void ClientTurnsRoomsListsAndConnectionTroubleIntoEvents()
    {
        SteamPhotonGameClient owner = SignedIn("Owner"), guest = SignedIn("Guest");
        var seen = new List<string>();
        owner.OnOtherPlayerJoinToRoom += (s, e) => seen.Add("joined");
        owner.OnOtherPlayerLeaveRoom += (s, e) => seen.Add("left");
        owner.OnOtherPlayerAbandonRoom += (s, e) => seen.Add("abandoned");
        // With a null room name, naming is left to the server. The guest later learns the name
        // from the open games list, where the "n" and "m" properties show up as the display name
        // and map type.
        owner.OpCreateRoom(null, new ExitGames.Client.Photon.Hashtable { { "n", "Evening game" }, { "m", (int)Board.MapType.MAP_006_BARONS_UK }, { "MaxPlayers", 3 } });
        Until(() => owner.CurrentRoom != null, owner);

        List<RoomGameInfo> open = null;
        guest.OnOpenSavedGamesListUpdate += (s, list) => open = list;
        // The reply to the "GetOpenGameList" web RPC arrives through OnOpenSavedGamesListUpdate,
        // not as a return value.
        guest.OpWebRpc("GetOpenGameList", null);
        Until(() => open != null, guest);
        Assert.Equal(Board.MapType.MAP_006_BARONS_UK, open[0].MapType);
        Assert.Equal("Evening game", open[0].DisplayRoomName);

        // failure starts at 0, so any non-zero error code from OnJoinToRoomFailed ends the wait.
        short failure = 0;
        guest.OnJoinToRoomFailed += (s, code, message) => failure = code;
        guest.OpJoinRoom("no such room");
        Until(() => failure != 0, guest);
        guest.OpJoinRoom(open[0].RoomName);
        Until(() => seen.Count == 1, owner, guest);
        // Leaving with true is reported to the owner as "left". Leaving with false, further down,
        // is reported as "abandoned". The four entries therefore come from join, leave, join,
        // abandon.
        guest.OpLeaveRoom(true);
        Until(() => seen.Count == 2, owner, guest);
        guest.OpJoinRoom(open[0].RoomName);
        Until(() => guest.CurrentRoom != null, owner, guest);
        guest.OpLeaveRoom(false);
        Until(() => seen.Count == 4, owner, guest);
        Assert.Equal(new[] { "joined", "left", "joined", "abandoned" }, seen);

        List<RoomGameInfo> saved = null;
        owner.OnSavedGamesListUpdate += (s, list) => saved = list;
        owner.OpWebRpc("GetGameList", null);
        Until(() => saved != null, owner);
        // The owner's saved game list shows the owner as player id 1 in that game.
        Assert.Equal(1, saved[0].MyPlayerId);

        bool lost = false;
        owner.OnDisconnect += s => lost = true;
        // Once the server is stopped, the connected owner must get OnDisconnect. A new client's
        // Connect must return false and raise OnErrorEstablishingPhotonConnection.
        server.Stop();
        Until(() => lost, owner);
        bool refused = false;
        var late = new SteamPhotonGameClient();
        late.OnErrorEstablishingPhotonConnection += s => refused = true;
        Assert.False(late.Connect("Late", "TEST_PASSWORD"));
        Until(() => refused, late);
    }

    [Fact]
    public void TestScreenLogsInCreatesARoomGetsReadyAndStartsTheGame()
    {
        Example.Start("lobby");
        Example.Run("click Lobby/LoginBtn");
        // "Saved Games: 0" appearing shows that login finished and the empty saved games list
        // arrived.
        Until(() => Example.Find("Lobby/SavedGames").GetComponent<UnityEngine.UI.Text>().text == "Saved Games: 0");
        Example.Run("click Lobby/CreateRoomBasicBtn");
        Until(() => MultiplayerHelper.MultiplayerHelperInstance.IsConnectedAndInRoom);
        Assert.True(MultiplayerHelper.MultiplayerHelperInstance.HasCurrentGameBaseRules());
        Until(() => Example.Find("Lobby/Status").GetComponent<UnityEngine.UI.Text>().text.StartsWith("Joined to room"));
        // With no saved game, a load attempt must not open the game screen even after a second of
        // frames.
        Commands.Output("click Lobby/LoadGameBtn", "wait 1");
        Assert.Null(GameObject.Find("PhaseTxt"));
        Example.Run("click Lobby/TakeColorBtn");

        SteamPhotonGameClient guest = SignedIn("Guest");
        List<RoomGameInfo> open = null;
        guest.OnOpenSavedGamesListUpdate += (s, list) => open = list;
        guest.OpWebRpc("GetOpenGameList", null);
        Until(() => open != null, guest);
        guest.OpJoinRoom(open[0].RoomName);
        Until(() => Example.Find("Lobby/Status").GetComponent<UnityEngine.UI.Text>().text.StartsWith("Other player joined"), guest);
        // Only the local player is ready at this point, so the start is refused and the status
        // text asks whether everyone got ready.
        Example.Run("click Lobby/ReadyBtn");
        Example.Run("click Lobby/StartBtn");
        Assert.Contains("Did everyone get ready", Example.Find("Lobby/Status").GetComponent<UnityEngine.UI.Text>().text);

        // Once the guest's "r" property is set the start succeeds. Order, colour and mode are then
        // checked: the colour taken earlier becomes colorP2, and the basic room gives base mode.
        guest.OpSetCustomPropertiesOfActor(guest.LocalPlayer.ID, new ExitGames.Client.Photon.Hashtable { { "r", true } });
        Until(() => MultiplayerHelper.MultiplayerHelperInstance.CanGameBeStartedByLocalPlayer(), guest);
        Example.Run("click Lobby/StartBtn");
        Until(() => GameObject.Find("PhaseTxt") != null, guest);
        GameState game = GameStateSingleton.getInstance();
        Assert.True(game.IsMultiplayerGame);
        Assert.Equal(new[] { "TestUserOne", "Guest" }, new[] { game.playersOrderInfo[0].name, game.playersOrderInfo[1].name });
        Assert.Equal(PlayerInfo.PlayerColor.colorP2, game.playersOrderInfo[0].color);
        Assert.True(game.isBaseMode);
    }

    [Fact]
    public void FacebookLogsInGivesNameAndEmailSharesLogsOutAndSignsInOnline()
    {
        Example.Start("lobby");
        FacebookHelper facebook = FacebookHelper.FacebookHelperInstance;
        // Logging out first makes LogIn start from a signed-out state.
        facebook.LogOut();
        string token = null;
        facebook.OnUserLoggedToFacebook += (s, success, accessToken, error) => token = accessToken;
        Assert.True(facebook.LogIn());
        // The token is checked right after LogIn with no frames in between, so the login event
        // must fire inside LogIn itself.
        Assert.Equal("fb:Alex", token);
        Assert.Equal("Alex", facebook.FirstName);
        Assert.Equal("alex@example.org", facebook.Email);
        Assert.True(facebook.Share("Railways", "example.org", "Come and play", "http://example.org", "http://example.org/icon.png"));

        // A room created after the Facebook login uses the Facebook first name as the local
        // player's nickname.
        Example.Run("click Lobby/FacebookBtn");
        Example.Run("click Lobby/CreateRoomBtn");
        Until(() => MultiplayerHelper.MultiplayerHelperInstance.IsConnectedAndInRoom);
        Assert.Equal("Alex", MultiplayerHelper.MultiplayerHelperInstance.GetMultiplayerPlayersInfoList()[0].Nickname);

        facebook.LogOut();
        Assert.False(facebook.IsLoggedIn);
    }
}
