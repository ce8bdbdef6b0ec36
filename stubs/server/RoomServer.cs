// Stand-in for the game's room server (the role of a Photon server with its web service): sign-in,
// rooms with their properties and members, events passed on to a room's other members, and the web
// calls the game makes, answered from its own rooms. State lives while it runs.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using ExitGames.Client.Photon;
using ExitGames.Client.Photon.LoadBalancing;

public class RoomServer
{
    private class Member
    {
        public int actorNr;
        public string userId;
        public bool inactive;
        public Hashtable properties = new Hashtable();
        public Peer peer;

        public Hashtable describe()
        {
            return new Hashtable { { "u", userId }, { "i", inactive }, { "p", properties } };
        }
    }

    private class GameRoom
    {
        public string name;
        public Hashtable properties = new Hashtable();
        public List<Member> members = new List<Member>();
        public int lastActorNr;
    }

    private class Peer
    {
        public NetworkStream stream;
        public string userId;
        public GameRoom room;
        public Member member;
    }

    private readonly TcpListener listener;
    private readonly List<TcpClient> connections = new List<TcpClient>();
    private readonly Dictionary<string, GameRoom> rooms = new Dictionary<string, GameRoom>();
    private int roomCount;

    private RoomServer(int port)
    {
        listener = new TcpListener(IPAddress.Loopback, port);
    }

    public static RoomServer Start(int port)
    {
        RoomServer server = new RoomServer(port);
        server.listener.Start();
        new Thread(server.accept) { IsBackground = true }.Start();
        return server;
    }

    /// <summary>Stops taking connections and drops those it has.</summary>
    public void Stop()
    {
        listener.Stop();
        lock (rooms)
        {
            connections.ForEach(c => c.Close());
        }
    }

    private void accept()
    {
        try
        {
            while (true)
            {
                TcpClient client = listener.AcceptTcpClient();
                lock (rooms)
                {
                    connections.Add(client);
                }
                Peer peer = new Peer { stream = client.GetStream() };
                new Thread(() => serve(peer)) { IsBackground = true }.Start();
            }
        }
        catch (SocketException)
        {
        }
    }

    private void serve(Peer peer)
    {
        try
        {
            while (Protocol.Read(peer.stream, out byte kind, out byte code, out short returnCode, out string message, out Dictionary<byte, object> parameters))
            {
                lock (rooms)
                {
                    handle(peer, code, parameters);
                }
            }
        }
        catch (Exception)
        {
        }
        lock (rooms)
        {
            if (peer.room != null)
            {
                leave(peer, true);
            }
        }
    }

    private static void respond(Peer peer, byte code, int returnCode, string message, Dictionary<byte, object> parameters = null)
    {
        try
        {
            Protocol.Write(peer.stream, Protocol.Response, code, (short)returnCode, message, parameters ?? new Dictionary<byte, object>());
        }
        catch (Exception)
        {
        }
    }

    private static void raise(IEnumerable<Member> members, byte code, Dictionary<byte, object> parameters)
    {
        foreach (Member member in members.Where(m => !m.inactive && m.peer != null).ToList())
        {
            try
            {
                Protocol.Write(member.peer.stream, Protocol.Event, code, 0, null, parameters);
            }
            catch (Exception)
            {
            }
        }
    }

    private void handle(Peer peer, byte code, Dictionary<byte, object> parameters)
    {
        if (code == OperationCode.Authenticate)
        {
            peer.userId = signIn(parameters[ParameterCode.UserId] as string, parameters[ParameterCode.Secret] as string);
            respond(peer, code, peer.userId == null ? ErrorCode.InvalidAuthentication : ErrorCode.Ok, peer.userId == null ? "Wrong name or password." : null,
                new Dictionary<byte, object> { { ParameterCode.UserId, peer.userId } });
            return;
        }
        if (peer.userId == null)
        {
            respond(peer, code, ErrorCode.NotAuthenticated, "Not signed in.");
            return;
        }
        switch (code)
        {
            case OperationCode.CreateGame:
                // A room made without a name gets "room" and a running count here, where Photon's
                // server gives it a GUID.
                GameRoom created = new GameRoom { name = parameters[ParameterCode.RoomName] as string ?? "room" + ++roomCount, properties = parameters[ParameterCode.Properties] as Hashtable ?? new Hashtable() };
                if (rooms.ContainsKey(created.name))
                {
                    // Photon answers a name already taken with GameIdAlreadyExists, not GameClosed
                    // as here.
                    respond(peer, code, ErrorCode.GameClosed, "A room of that name exists.");
                    return;
                }
                rooms[created.name] = created;
                join(peer, created, code);
                break;
            case OperationCode.JoinGame:
                GameRoom room = rooms.TryGetValue((string)parameters[ParameterCode.RoomName], out GameRoom found) ? found : null;
                if (room != null && !room.members.Any(m => m.userId == peer.userId) && room.properties["p"] is string password && password != ""
                    && !Equals(parameters.GetValueOrDefault(ParameterCode.Secret), password))
                {
                    respond(peer, code, ErrorCode.InvalidAuthentication, "The password does not match.");
                    return;
                }
                join(peer, room, code);
                break;
            case OperationCode.Leave:
                if (peer.room != null)
                {
                    leave(peer, (bool)parameters[ParameterCode.IsInactive]);
                }
                respond(peer, code, ErrorCode.Ok, null);
                break;
            case OperationCode.SetProperties:
                if (peer.room == null)
                {
                    respond(peer, code, ErrorCode.GameDoesNotExist, "Not in a room.");
                    return;
                }
                object actor = parameters.ContainsKey(ParameterCode.ActorNr) ? parameters[ParameterCode.ActorNr] : null;
                Hashtable properties = actor == null ? peer.room.properties : peer.room.members.First(m => m.actorNr == (int)actor).properties;
                foreach (KeyValuePair<object, object> property in (Hashtable)parameters[ParameterCode.Properties])
                {
                    properties[property.Key] = property.Value;
                }
                respond(peer, code, ErrorCode.Ok, null);
                raise(peer.room.members, EventCode.PropertiesChanged, new Dictionary<byte, object> { { ParameterCode.ActorNr, actor }, { ParameterCode.Properties, parameters[ParameterCode.Properties] } });
                break;
            case OperationCode.RaiseEvent:
                if (peer.room != null)
                {
                    // Always goes to every other active member; the receiver groups, target actors
                    // and caching options of Photon's RaiseEvent are not read.
                    raise(peer.room.members.Where(m => m != peer.member), (byte)parameters[ParameterCode.Code], new Dictionary<byte, object> { { ParameterCode.ActorNr, peer.member.actorNr }, { ParameterCode.Data, parameters[ParameterCode.Data] } });
                }
                break;
            case OperationCode.WebRpc:
                string name = (string)parameters[ParameterCode.UriPath];
                Dictionary<string, object> arguments = parameters[ParameterCode.WebRpcParameters] as Dictionary<string, object>;
                int returnCode = webRpc(peer, name, arguments, out Dictionary<string, object> answer, out string answerMessage);
                respond(peer, code, ErrorCode.Ok, null, new Dictionary<byte, object>
                {
                    { ParameterCode.UriPath, name }, { ParameterCode.WebRpcReturnCode, (byte)returnCode },
                    { ParameterCode.WebRpcParameters, answer }, { ParameterCode.WebRpcReturnMessage, answerMessage }
                });
                break;
        }
    }

    /// <summary>
    /// Any non-empty name and password; or the Facebook stand-in's token, "fb:" and the user's name.
    /// </summary>
    private static string signIn(string name, string secret)
    {
        if (name == "facebook")
        {
            return secret != null && secret.StartsWith("fb:") && secret.Length > 3 ? secret : null;
        }
        return string.IsNullOrEmpty(name) || string.IsNullOrEmpty(secret) ? null : name;
    }

    /// <summary>
    /// Enters the room, or comes back to it as the member the user was; a started room takes no
    /// newcomers and a full one none at all.
    /// </summary>
    private void join(Peer peer, GameRoom room, byte code)
    {
        if (room == null)
        {
            respond(peer, code, ErrorCode.GameDoesNotExist, "The room does not exist.");
            return;
        }
        Member member = room.members.FirstOrDefault(m => m.userId == peer.userId);
        if (member == null)
        {
            if (Equals(room.properties["s"], true))
            {
                respond(peer, code, ErrorCode.GameClosed, "The game in this room has started.");
                return;
            }
            if (room.properties["MaxPlayers"] is int max && room.members.Count >= max)
            {
                respond(peer, code, ErrorCode.GameFull, "The room is full.");
                return;
            }
            member = new Member { actorNr = ++room.lastActorNr, userId = peer.userId };
            room.members.Add(member);
        }
        member.inactive = false;
        member.peer = peer;
        peer.room = room;
        peer.member = member;
        Hashtable actors = new Hashtable();
        foreach (Member m in room.members)
        {
            actors[m.actorNr] = m.describe();
        }
        respond(peer, code, ErrorCode.Ok, null, new Dictionary<byte, object>
        {
            { ParameterCode.RoomName, room.name }, { ParameterCode.ActorNr, member.actorNr }, { ParameterCode.Properties, room.properties }, { ParameterCode.ActorList, actors }
        });
        raise(room.members, EventCode.Join, new Dictionary<byte, object> { { ParameterCode.ActorNr, member.actorNr }, { ParameterCode.ActorList, member.describe() } });
    }

    /// <summary>An inactive member may come back; one who abandons the room leaves it for good.</summary>
    private void leave(Peer peer, bool inactive)
    {
        GameRoom room = peer.room;
        Member member = peer.member;
        peer.room = null;
        peer.member = null;
        member.peer = null;
        // An inactive member stays for as long as the room exists, where Photon keeps one only as
        // long as the room's PlayerTTL allows.
        member.inactive = inactive;
        if (!inactive)
        {
            room.members.Remove(member);
        }
        raise(room.members, EventCode.Leave, new Dictionary<byte, object> { { ParameterCode.ActorNr, member.actorNr }, { ParameterCode.IsInactive, inactive } });
        if (room.members.Count == 0)
        {
            rooms.Remove(room.name);
        }
    }

    /// <summary>
    /// The web calls: the signed-in user's games (GetGameList), rooms waiting for players
    /// (GetOpenGameList), a game's details, deleting a game, the global chat (none kept), a
    /// notification. Returns the call's return code.
    /// </summary>
    private int webRpc(Peer peer, string name, Dictionary<string, object> arguments, out Dictionary<string, object> answer, out string message)
    {
        answer = null;
        message = null;
        switch (name)
        {
            case "GetGameList":
                answer = describeRooms(rooms.Values.Where(r => r.members.Any(m => m.userId == peer.userId)), peer.userId);
                return 0;
            case "GetOpenGameList":
                answer = describeRooms(rooms.Values.Where(r => !Equals(r.properties["s"], true) && r.members.Any(m => !m.inactive)
                    && !(r.properties["MaxPlayers"] is int max && r.members.Count >= max)), peer.userId);
                return 0;
            case "GetGameDetails":
                GameRoom room = rooms.TryGetValue(arguments?["GameId"] as string ?? "", out GameRoom found) ? found : null;
                if (room == null)
                {
                    message = "No such game.";
                    return 1;
                }
                answer = new Dictionary<string, object>
                {
                    { "Actors", room.members.ToDictionary(m => m.actorNr.ToString(), m => (object)m.userId) },
                    { "State", new Dictionary<string, object> { { "DebugInfo", new Dictionary<string, object> { { "t", room.members[0].actorNr } } } } }
                };
                return 0;
            case "DeleteGame":
                if (arguments != null && arguments["GameId"] is string id && rooms.TryGetValue(id, out GameRoom deleted) && deleted.members.Any(m => m.userId == peer.userId))
                {
                    rooms.Remove(id);
                    return 0;
                }
                message = "No such game of yours.";
                return 1;
            case "GetGlobalChatHistory":
                return 0;
            case "SendNotif":
                answer = new Dictionary<string, object> { { "Result", new Dictionary<string, object> { { "sent", true } } } };
                return 0;
            default:
                message = "Unknown call " + name + ".";
                return 1;
        }
    }

    private static Dictionary<string, object> describeRooms(IEnumerable<GameRoom> rooms, string userId)
    {
        Dictionary<string, object> result = new Dictionary<string, object>();
        foreach (GameRoom room in rooms)
        {
            Dictionary<string, object> info = new Dictionary<string, object>();
            foreach (string key in new[] { "n", "m", "v", "MaxPlayers" })
            {
                if (room.properties[key] != null)
                {
                    info[key] = room.properties[key];
                }
            }
            // A room's password is never sent; "p" only marks a room that has one.
            if (room.properties["p"] is string password && password != "")
            {
                info["p"] = "*";
            }
            Member mine = room.members.FirstOrDefault(m => m.userId == userId);
            if (mine != null)
            {
                info["ActorNr"] = mine.actorNr;
            }
            if (room.properties["t"] != null)
            {
                info["t"] = room.properties["t"];
                info["tn"] = room.members.FirstOrDefault(m => Equals(m.actorNr, room.properties["t"]))?.userId ?? "";
            }
            info["ge"] = Equals(room.properties["ge"], true);
            info["ac"] = room.members.Count;
            result[room.name] = info;
        }
        return result.Count == 0 ? null : result;
    }
}
