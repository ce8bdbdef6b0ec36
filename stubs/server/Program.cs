// Stand-in for the game's online services: the alert API that UpdateNotifier asks, on a loopback
// HTTP port.
using System;
using System.Threading;

public static class Program
{
    /// <summary>
    /// server --alerts FILE [--http-port N]: serves the alert API until stopped.
    /// </summary>
    public static int Main(string[] args)
    {
        string alerts = null;
        int httpPort = 5080;
        for (int i = 0; i + 1 < args.Length; i += 2)
        {
            if (args[i] == "--alerts")
                alerts = args[i + 1];
            else if (args[i] == "--http-port")
                httpPort = int.Parse(args[i + 1]);
        }
        if (alerts == null)
        {
            Console.Error.WriteLine("usage: server --alerts FILE [--http-port N]");
            return 2;
        }
        AlertApi api = AlertApi.Start(httpPort, alerts);
        Console.WriteLine("alert API on http://127.0.0.1:" + httpPort + "/");
        Thread.Sleep(Timeout.Infinite);
        api.Stop();
        return 0;
    }
}
