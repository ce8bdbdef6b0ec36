/*
 * Opens the menu scene and runs one frame before each test. The tests then click its buttons and
 * read the setup component on BackgroundImg, the sprites, the audio sources and PlayerPrefs. One
 * test starts a local alert server from the assembly behind the server alias. It points the game's
 * requests there through the WWW_REWRITE environment variable and restores that variable when it
 * ends.
 */
extern alias server;
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using UnityEngine;
using Xunit;

/// <summary>The menu scene: player slots, pawn colours, tutorial mode, map rules, what's-new and alerts, button sounds, maps that must be bought.</summary>
public class MenuTests
{
    public MenuTests()
    {
        Example.Start("menu");
        Example.Run("frames 1");
    }

    private static SaveGam Setup { get { return GameObject.Find("BackgroundImg").GetComponent<SaveGam>(); } }

    private static string Sprite(string path) { return GameObject.Find(path).GetComponent<UISprite>().spriteName; }

    [Fact]
    public void PlayerSlotsStayWithinTheMapsRange()
    {
        // The menu opens with three slots. Two presses of the add button yield only one more slot,
        // four in all, and the new slot gets the yellow pawn.
        Assert.Equal(3, Setup.players.Count);
        Example.Run("click AddPlayerBtn");
        Example.Run("click AddPlayerBtn");
        Assert.Equal(4, Setup.players.Count);
        Assert.Equal("pawn_yellow", Sprite("PlayerList/Slot4/PlayerColor/BackGroundColorImg/PlayerColorImg"));

        // Two removals bring the count back to three, and the fourth slot's object goes away.
        Example.Run("click RemovePlayerBtn");
        Example.Run("click RemovePlayerBtn");
        Example.Run("frames 1");
        Assert.Equal(3, Setup.players.Count);
        // The six colour flags show that only the first three colours are in use.
        Assert.Equal(new[] { 1, 1, 1, 0, 0, 0 }, SaveGam.colors);
        Assert.Null(GameObject.Find("PlayerList/Slot4"));
    }

    [Fact]
    public void PawnColourChoiceOffersFreeColoursAndFreesTheOldOne()
    {
        Example.Run("click PlayerList/Slot2/PlayerColor");
        Example.Run("frames 1");
        // Colour 1 is already taken by a slot, so the picker leaves it out. Colour 5 is free and
        // offered.
        Assert.Null(GameObject.Find("SelectPawnColor Window/Window/Colors/Color1"));
        Assert.NotNull(GameObject.Find("SelectPawnColor Window/Window/Colors/Color5"));

        Example.Run("click SelectPawnColor Window/Window/Colors/Color5");
        Example.Run("seconds 0.5");
        Assert.Null(GameObject.Find("SelectPawnColor Window"));
        Assert.Equal("pawn_purple", Sprite("PlayerList/Slot2/PlayerColor/BackGroundColorImg/PlayerColorImg"));
        Assert.Equal(PlayerInfo.PlayerColor.colorP5, Setup.players[1].playerColor);
        // Choosing colour 5 frees slot 2's old colour and marks colour 5 as taken.
        Assert.Equal(new[] { 1, 0, 1, 0, 1, 0 }, SaveGam.colors);
    }

    [Fact]
    public void TutorialModeIsStoredAndShownAgain()
    {
        Example.Run("click Tutorials/StandardMode");
        // Choosing the standard mode clears the base-mode flag.
        Assert.False(Setup.baseModeTutorialSelected);
        Transform radio = GameObject.Find("Tutorials/RadioImage").transform;
        // The radio mark is moved away so that the test can see the tutorials button put it back.
        radio.localPosition = Vector3.zero;

        Example.Run("click TutorialsBtn");
        Assert.Equal(GameObject.Find("Tutorials/StandardMode").transform.localPosition, radio.localPosition);
    }

    [Fact]
    public void ChosenMapShowsItsRulesOnceWithItsDemoMusic()
    {
        Billing.MarkBoughtForTest("596821");
        Example.Run("click SelectMapCanvas/Maps/BaronsUSA");
        // Selecting the map sets the map type and opens its rules pop-up with the map's banner.
        Assert.Equal(Board.MapType.MAP_005_BARONS_USA, Setup.mapType);
        Assert.Equal("map_preview_usa", Sprite("PopUpWithBanner Window/Window/Banner"));

        AudioSource main = GameObject.Find("Main Camera").GetComponent<AudioSource>();
        AudioSource demo = GameObject.Find("SelectMapCanvas").GetComponent<AudioSource>();
        // After 2.5 seconds the demo clip plays and the main music is turned down below 0.1. Three
        // seconds later the main music is back at full volume.
        Example.Run("seconds 2.5");
        Assert.Equal("demo_USA_Canada", demo.clip.name);
        Assert.True(main.volume < 0.1f);
        Example.Run("seconds 3");
        Assert.Equal(1f, main.volume);

        Example.Run("click PopUpWithBanner Window/Window/CloseBtn");
        Example.Run("seconds 0.5");
        // Choosing the same map again after closing the pop-up shows no rules pop-up.
        Example.Run("click SelectMapCanvas/Maps/BaronsUSA");
        Assert.Null(GameObject.Find("PopUpWithBanner Window"));
    }

    [Fact]
    public void WhatsNewOnceThenTheNewestAlertRememberedByItsTimestamp()
    {
        // Binding port 0 lets the system choose a free port, which is then released for the alert
        // server to use.
        var free = new TcpListener(IPAddress.Loopback, 0);
        free.Start();
        int port = ((IPEndPoint)free.LocalEndpoint).Port;
        free.Stop();
        string messages = Path.GetTempFileName();
        // Three alerts are written with timestamps 100, 200 and 300. The test expects only the
        // English alert stamped 200 to be shown and stored.
        File.WriteAllText(messages, "[{\"language\":\"English\",\"platform\":\"Steam\",\"timestamp\":100,\"title\":\"OLD\",\"message\":\"old\"},"
            + "{\"language\":\"English\",\"platform\":\"Steam\",\"timestamp\":200,\"title\":\"NEWS\",\"message\":\"A new map\",\"url\":\"http://example.org\",\"urlButtonName\":\"SHOW\"},"
            + "{\"language\":\"German\",\"platform\":\"Steam\",\"timestamp\":300,\"title\":\"NEU\",\"message\":\"neu\"}]");
        server::AlertApi api = server::AlertApi.Start(port, messages);
        // Requests to the alert API's base address are rewritten to the local server.
        Environment.SetEnvironmentVariable("WWW_REWRITE", "https://api.dorvazo.example/=http://127.0.0.1:" + port + "/");
        try
        {
            Example.Start("menu");
            string shown = Commands.Output("frames 3");
            // The what's-new pop-up and the newest alert both appear, together with the alert's
            // button name.
            Assert.Contains("[pop-up] WHAT'S NEW IN 3.0", shown);
            Assert.Contains("[pop-up] NEWS | A new map | SHOW", shown);
            Assert.Equal("200", PlayerPrefs.GetString("timestamp"));

            // After moving to the PlayerStaging scene, no pop-up comes back.
            Application.LoadLevel("PlayerStaging");
            Assert.DoesNotContain("[pop-up]", Commands.Output("frames 4"));
        }
        finally
        {
            api.Stop();
            Environment.SetEnvironmentVariable("WWW_REWRITE", null);
        }
    }

    [Fact]
    public void ButtonSoundsPlayOnlyWithEffectsOn()
    {
        AudioSource audio = GameObject.Find("BackgroundImg").GetComponent<AudioSource>();
        // With effects off, a click loads no clip. With effects on, the "button" clip loads and
        // plays.
        PlayerPrefs.SetInt("Effects", 0);
        Example.Run("click AddPlayerBtn");
        Assert.Null(audio.clip);

        PlayerPrefs.SetInt("Effects", 1);
        Example.Run("click RemovePlayerBtn");
        Assert.Equal("button", audio.clip.name);
        Assert.True(audio.isPlaying);
    }

    [Fact]
    public void MapThatMustBeBoughtOpensTheStoreUntilTheStoreReportsItPaid()
    {
        // Choosing a map that has not been paid for opens the store and keeps the USA map
        // selected.
        string shown = Commands.Output("click SelectMapCanvas/Maps/Carcassonne");
        Assert.Contains("OpenURL: " + PlatformVerifier.GetAppStoreURL(), shown);
        Assert.Equal(Board.MapType.MAP_000_USA, Setup.mapType);

        // Once the store reports the purchase, the same click selects the map.
        Billing.MarkBoughtForTest("596820");
        Example.Run("click SelectMapCanvas/Maps/Carcassonne");
        Assert.Equal(Board.MapType.MAP_003_CARCASSONNE, Setup.mapType);
    }
}
