using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using UnityEngine;
using Xunit;

/// <summary>J18 and J20: AI players play the game screen by pressing its buttons; a saved log replays.</summary>
public class GameScreenTests
{
    /// <summary>Lines typed by a person: each comes a while after the one before.</summary>
    private class TypedInput : TextReader
    {
        private readonly Queue<string> lines;

        public TypedInput(params string[] lines) { this.lines = new Queue<string>(lines); }

        public override string ReadLine()
        {
            Thread.Sleep(2000);
            return lines.Count > 0 ? lines.Dequeue() : null;
        }
    }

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
        Assert.Contains("Game over. Winner: " + game.winner().name, output);
        Assert.Contains(": bids ", output);
        Assert.Contains(": builds tile ", output);
        Assert.Contains(": delivers a good ", output);
        Assert.Contains(": takes victory points", output);
        Assert.NotNull(VectorMap.mappedRails.Cast<GameObject>().FirstOrDefault(rail => rail != null));
        Assert.Empty(Host.Exceptions);
    }

    [Fact]
    public void SavedLogReplaysToTheSameScores()
    {
        Example.Start("game", "MAP_E1_03_BELGIUM_LUXEMBOURG", "ai", "ai");
        Commands.PlayToTheEnd();
        string scores = Scores(GameStateSingleton.getInstance());
        string log = Path.GetTempFileName();
        Commands.Output("savelog " + log);

        Example.Start("replay", log);
        string output = Commands.PlayToTheEnd();
        Assert.Equal(scores, Scores(GameStateSingleton.getInstance()));
        Assert.DoesNotContain(": builds tile ", output);
        Assert.Empty(Host.Exceptions);
    }

    [Fact]
    public void GameGoesOnWhileTheExampleWaitsForATypedLine()
    {
        StringWriter output = new StringWriter();
        TextWriter console = Console.Out;
        Console.SetIn(new TypedInput("quit"));
        Console.SetOut(output);
        try
        {
            Example.Main(new[] { "game", "MAP_000_USA", "ai", "ai", "ai" });
        }
        finally
        {
            Console.SetOut(console);
        }
        Assert.Contains("Round 1, AI 1: takes 0 loans", output.ToString());
    }
}
