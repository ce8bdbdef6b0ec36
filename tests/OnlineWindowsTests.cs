/*
 * Tests the lobby's open rooms window, room window and reset password window against a RoomServer
 * and an AlertApi web server, both on free local ports. The constructor starts both servers and
 * sets PHOTON_SERVER. It also sets WWW_REWRITE, which maps the web API address to the local HTTP
 * port. It then logs in and waits until the saved games list has arrived and the status reports
 * it. Other players are extra signed-in clients kept in the others list. Until services all of
 * them every frame, so their traffic keeps flowing while the screen is waited on.
 */
extern alias server;
using System;
using System.Collections.Generic;
using System.IO;
using ExitGames.Client.Photon;
using UnityEngine;
using Xunit;

/// <summary>The open rooms, room and reset password windows of the lobby, against the server stand-in.</summary>
public class OnlineWindowsTests : IDisposable
{
    private readonly server::RoomServer rooms;
    private readonly server::AlertApi web;
    /// <summary>
    /// Every client made by Other is added here, so each later Until call services it.
    /// </summary>
    private readonly List<SteamPhotonGameClient> others = new List<SteamPhotonGameClient>();

    public OnlineWindowsTests()
    {
        int port = OnlineTests.FreePort(), httpPort = OnlineTests.FreePort();
        rooms = server::RoomServer.Start(port);
        web = server::AlertApi.Start(httpPort, null);
        Environment.SetEnvironmentVariable("PHOTON_SERVER", "127.0.0.1:" + port);
        Environment.SetEnvironmentVariable("WWW_REWRITE", "https://api.dorvazo.example/=http://127.0.0.1:" + httpPort + "/");
        Example.Start("lobby");
        Example.Run("click Lobby/LoginBtn");
        // The wait needs both the saved games info and the status text, so later clicks start from
        // a fully loaded lobby.
        Until(() => MultiplayerHelper.MultiplayerHelperInstance.GetSavedGamesInfo() != null && Example.Find("Lobby/Status").GetComponent<UnityEngine.UI.Text>().text == "Games list recived.");
    }

    public void Dispose()
    {
        rooms.Stop();
        web.Stop();
        Environment.SetEnvironmentVariable("PHOTON_SERVER", null);
        Environment.SetEnvironmentVariable("WWW_REWRITE", null);
    }

    private void Until(Func<bool> done)
    {
        // Passing every client made so far keeps the other players connected and up to date during
        // any wait.
        OnlineTests.Until(done, others.ToArray());
    }

    /// <summary>Another player, signed in, who creates a room with the properties or joins one.</summary>
    private SteamPhotonGameClient Other(string user, Hashtable room = null, string join = null)
    {
        var client = new SteamPhotonGameClient();
        others.Add(client);
        client.Connect(user, "TEST_PASSWORD");
        Until(() => client.LocalPlayer.UserId != null);
        if (room != null)
            client.OpCreateRoom(null, room);
        if (join != null)
            client.OpJoinRoom(join);
        if (room != null || join != null)
            Until(() => client.CurrentRoom != null);
        return client;
    }

    private static Hashtable Room(string name, Board.MapType map, bool basic, string password)
    {
        // The room name goes under "n", the map as an int under "m", the basic flag under "v" and
        // the password under "p". MaxPlayers is 3, which the full room test relies on.
        return new Hashtable { { "n", name }, { "m", (int)map }, { "v", basic }, { "p", password }, { "MaxPlayers", 3 } };
    }

    private static string Text(string path) { return Example.Find(path).GetComponent<UILabel>().text; }

    private static string Output(params string[] commands) { return Commands.Output(commands); }

    [Fact]
    public void OpenRoomsListFiltersAndJoinsWithAndWithoutPassword()
    {
        Other("Ann", Room("Locked game", Board.MapType.MAP_000_USA, false, "secret"));
        Other("Bob", Room("Open game", Board.MapType.MAP_001_GERMANY, true, ""));
        Other("Cid", Room("Bought map", Board.MapType.MAP_006_BARONS_UK, false, ""));
        Output("click Lobby/RefreshBtn", "wait 1");
        // Refreshing must leave no password value visible in the open rooms list.
        Assert.DoesNotContain(MultiplayerHelper.MultiplayerHelperInstance.GetOpenRoomsList(), room => room.Password == "secret");
        Assert.Contains("The password does not match.", Output("click Lobby/JoinOpenRoomBtn", "wait 1"));
        Example.Run("click Lobby/OpenRoomsBtn");
        // Three rooms come from the three other players. The grid's third child is room1, Ann's
        // locked room.
        Until(() => Text("OpenRoomsWindow/Count") == "Open rooms: 3");
        Transform grid = Example.Find("OpenRoomsWindow/List/Grid").transform;
        Assert.Equal("room1", grid.GetChild(2).name);

        // Filters combine: the basic mode filter leaves 1 of the 3 rooms, and adding the map
        // filter leaves 0. The remove filters button is present while filters are set.
        Example.Run("type OpenRoomsWindow/ModesCombo BasicTxt");
        Assert.Equal("Open rooms: 1", Text("OpenRoomsWindow/Count"));
        Example.Run("type OpenRoomsWindow/MapsCombo Northern England");
        Assert.Equal("Open rooms: 0", Text("OpenRoomsWindow/Count"));
        Assert.NotNull(GameObject.Find("OpenRoomsWindow/RemoveFiltersBtn"));
        // With the filters removed, searching for "lock" leaves only "Locked game", so the count
        // is 1.
        Output("click OpenRoomsWindow/RemoveFiltersBtn", "click OpenRoomsWindow/SearchBtn", "type OpenRoomsWindow/SearchWindow/SearchInput lock", "click OpenRoomsWindow/SearchWindow/OkBtn");
        Assert.Equal("Open rooms: 1", Text("OpenRoomsWindow/Count"));
        Output("click OpenRoomsWindow/SearchWindow/ClearBtn", "seconds 1");

        // Clicking room3 produces an OpenURL call instead of a join.
        Assert.Contains("OpenURL", Output("click OpenRoomsWindow/List/Grid/room3"));
        // A wrong password gives the mismatch message and no join. The correct one opens the room
        // window with the room's name.
        Output("click OpenRoomsWindow/List/Grid/room1", "type OpenRoomsWindow/PasswordWindow/PasswordInput guess");
        Assert.Contains("The password does not match.", Output("click OpenRoomsWindow/PasswordWindow/OkBtn", "wait 1"));
        Output("click OpenRoomsWindow/List/Grid/room1", "type OpenRoomsWindow/PasswordWindow/PasswordInput secret", "click OpenRoomsWindow/PasswordWindow/OkBtn");
        Until(() => GameObject.Find("RoomWindow") != null);
        Assert.Equal("Locked game", Text("RoomWindow/Name"));
    }

    [Fact]
    public void JoinErrorAndLostConnectionAreHandled()
    {
        SteamPhotonGameClient host = Other("Ann", Room("Full game", Board.MapType.MAP_000_USA, false, ""));
        // Ann created the room with MaxPlayers 3, so after Bob joins it has 2 of 3 players and is
        // still listed as open.
        Other("Bob", null, host.CurrentRoom.Name);
        Example.Run("click Lobby/OpenRoomsBtn");
        Until(() => Text("OpenRoomsWindow/Count") == "Open rooms: 1");
        // Cid's join fills the third place before the click, so the local join is refused as full.
        Other("Cid", null, host.CurrentRoom.Name);
        Assert.Contains("The room is full.", Commands.Output("click OpenRoomsWindow/List/Grid/room1", "wait 1"));

        // Losing the server must show the no-connection pop-up and leave the lobby in place.
        rooms.Stop();
        string output = Commands.Output("wait 1");
        Assert.Contains("[pop-up] NO CONNECTION", output);
        Assert.NotNull(GameObject.Find("Lobby"));
    }

    [Fact]
    public void RoomShowsPlayersReadinessColoursAndStartsForTheOwnerOnly()
    {
        Output("click Lobby/OpenRoomsBtn", "click OpenRoomsWindow/CreateRoomBtn", "type CreateRoomWindow/NameInput Friday", "click CreateRoomWindow/CreateBtn");
        Until(() => GameObject.Find("RoomWindow") != null);
        SteamPhotonGameClient guest = Other("Ann", null, "room1");
        Output("wait 1");
        // The second row of the player grid belongs to Ann, who joined after the local owner.
        Assert.Equal("Ann", Example.Find("RoomWindow/Players/Grid").transform.GetChild(1).Find("Name").GetComponent<UILabel>().text);
        Assert.NotNull(GameObject.Find("RoomWindow/StartBtn"));
        // The start button is shown to the owner but stays disabled while no one is ready.
        Assert.False(Example.Find("RoomWindow/StartBtn").GetComponent<UIButton>().isEnabled);

        // Colour 4 shows as the yellow pawn in the owner's row. After the start it becomes the
        // owner's colorP4.
        Output("click RoomWindow/Players/Grid/Player In Room Item/PawnBtn", "frames 1", "click SelectPawnColor Window/Window/Colors/Color4", "wait 1");
        Assert.Equal("pawn_yellow", Example.Find("RoomWindow/Players/Grid").transform.GetChild(0).Find("PawnBtn/Pawn").GetComponent<UISprite>().spriteName);

        // Leaving asks for confirmation first. Cancelling keeps the local player in the room, so
        // the ready click that follows still applies.
        Assert.Contains("[pop-up] ARE YOU SURE? | Do you want to leave this room?", Output("click RoomWindow/LeaveBtn", "frames 1"));
        Output("click PopUp Confirm Request Window/Window/Buttons/CancelBtn", "click RoomWindow/ReadyBtn", "wait 1");
        Assert.Equal("Ready to play", Example.Find("RoomWindow/Players/Grid").transform.GetChild(0).Find("Status").GetComponent<UILabel>().text);
        // Setting the guest's "r" property makes both players ready, so the owner's start then
        // opens the game screen.
        guest.OpSetCustomPropertiesOfActor(guest.LocalPlayer.ID, new Hashtable { { "r", true } });
        Output("wait 1", "click RoomWindow/StartBtn", "wait 1");
        Assert.NotNull(GameObject.Find("PhaseTxt"));
        Assert.Equal(PlayerInfo.PlayerColor.colorP4, GameStateSingleton.getInstance().playersOrderInfo[0].color);
    }

    [Fact]
    public void JoiningPlayerTakesAColourOnTheirOwnLine()
    {
        SteamPhotonGameClient host = Other("Ann", Room("Friday", Board.MapType.MAP_000_USA, false, ""));
        Example.Run("click Lobby/OpenRoomsBtn");
        Until(() => Text("OpenRoomsWindow/Count") == "Open rooms: 1");
        Example.Run("click OpenRoomsWindow/List/Grid/room1");
        Until(() => GameObject.Find("RoomWindow") != null);
        // A joining player cannot open the colour picker on the host's row, which is the first
        // row.
        Assert.Contains("cannot click", Output("click RoomWindow/Players/Grid/Player In Room Item/PawnBtn"));

        Output("click RoomWindow/Players/Grid/Player In Room Item[2]/PawnBtn", "click SelectPawnColor Window/Window/Colors/Color5", "wait 1");
        Assert.Equal("pawn_purple", Example.Find("RoomWindow/Players/Grid/Player In Room Item[2]/PawnBtn/Pawn").GetComponent<UISprite>().spriteName);
        // The colour is stored as the actor's "c" property on the server, visible to the host as a
        // boxed int. Equals compares it with the int value of colorP5.
        Until(() => Equals((int)PlayerInfo.PlayerColor.colorP5, host.CurrentRoom.Players[2].CustomProperties["c"]));
    }

    [Fact]
    public void ResetPasswordSendsTheEmailOrSaysWhyNot()
    {
        Example.Run("click Lobby/ResetPasswordBtn");
        // An unknown address gets the no-account message, a known one gets the sent pop-up, each
        // after a second of frames for the web reply.
        Assert.Contains("There is no account with this e-mail address.", Output("type ResetPasswordWindow/EmailInput nobody", "click ResetPasswordWindow/SendBtn", "wait 1"));
        Assert.Contains("[pop-up] E-mail sent | We have sent you an e-mail", Output("type ResetPasswordWindow/EmailInput ann@example.org", "click ResetPasswordWindow/SendBtn", "wait 1"));
    }
}
