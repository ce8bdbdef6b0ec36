/*
 * Plays an online game between the lobby screen's local player and a second client that the test
 * drives itself. The tests check that events raised by that client are applied as the other
 * player's moves, that a surrender ends the game, and that the log saved in the room loads back.
 * Each test starts its own RoomServer on a free loopback port and points PHOTON_SERVER at it;
 * Dispose stops the server and clears the variable. StartWithGuest takes the lobby as far as a
 * started game. The tests then alternate between screen commands and OpRaiseEvent calls, pumping
 * both sides through OnlineTests.Until.
 */
extern alias server;
using System;
using System.Collections.Generic;
using ExitGames.Client.Photon;
using UnityEngine;
using Xunit;

/// <summary>An online game; the other player's moves come from the room and are played out.</summary>
public class OnlineGameTests : IDisposable
{
    private readonly server::RoomServer rooms;

    public OnlineGameTests()
    {
        int port = OnlineTests.FreePort();
        rooms = server::RoomServer.Start(port);
        Environment.SetEnvironmentVariable("PHOTON_SERVER", "127.0.0.1:" + port);
    }

    public void Dispose()
    {
        rooms.Stop();
        // Clearing the variable keeps it from outliving this test's server.
        Environment.SetEnvironmentVariable("PHOTON_SERVER", null);
    }

    /// <summary>The local player creates a room, a guest joins it and the local player starts the game.</summary>
    private static SteamPhotonGameClient StartWithGuest(List<object[]> received)
    {
        Example.Start("lobby");
        Commands.Output("click Lobby/LoginBtn", "wait 0.5", "click Lobby/CreateRoomBtn", "wait 0.5", "click Lobby/ReadyBtn");
        var guest = new SteamPhotonGameClient();
        // Each custom event the guest receives is stored as its event code and its Data parameter,
        // the form the first test compares against.
        guest.OnCustomSteamEvent += (s, e) => received.Add(new object[] { e.Code, e[ExitGames.Client.Photon.LoadBalancing.ParameterCode.Data] });
        guest.Connect("Guest", "TEST_PASSWORD");
        // A non-null UserId is the sign that sign-in has finished. Until services the guest so its
        // responses are processed.
        OnlineTests.Until(() => guest.LocalPlayer.UserId != null, guest);
        // This relies on the local player's newly created room being named room1.
        guest.OpJoinRoom("room1");
        OnlineTests.Until(() => guest.CurrentRoom != null, guest);
        // Setting the guest's "r" actor property to true marks it ready. The start button is only
        // clicked once the local side reports that the game can be started.
        guest.OpSetCustomPropertiesOfActor(guest.LocalPlayer.ID, new Hashtable { { "r", true } });
        OnlineTests.Until(() => MultiplayerHelper.MultiplayerHelperInstance.CanGameBeStartedByLocalPlayer(), guest);
        Example.Run("click Lobby/StartBtn");
        // The phase text object appearing is taken as the game screen having loaded.
        OnlineTests.Until(() => GameObject.Find("PhaseTxt") != null, guest);
        return guest;
    }

    [Fact]
    public void OtherPlayersMovesArePlayedOutSurrenderEndsItAndTheGameIsSavedInTheRoom()
    {
        var received = new List<object[]>();
        SteamPhotonGameClient guest = StartWithGuest(received);
        GameState game = GameStateSingleton.getInstance();

        Example.Run("click LoanCanvas/LoanBtn");
        // Taking a loan on the screen must reach the guest as exactly one event, with code 1 and
        // data {1, 0}.
        OnlineTests.Until(() => received.Count == 1, guest);
        Assert.Equal(new object[] { (byte)1, new object[] { 1, 0 } }, received[0]);

        // The guest sends the same event code with its own data. The local game applies it as the
        // other player's move, which leaves player index 1 with 15 money and moves the phase to
        // Bid.
        guest.OpRaiseEvent(1, new object[] { 2, 1 });
        OnlineTests.Until(() => game.gamePhase == GameState.GamePhase.Bid, guest);
        Assert.Equal(15, game.playersOrderInfo[1].moneyCount);

        MultiplayerHelper.MultiplayerHelperInstance.SaveGameRemote();
        // The "log" room property may be missing until the save arrives, so null is turned into an
        // empty string before the text search.
        OnlineTests.Until(() => ((string)guest.CurrentRoom.CustomProperties["log"] ?? "").Contains("move Buy 1"), guest);

        // Event code 7 is raised as the guest's surrender. Output from every frame is collected,
        // because the pop-up line may appear in any one of them.
        guest.OpRaiseEvent(7, new object[] { 1 });
        string output = "";
        OnlineTests.Until(() => (output += Commands.Output("frames 1")).Contains("[pop-up] A PLAYER HAS SURRENDERED | Guest"), guest);
        Assert.True(game.playersOrderInfo[1].isBankrupt);
        Assert.True(game.gameEnded);

        // Loading from the room leaves two moves held back as not yet loaded, and player index 1
        // keeps player number 2.
        GameStateSingleton.LoadGameFromRoom(true);
        Assert.Equal(2, GameStateSingleton.getInstance().notLoadedMoves.Count);
        Assert.Equal(2, GameStateSingleton.getInstance().playersOrderInfo[1].playerNumber);
    }

    [Fact]
    public void SurrenderIsLoggedUnderItsPlayerAndNoMoveIsPlayedOutAfterTheEnd()
    {
        SteamPhotonGameClient guest = StartWithGuest(new List<object[]>());
        GameState game = GameStateSingleton.getInstance();
        Commands.Output("frames 1", "click LoanCanvas/LoanBtn", "frames 1");
        // A surrender on the screen is logged as the local user going bankrupt in round 1.
        Assert.Contains("Round 1, TestUserOne: goes bankrupt", Commands.Output("click SurrenderBtn", "frames 1"));
        Assert.True(game.gameEnded);

        // After the game has ended, a move event from the guest must not add a log entry or raise
        // any exception in the host.
        int moves = game.log.Count;
        guest.OpRaiseEvent(1, new object[] { 2, 1 });
        Commands.Output("wait 1");
        Assert.Equal(moves, game.log.Count);
        Assert.Empty(Host.Exceptions);
    }
}
