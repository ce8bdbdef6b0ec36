// Stand-in for the Photon client library (old LoadBalancing API): a client that talks to the room
// server of stubs/server over TCP (setting PHOTON_SERVER, "host:port", default 127.0.0.1:5055).
// What arrives is kept until Service hands it to the callbacks, on the thread that calls Service.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Net.Sockets;
using System.Threading;

namespace ExitGames.Client.Photon.LoadBalancing
{
    /// <summary>A member of a room: its actor number, user and properties.</summary>
    public class Player
    {
        public int ID { get; internal set; }
        public string UserId { get; internal set; }
        public bool IsInactive { get; internal set; }
        public Hashtable CustomProperties { get; internal set; } = new Hashtable();
    }

    /// <summary>The room the client is in: its name, properties and members by actor number.</summary>
    public class Room
    {
        public string Name { get; internal set; }
        public Hashtable CustomProperties { get; internal set; } = new Hashtable();
        public Dictionary<int, Player> Players { get; } = new Dictionary<int, Player>();
    }

    public class LoadBalancingPeer
    {
        /// <summary>TCP resends for itself, so nothing is ever resent here.</summary>
        public int ResentReliableCommands { get; }
    }

    /// <summary>
    /// The client side of a game on a room server: connection state, the current room and the
    /// local player, with virtual callbacks for responses, events and status changes.
    /// </summary>
    public class LoadBalancingClient
    {
        public enum ServerConnection
        {
            MasterServer,
            GameServer
        }

        public Room CurrentRoom;
        public LoadBalancingPeer loadBalancingPeer = new LoadBalancingPeer();

        private readonly ConcurrentQueue<Action> received = new ConcurrentQueue<Action>();
        private TcpClient connection;
        private NetworkStream stream;

        public LoadBalancingClient(ConnectionProtocol protocol = ConnectionProtocol.Udp)
        {
            CurrentServerAddress = Environment.GetEnvironmentVariable("PHOTON_SERVER") ?? "127.0.0.1:5055";
        }

        public string CurrentServerAddress { get; private set; }
        public Player LocalPlayer { get; set; } = new Player();
        public ServerConnection Server { get; private set; }
        public bool IsConnected { get { return stream != null; } }

        /// <summary>Connects and signs in with a user and password or token; false when no request could be sent.</summary>
        public bool Connect(string userId, string secret)
        {
            string[] address = CurrentServerAddress.Split(':');
            try
            {
                connection = new TcpClient();
                connection.Connect(address[0], int.Parse(address[1]));
                stream = connection.GetStream();
            }
            catch (SocketException)
            {
                received.Enqueue(() => OnStatusChanged(StatusCode.ExceptionOnConnect));
                return false;
            }
            NetworkStream reading = stream;
            new Thread(() => receive(reading)) { IsBackground = true }.Start();
            received.Enqueue(() => OnStatusChanged(StatusCode.Connect));
            return send(OperationCode.Authenticate, new Dictionary<byte, object> { { ParameterCode.UserId, userId }, { ParameterCode.Secret, secret } });
        }

        private void receive(NetworkStream reading)
        {
            try
            {
                while (Protocol.Read(reading, out byte kind, out byte code, out short returnCode, out string message, out Dictionary<byte, object> parameters))
                {
                    if (kind == Protocol.Response)
                    {
                        OperationResponse response = new OperationResponse { OperationCode = code, ReturnCode = returnCode, DebugMessage = message, Parameters = parameters };
                        received.Enqueue(() => OnOperationResponse(response));
                    }
                    else
                    {
                        EventData photonEvent = new EventData { Code = code, Parameters = parameters };
                        received.Enqueue(() => OnEvent(photonEvent));
                    }
                }
            }
            catch (Exception)
            {
            }
            if (stream == reading)
            {
                received.Enqueue(() => OnStatusChanged(StatusCode.DisconnectByServer));
            }
        }

        /// <summary>Hands everything that has arrived to the callbacks.</summary>
        public void Service()
        {
            while (received.TryDequeue(out Action callback))
            {
                callback();
            }
        }

        public void Disconnect()
        {
            if (stream != null)
            {
                stream = null;
                connection.Close();
                received.Enqueue(() => OnStatusChanged(StatusCode.Disconnect));
            }
        }

        private bool send(byte code, Dictionary<byte, object> parameters)
        {
            NetworkStream sending = stream;
            if (sending == null)
            {
                return false;
            }
            try
            {
                Protocol.Write(sending, Protocol.Operation, code, 0, null, parameters);
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>Creates a room with the properties; a null name lets the server name it.</summary>
        public bool OpCreateRoom(string roomName, Hashtable properties)
        {
            return send(OperationCode.CreateGame, new Dictionary<byte, object> { { ParameterCode.RoomName, roomName }, { ParameterCode.Properties, properties } });
        }

        /// <summary>Joins the room; a newcomer to a room with a password gives it.</summary>
        public bool OpJoinRoom(string roomName, string password = null)
        {
            return send(OperationCode.JoinGame, new Dictionary<byte, object> { { ParameterCode.RoomName, roomName }, { ParameterCode.Secret, password } });
        }

        /// <summary>Leaves the room; an inactive member may come back, the others have abandoned it.</summary>
        public bool OpLeaveRoom(bool becomeInactive)
        {
            return send(OperationCode.Leave, new Dictionary<byte, object> { { ParameterCode.IsInactive, becomeInactive } });
        }

        public bool OpSetCustomPropertiesOfRoom(Hashtable properties)
        {
            return send(OperationCode.SetProperties, new Dictionary<byte, object> { { ParameterCode.Properties, properties } });
        }

        public bool OpSetCustomPropertiesOfActor(int actorNr, Hashtable properties)
        {
            return send(OperationCode.SetProperties, new Dictionary<byte, object> { { ParameterCode.ActorNr, actorNr }, { ParameterCode.Properties, properties } });
        }

        /// <summary>Sends an event of the code (below 200) with its data to the room's other members.</summary>
        public bool OpRaiseEvent(byte code, object data)
        {
            return send(OperationCode.RaiseEvent, new Dictionary<byte, object> { { ParameterCode.Code, code }, { ParameterCode.Data, data } });
        }

        public bool OpWebRpc(string name, object parameters)
        {
            return send(OperationCode.WebRpc, new Dictionary<byte, object> { { ParameterCode.UriPath, name }, { ParameterCode.WebRpcParameters, parameters } });
        }

        /// <summary>Keeps the room and the local player up to date with the server's answers.</summary>
        public virtual void OnOperationResponse(OperationResponse operationResponse)
        {
            if (operationResponse.ReturnCode != ErrorCode.Ok)
            {
                return;
            }
            switch (operationResponse.OperationCode)
            {
                case OperationCode.Authenticate:
                    LocalPlayer = new Player { UserId = operationResponse[ParameterCode.UserId] as string };
                    Server = ServerConnection.MasterServer;
                    break;
                case OperationCode.CreateGame:
                case OperationCode.JoinGame:
                    CurrentRoom = new Room { Name = (string)operationResponse[ParameterCode.RoomName], CustomProperties = (Hashtable)operationResponse[ParameterCode.Properties] };
                    foreach (KeyValuePair<object, object> member in (Hashtable)operationResponse[ParameterCode.ActorList])
                    {
                        CurrentRoom.Players[(int)member.Key] = player((int)member.Key, (Hashtable)member.Value);
                    }
                    LocalPlayer = CurrentRoom.Players[(int)operationResponse[ParameterCode.ActorNr]];
                    Server = ServerConnection.GameServer;
                    break;
                case OperationCode.Leave:
                    CurrentRoom = null;
                    Server = ServerConnection.MasterServer;
                    break;
            }
        }

        private static Player player(int actorNr, Hashtable member)
        {
            return new Player { ID = actorNr, UserId = (string)member["u"], IsInactive = (bool)member["i"], CustomProperties = (Hashtable)member["p"] };
        }

        public virtual void OnEvent(EventData photonEvent)
        {
            if (CurrentRoom == null)
            {
                return;
            }
            object actor = photonEvent[ParameterCode.ActorNr];
            switch (photonEvent.Code)
            {
                case EventCode.Join:
                    CurrentRoom.Players[(int)actor] = player((int)actor, (Hashtable)photonEvent[ParameterCode.ActorList]);
                    break;
                case EventCode.Leave:
                    if (photonEvent[ParameterCode.IsInactive] is bool inactive && inactive)
                    {
                        CurrentRoom.Players[(int)actor].IsInactive = true;
                    }
                    else
                    {
                        CurrentRoom.Players.Remove((int)actor);
                    }
                    break;
                case EventCode.PropertiesChanged:
                    Hashtable changed = (Hashtable)photonEvent[ParameterCode.Properties];
                    Hashtable properties = actor == null ? CurrentRoom.CustomProperties : CurrentRoom.Players[(int)actor].CustomProperties;
                    foreach (KeyValuePair<object, object> property in changed)
                    {
                        properties[property.Key] = property.Value;
                    }
                    break;
            }
        }

        public virtual void DebugReturn(DebugLevel level, string message)
        {
        }

        public virtual void OnStatusChanged(StatusCode statusCode)
        {
            if (statusCode != StatusCode.Connect)
            {
                stream = null;
                CurrentRoom = null;
            }
        }
    }
}
