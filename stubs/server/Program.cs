// Stand-in for the game's online services, one program: the room server on a loopback TCP port, and
// the alert API that UpdateNotifier asks and the sign-in service, on a loopback HTTP port.
using System;
using System.Threading;

public static class Program
{
    /// <summary>
    /// server [--port N] [--alerts FILE] [--http-port N]: the room server (port 5055 by default),
    /// and the alert API with the messages of the file, and the sign-in service (port 5080 by
    /// default), until stopped.
    /// </summary>
    public static int Main(string[] args)
    {
        string alerts = null;
        int port = 5055;
        int httpPort = 5080;
        for (int i = 0; i + 1 < args.Length; i += 2)
        {
            if (args[i] == "--alerts")
                alerts = args[i + 1];
            else if (args[i] == "--http-port")
                httpPort = int.Parse(args[i + 1]);
            else if (args[i] == "--port")
                port = int.Parse(args[i + 1]);
        }
        RoomServer.Start(port);
        Console.WriteLine("room server on 127.0.0.1:" + port);
        AlertApi.Start(httpPort, alerts);
        Console.WriteLine("alert API and sign-in service on http://127.0.0.1:" + httpPort + "/");
        Thread.Sleep(Timeout.Infinite);
        return 0;
    }
}
