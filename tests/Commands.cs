using System;
using System.IO;

/// <summary>Runs the example's commands and returns what they print.</summary>
public static class Commands
{
    public static string Output(params string[] commands)
    {
        return Output(() =>
        {
            foreach (string command in commands)
                Example.Run(command);
        });
    }

    /// <summary>What the action prints.</summary>
    public static string Output(Action action)
    {
        var output = new StringWriter();
        TextWriter console = Console.Out;
        Console.SetOut(output);
        try
        {
            action();
        }
        finally
        {
            Console.SetOut(console);
        }
        return output.ToString();
    }

    /// <summary>Runs the game a minute at a time until it ends, at most two hours.</summary>
    public static string PlayToTheEnd()
    {
        string output = "";
        for (int i = 0; i < 120 && !GameStateSingleton.getInstance().gameEnded; i++)
            output += Output("seconds 60");
        return output;
    }
}
