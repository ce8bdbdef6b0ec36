/*
 * Runs whole games on the game screen through the Example command host. Example.Start opens a
 * scene and Commands.PlayToTheEnd advances time a minute at a time. The tests then read both the
 * printed log and the scene's objects. They cover an all-AI game, colour-blind city tokens,
 * replaying a saved log to the same scores, play carrying on while input is blocked, and maps that
 * must be bought before a game can start.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using UnityEngine;
using Xunit;

/// <summary>AI players play the game screen by pressing its buttons; a saved log replays.</summary>
public class GameScreenTests
{
    /// <summary>Lines typed by a person: each comes a while after the one before.</summary>
    private class TypedInput : TextReader
    {
        /// <summary>
        /// Lines are handed out in the order given.
        /// </summary>
        private readonly Queue<string> lines;

        public TypedInput(params string[] lines) { this.lines = new Queue<string>(lines); }

        /// <summary>
        /// Each read waits two seconds before answering. Once the queue is empty it returns null,
        /// the usual end-of-input value for a TextReader.
        /// </summary>
        public override string ReadLine()
        {
            Thread.Sleep(2000);
            return lines.Count > 0 ? lines.Dequeue() : null;
        }
    }

    /// <summary>
    /// Folds each player's name, points, money and income into one string, so that two games can be
    /// compared with a single equality check.
    /// </summary>
    private static string Scores(GameState game)
    {
        return string.Join("; ", game.playersOrderInfo.Select(p => p.name + " " + p.victoryPoints + " " + p.moneyCount + " " + p.incomeLevel));
    }

    [Fact]
    public void AiPlayersPlayAGameToItsEndByPressingTheButtons()
    {
        Example.Start("game", "MAP_000_USA", "ai", "ai", "ai");
        string output = Commands.PlayToTheEnd();

        GameState game = GameStateSingleton.getInstance();
        Assert.True(game.gameEnded);
        // Each kind of decision must show up at least once in the printed log.
        Assert.Contains("Game over. Winner: " + game.winner().name, output);
        Assert.Contains(": bids ", output);
        Assert.Contains(": builds tile ", output);
        Assert.Contains(": delivers a good ", output);
        Assert.Contains(": takes victory points", output);
        Assert.NotNull(VectorMap.mappedRails.Cast<GameObject>().FirstOrDefault(rail => rail != null));
        // The rail tile currently chosen must be the one the last Build move used.
        Assert.Equal(game.log.Last(move => move.mooveType == InfoMove.MooveType.Build).val, game.currentRailTail.index);
        string state = Commands.Output("state");
        foreach (PlayerInfo player in game.playersOrderInfo)
            Assert.Contains(player.name + ": money " + player.moneyCount + ", income " + player.incomeLevel + ", points " + player.victoryPoints, state);
        Assert.Empty(Host.Exceptions);
    }

    [Fact]
    public void NewCitiesShowTheirColoursNumberInColourBlindMode()
    {
        Example.Start("game", "MAP_001_GERMANY", "ai", "ai", "ai", "ai", "ai");
        // The mode is switched on before play starts, so the city tokens created during the game
        // pick it up.
        PlayerPrefs.SetInt("ColorBlindMode", 1);
        Commands.PlayToTheEnd();

        GameState game = GameStateSingleton.getInstance();
        int tokens = 0;
        // Every cell of mappedRails is scanned for a ColorBlindToken child. Its label must be the
        // city colour plus one, so cityColor 0 shows "1".
        for (int row = 0; row < VectorMap.mappedRails.GetLength(0); row++)
            for (int column = 0; column < VectorMap.mappedRails.GetLength(1); column++)
            {
                Transform token = VectorMap.mappedRails[row, column]?.transform.Find("ColorBlindToken");
                if (token == null)
                    continue;
                tokens++;
                Assert.Equal(((int)game.board.getBoardFieldHex(row, column).cityColor + 1).ToString(), token.GetComponent<UILabel>().text);
            }
        // Requiring at least one token stops the test from passing when nothing was checked.
        Assert.True(tokens > 0);
    }

    [Fact]
    public void SavedLogReplaysToTheSameScores()
    {
        Billing.MarkBoughtForTest("596823");
        Example.Start("game", "MAP_E1_03_BELGIUM_LUXEMBOURG", "ai", "ai");
        Commands.PlayToTheEnd();
        string scores = Scores(GameStateSingleton.getInstance());
        string log = Path.GetTempFileName();
        Commands.Output("savelog " + log);

        // Replaying the saved log must reproduce every player's scores. Its output, however,
        // contains no build lines.
        Example.Start("replay", log);
        string output = Commands.PlayToTheEnd();
        Assert.Equal(scores, Scores(GameStateSingleton.getInstance()));
        Assert.DoesNotContain(": builds tile ", output);
        Assert.Empty(Host.Exceptions);
    }

    [Fact]
    public void GameGoesOnWhileTheExampleWaitsForATypedLine()
    {
        // "quit" arrives only after two seconds. The first round's loan line must already be
        // printed by then, so the game runs while Main waits for input.
        Console.SetIn(new TypedInput("quit"));
        string output = Commands.Output(() => Example.Main(new[] { "game", "MAP_000_USA", "ai", "ai", "ai" }));
        Assert.Contains("Round 1, AI 1: takes 0 loans", output);
    }

    [Fact]
    public void MapThatMustBeBoughtStartsNoGameAndOpensTheStore()
    {
        string log = Path.GetTempFileName();
        // The log names a map that must be bought.
        File.WriteAllText(log, "map MAP_006_BARONS_UK\nmode standard\nplayer 1 1 AI 1\nplayer 2 1 AI 2\nplayer 3 1 AI 3\n");
        // Both ways of starting are tried with the same map, a new game and a replay.
        foreach (string[] start in new[] { new[] { "game", "MAP_006_BARONS_UK", "ai", "ai", "ai" }, new[] { "replay", log } })
        {
            string shown = Commands.Output(() => Example.Start(start[0], start.Skip(1).ToArray()));
            Assert.Contains("OpenURL: " + PlatformVerifier.GetAppStoreURL(), shown);
            // Even a second later, no game appears on the screen.
            Assert.Contains("No game is on the screen.", Commands.Output("seconds 1", "state"));
        }
    }
}
